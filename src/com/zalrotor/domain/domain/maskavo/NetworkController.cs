/*
 * Singleton that checks the game server by requesting hello.echo and tracks whether it can be
 * reached. initiate subscribes to UCSS PROBLEM events and sends the first request. A failure shows
 * the HUD down notice and retries after FAIL_INTERVAL until a request succeeds. A success loads
 * Echo, cancels any pending down notice and raises NETWORK_UP. Validation mode turns all of this
 * off.
 */
using com.zalrotor.airong.http;
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.i18n;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.maskavo;
using com.zalrotor.domain.profiles;

namespace com.zalrotor.domain.domain.maskavo {
	public class NetworkController {

		public delegate void NetworkDown();
		public delegate void NetworkUp();

		public event NetworkDown NETWORK_DOWN;
		public event NetworkUp NETWORK_UP;


		private const long FAIL_INTERVAL = 7000;
		private const long FAIL_NOTIFY_INTERVAL = 3000;

		SimpleTimer networkDownTimer;
		bool retrieving = false;

		public static readonly NetworkController ME = new NetworkController();

		private NetworkController () {}

		public void initiate(){
			if(BaseProfile.ME.validationMode) return;
			ucss.UCSSEvents.ME.PROBLEM += notifyNetworkDown;
			retrieve ();
		}

		public void notifyNetworkDown(){

			if (BaseProfile.ME.validationMode)
				return;
			// A pending notice is replaced, so repeated problems keep pushing it back.
			if(networkDownTimer != null) networkDownTimer.dispose();
			// The HUD notice waits FAIL_NOTIFY_INTERVAL; if the new request succeeds first,
			// succeeded disposes the timer and the notice never shows.
			networkDownTimer = SimpleTimer.once(FAIL_NOTIFY_INTERVAL, DomainContext.ME.hudServices.notifyNetworkDown);
			retrieve ();
			
			if(NETWORK_DOWN!=null) NETWORK_DOWN();
		}

		public bool everSucceeded{ get; private set; }

		private void fail(){
			DomainContext.ME.hudServices.notifyNetworkDown();
			// The retry runs retrieve again, so failures keep rescheduling themselves until a
			// success.
			SimpleTimer.once(FAIL_INTERVAL, retrieve);
		}

		private void succeeded(){
			if(networkDownTimer != null) networkDownTimer.dispose ();
			// CredentialsServices.hello runs only on the first success, not after later
			// recoveries.
			if(!everSucceeded){
				everSucceeded = true;
				CredentialsServices.ME.hello ();
			}
			DomainContext.ME.hudServices.notifyNetworkUp();
			if(NETWORK_UP!=null) NETWORK_UP();
		}

		public void retrieve(){
			if (BaseProfile.ME.validationMode)
				return;
			// At most one request is in flight; calls made during it are dropped.
			if(retrieving) return;
			retrieving = true;
			Utils.log ("CONNECTING TO " + BaseProfile.ME.endpointAddress);
			Locale language = LocaleManager.ME.language(false);
			bool weaklanguage = !LocaleManager.ME.isLanguageResolved();

			// A null language concatenates as an empty string, giving "locale=" and "language=";
			// weaklanguage is sent as "True" or "False".
			HttpRetriever.retrieve(BaseProfile.ME.endpointAddress 
				+ "/hello.echo" 
				+ "?country=" + LocaleManager.ME.country 
				+ "&platform=" + BaseProfile.ME.platform.id
				+ "&locale=" + (language != null ? language.code : null) 
				+ "&language=" + (language != null ? language.language : null) 
				+ "&weaklanguage=" + weaklanguage.ToString()
				, (error, text) => {
					// Cleared before the reply is handled, so the scheduled retry and later
					// problems can start a new request.
					retrieving = false;
					if(!string.IsNullOrEmpty(error)) {
						Utils.log("FAIL error=" + error + " text=" + text);
						Utils.logError(error, null, false);
						fail ();
					}else{
						Utils.log("SUCCESS text=" + text);
						Echo.read(text);
						succeeded();
					}
				});
		}

	}
}
