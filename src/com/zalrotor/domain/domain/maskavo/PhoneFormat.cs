/*
 * JSON reply of the phone check: JsonUtility fills text and status by field name, and the
 * constants give the status strings as named values.
 */
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using UnityEngine;

namespace com.zalrotor.domain.domain.maskavo {
    public class PhoneFormat {
		public const string INVALID_CHARACTER = "INVALID_CHARACTER";
		public const string TOO_SHORT = "TOO_SHORT";
		public const string TOO_LONG = "TOO_LONG";
		public const string INVALID_COUNTRY_CODE = "INVALID_COUNTRY_CODE";
		public const string IS_POSSIBLE = "IS_POSSIBLE";
		public const string NOT_MOBILE = "NOT_MOBILE";

		public string text;
		public string status;

		public override string ToString() {
			return "PhoneFormat[" + this.status + "," + this.text + "]";
		}

		public static PhoneFormat read(string json){
			return (PhoneFormat) JsonUtility.FromJson (json, typeof(PhoneFormat));
		}
    }
}
