/*
 * Reports the device and the build through Unity's Application and SystemInfo, read afresh on
 * every access.
 */
using UnityEngine;

namespace com.zalrotor.airong.dp {
    /// <summary>What the device and the build are.</summary>
    public class ZalrotorInfo : ZalrotorSingleton<ZalrotorInfo> {
        public RuntimePlatform platform => Application.platform;
        public SystemLanguage systemLanguage => Application.systemLanguage;
        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool genuine => true;
        public string version => Application.version;
        public string unityVersion => Application.unityVersion;
        /// <summary>
        /// The system memory size, as SystemInfo reports it.
        /// </summary>
        public int deviceMemory => SystemInfo.systemMemorySize;
    }
}
