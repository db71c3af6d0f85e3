/*
 * Android implementation of NativeCom. Most calls fetch Unity's current activity over JNI and call
 * a static method on the native plugin class, passing one shared AndroidNativeListener proxy
 * through which the plugin replies. The hardware-id flow starts at askForHardwareId, which either
 * answers from values kept in ZalrotorLocalStorage or shows a dialog. setHardwareId asks the
 * plugin for a runtime permission only at SDK level 23 or later. Every AndroidJavaClass and
 * AndroidJavaObject sits in a using block so its JNI reference is released when the call returns.
 */
using com.zalrotor.airong.dp;
using com.zalrotor.airong.utils.services;
using com.zalrotor.domain.domain.dictio;
using UnityEngine;
using System;
using com.zalrotor.airong.threads;

namespace com.zalrotor.domain.platforms.android {
	public class AndroidNativeHandler : NativeCom {
		private readonly AndroidNativeListener listener;

		public AndroidNativeHandler (NativeListener listener) {
			// The proxy is created once and reused for every plugin call, so all replies reach the
			// same NativeListener.
			this.listener = new AndroidNativeListener (listener);
		}
		public void initiate() {

		}

		public void showDialog (string id, string title, string message, string buttonText, string button2Text = "")
		{
			using (var pluginClass = new AndroidJavaClass(AndroidNativeListener.AndroidNativeClassName))
			using (var UnityPlayer = new AndroidJavaClass(AndroidNativeListener.UnityActivityClassName))
			using (var activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))

				pluginClass.CallStatic ("showDialog", activity, listener, id, title, message, buttonText, button2Text);
		}

		public void showInputDialog (string id, string title, string message, string blockTitle, string blockMessage, string buttonText)
		{
			using (var pluginClass = new AndroidJavaClass(AndroidNativeListener.AndroidNativeClassName))
			using (var UnityPlayer = new AndroidJavaClass(AndroidNativeListener.UnityActivityClassName))
			using (var activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))

				pluginClass.CallStatic ("showInputDialog", activity, listener, id, title, message, blockTitle, blockMessage, buttonText);
		}

		public void askForHardwareId() {

			// Defaults to false when the key has never been stored.
			var never = ZalrotorLocalStorage.ME.GetBool ("neverGrant", false);

			// A stored hardwareId answer is used only while neverGrant is false: a stored true
			// goes to setHardwareId, and a stored false replies unsuccessful at once. With no
			// stored answer, or with neverGrant set, the dialog is shown, and neverGrant swaps the
			// confirm button to a different dictionary entry.
			if( ZalrotorLocalStorage.ME.Contains ("hardwareId") && !never ) {
				var has = ZalrotorLocalStorage.ME.GetBool ("hardwareId", false);

				if (has)
					setHardwareId();
				else
					listener.onAndroidReply ("setHardwareId", false, "");

			} else
				showDialog ("askForHardwareId", StaticDictio.ME.get ("permissaousuariotitle"), StaticDictio.ME.get ("permissaousuario"), ((!never) ? StaticDictio.ME.get("permissaousuariosim") : StaticDictio.ME.get("permissaousuariosettings")), StaticDictio.ME.get ("permissaousuarionao"));
		}

		public void sendToAppSettings() {
			using (var UnityPlayer = new AndroidJavaClass(AndroidNativeListener.UnityActivityClassName))
			using (var activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {

				// The package name becomes a package: URI, and an APPLICATION_DETAILS_SETTINGS
				// intent for it opens this app's page in the system settings.
				var str  = activity.Call<string>("getPackageName");

				using (var Uri = new AndroidJavaClass("android.net.Uri"))
				using (var parse = Uri.CallStatic<AndroidJavaObject>("fromParts", new object[]{"package", str, null}))
				using (var settingsIntent = new AndroidJavaObject("android.content.Intent", new object[]{"android.settings.APPLICATION_DETAILS_SETTINGS", parse })) {
					// addCategory and setFlags return the Intent, hence the AndroidJavaObject
					// return type.
					settingsIntent.Call<AndroidJavaObject> ("addCategory", "android.intent.category.DEFAULT");
					settingsIntent.Call<AndroidJavaObject> ("setFlags", 0x10000000);

					activity.Call ("startActivity", settingsIntent);
				}
			}
		}

		public void setHardwareId() {
			// Below SDK 23 the plugin is not involved, and the listener is told the request was
			// granted.
			if (SdkLevel >= 23) {
				using (var pluginClass = new AndroidJavaClass (AndroidNativeListener.AndroidNativeClassName))
				using (var UnityPlayer = new AndroidJavaClass (AndroidNativeListener.UnityActivityClassName))
				using (var activity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity"))
					pluginClass.CallStatic ("grantPermission", activity, listener);
			} else
				listener.onAndroidReply ("setHardwareId", true, "granted");
		}

		/// <summary>
		/// Reads Build.VERSION.SDK_INT, where $ is the JNI form of a nested class name; nothing is
		/// cached, so each access makes a JNI call.
		/// </summary>
		private static int SdkLevel {
			get {
				using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
					return version.GetStatic<int>("SDK_INT");
			}
		}

		public void registerNotification() {

		}

		public void clearBadgeIcon() {
			using (var UnityPlayer = new AndroidJavaClass(AndroidNativeListener.UnityActivityClassName))
			using (var activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) 
			{
				// getSystemService("notification") returns the NotificationManager, and cancelAll
				// removes every notification this app has posted.
				using (AndroidJavaObject notificationService = activity.Call<AndroidJavaObject>( "getSystemService", "notification"))
					notificationService.Call("cancelAll");
			}
		}

		/// <summary>
		/// Returns the API level as text, for example "23", not the release name.
		/// </summary>
		public string getOsVersion() {
			return AndroidNativeHandler.SdkLevel.ToString();
		}

		public void socialShare(string text, string url, string image, string subject) {
			using (var pluginClass = new AndroidJavaClass(AndroidNativeListener.AndroidNativeClassName))
			using (var UnityPlayer = new AndroidJavaClass(AndroidNativeListener.UnityActivityClassName))
			using (var activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
				pluginClass.CallStatic ("socialShare", activity, listener, text, url, image, subject);
			}
		}

		public string getDeviceGeneration() {
			return "";
		}

		public bool requestStoreReview() {
			return false;
		}

		public void showStatusBar() {}
		public void setStatusBarType(int type) {}
	}
}
