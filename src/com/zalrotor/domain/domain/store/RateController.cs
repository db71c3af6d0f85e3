/*
 * Singleton that asks the player to rate the app on iOS, Android or Amazon. initiate builds the
 * store URL from the platform id and may trigger the rating popup. ask and prompt route to HUD
 * notices, rate opens the store, and markRated records the platform in the RATE_APP flag, whose
 * bits hasRatedOrDeclinedIndefinetely reads.
 */
using System;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.domain.stats;
using com.zalrotor.domain.platforms;
using com.zalrotor.domain.profiles;
using UnityEngine;

namespace com.zalrotor.domain.domain.store {

	public class RateController{
		private const string AndroidRatingURI = "market://details?id={0}";
		private const string AmazonRatingURI = "";
		private const string iOS7RatingURI = "itms-apps://itunes.apple.com/app/id{0}";

		string url;
		Platform platform;
		bool initiated;

		public static readonly RateController ME = new RateController();

		[FlagsAttribute]
		private enum RateState{
			NONE = 0,
			IOS = 1,
			ANDROID = 2,
			CANVAS = 4
		}

		private RateController(){}

		public override string ToString()
		{
			return "RateController[" +initiated + "," + hasRatedOrDeclinedIndefinetely +"]";
		}

		private RateState rateState{
			// The stored int is read as a bit set: 3 means IOS and ANDROID.
			get{ return (RateState) IFlagInventory.RATE_APP.get; }
		}

		private RateState ratePlatform{
			get{
				if(this.platform == Platform.IOS) return RateState.IOS;
				else if(this.platform == Platform.ANDROID) return RateState.ANDROID;
				else if(this.platform == Platform.CANVAS) return RateState.CANVAS;
				else return RateState.NONE;
			}
		}

		public void initiate(){
			if(initiated)return;
			initiated = true;
			
			this.platform = BaseProfile.ME.platform;
			string appId = BaseProfile.ME.platformId;

			if(this.platform == Platform.IOS){
				if(appId == null)throw new ZalrotorException ("APP ID NOT DEFINED");
				url = iOS7RatingURI.Replace("{0}", appId);
			}else if(this.platform == Platform.ANDROID){
				if(appId == null)throw new ZalrotorException ("APP ID NOT DEFINED");
				url = AndroidRatingURI.Replace("{0}", appId);
			}else if(this.platform == Platform.AMAZON){
				if(appId == null)throw new ZalrotorException ("APP ID NOT DEFINED");
				url = AmazonRatingURI.Replace("{0}", appId);
			}else {
				// Other platforms leave initiated false, so ask and prompt log a warning and a
				// later initiate runs again.
				initiated = false;
			}

			Utils.log("CONSUMING RATING_PUSH");
			FlagsController.ME.dump();

			// consume is called only when initiated, and before the loginCount check, so it runs
			// even when loginCount is 2 or less and no popup follows.
			if(initiated && FlagInventory.RATING_PUSH.consume() && Player.ME.loginCount >2)
			{
				Utils.log("TRIGGERING RATING POPUP");
				FlagsController.ME.dump();
				DomainContext.ME.hudServices.triggerRatingPopup();
			}

		}

		public void ask(){
			if(!initiated){
				Utils.logWarning("RateController not initiated or platform not supported");
				return;
			}

			DomainContext.ME.hudServices.notifyAskRate();
		}

		public void prompt(){
			if(!initiated){
				Utils.logWarning("RateController not initiated or platform not supported");
				return;
			}
			if(hasRatedOrDeclinedIndefinetely){
				// Once the player has rated, prompt skips the HUD prompt and goes straight to
				// rate.
				rate();
				return;
			}

			DomainContext.ME.hudServices.notifyPromptRate();
        }

		public void rate(){
			Utils.print("Rate " + url);

			// The store page opens when the native review request returns false or the player has
			// already rated.
			if(!PlatformCom.ME.requestStoreReview() || hasRatedOrDeclinedIndefinetely)
				Application.OpenURL(url);
		}

		public void markRated(){
			// Passes the platform's bit, for example 2 on Android, and NONE (0) on other
			// platforms.
			IFlagInventory.RATE_APP.increment((int)ratePlatform);
		}
	
		public bool hasRatedOrDeclinedIndefinetely{

			get{ 
					// Only iOS and Android can report true; the CANVAS bit is never checked.
					return 
						(platform == Platform.IOS && (rateState & RateState.IOS) == RateState.IOS)
						|| (platform == Platform.ANDROID && (rateState & RateState.ANDROID) == RateState.ANDROID);
			}

		}
	}

}
