/*
 * Bridges rewarded video to a Java object through Unity's JNI helpers. Init builds a listener
 * proxy, fetches the network constant and the current Unity activity, constructs the Java video
 * object and calls its init. LoadVideo, HasVideo and ShowVideo then forward to that object by
 * method name. Init must run first, because the other calls use the object it creates.
 */
using com.zalrotor.airong.utils;
using com.zalrotor.domain.domain.ads.ironsource;
using com.zalrotor.domain.domain.ads.model;
using System.Collections.Generic;
using com.zalrotor.domain.domain.main;
using UnityEngine;

namespace com.zalrotor.domain.domain.ads.native {
    public class AdSupportAndroid : AdSupport {

        public static readonly string BASE_ANDROID_PACKAGE = "com.zalrotor.adsupport.";
        private static readonly string JAVA_TYPE_CLASS_NAME = "ZalrotorRewardedVideoType";
        private static readonly string JAVA_LOGIC_CLASS_NAME = "ZalrotorRewardedVideo";

        private AndroidJavaObject zalrotorRewardedVideo;
        private AndroidRewardedVideoBaseCallback callback;

        private readonly bool shouldLog = true;
        private readonly bool isProdEnv = false;

        public AdSupportAndroid(AdNetworkType networkType, Dictionary<Platform, string> adUnitIds) : base(networkType, adUnitIds) {}

        protected override Platform GetPlatform() {
            return Platform.ANDROID;
        }

        public override void Init() {
            
            callback = new IronSourceAndroidRewardedVideoCallback();
            
            // Reads the static field named by networkType.network from the Java type class. The
            // using blocks release these local Java references once the constructor and init call
            // are done.
            using (AndroidJavaObject javaType = new AndroidJavaClass(BASE_ANDROID_PACKAGE + JAVA_TYPE_CLASS_NAME).GetStatic<AndroidJavaObject>(networkType.network)) {
                using (AndroidJavaObject adUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")) {

                    string javaClass = BASE_ANDROID_PACKAGE + networkType.package + "." + JAVA_LOGIC_CLASS_NAME;
                    // Arguments must match a Java constructor of BASE_ANDROID_PACKAGE + package +
                    // "." + JAVA_LOGIC_CLASS_NAME, in this order: type, listener, ad unit id,
                    // activity, application context, log flag, production flag.
                    zalrotorRewardedVideo = new AndroidJavaObject(
                        javaClass, 
                        javaType, 
                            callback, 
                            GetAdUnitIds(), 
                            adUnityPlayer,
                            adUnityPlayer.Call<AndroidJavaObject>("getApplicationContext"),
                            shouldLog,
                            isProdEnv
                        );
                    
                    zalrotorRewardedVideo.Call("init");
                }
            }
        }

        public override void LoadVideo() {
            Utils.Log("Calling native loadVideo");
            zalrotorRewardedVideo.Call("loadVideo");
        }

        public override bool HasVideo() {
            Utils.Log("Calling native hasVideo");
            return zalrotorRewardedVideo.Call<bool>("hasVideo");
        }

        public override void ShowVideo() {
            Utils.Log("Calling native showVideo");
            zalrotorRewardedVideo.Call("showVideo");
        }
    }
}
