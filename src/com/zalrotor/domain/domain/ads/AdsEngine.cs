/*
 * Defines the common shape of a rewarded-video ad engine, plus a sandbox engine that only logs.
 * Each engine gets a platform and two sound actions, which native callbacks run when a video
 * starts and stops. Callbacks report availability and rewards through the two delegate fields.
 * Subclasses read their network keys from the stored ads config through getKeysForPlatform. They
 * finish Activate with the base call, which sets the flag that isActive reports.
 */
using System;
using com.zalrotor.domain.domain.ads.config;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.main;
using UnityEngine;
using System.Collections.Generic;
using com.zalrotor.domain.domain.ads.model;

namespace com.zalrotor.domain.domain.ads {
    public abstract class AdsEngine {

        /// <summary>
        /// Shared instance that the native callback classes read to reach the sound actions and
        /// delegate fields. They use it without a null check, so it must be assigned before any
        /// native event arrives.
        /// </summary>
        public static AdsEngine ME;
        private static readonly string CONFIG_KEY = "ads.config";

        protected readonly Platform platform;
        public readonly Action soundPauseAction;
        public readonly Action soundResumeAction;

        public delegate void VideoAvailableCallback(object sender, VideoAvailableEventArgs e = null);
        public delegate void VideoRewardedCallback(object sender, EventArgs e = null);

        //subscribe to know when video is closed
        public VideoRewardedCallback VIDEO_REWARDED_CALLBACK;

        //subscribe to know when video was loaded from engine
        public VideoAvailableCallback VIDEO_AVAILABLE_CALLBACK;

        public class VideoAvailableEventArgs : EventArgs {
            //will tell us if ad is available (and is actually loaded in device) or not
            public bool isAvailable { get; set; }
            //will contain a message in case was not able to load
            public string message { get; set; }
        }

        protected AdsConfig adsConfig;

        public abstract AdNetworkType GetNetworkType();

        /// <summary>
        /// Becomes true only through Activate. The IronSource engines check it, so they ignore show
        /// and load requests made before setup finishes.
        /// </summary>
        private bool initiated = false;

        protected AdsEngine(Platform platform, Action soundPauseAction, Action soundResumeAction) {
            this.platform = platform;
            this.soundPauseAction = soundPauseAction;
            this.soundResumeAction = soundResumeAction;
        }

        public virtual void Activate() {
            initiated = true;
        }

        public abstract void ShowVideo();

        public abstract void RequestRewardBasedVideo(bool shouldShow = false);

        public bool isActive() {
            return initiated;
        }

        /// <summary>
        /// Reads the raw JSON text stored under CONFIG_KEY and replaces adsConfig with a fresh
        /// parse on every call. JsonUtility matches JSON keys to the public field names of
        /// AdsConfig.
        /// </summary>
        protected void LoadAdsConfig() {
            Utils.Log("AdSupport.LoadAdsConfig");
            string configString = Utils.asString(CONFIG_KEY);
            adsConfig = JsonUtility.FromJson<AdsConfig>(configString);
        }

        /// <summary>
        /// Reloads the config, then scans every rewarded-video network by name alone. It keeps the
        /// keys of the last network whose upper-cased name equals this engine's network string, so
        /// a config name "ironsource" matches only if that string is "IRONSOURCE".
        /// </summary>
        protected Dictionary<Platform, string> getKeysForPlatform() {
            LoadAdsConfig();

            Dictionary<Platform, string> keysForPlatform = new Dictionary<Platform, string>();

            foreach(Network network in adsConfig.rewarded_video.networks) {
                if (network.name.ToUpper().Equals(GetNetworkType().network)) {
                    keysForPlatform = new Dictionary<Platform, string> {
                        { Platform.IOS, network.keys.iOS },
                        { Platform.ANDROID, network.keys.Android }
                    };
                }
            }
            // Stays empty when no network matched; the IronSource subclasses treat a count of zero
            // as a reason to skip activation.
            return keysForPlatform;
        }

    }

    public class DummyAdEngine : AdsEngine {

        public DummyAdEngine(Platform platform, Action soundPauseAction, Action soundResumeAction) : base(platform, soundPauseAction, soundResumeAction) {}

        public override AdNetworkType GetNetworkType() {
            return AdNetworkType.SANDBOX;
        }

        /// <summary>
        /// Loads the config only to log it before marking the engine active. No keys are needed,
        /// because ShowVideo and RequestRewardBasedVideo just log.
        /// </summary>
        public override void Activate() {
            LoadAdsConfig();
            Utils.Log("AdsConfig: " + adsConfig);
            base.Activate();
        }

        public override void ShowVideo() {
            Utils.Log("DummyAdEngine.ShowVideo");
        }

        public override void RequestRewardBasedVideo(bool shouldShow = false) {
            Utils.Log("DummyAdEngine.RequestRewardBasedVideo");
        }
    }
}
