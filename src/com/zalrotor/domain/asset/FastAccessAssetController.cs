/*
 * Loads the priority bundles completely and then calls back the caller. It then loads every
 * remaining bundle that is not GAME, SPRITE or priority, one at a time, through
 * LoadAllAssetsInBundle. The background coroutine in flight is tracked in asynCoroutines so that
 * an unload can stop it before the base class releases the bundles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.zalrotor.airong.utils;
using UnityEngine;
using UnityEngine.Events;

namespace com.zalrotor.domain.asset
{
    public abstract class FastAccessAssetController : CacheableAssetController
    {
        protected readonly List<Coroutine> asynCoroutines = new List<Coroutine>();

        protected override IEnumerator PreWarmAssets(Action bundleReturn)
        {
            foreach (var b in PRIORITY_BUNDLES)
                if (bundles.ContainsKey(b))
                    yield return LoadAllAssetsInBundle(b);

            if (bundleReturn != null) bundleReturn();
            else
                Utils.logWarning("bundle id is null");

            // Runs after the callback, so callers can go on while these load; each one is awaited
            // before the next starts.
            foreach (var bundleType in bundles.Keys)
            {
                if (bundleType == GAME || bundleType == SPRITE || bundleType.priority)
                    continue;
                var coroutine = StartCoroutine(LoadAllAssetsInBundle(bundleType));
                asynCoroutines.Add(coroutine);
                yield return coroutine;
                asynCoroutines.Remove(coroutine);
            }
        }

        public override IEnumerator Reset()
        {
            // Reset is not an iterator, so the list is cleared as soon as Reset is called, before
            // the base coroutine runs.
            asynCoroutines?.Clear();
            return base.Reset();
        }

        protected override IEnumerator DoUnloadAssets(UnityAction postAction)
        {
            Utils.print(() => "Fast access unload");
            if (asynCoroutines?.Count > 0)
            {
                asynCoroutines.ForEach(StopCoroutine);
                asynCoroutines.Clear();
            }

            yield return new WaitForEndOfFrame();
            yield return base.DoUnloadAssets(postAction);
        }
    }
}
