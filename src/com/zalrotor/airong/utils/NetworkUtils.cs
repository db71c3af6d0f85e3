/*
 * Names the connection from Application.internetReachability; a local-area link of any kind
 * reports wifi.
 */
using UnityEngine;

namespace com.zalrotor.airong.utils {
    public static class NetworkUtils {
        /// <summary>"wifi", "mobile" or "none".</summary>
        public static string networkType() {
            switch (Application.internetReachability) {
                case NetworkReachability.ReachableViaLocalAreaNetwork: return "wifi";
                case NetworkReachability.ReachableViaCarrierDataNetwork: return "mobile";
                // NotReachable and any other value fall here.
                default: return "none";
            }
        }
    }
}
