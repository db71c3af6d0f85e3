/*
 * Base class through which the app reaches native features. Its constructor asks NativeFactory for
 * the platform bridge, passes itself as the listener for native replies, and initiates the bridge.
 * Each public call forwards to that bridge. When the platform has none, a call does nothing or
 * returns an empty string or false. Subclasses implement onReply to receive the native answers.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using com.zalrotor.airong.utils;

namespace com.zalrotor.domain.platforms {
	public abstract class PlatformCom : NativeListener {

		public static PlatformCom ME;

		private readonly NativeCom client;

		/// <summary>
		/// Once true, showDialog returns without showing anything, so it has to be reset before
		/// another dialog can appear.
		/// </summary>
		public bool dialogOn;

		public const string LOCAL_ANDROID_ID_KEY = "hardwareId";
		public const string LOCAL_ANDROID_ID_NEVER_GRANT = "neverGrant";
		public const string ANDROID_AGE_GATE = "androidAgeGate";


		public abstract void onReply(string methodName, bool success, string answer);

		/// <summary>
		/// Starting with an empty delegate means the event always has a handler and can be raised
		/// without a null check.
		/// </summary>
		public event EventHandler<MessageEventArgs> replyHandler = delegate{};

		protected PlatformCom (){
			client = NativeFactory.GetPlatform (this);
			// On unsupported platforms client stays null, and every method below falls back to its
			// default.
			if (client != null)
				client.initiate ();
		}

		public void showDialog(string id, string title, string message, string buttonText, string buttonText2 = ""){
			if (dialogOn)
				return;
			if (client == null) {
				Utils.log ("Show dialog platform not supported");
				return;
			}
			
            client?.showDialog(id, title, message, buttonText, buttonText2);
            dialogOn = true;
		}

		public void showInputDialog(string id, string title, string message, string blockTitle, string blockMessage, string buttonText){
			if (client == null)
				return;
			client.showInputDialog (id, title, message, blockTitle, blockMessage, buttonText);
		}

		public void showEmailComposer (string title, string message, string buttonText)
		{
		}

		public void askForHardwareId (){
			if (client == null) {
				// With no bridge, the reply is made up on the spot: method setHardwareId, success
				// true, empty answer. Code waiting on onReply still gets a response.
				onReply ("setHardwareId", true, "");
				return;
			}
			client.askForHardwareId ();
		}

		public void sendToAppSettings(){
			client?.sendToAppSettings ();
		}

		public void setHardwareId(){
			if (client == null) {
				// Uses the same made-up reply as askForHardwareId, so both calls finish the same
				// way without a bridge.
				onReply ("setHardwareId", true, "");
				return;
			}
			client.setHardwareId ();
		}

		public void registerNotification(){
			client?.registerNotification ();
		}
		
		public void clearBadgeIcon(){
			client?.clearBadgeIcon ();
		}

		public void showStatusBar(){
			client?.showStatusBar ();
		}

		public void setStatusBarType(int type){
			client?.setStatusBarType (type);
		}

		public string getDeviceGeneration(){
			return client?.getDeviceGeneration() ?? "";
		}

		public bool requestStoreReview(){
			return client?.requestStoreReview () ?? false;
		}

		public String osVersion{
			get{
				return client?.getOsVersion() ?? "";
			}
		}

		public void socialShare(string text, string url, string image, string subject){
			client?.socialShare(text, url, image, subject);
		}
	}
}
