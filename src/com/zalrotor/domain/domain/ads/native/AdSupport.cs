/*
 * Base for per-platform native ad bridges. It keeps the platform-to-ad-unit map and lets each
 * subclass pick its own entry through GetPlatform. Init, load, check and show are left to the
 * subclass.
 */
using com.zalrotor.domain.domain.ads.model;
using System.Collections.Generic;
using com.zalrotor.domain.domain.main;
using com.zalrotor.airong.error;

namespace com.zalrotor.domain.domain.ads.native {
    public abstract class AdSupport {

        private readonly Dictionary<Platform, string> adUnitIds;
        protected readonly AdNetworkType networkType;

        protected AdSupport(AdNetworkType networkType, Dictionary<Platform, string> adUnitIds) {
            this.networkType = networkType;
            this.adUnitIds = adUnitIds;
        }

        protected string GetAdUnitIds() {
            // The Dictionary indexer throws KeyNotFoundException if this platform has no entry,
            // for example when the map came back empty.
            return adUnitIds[GetPlatform()];
        }

        protected abstract Platform GetPlatform();

        public abstract void Init();

        public abstract void LoadVideo();

        public abstract bool HasVideo();

        public abstract void ShowVideo();
    }
}
