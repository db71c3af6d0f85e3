/*
 * Declares one parameterless delegate type for each native rewarded-video event, plus a static
 * field for each. A subclass's Init fills the fields, and AdSupportIOS hands them to native code
 * as function pointers.
 */
namespace com.zalrotor.domain.domain.ads.native {
    public abstract class IOSRewardedVideoCallback {
        public delegate void onRewardedVideoLoadSuccessDelegate();

        public delegate void onRewardedVideoLoadFailureDelegate();

        public delegate void onRewardedVideoStartedDelegate();

        public delegate void onRewardedVideoPlaybackErrorDelegate();

        public delegate void onRewardedVideoClosedDelegate();

        public delegate void onRewardedVideoCompletedRewardDelegate();

        public delegate void onRewardedVideoClickedDelegate();

        public delegate void onRewardedVideoAvailableDelegate();

        /// <summary>
        /// The fields are static, so they are shared by every instance and the last Init to run
        /// wins. Keeping the delegates referenced here also stops the garbage collector from
        /// freeing them while native code holds their pointers.
        /// </summary>
        public static onRewardedVideoLoadSuccessDelegate OnRewardedVideoLoadSuccessDelegate;

        public static onRewardedVideoLoadFailureDelegate OnRewardedVideoLoadFailureDelegate;

        public static onRewardedVideoStartedDelegate OnRewardedVideoStartedDelegate;

        public static onRewardedVideoPlaybackErrorDelegate OnRewardedVideoPlaybackErrorDelegate;

        public static onRewardedVideoClosedDelegate OnRewardedVideoClosedDelegate;

        public static onRewardedVideoCompletedRewardDelegate OnRewardedVideoCompletedRewardDelegate;

        public static onRewardedVideoClickedDelegate OnRewardedVideoClickedDelegate;

        public static onRewardedVideoAvailableDelegate OnRewardedVideoAvailableDelegate;

        public abstract void Init();
    }
}
