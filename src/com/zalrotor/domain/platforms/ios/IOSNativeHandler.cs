/*
 * Carries the shared platform calls to native iOS code. initiate must run first: it hands native
 * code a GCHandle to this handler, keeps the returned helper pointer for all later calls, and
 * registers a static reply callback. Native replies come back through that callback, which turns
 * the handle back into this handler and passes the reply to its listener. Version, device
 * generation and store review go through Unity's Device API rather than native code.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.iOS;
using com.zalrotor.airong.threads;
using com.zalrotor.domain.domain.store;

namespace com.zalrotor.domain.platforms.ios {
	public class IOSNativeHandler : NativeCom {

		/// <summary>
		/// nativeClient is the GCHandle pointer that was given to initiateNativeCom, which is how a
		/// static callback finds its handler.
		/// </summary>
		internal delegate void DidReiceiveResponseCallback(IntPtr nativeClient, string methodName, bool success, string answer);


		private readonly NativeListener listener;
		private IntPtr nativeHelperPtr { get; set; }

		public IOSNativeHandler(NativeListener listener){
			this.listener = listener;
		}

		public void initiate (){
			// The GCHandle keeps this object alive and reachable from native code, so later
			// callbacks can recover it.
			nativeHelperPtr = IOSNativeExterns.NativeMethods.initiateNativeCom((IntPtr)GCHandle.Alloc(this));
			IOSNativeExterns.NativeMethods.setNativeCallbacks (nativeHelperPtr, didReceiveResponseCallback);
		}

		/// <summary>
		/// Native code holds no managed instance, so the callback is static and tagged for Mono's
		/// ahead-of-time compilation.
		/// </summary>
		[MonoPInvokeCallback(typeof(DidReiceiveResponseCallback))]
		private static void didReceiveResponseCallback(IntPtr nativeClient, string methodName, bool success, string answer) {
			IOSNativeHandler.IntPtrToNativeHandler(nativeClient).listener.onReply(methodName, success, answer);
		}

		private static IOSNativeHandler IntPtrToNativeHandler(IntPtr nativeClient) {
			return GCHandle.FromIntPtr(nativeClient).Target as IOSNativeHandler;
		}

		public void showDialog(String id, string title, string message, string buttonText, string button2Text = ""){
			IOSNativeExterns.NativeMethods.showDialog (nativeHelperPtr, title, message, buttonText);
		}

		public void showInputDialog(String id, string title, string message, string blockTitle, string blockMessage, string buttonText){}

		public void setHardwareId(){
			IOSNativeExterns.NativeMethods.setHardwareId (nativeHelperPtr);
		}

		public void askForHardwareId(){
			// On iOS, asking for the hardware id and setting it are the same native call.
			setHardwareId ();
		}

		public void sendToAppSettings(){ }

		public void registerNotification(){
		    
            // Attaching the push handler component starts registration: its Awake requests
            // permission and its Update polls for the token.
            MainThread.component.gameObject.AddComponent<IOSPushNotificationHandler> ();
		}

		public void clearBadgeIcon(){
			IOSNativeExterns.NativeMethods.clearBadgeIcon(nativeHelperPtr);
		}

		public string getOsVersion(){
			return Device.systemVersion;
		}

		public String getDeviceGeneration(){
			return Device.generation.ToString();
		}

		public bool requestStoreReview(){
			return Device.RequestStoreReview ();
		}

		public void showStatusBar(){
			// Only the iPhone X generation reaches the native call; every other device ignores the
			// request.
			switch(Device.generation){
			case DeviceGeneration.iPhoneX:
				IOSNativeExterns.NativeMethods.showStatusBar (nativeHelperPtr, false);
				break;
			}
		}

		public void setStatusBarType(int type){
			switch(Device.generation){
			case DeviceGeneration.iPhoneX:
				IOSNativeExterns.NativeMethods.setStatusBarColor (nativeHelperPtr, type);
				break;
			}
		}

		public void socialShare(string text, string url, string image, string subject){
			IOSNativeExterns.NativeMethods.showSocialSharing(nativeHelperPtr, text, url, image, subject);
		}
	}
}
