/*
 * Holds the reply of the hello.echo request. read parses the JSON into a new static instance,
 * replacing any earlier one, and copies ip and country into Utils.PROPS.
 */
using UnityEngine;
using com.zalrotor.airong.utils;
using com.zalrotor.airong.threads;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.remoting;

namespace com.zalrotor.domain.domain.maskavo {
	public class Echo {
		
		public  string ip;
		public  string translationCode;
		public  string groupCode;
		public  string phoneCountryCode;
		public  string country;
		public  bool remoteLog;

		public static Echo ME {get; private set;}

		public static void read(string json) {
			ME = (Echo) JsonUtility.FromJson(json, typeof(Echo));
			ME.load();
			Utils.log(ME);
		}

		private void load() {
			Utils.PROPS["ip"] = ip;
			Utils.PROPS["country"] = country;
		}

		public override string ToString() {
			return "Echo[" + ip + "," + phoneCountryCode + "," + country + "]";
		}

		public int countryCode{
			// int.Parse throws when phoneCountryCode is null or not numeric; "33" gives 33.
			get{ return int.Parse(phoneCountryCode); }
		}
	}
}
