/*
 * Declares the entry points into the native iOS code linked into the app (__Internal).
 * initiateNativeCom takes a GCHandle to the managed handler and returns the helper pointer every
 * later call needs. setNativeCallbacks registers the function the native side calls with its
 * replies.
 */
using System;
using System.Runtime.InteropServices;

namespace com.zalrotor.domain.platforms.ios {
	public class IOSNativeExterns
	{
		internal static class NativeMethods {
			[DllImport("__Internal")] internal static extern IntPtr initiateNativeCom(IntPtr nativeClientPtr);
			[DllImport("__Internal")] internal static extern void setNativeCallbacks(IntPtr nativeHelperPtr, IOSNativeHandler.DidReiceiveResponseCallback didReceiveResponseCallback);
			/// <summary>
			/// Strings use CharSet.Auto with best-fit mapping off, so a character that cannot be
			/// converted throws instead of being quietly replaced.
			/// </summary>
			[DllImport("__Internal", CharSet = CharSet.Auto, BestFitMapping = false, ThrowOnUnmappableChar = true)] internal static extern IntPtr showDialog(IntPtr nativeHelperPtr, string title, string message, string buttonText);
			[DllImport("__Internal")] internal static extern IntPtr setHardwareId(IntPtr nativeHelperPtr);
			[DllImport("__Internal")] internal static extern IntPtr clearBadgeIcon(IntPtr nativeHelperPtr);
			[DllImport("__Internal")] internal static extern IntPtr showStatusBar(IntPtr nativeHelperPtr, bool status);
			[DllImport("__Internal")] internal static extern IntPtr setStatusBarColor(IntPtr nativeHelperPtr, int type);
			[DllImport("__Internal", CharSet = CharSet.Auto, BestFitMapping = false, ThrowOnUnmappableChar = true)] internal static extern void showSocialSharing(IntPtr nativeHelperPtr, string text, string url, string image, string subject);
		}
	}
}
