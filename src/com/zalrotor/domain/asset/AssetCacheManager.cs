/*
 * Runs the CacheAssets pass of several controllers one at a time from a queue, inside a singleton
 * that survives scene loads. AddAssetToQueue starts the loop when idle, and DoStartCaching
 * dequeues each controller, waits for its caching coroutine and records it. StopCaching halts both
 * coroutines and requeues the interrupted controller so that a later StartCaching resumes it.
 */
using System.Collections.Generic;
using com.zalrotor.airong.dp;
using UnityEngine;

namespace com.zalrotor.domain.asset
{
    /// <summary>
    /// This class is used for download asset bundles without depend of a unique manager of a
    /// saga or game. This class holds a queue of all managers that is stored in the AssetBundle.
    /// Initial motivation for that class is 'Cache button that copies nav-player files into
    /// all games' called from NAV.
    /// </summary>
    public class AssetCacheManager : ZalrotorSingleton<AssetCacheManager>
    {
        //------------------------------------------------------------------------------------------

        private readonly Queue<CacheableAssetController> assetQueue = new Queue<CacheableAssetController>();
        /// <summary>
        /// This list is never cleared, so each controller is cached at most once during the
        /// lifetime of this object.
        /// </summary>
        private readonly List<CacheableAssetController> cachedAssets = new List<CacheableAssetController>();

        //------------------------------------------------------------------------------------------
        private CacheableAssetController currentController;
        private Coroutine          managerRoutine;
        private Coroutine          cacheRoutine;
        private bool               isCaching;
        //------------------------------------------------------------------------------------------

        public override void Awake()
        {
            base.Awake();
            // The object is kept across scene loads, so a queue started in one scene keeps running
            // in the next.
            DontDestroyOnLoad(this.gameObject);
        }

        //------------------------------------------------------------------------------------------

        public void AddAssetToQueue(CacheableAssetController controller)
        {
            assetQueue.Enqueue(controller);
            if (!isCaching) StartCaching();
        }

        //------------------------------------------------------------------------------------------

        public void StartCaching()
        {
            if (!isCaching) managerRoutine = StartCoroutine(DoStartCaching());
        }

        private System.Collections.IEnumerator DoStartCaching()
        {
            // Guards against two loops running at once when StartCaching is called directly.
            if (isCaching || assetQueue.Count == 0) yield break;
            isCaching = true;

            while (assetQueue.Count > 0)
            {
                // begin caching while there are elements in the queue
                currentController = assetQueue.Dequeue();
                if (cachedAssets.Contains(currentController)) continue;

                // The inner coroutine is kept apart because stopping the outer one does not stop a
                // coroutine it started, so StopCaching stops both.
                cacheRoutine = StartCoroutine(currentController.CacheAssets());
                yield return cacheRoutine;

                cacheRoutine = null;
                cachedAssets.Add(currentController);
            }

            isCaching = false;
        }

        //------------------------------------------------------------------------------------------

        public void StopCaching()
        {
            if (!isCaching) return;
            
            if (managerRoutine != null) StopCoroutine(managerRoutine);
            if (cacheRoutine != null) StopCoroutine(cacheRoutine);
            
            // The interrupted controller goes to the back of the queue. When it runs again,
            // CacheAssets skips bundles already cached at this version.
            assetQueue.Enqueue(currentController);
            isCaching = false;
        }
    }
}
