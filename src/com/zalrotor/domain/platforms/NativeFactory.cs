/*
 * Chooses the native bridge for the running platform: Android and iPhone each get their own
 * handler, and every other platform gets null.
 */
using UnityEngine;
using com.zalrotor.domain.platforms.ios;
using com.zalrotor.domain.platforms.android;

namespace com.zalrotor.domain.platforms {
	internal class NativeFactory {
		internal static NativeCom GetPlatform(NativeListener listener){
			switch(Application.platform){
			case RuntimePlatform.Android:
				return new AndroidNativeHandler(listener);
			case RuntimePlatform.IPhonePlayer:
				return new IOSNativeHandler(listener);
			case RuntimePlatform.WindowsPlayer:
				return null;
			}
			return null;
		}
	}
}
