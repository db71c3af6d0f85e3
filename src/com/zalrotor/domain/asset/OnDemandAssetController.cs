/*
 * Defers loading bundle contents: PreWarmAssets reports ready at once, and until WarmAssets has
 * run, GetAsset looks names up directly in each bundle that is not a sprite or GAME bundle.
 * WarmAssets loads the priority bundles first, then the other bundles that are not GAME, SPRITE or
 * priority, one at a time. It then switches GetAsset to the base lookup, and unload or reset
 * switches it back.
 */
using System.Collections;
using System.Collections.Generic;
using com.zalrotor.airong.utils;
using UnityEngine;

namespace com.zalrotor.domain.asset
{
    public abstract class OnDemandAssetController : CacheableAssetController
    {
        protected bool warmedAssets;

        /// <summary>
        /// Clearing first lets sheets be replaced without an unload, where the base method would
        /// throw.
        /// </summary>
        public override void SetSpriteSheet(string[] spriteSheets)
        {
            ClearSpriteSheets();
            base.SetSpriteSheet(spriteSheets);
        }

        /// <summary>
        /// Sprites are dropped from the cache but not destroyed.
        /// </summary>
        public void ClearSpriteSheets()
        {
            spriteSheets = null;
            spriteHash.Clear();
        }

        public override T GetAsset<T>(string assetName)
        {
            if (warmedAssets)
                return base.GetAsset<T>(assetName);

            // The name is lowercased before both the Contains check and the load.
            assetName = assetName.ToLower();

            foreach (var variable in bundles)
            {
                if (variable.Key == SPRITE || variable.Key == LEVEL_SPRITE || variable.Key == GAME)
                    continue;

                if (variable.Value.Contains(assetName))
                    return variable.Value.LoadAsset<T>(assetName);
            }

            Utils.LogWarning("asset of type " + typeof(T) + " not found " + assetName);
            return default;
        }

        protected override IEnumerator PreWarmAssets(System.Action bundleReturn)
        {
            bundleReturn();
            yield break;
        }

        public void WarmAssets(System.Action bundleReturn)
        {
            StartCoroutine(DoWarmAssets(bundleReturn));
        }

        private IEnumerator DoWarmAssets(System.Action bundleReturn)
        {
            foreach (var b in PRIORITY_BUNDLES)
                if (bundles.ContainsKey(b))
                    yield return LoadAllAssetsInBundle(b);

            foreach (var bundleType in bundles.Keys)
            {
                if (bundleType == GAME || bundleType == SPRITE || bundleType.priority)
                    continue;
                yield return LoadAllAssetsInBundle(bundleType);
            }
            warmedAssets = true;
            bundleReturn?.Invoke();

        }

        protected override IEnumerator DoUnloadAssets(UnityEngine.Events.UnityAction postAction)
        {
            yield return base.DoUnloadAssets(postAction);
            // The flag resets only after the base coroutine has already invoked postAction.
            warmedAssets = false;
        }

        public override IEnumerator Reset()
        {
            yield return base.Reset();
            warmedAssets = false;
        }
    }
}
