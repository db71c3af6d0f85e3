/*
 * Base proxy that implements a Java listener interface for rewarded-video events. Unity routes
 * each Java call to the C# method of the same name, so the seven abstract method names must match
 * the interface exactly. The constructor names the interface as BASE_ANDROID_PACKAGE followed by
 * LISTENER_BASE_PACKAGE.
 */
using com.zalrotor.airong.utils;
using com.zalrotor.airong.threads;
using UnityEngine;

namespace com.zalrotor.domain.domain.ads.native {
    public abstract class AndroidRewardedVideoBaseCallback : AndroidJavaProxy {

        private static readonly string LISTENER_BASE_PACKAGE = "ZalrotorRewardedVideoListener";

        public abstract void onRewardedVideoLoadSuccess();
        public abstract void onRewardedVideoLoadFailure();
        public abstract void onRewardedVideoStarted();
        public abstract void onRewardedVideoPlaybackError();
        public abstract void onRewardedVideoClosed();
        public abstract void onRewardedVideoCompletedReward();
        public abstract void onRewardedVideoClicked();

        protected AndroidRewardedVideoBaseCallback() : base($"{AdSupportAndroid.BASE_ANDROID_PACKAGE}{LISTENER_BASE_PACKAGE}") {}
    }
}
