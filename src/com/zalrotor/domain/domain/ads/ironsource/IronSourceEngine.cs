/*
 * Runs IronSource rewarded video through a platform-specific AdSupport object. The Android and iOS
 * subclasses load the network's keys, build the matching AdSupport and then call the shared
 * Activate. That Activate initialises the native side, starts a timer driven by the config's wait
 * value, and finally marks the engine active. Each timer tick either requests a new video or, if
 * one is already loaded, reports availability on the main thread. ShowVideo and
 * RequestRewardBasedVideo do nothing until the engine is active.
 */
using com.zalrotor.airong.threads;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.ads.model;
using com.zalrotor.domain.domain.ads.native;
using com.zalrotor.domain.domain.main;
using System;

namespace com.zalrotor.domain.domain.ads.ironsource {
    public abstract class IronSourceEngine : AdsEngine {

        protected AdSupport adSupport;

        protected IronSourceEngine(Platform platform, Action soundPauseAction, Action soundResumeAction) : base(platform, soundPauseAction, soundResumeAction) {
        }

        public override AdNetworkType GetNetworkType() {
            return AdNetworkType.IRONSOURCE;
        }

        /// <summary>
        /// Relies on the subclass having set adSupport and loaded adsConfig through
        /// getKeysForPlatform. base.Activate runs last, so isActive stays false until the native
        /// side and the timer are set up.
        /// </summary>
        public override void Activate() {
            Utils.Log("IronSourceEngine.Activate. Platform = " + platform.ToString());

            adSupport.Init();

            StartRecurrentAdLoading();

            base.Activate();
        }

        private void StartRecurrentAdLoading() {
            int time = adsConfig.rewarded_video.wait;
            Utils.Log("IronSourceEngine.StartRecurrentAdLoading every [" + time + "] seconds");
            // wait is in seconds, and multiplying by 1000L keeps the product a long, so a wait of
            // 30 gives 30000 ms.
            new SimpleTimer(time * 1000L, true, () => {
                Utils.log("IronSourceEngine.Activate inner task (recurrent ad loader)");
                if (!adSupport.HasVideo()) {
                    // Loads without showing, so a tick never puts a video on screen by itself.
                    RequestRewardBasedVideo(false);
                } else {
                    MainThread.invoke(() => {
                        AdsEngine.ME.VIDEO_AVAILABLE_CALLBACK?.Invoke(this, new AdsEngine.VideoAvailableEventArgs {
                            isAvailable = true, message = null
                        });
                    });
                }
            }, true);
        }

        public override void ShowVideo() {
            if (!isActive()) {
                Utils.Log("IronSourceEngine not initialized");
                return;
            }
            Utils.Log("IronSourceEngine.ShowVideo");
            if (adSupport.HasVideo()) {
                adSupport.ShowVideo();
            }
        }

        public override void RequestRewardBasedVideo(bool shouldShow = false) {
            if (!isActive()) {
                Utils.Log("IronSourceEngine not initialized");
                return;
            }
            Utils.Log("IronSourceEngine.RequestRewardBasedVideo");
            adSupport.LoadVideo();
            // A video is shown here only if the caller asked for it and one is already available
            // right after LoadVideo was called.
            if (adSupport.HasVideo() & shouldShow) {
                adSupport.ShowVideo();
            }
        }
    }

    public class IronSourceEngineAndroid : IronSourceEngine {
        public IronSourceEngineAndroid(Platform platform, Action soundPauseAction, Action soundResumeAction) : base(platform, soundPauseAction, soundResumeAction) { }

        public override void Activate() {
       
            var keysForPlatform = getKeysForPlatform();

            // With no keys the method returns without calling base.Activate, so adSupport stays
            // null and the engine stays inactive.
            if (keysForPlatform.Count == 0) {
                Utils.logError("Could not find configuration for IronSource network. Initialization cancelled.");
            } else {
                adSupport = new AdSupportAndroid(GetNetworkType(), keysForPlatform);

                base.Activate();
            }
        }
    }
    
    public class IronSourceEngineIOS : IronSourceEngine {
        public IronSourceEngineIOS(Platform platform, Action soundPauseAction, Action soundResumeAction) : base(platform, soundPauseAction, soundResumeAction) { }

        public override void Activate() {
            
            var keysForPlatform = getKeysForPlatform();

            if (keysForPlatform.Count == 0) {
                Utils.logError("Could not find configuration for IronSource network. Initialization cancelled.");
            } else {
                adSupport = new AdSupportIOS<IronSourceIOSRewardedVideoCallback>(GetNetworkType(), keysForPlatform);

                base.Activate();
            }
        }
    }
}
