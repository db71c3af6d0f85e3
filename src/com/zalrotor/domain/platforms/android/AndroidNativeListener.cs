/*
 * Proxy for the Java listener interface named by AndroidListenerClassName. The plugin calls
 * onAndroidReply on whatever thread it uses, and the reply reaches the wrapped NativeListener on
 * Unity's main thread, directly or through MainThread.invoke.
 */
using UnityEngine;
using com.zalrotor.airong.threads;

namespace com.zalrotor.domain.platforms.android {
	public class AndroidNativeListener : AndroidJavaProxy {
		private readonly NativeListener listener;

		/// <summary>
		/// These names are looked up at runtime and must match the Java classes exactly.
		/// </summary>
		public const string UnityActivityClassName = "com.unity3d.player.UnityPlayer";
		public const string AndroidNativeClassName = "com.elrilix.androidnativecom.AndroidNativeHandler";
		public const string AndroidListenerClassName = "com.elrilix.androidnativecom.NativeListener";

		internal AndroidNativeListener (NativeListener listener) : base (AndroidListenerClassName) {
			this.listener = listener;
		}

		/// <summary>
		/// Java dispatches to this method by name, so renaming it breaks the callback.
		/// </summary>
		public void onAndroidReply(string methodName, bool success, string answer) {
			if (MainThread.isMainThread()) 
				listener.onReply (methodName, (bool)success, (string)answer);
			else
				MainThread.invoke(() => listener.onReply (methodName, (bool)success, (string)answer));
		}
	}
}
