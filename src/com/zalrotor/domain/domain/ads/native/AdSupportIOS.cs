/*
 * Bridges rewarded video to native iOS functions, with only IronSourceIOSRewardedVideoCallback
 * supported as T. Init first runs the callback type's Init to fill the static handler delegates.
 * It then converts the eight delegates to function pointers and passes them, with the iOS ad unit
 * id, to the native initialize. The other methods forward straight to the native interface.
 */
using System;
using System.Collections.Generic;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.ads.ironsource;
using com.zalrotor.domain.domain.ads.model;
using com.zalrotor.domain.domain.main;

namespace com.zalrotor.domain.domain.ads.native {
    public class AdSupportIOS<T> : AdSupport where T : IOSRewardedVideoCallback {

        public AdSupportIOS(AdNetworkType networkType, Dictionary<Platform, string> adUnitIds) : base(networkType, adUnitIds) {
            
        }

        protected override Platform GetPlatform() {
            return Platform.IOS;
        }

        public override void Init() {
            // Any other T logs and throws NotImplementedException before the native side is
            // touched.
            if (typeof(T) == typeof(IronSourceIOSRewardedVideoCallback)) {
                // The instance exists only to run Init, which writes static fields, so it is not
                // kept.
                IronSourceIOSRewardedVideoCallback staticType = new IronSourceIOSRewardedVideoCallback();
                staticType.Init();
            } else {
                string message = "No implementation for T = " + typeof(T);
                Utils.Log(message);
                throw new NotImplementedException(message);
            }

            // The order follows the delegate declarations: load success, load failure, started,
            // playback error, closed, completed reward, clicked, available. The native side
            // receives the pointers only by position, so reordering would route events to the
            // wrong handler.
            IntPtr[] pointers = {
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(IOSRewardedVideoCallback.OnRewardedVideoLoadSuccessDelegate),
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(IOSRewardedVideoCallback.OnRewardedVideoLoadFailureDelegate),
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(IOSRewardedVideoCallback.OnRewardedVideoStartedDelegate),
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(IOSRewardedVideoCallback.OnRewardedVideoPlaybackErrorDelegate),
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(IOSRewardedVideoCallback.OnRewardedVideoClosedDelegate),
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(IOSRewardedVideoCallback.OnRewardedVideoCompletedRewardDelegate),
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(IOSRewardedVideoCallback.OnRewardedVideoClickedDelegate),
                System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(IOSRewardedVideoCallback.OnRewardedVideoAvailableDelegate)
            };

            // GetAdUnitIds picks the Platform.IOS entry here.
            IOSRewardedVideoNativeInterface.initialize(GetAdUnitIds(), pointers);
        }

        public override void LoadVideo() {
            IOSRewardedVideoNativeInterface.loadVideo();
        }

        public override bool HasVideo() {
            return IOSRewardedVideoNativeInterface.hasVideo();
        }

        public override void ShowVideo() {
            IOSRewardedVideoNativeInterface.showVideo();
        }
    }
}
