/*
 * Screen tied to a game and a loader screen that can queue its assets for preloading.
 * SetController must be called before PreLoadAssets, which otherwise throws. Preloading is skipped
 * on the CANVAS platform and when device memory is below 1536; otherwise the controller receives
 * the asset ids and goes into the asset cache queue.
 */
using com.zalrotor.airong.dp;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.asset;
using com.zalrotor.domain.domain.games;
using com.zalrotor.domain.domain.main;
using com.zalrotor.domain.profiles;
using System;

namespace com.zalrotor.domain.navigation
{
    public class PrimaryScreen : Screen
    {
        public Gamee Gamee { get; }
        public CacheableAssetController assetController { get; private set; }
        public string[] assetIds { get; private set; }
        public Type View { get; private set; }
        public LoaderScreen Loader { get; }
        public object Engine { get; set; }
        public PrimaryScreen(string id, Gamee gamee, LoaderScreen loader) : base(id) {
            Gamee = gamee;
            Loader = loader;
        }
        /// <summary>
        /// Stores the controller, asset ids and view type that PreLoadAssets needs.
        /// </summary>
        public void SetController(CacheableAssetController controller, string[] assetsIds, Type view) {
            assetController = controller;
            View = view;
            assetIds = assetsIds;
        }
        public void PreLoadAssets() {
            if (assetController == null) {
                Utils.log("id: " + id);
                // Logs the screen id first so the failing screen can be found.
                throw new ZalrotorException("assetController not set to pre load screen");
            }
            
            // In these cases nothing is queued, and no error is raised.
            if (BaseProfile.ME.platform == Platform.CANVAS || ZalrotorSingleton<ZalrotorInfo>.ME.deviceMemory < 1536)
                return;

            assetController.SetIds(assetIds);
            ZalrotorSingleton<AssetCacheManager>.ME.AddAssetToQueue(assetController);
        }
    }
}
