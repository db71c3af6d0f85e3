/*
 * Supplies the static handlers that native iOS code calls for rewarded-video events. Init stores
 * each handler in the static delegate fields of IOSRewardedVideoCallback, and AdSupportIOS turns
 * those fields into function pointers for the native side. The handlers mirror the Android
 * callback. Load success and completed reward reach AdsEngine.ME's delegate fields through the
 * main thread, sound actions run on the calling thread, and the other handlers only log.
 */
using System;
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.ads.native;

namespace com.zalrotor.domain.domain.ads.ironsource {
    public class IronSourceIOSRewardedVideoCallback : IOSRewardedVideoCallback {
        /// <summary>
        /// All eight fields must be assigned, because AdSupportIOS builds a pointer from each of
        /// them right after this call.
        /// </summary>
        public override void Init() {
            OnRewardedVideoLoadSuccessDelegate = onRewardedVideoLoadSuccess;
            OnRewardedVideoLoadFailureDelegate = onRewardedVideoLoadFailure;
            OnRewardedVideoStartedDelegate = onRewardedVideoStarted;
            OnRewardedVideoPlaybackErrorDelegate = onRewardedVideoPlaybackError;
            OnRewardedVideoClosedDelegate = onRewardedVideoClosed;
            OnRewardedVideoCompletedRewardDelegate = onRewardedVideoCompletedReward;
            OnRewardedVideoClickedDelegate = onRewardedVideoClicked;
            OnRewardedVideoAvailableDelegate = onRewardedVideoAvailable;
        }

        /// <summary>
        /// Handlers are static so native code can call them through plain function pointers. Having
        /// no instance, they pass AdsEngine.ME as the event sender.
        /// </summary>
        [MonoPInvokeCallback(typeof(onRewardedVideoLoadSuccessDelegate))]
        public static void onRewardedVideoLoadSuccess() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoLoadSuccess");
            MainThread.invoke(() => {
                AdsEngine.ME.VIDEO_AVAILABLE_CALLBACK?.Invoke(AdsEngine.ME, new AdsEngine.VideoAvailableEventArgs {
                    isAvailable = true, message = null
                });
            });
        }

        [MonoPInvokeCallback(typeof(onRewardedVideoLoadFailureDelegate))]
        public static void onRewardedVideoLoadFailure() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoLoadFailure");
        }

        [MonoPInvokeCallback(typeof(onRewardedVideoStartedDelegate))]
        public static void onRewardedVideoStarted() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoStarted");
            AdsEngine.ME.soundPauseAction();
        }

        [MonoPInvokeCallback(typeof(onRewardedVideoPlaybackErrorDelegate))]
        public static void onRewardedVideoPlaybackError() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoPlaybackError");
            AdsEngine.ME.soundResumeAction();
        }

        [MonoPInvokeCallback(typeof(onRewardedVideoClosedDelegate))]
        public static void onRewardedVideoClosed() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoClosed");
            AdsEngine.ME.soundResumeAction();
        }

        [MonoPInvokeCallback(typeof(onRewardedVideoCompletedRewardDelegate))]
        public static void onRewardedVideoCompletedReward() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoLoadSuccess");
            // Sound resumes before the reward delegate is queued. onRewardedVideoClosed also
            // resumes it, so both may run for one video.
            AdsEngine.ME.soundResumeAction();
            MainThread.invoke(() => { AdsEngine.ME.VIDEO_REWARDED_CALLBACK?.Invoke(AdsEngine.ME); });
        }

        [MonoPInvokeCallback(typeof(onRewardedVideoClickedDelegate))]
        public static void onRewardedVideoClicked() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoClicked");
        }

        [MonoPInvokeCallback(typeof(onRewardedVideoAvailableDelegate))]
        public static void onRewardedVideoAvailable() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoAvailable");
        }
    }

    /// <summary>
    /// Mono and IL2CPP recognise this attribute by name, so a local empty definition is enough to
    /// mark the handlers as callable from native code.
    /// </summary>
    internal sealed class MonoPInvokeCallbackAttribute : Attribute {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}
