/*
 * Receives rewarded-video events from the Java listener and forwards them to the shared
 * AdsEngine.ME. Load success and completed reward are posted to the main thread before the
 * delegate fields are invoked. Sound pause and resume run directly on the calling thread. Load
 * failure and clicks are only logged.
 */
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.ads.native;

namespace com.zalrotor.domain.domain.ads.ironsource {
    public class IronSourceAndroidRewardedVideoCallback : AndroidRewardedVideoBaseCallback {
        public override void onRewardedVideoLoadSuccess() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoLoadSuccess");
            MainThread.invoke(() => {
                AdsEngine.ME.VIDEO_AVAILABLE_CALLBACK?.Invoke(this, new AdsEngine.VideoAvailableEventArgs {
                    isAvailable = true, message = null
                });
            });
        }

        public override void onRewardedVideoLoadFailure() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoLoadFailure");
        }

        public override void onRewardedVideoStarted() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoStarted");
            // Pauses game sound for playback. Closed, playback error and completed reward each
            // resume it, so resume can run more than once for one video.
            AdsEngine.ME.soundPauseAction();
        }

        public override void onRewardedVideoPlaybackError() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoPlaybackError");
            AdsEngine.ME.soundResumeAction();
        }

        public override void onRewardedVideoClosed() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoClosed");
            AdsEngine.ME.soundResumeAction();
        }

        public override void onRewardedVideoCompletedReward() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoLoadSuccess");
            AdsEngine.ME.soundResumeAction();
            // Sound resumes first, then the reward delegate is queued on the main thread with this
            // callback as sender.
            MainThread.invoke(() => { AdsEngine.ME.VIDEO_REWARDED_CALLBACK?.Invoke(this); });
        }

        public override void onRewardedVideoClicked() {
            Utils.Log("IronSourceEngine.AdRewardedVideoBaseCallback.onRewardedVideoClicked");
        }
    }
}
