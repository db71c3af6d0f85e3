/*
 * Downloads a game's asset bundles into Unity's local cache by version and serves assets from an
 * in-memory lookup keyed by runtime type, then by lowercased file name. CacheAssets() handles
 * bundleNames one at a time and skips versions already cached. CacheAndReturn starts every
 * download at once, waits on a shared completion counter and then calls back.
 * LoadAllAssetsInBundle fills the lookup from a loaded bundle and records it in bundlesStatus so
 * it is not loaded twice. GetAsset checks the lookup first, then falls back to the font, sound or
 * generic bundle, while voice lines go through GetLocution.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.controllers;

namespace com.zalrotor.domain.asset
{
    /// <summary>
    /// This type of asset controller has the concept of 'caching' the assets
    ///
    /// The caching allows the asset bundles to remain cached in a local hard drive maintaining the
    /// versioning of the file locally
    /// </summary>
    public abstract class CacheableAssetController : AssetController
    {
        //------------------------------------------------------------------------------------------

        // this needs to be here because the unity in-editor asset bundle builder does not support
        // create multiple bundles in the same file, as said in the doc :
        // "Next, select any files or folders that you want to place in one of your AssetBundles in
        // the Project View. In the Inspector, there is an AssetBundle dropdown at the bottom. Click
        // and select "New" from the bottom of the list (if this is the first time you have bundled
        // a file). You can also select an existing AssetBundle or None." So for one AssetBundle per
        // file and folder, Unity handles it, but for multiple scripted AssetBundles in the same
        // folder and same file, it doesn't :/
        protected readonly List<BundleType> bundlesStatus = new List<BundleType>();

        // the type of the asset is the key and the unique string name of the asset as its value
        protected readonly Dictionary<System.Type, Dictionary<string, Object>> assets =
                new Dictionary<System.Type, Dictionary<string, Object>>();

        //------------------------------------------------------------------------------------------

        public IEnumerator CacheAssets()
        {
            // Each bundle's address is this prefix plus its name, and that string together with
            // currentVersion is what Unity's cache is checked against.
            var bundleAddress = url + platformFolder +
                                versionFolder;

            for (var i = 0; i < bundleNames.Count; i++)
            {
                var bundleName = bundleNames[i];

                // A bundle already cached at this version is skipped, so a rerun after an
                // interruption fetches only what is missing.
                if (Caching.IsVersionCached(bundleAddress + bundleName,
                        currentVersion))
                {
                    continue;
                }

                // Unrecognised names are logged and passed over, and no download starts for them.
                var type = resolveBundleType(bundleName);

                if (type == null)
                {
                    Utils.log("bundle name " + bundleName);
                    Utils.logError("unknown bundle type");
                }
                else
                {
                    // Downloads here run one after another, each awaited before the next, while
                    // CacheAndReturn starts them all in parallel.
                    yield return DownloadAssetBundle(bundleName, type,
                        currentVersion, i);

                    // Unload(false) frees the bundle but keeps objects already loaded from it,
                    // because this pass only fills the on-disk cache.
                    bundles[type]?.Unload(false);
                }

                // Reached for downloaded and unknown names but not for cached ones, because the
                // continue above jumps past it.
                bundleDownloaded = null;
            }

            // A download error is only cleared here and not retried, and the names are dropped
            // below either way.
            if (downloadError)
                downloadError = false;

            bundleNames.Clear();
        }

        public void CacheAssets(string[] assetIds, UnityAction returnAction)
        {
            SetIds(assetIds);
            // bundleNames itself is passed, not a copy, so the Clear at the end of CacheAndReturn
            // empties the controller's own list.
            StartCoroutine(CacheAndReturn(bundleNames, returnAction));
        }

        public IEnumerator CacheAndReturn(List<string> bundleStrs, UnityAction returnAction)
        {
            // Keeps the player running while unfocused so downloads are not paused, and the flag
            // is left on afterwards.
            Application.runInBackground = true;
            // Progress state is reset on every call, and downloadArray is sized to the list so
            // that each index i passed below has a slot.
            totalDownload = bundleStrs.Count;
            downloadArray = new float[bundleStrs.Count];
            downloadComplete = 0;

            Utils.print(() => "CACHING BUNDLES " + GetType().ToString().Split('.').Last()
                          + " " + VariantController.ME.variant);

            for (int i = 0; i < bundleStrs.Count; i++)
            {
                var bundleName = bundleStrs[i];

                var type = resolveBundleType(bundleName);
                if (type == null)
                {
                    Utils.log("bundle name " + bundleName);
                    Utils.logError("unknown bundle type");
                    downloadComplete++;
                }
                else
                {
                    // Each download is started as its own coroutine and not awaited, so all
                    // bundles are fetched at the same time.
                    StartCoroutine(DownloadAssetBundle(
                        bundleName, type, currentVersion, i));
                }
            }

            // This is the only join point. A name with an unresolved type starts no download and
            // counts as done, as a failed download does.
            yield return new WaitWhile(() => downloadComplete < bundleStrs.Count);

            if (downloadError)
            {
                downloadError = false;
                // On error the whole list is started again, including bundles that already
                // succeeded, and returnAction fires only from a pass that ends without an error.
                yield return CacheAndReturn(bundleStrs, returnAction);
                yield break;
            }

            bundleStrs.Clear();
            returnAction?.Invoke();
        }

        //------------------------------------------------------------------------------------------

        public override T GetAsset<T>(string assetName)
        {
            // A null or empty sound name returns here, so it never reaches ToLower below.
            if (typeof(T) == typeof(AudioClip) && string.IsNullOrEmpty(assetName))
            {
                Utils.LogWarning("sound not found " + assetName);
                return default(T);
            }

            // The lookup stores keys lowercased, so "Menu_Click" is looked up as "menu_click", and
            // the bundle fallbacks use the same lowered name.
            assetName = assetName.ToLower();

            // if it's cached, just return it
            if (assets.TryGetValue(typeof(T), out var assetsOfType) &&
                assetsOfType.TryGetValue(assetName, out var aObj))
                return (T) (object) aObj;

            // if it's not cached, the tries to load it from the right place
            AssetBundle bundle;

            // handle special types, like fonts and audio clips
            if (typeof(T) == typeof(Font))
            {
                // fonts are loaded from the fonts bundle

                // A font is loaded straight from the FONT bundle on every call and is never added
                // to the lookup.
                if (bundles.TryGetValue(FONT, out bundle) && bundle.Contains(assetName))
                    return bundle.LoadAsset<T>(assetName);

                Utils.LogWarning("font not found " + assetName);
                return default(T);
            }

            if (typeof(T) == typeof(AudioClip))
            {
                // sounds are loaded from the sounds bundle

                if (bundles.TryGetValue(SOUND, out bundle) && bundle.Contains(assetName))
                {
                    return bundle.LoadAsset<T>(assetName);
                }
                    
                // locutions are loaded from the locutions bundles

                if (!(bundles.TryGetValue(LOCUTION_MALE, out var male) && male.Contains(assetName))
                    && !(bundles.TryGetValue(LOCUTION_FEMALE, out var female) && female.Contains(assetName)))
                {
                    Utils.LogWarning("sound not found " + assetName);
                    return default(T);
                }
                    
                // A name found only in a voice bundle is refused, because choosing between the
                // male and female files needs the voiceId that GetLocution takes.
                Utils.LogWarning("Use GetLocution method!");
                return default(T);

            }

            // other types of object are loaded from the generic bundle

            if (!bundles.ContainsKey(GENERIC) || bundles[GENERIC] == null)
                return default(T);

            bundle = bundles[GENERIC];
            if (bundle.Contains(assetName))
                return bundle.LoadAsset<T>(assetName);
            Utils.LogWarning("generic asset not found " + assetName);
            return default(T);
        }
        
        /// <summary>
        /// voiceId 1 reads the plain name from LOCUTION_MALE, and voiceId 2 reads the name plus
        /// "_fem" from LOCUTION_FEMALE, so "hello" with 2 loads "hello_fem". Any other id returns
        /// null. The name is not lowercased here.
        /// </summary>
        public override AudioClip GetLocution(string assetName, int voiceId)
        {
        
            if (bundles.TryGetValue(LOCUTION_MALE, out var male) && male.Contains(assetName) && voiceId == 1)
                return male.LoadAsset<AudioClip>(assetName);

            if (bundles.TryGetValue(LOCUTION_FEMALE,
                    out var female) && female.Contains(assetName+"_fem")
                                    && voiceId == 2)
                return female.LoadAsset<AudioClip>(assetName+"_fem");
        
            Utils.LogWarning("locution not found " + assetName + " | " + voiceId);
            return null;
        }

        //------------------------------------------------------------------------------------------

        protected IEnumerator LoadAllAssetsInBundle(BundleType assetBundle)
        {
            // when a new version of the assets is downloaded we will have to reload all the assets
            // for now please don't include the same asset in the same bundle twice, like a sound.
            if (bundlesStatus.Contains(assetBundle))
            {
                // A second pass would only log every asset as a duplicate.
                Utils.logWarning("trying to load assets that are already loaded");
                yield break;
            }

            // for all the bundles to be loaded we get all the bundle assets (paths) and load them
            var bundle = bundles[assetBundle];

            var assetPaths = bundle.GetAllAssetNames();
            foreach (var assetPath in assetPaths)
            {
                // load the asset
                var splitPath = assetPath.Split('/');
                // The key is the file name without folders or extension, so
                // "assets/ui/play_button.prefab" becomes "play_button", and "icon.big.png" becomes
                // "icon".
                var assetName = splitPath[splitPath.Length - 1].Split('.')[0].ToLower();

                // A bundle unloaded in the meantime ends the loop without marking the bundle
                // loaded, so a later call can start over.
                if (bundle == null)
                {
                    yield break;
                }

                var request = bundle.LoadAssetAsync(assetPath);
                yield return request;

                //----------------------------------------------------------------------------------

                if (request.asset == null)
                {
                    Utils.print("--------> null asset loaded " + assetName);
                    continue;
                }

                // Assets are filed under their exact runtime type, so GetAsset<T> finds them only
                // when T is that type.
                var aType = request.asset.GetType();

                // animator controllers are stored under the runtime animator controller type
                if (aType.ToString().Contains("AnimatorController"))
                    aType = typeof(RuntimeAnimatorController);

                if (!assets.TryGetValue(aType, out var dictio))
                {
                    assets.Add(aType, new Dictionary<string, Object>
                    {
                        {assetName, request.asset}
                    });
                }

                else
                {
                    // When two assets of one type share a name, the first stays and the later one
                    // is only logged.
                    if (!dictio.TryGetValue(assetName, out var obj))
                    {
                        dictio.Add(assetName, request.asset);
                    }
                    else
                    {
                        Utils.log("duplicate asset=" + assetName + " " + obj);
                    }
                }

                // At most one asset is loaded per frame, so a bundle takes at least as many frames
                // as it has assets.
                yield return new WaitForEndOfFrame();
            }

            // and set that the texture bundle has been loaded
            bundlesStatus.Add(assetBundle);
        }

        //------------------------------------------------------------------------------------------

        protected override IEnumerator DoUnloadAssets(UnityAction postAction)
        {
            Utils.print("Cacheable assets unload");

            foreach (var dic in assets)
            {
                Utils.print("dic type " + dic.Key);

                // allowDestroyingAssets must be true to destroy assets that came from bundles.
                foreach (var obj in dic.Value)
                    DestroyImmediate(obj.Value, true);

                dic.Value.Clear();
            }

            yield return new WaitForEndOfFrame();

            assets.Clear();
            bundlesStatus.Clear();

            yield return base.DoUnloadAssets(postAction);
        }

        //------------------------------------------------------------------------------------------

        public override IEnumerator Reset()
        {
            // Stops every coroutine on this component, including downloads and loads still in
            // flight.
            StopAllCoroutines();

            yield return new WaitForEndOfFrame();
            // The objects are only dropped from the lookup here, not destroyed as in
            // DoUnloadAssets.
            foreach (var type in assets)
                type.Value.Clear();

            yield return new WaitForEndOfFrame();
            assets.Clear();
            bundlesStatus.Clear();

            yield return base.Reset();
        }

        //------------------------------------------------------------------------------------------
    }
}
