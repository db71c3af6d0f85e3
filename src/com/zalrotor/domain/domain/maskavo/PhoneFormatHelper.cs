/*
 * Asks the server to check a phone number and passes the parsed PhoneFormat to a callback.
 */
using com.zalrotor.airong.http;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.profiles;

namespace com.zalrotor.domain.domain.maskavo {
	public class PhoneFormatHelper {

		public delegate void PhoneFormatCallback(PhoneFormat phoneFormat);

		public static readonly PhoneFormatHelper ME = new PhoneFormatHelper();

		private PhoneFormatHelper () {}

		public void retrieve(int countryCode, string phoneNumber, PhoneFormatCallback callback){
			// EscapeDataString encodes the number for the query: "+1 555" becomes "%2B1%20555".
			HttpRetriever.retrieve (
				BaseProfile.ME.endpointAddress + "/phone.echo?c=" + countryCode + "&p=" + System.Uri.EscapeDataString(phoneNumber), 
				(error, text) => {
					// On error only a log entry is written and the callback is never invoked.
					if (!string.IsNullOrEmpty(error)) Utils.logError(error, null, false);
					else callback(PhoneFormat.read(text));
				}
			);
		}

    }

}
