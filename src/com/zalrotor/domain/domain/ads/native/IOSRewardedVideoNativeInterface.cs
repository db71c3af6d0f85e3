/*
 * Native bindings resolved inside the iOS build: initialize with an ad unit id and callback
 * function pointers, then load, check for and show a rewarded video.
 */
using System;
using System.Runtime.InteropServices;

namespace com.zalrotor.domain.domain.ads.native
{
    internal static class IOSRewardedVideoNativeInterface
	{
		[DllImport("__Internal", CharSet = CharSet.Auto, BestFitMapping = false, ThrowOnUnmappableChar = true)]
		internal static extern void initialize(string adUnitId, IntPtr[] funcPointers);

		[DllImport("__Internal")]
		internal static extern void loadVideo();

		[DllImport("__Internal")]
		internal static extern bool hasVideo();

		[DllImport("__Internal")]
		internal static extern void showVideo();
	}
}
