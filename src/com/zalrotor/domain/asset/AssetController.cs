/*
 * Downloads or loads Unity asset bundles, keeps one bundle per type, and serves sprites, textures
 * and scene names from them. Callers run Initiate first to set the version folder and cache hash.
 * LoadAssets then turns asset ids into bundle names and runs LoadBundles. LoadBundles starts one
 * DownloadAssetBundle coroutine per name in parallel, waits on a shared completion counter, reruns
 * the whole set after any error, and then hands off to the subclass PreWarmAssets. SetSpriteSheet
 * or SetSpriteSheetAsync later fill spriteHash, and UnloadAssets or Reset tear everything down so
 * a new set can be loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using com.zalrotor.airong.error;
using com.zalrotor.airong.utils;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.domain.dictio;
using com.zalrotor.domain.domain.i18n;
using com.zalrotor.domain.platforms;
using com.zalrotor.domain.profiles;
using DG.Tweening;
using UDebug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace com.zalrotor.domain.asset
{
    public abstract class AssetController : MonoBehaviour
    {
        /// <summary>
        /// Classifies a bundle name by the substrings it must hold; priority marks bundles that the
        /// subclasses load fully before calling back.
        /// </summary>
        public class BundleType
        {
            public readonly List<string> names;
            public readonly bool priority;

            public bool contains(string key)
            {
                // True only when the key holds every name, so "level_sprite" matches LEVEL_SPRITE,
                // LEVEL and SPRITE alike; resolveBundleType relies on ALL_BUNDLES order to pick
                // the narrowest.
                return names.All(key.Contains);
            }

            public BundleType(string[] names, bool priority = false)
            {
                this.names = names.ToList();
                this.priority = priority;
            }
        }


        public static readonly BundleType SPRITE = new BundleType(new[] {"sprite"});
        public static readonly BundleType GENERIC = new BundleType(new[] {"generic"});
        public static readonly BundleType GENERIC_PRIORITY = new BundleType(new[] {"generic", "_priority"}, true);
        public static readonly BundleType LEVEL = new BundleType(new[] {"level"});
        public static readonly BundleType LEVEL_SPRITE = new BundleType(new[] {"level", "sprite"});
        public static readonly BundleType LEVEL_PRIORITY = new BundleType(new[] {"level", "_priority"}, true);
        public static readonly BundleType SOUND = new BundleType(new[] {"sound"});

        public static readonly BundleType LOCUTION_MALE = new BundleType(new[]
        {
            "defaultmalelocution"
        });

        public static readonly BundleType LOCUTION_FEMALE = new BundleType(new[]
        {
            "defaultfemalelocution"
        });

        public static readonly BundleType FONT = new BundleType(new[] {"font"});
        public static readonly BundleType GAME = new BundleType(new[] {"game"});

        /// <summary>
        /// Order matters because resolveBundleType takes the first match: "generic_priority" must
        /// hit GENERIC_PRIORITY before GENERIC, and "level_sprite" must hit LEVEL_SPRITE before
        /// SPRITE or LEVEL.
        /// </summary>
        public static readonly BundleType[] ALL_BUNDLES =
        {
            GENERIC_PRIORITY,
            LEVEL_PRIORITY,
            LEVEL_SPRITE,
            SPRITE,
            GENERIC,
            LEVEL,
            SOUND,
            LOCUTION_MALE,
            LOCUTION_FEMALE,
            FONT,
            GAME
        };

        public static readonly BundleType[] PRIORITY_BUNDLES =
        {
            GENERIC_PRIORITY,
            LEVEL_PRIORITY
        };


        protected string mVersion;
        protected const bool LOG = true;
        protected AssetBundle bundleDownloaded;

        protected readonly List<string> bundleNames = new List<string>();

        /// <summary>
        /// Keyed by type, so a second bundle name that resolves to the same type replaces the
        /// earlier entry.
        /// </summary>
        protected readonly Dictionary<BundleType, AssetBundle> bundles = new Dictionary<BundleType, AssetBundle>();
        protected Hash128 currentVersion;
        protected string currentVariant;

        /// <summary>
        /// Counts finished, failed and skipped bundles in the current LoadBundles pass; LoadBundles
        /// waits until it equals the list length, so every path through DownloadAssetBundle must
        /// increment it exactly once.
        /// </summary>
        protected int downloadComplete;
        protected float totalDownload;
        /// <summary>
        /// One progress slot per bundle index, averaged by UpdatePercent.
        /// </summary>
        protected float[] downloadArray;

        /// <summary>
        /// Set by any failed download; LoadBundles checks it, resets it and reruns the whole list.
        /// </summary>
        protected bool downloadError;
        protected LoaderScreenController loader;
        /// <summary>
        /// Path segment per platform; the macOS editor uses the iOS bundles, and any platform not
        /// listed falls back to Android.
        /// </summary>
        protected string platformFolder
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.IPhonePlayer:
                        return  "iOS/";
                    case RuntimePlatform.WebGLPlayer:
                        return  "WebGL/";
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsEditor:
                        return  "StandaloneWindows64/";
                    default:
                        return "Android/";
                }
            }
        }

        protected string versionFolder;

        protected bool localAssets => BaseProfile.ME.isAssetLocal;

        protected abstract bool isStreamingAsset { get; }

        /// <summary>
        /// Remote root, e.g. address "cdn" and name "game" give "cdn/game/"; platformFolder,
        /// versionFolder and the bundle name are appended per download.
        /// </summary>
        protected string url => BaseProfile.ME.assetsSource.address + "/" +
                                BaseProfile.ME.assetsSource.name + "/";

        /// <summary>
        /// Sprites by name from every loaded sheet; a later sheet overwrites an earlier sprite that
        /// has the same name.
        /// </summary>
        protected readonly Dictionary<string, Sprite> spriteHash = new Dictionary<string, Sprite>();
        /// <summary>
        /// Nothing clears this set, not even unload or reset.
        /// </summary>
        private readonly HashSet<string> missingSpriteNames = new HashSet<string>();
        /// <summary>
        /// Non-null means sheets are already set for the current load.
        /// </summary>
        protected string[] spriteSheets;

        /// <summary>
        /// A following LoadBundles waits on this coroutine, so a new load does not start while old
        /// bundles are still being released.
        /// </summary>
        protected Coroutine unloadRoutine;

        public abstract T GetAsset<T>(string assetName) where T : Object;
        protected abstract IEnumerator PreWarmAssets(Action bundleReturn);

        public virtual void Initiate(LoaderScreenController loader = null)
        {
            mVersion = VersionController.ME.AssetVersion;
            this.loader = loader;
            versionFolder = mVersion + "/";
            // The decimal version times 100 becomes the cache hash text: "1.25" gives 125 and
            // Hash128.Parse("125"), while the folder becomes "1.25/".
            currentVersion = Hash128.Parse((float.Parse(mVersion, CultureInfo.InvariantCulture) * 100).ToString(CultureInfo.InvariantCulture));
            currentVariant = VariantController.ME.variant;
        }

        /// <summary>
        /// Debug dump of each loaded bundle type and its asset names; null bundles are skipped.
        /// </summary>
        public override string ToString()
        {
            var print = "TOTAL KEYS: " + bundles.Keys.Count;
            print += "\nAssets BundleLoaded:";
            foreach (var key in bundles.Keys)
            {
                var ab = bundles[key];
                if (ab == null)
                    continue;
                print += "\nBundle in " + key;

                print = ab.GetAllAssetNames().Aggregate(print, (current, t) => current + ("\nAssets Names : " + t));
            }

            return print;
        }

        /// <summary>
        /// This base version throws, so a subclass must override it before locutions can be
        /// fetched.
        /// </summary>
        public virtual AudioClip GetLocution(string assetName, int voiceId)
        {
            throw new Exception();
        }

        public string GetScene()
        {
            if (!bundles.TryGetValue(GAME, out var ab))
                return "";

            // Uses the first scene path in the GAME bundle and strips its folders and the ".unity"
            // extension, so "Assets/Scenes/Main.unity" gives "Main"; without a GAME bundle the
            // result is an empty string.
            var pathStr = ab.GetAllScenePaths()[0];
            var p = pathStr.Split('/');
            return p[p.Length - 1].Substring(0, p[p.Length - 1].Length - ".unity".Length);
        }

        public virtual void SetSpriteSheet(string[] spriteSheets)
        {
            // Sheets may be set once per load; a second call before unload or reset throws.
            if (this.spriteSheets != null)
                throw new ZalrotorException();
            this.spriteSheets = spriteSheets;

            var allAtlas = new List<Sprite[]>();
            // The canvas variant and an empty variant both use bare sheet names; streaming builds
            // always append the fixed suffix shown.
            var canvas = currentVariant == "canvas";
            var variant = isStreamingAsset ? "M13x" : VariantController.ME.GetSpriteVariant();

            // Indexing throws KeyNotFoundException when no SPRITE bundle is loaded, so LoadBundles
            // must have finished first.
            var spriteBundle = bundles[SPRITE];
            foreach (var t in spriteSheets)
            {
                // E.g. sheet "hud" with variant "hd" is looked up as "hud_hd".
                var address = !canvas && !string.IsNullOrEmpty(variant)
                    ? t + "_" + variant
                    : t;

                Utils.log("sprite adress: " + address);

                if (spriteBundle.Contains(address))
                {
                    allAtlas.Add(
                        spriteBundle.LoadAssetWithSubAssets<Sprite>(address));
                    continue;
                }


                // Falls back to the level sprite bundle; a sheet found in neither bundle is logged
                // and skipped rather than raised as an error.
                if (bundles.TryGetValue(LEVEL_SPRITE, out var levelSpriteBundle))
                {
                    if (!levelSpriteBundle.Contains(address))
                    {
                        Utils.print("spritesheet not found " + address);
                        continue;
                    }

                    allAtlas.Add(
                        levelSpriteBundle.LoadAssetWithSubAssets<Sprite>(address));
                }
                else
                {
                    Utils.print("spritesheet not found " + address);
                }
            }

            // Sub-assets are indexed by sprite name, the key that GetSprite and GetSprites look
            // up.
            foreach (var t in allAtlas)
            foreach (var spr in t)
                spriteHash[spr.name] = spr;
        }

        /// <summary>
        /// Uses the same lookup as SetSpriteSheet but with async loads; onComplete fires only after
        /// spriteHash is filled.
        /// </summary>
        public virtual void SetSpriteSheetAsync(string[] spriteSheets, UnityAction onComplete = null)
        {
            if (this.spriteSheets != null)
                throw new ZalrotorException();
            this.spriteSheets = spriteSheets;


            StartCoroutine(DoSetSpriteSheet(onComplete));
        }

        protected IEnumerator DoSetSpriteSheet(UnityAction onComplete)
        {
            var allAtlas = new List<Object[]>();
            var canvas = currentVariant == "canvas";
            var variant = isStreamingAsset ? "M13x" : VariantController.ME.GetSpriteVariant();

            var spriteBundle = bundles[SPRITE];
            foreach (var t in spriteSheets)
            {
                var address = !canvas && !string.IsNullOrEmpty(variant)
                    ? t + "_" + variant
                    : t;

                Utils.log("sprite adress: " + address);

                if (spriteBundle.Contains(address))
                {
                    // Each request is awaited before the next sheet starts, so sheets load one at
                    // a time.
                    var bundleRequest = spriteBundle.LoadAssetWithSubAssetsAsync(address, typeof(Sprite));
                    yield return bundleRequest;
                    allAtlas.Add(bundleRequest.allAssets);
                    continue;
                }


                if (bundles.TryGetValue(LEVEL_SPRITE, out var levelSpriteBundle))
                {
                    if (!levelSpriteBundle.Contains(address))
                    {
                        Utils.print("spritesheet not found in level " + address);
                        continue;
                    }

                    var bundleRequest = levelSpriteBundle.LoadAssetWithSubAssetsAsync(address, typeof(Sprite));
                    yield return bundleRequest;
                    allAtlas.Add(bundleRequest.allAssets);
                }
                else
                {
                    Utils.print("spritesheet not found " + address);
                }
            }

            foreach (var t in allAtlas)
            foreach (var spr in t)
                spriteHash[spr.name] = (Sprite) spr;
            
            onComplete?.Invoke();
        }

        public virtual Sprite GetSprite(string name)
        {
            if (spriteHash.TryGetValue(name, out var ret)) return ret;

            // HashSet.Add returns false on a repeat, so only the first miss for a name is logged
            // as an error, and later misses are only printed.
            if (missingSpriteNames.Add(name))
            {
                Utils.log("spritename: " + name);
                Utils.logError("missing sprite");
            }
            else
                Utils.print("missing sprite " + name);

            return null;
        }

        public List<Texture2D> GetTextures(string textureName)
        {
            var ret = new List<Texture2D>();
            var idx = 0;
            // Frames are numbered to four digits because the zero prefix loses one character at
            // 10, 100 and 1000: indices 0, 9, 10, 100 and 1000 give name0000, name0009, name0010,
            // name0100 and name1000.
            var zeros = "000";
            while (true)
            {
                if (idx == 10 || idx == 100 || idx == 1000)
                    zeros = zeros.Remove(zeros.Length - 1);
                var address = textureName + zeros + idx;
                // Searches the GENERIC bundle, which must be loaded, for a sub-asset whose name
                // equals the address exactly; the first missing index ends the loop, so a gap
                // hides every later frame.
                var t2D = Array.Find(bundles[GENERIC].LoadAssetWithSubAssets<Texture2D>(address),
                    item => item.name == address);
                if (t2D == null) break;
                ret.Add(t2D);
                idx++;
            }

            // When nothing matches, the method logs and returns an empty list, never null.
            if (ret.Count == 0)
            {
                Utils.log("texture name " + textureName);
                Utils.logError("no texture found");
            }

            return ret;
        }


        public List<Sprite> GetSprites(string spriteName)
        {
            var ret = new List<Sprite>();
            var idx = 0;
            // Uses the same four-digit numbering as GetTextures but reads from spriteHash, so
            // sprite sheets must be set first.
            var zeros = "000";
            while (true)
            {
                if (idx == 10 || idx == 100 || idx == 1000)
                    zeros = zeros.Remove(zeros.Length - 1);
                var address = spriteName + zeros + idx;
                if (!spriteHash.TryGetValue(address, out var spr))
                {
                    break;
                }

                // A key that is present with a null value throws instead of ending the sequence.
                if (spr == null)
                    throw new ZalrotorException("sprite null");
                ret.Add(spr);
                idx++;
            }

            if (ret.Count == 0)
            {
                Utils.log("sprite name " + spriteName);
                Utils.logError("no sprites found for animation");
            }

            return ret;
        }

        /// <summary>
        /// Builds "prefix.variant", so "sprite" with "hd" gives "sprite.hd", and no variant leaves
        /// the prefix alone; a repeated name is warned about and kept only once.
        /// </summary>
        protected void AddBundleName(string bundlePrefix, string variant = null)
        {
            var bundleName = bundlePrefix + (!string.IsNullOrEmpty(variant) ? "." + variant : "");
            if (bundleNames.Contains(bundleName))
                Utils.LogWarning("reading bundle name to download, ignoring");
            else
                bundleNames.Add(bundleName);
        }

        /// <summary>
        /// Needs Initiate first for currentVersion; LoadBundles clears bundleNames itself after
        /// prewarming.
        /// </summary>
        public virtual void LoadAssets(string[] assetIds, Action loadedAssets)
        {
            SetIds(assetIds);
            StartCoroutine(LoadBundles(bundleNames, currentVersion, loadedAssets));
        }

        public void SetIds(string[] assetIds)
        {
            bundleNames.Clear();
            // The voice locale is resolved once for all ids and stays null when LocaleManager or
            // its language is missing.
            var locLocale = LocaleManager.ME?.language(true) != null
                ? LocaleManager.ME?.resolveVoiceLocaleCode(LocaleManager.ME?.language(true))
                : null;
            foreach (var assetId in assetIds)
            {
                string variant = null;
                //resolver variante, resolução de idioma e etc aqui
                if (!isStreamingAsset && assetId.Contains("sprite"))
                {
                    variant = VariantController.ME.variant;
                }
                else if (assetId.Contains("locution"))
                {
                    variant = locLocale;
                }
                AddBundleName(assetId, variant);
            }
        }

        /// <summary>
        /// Returns null when no type matches; LoadBundles then logs and skips that name.
        /// </summary>
        protected BundleType resolveBundleType(string bundleName)
        {
            return ALL_BUNDLES.FirstOrDefault(type => type.contains(bundleName));
        }

        public IEnumerator LoadBundles(List<string> bundleStrs, Hash128 version, Action bundleReturn)
        {
            if (unloadRoutine != null)
                yield return unloadRoutine;


            // Keeps the player running while unfocused so downloads continue; the profile setting
            // is restored after prewarming.
            Application.runInBackground = true;


            // Counters reset on every pass, retries included.
            totalDownload = bundleStrs.Count;
            downloadArray = new float[bundleStrs.Count];
            downloadComplete = 0;
            
            Utils.print(()=>"LOAD BUNDLES " + ((Object)this).GetType().ToString().Split('.').Last() + " "+ VariantController.ME.variant);
            
            for (var i = 0; i < bundleStrs.Count; i++)
            {
                var bundleName = bundleStrs[i];
                var type = resolveBundleType(bundleName);
                if (type == null)
                {
                    Utils.log("bundle name " + bundleName);
                    Utils.logError("unknown bundle type");
                    // A skipped name still counts as complete, otherwise the wait below would
                    // never end.
                    downloadComplete++;
                    continue;
                }
                
                // Downloads run in parallel, and i is each download's progress slot.
                StartCoroutine(DownloadAssetBundle(bundleName, type, version, i));

            }

            // Waits until every coroutine has reported, whether it succeeded or failed.
            yield return new WaitWhile(() => downloadComplete < bundleStrs.Count);
            if (downloadError)
            {
                downloadError = false;
                // Any error reruns the whole list, including bundles that already loaded; the
                // inner call does the prewarm and cleanup, so this pass stops here, and retries go
                // on until a pass has no error.
                yield return LoadBundles(bundleStrs, version, bundleReturn);
                yield break;
            }

            // bundleReturn is passed on, and the subclass decides when to invoke it.
            yield return PreWarmAssets(bundleReturn);
            
            
            Application.runInBackground = BaseProfile.ME.runInBackground;
            Utils.print("Application.runInBackground=" + Application.runInBackground);

            // Clears the caller's list, which is bundleNames when the call comes from LoadAssets.
            bundleStrs.Clear();
        }

        protected IEnumerator DownloadAssetBundle(string bundleName, BundleType bundleType, Hash128 version,
            int numDownload)
        {
            bundleDownloaded = null;

            // Editor runs with local assets read straight from the project folder.
            var isDebug =localAssets 
                          &&  (Application.platform == RuntimePlatform.WindowsEditor
                          || Application.platform == RuntimePlatform.OSXEditor);
            
            // The cache must be ready before IsVersionCached or a cached request can be used.
            yield return new WaitWhile(() => !Caching.ready);

            // dataPath ends in "Assets", which is six characters, so removing them gives the
            // project root; a remote address looks like url + "Android/" + "1.25/" + bundleName.
            var bundleAddress = isStreamingAsset
                ? Path.Combine(Application.streamingAssetsPath + "/AssetBundles", bundleName)
                : isDebug 
                    ? Application.dataPath.Substring(0, Application.dataPath.Length - 6) +
                                   "AssetBundles/" + platformFolder + versionFolder + bundleName
                    : url + platformFolder  + versionFolder + bundleName;


            // Debug paths and streaming paths without a scheme are plain files, so they load
            // directly with no cache or progress; streaming paths that have a scheme go through
            // the web request below.
            if (isDebug || (isStreamingAsset && !bundleAddress.Contains("://")))
            {
                var bundleRequest = AssetBundle.LoadFromFileAsync(bundleAddress);
                yield return bundleRequest;
                bundles[bundleType] = bundleRequest.assetBundle;
                downloadComplete++;
                yield break;
            }

            // Only uncached bundles show the download item and report progress; cached ones load
            // from Unity's cache.
            var cached = Caching.IsVersionCached(bundleAddress, version);
            if(!cached)
                loader?.SetDownloadItem(this.GetType().ToString());

            // The version hash keys Unity's bundle cache, so a different version from Initiate
            // forces a fresh download, and CRC 0 skips the checksum check.
            using (var www = UnityWebRequest.GetAssetBundle(bundleAddress, version, 0))
            {
                www.disposeDownloadHandlerOnDispose = true;
                www.timeout = 120;
                www.SendWebRequest();

                while (!www.isDone)
                {
                    // A negative numDownload turns off progress reporting.
                    if (!cached && numDownload >= 0)
                        UpdatePercent(numDownload, www.downloadProgress);
                    yield return new WaitForEndOfFrame();
                }


                if (www.isNetworkError || www.isHttpError)
                {
                    // A cache-move failure also shows a dialog with the "error" and "tryagain"
                    // texts; every network or HTTP error marks the pass for a rerun.
                    if (www.error.Contains("move cache data"))
                        PlatformCom.ME.showDialog
                        (
                            "resetDialog", "",
                            StaticDictio.ME.getUpper("error"),
                            StaticDictio.ME.getUpper("tryagain"),
                            ""
                        );
                    Utils.log("current address " + bundleAddress);
                    Utils.log("bundle version " + currentVersion);
                    Utils.log("class error " + www.error);
                    Utils.logError("assetbundle download error");
                    downloadError = true;
                    // Counted as complete so LoadBundles can end the pass and rerun it.
                    downloadComplete++;
                    yield break;
                }

                // Sets this slot to 1, since the last update inside the loop may have been below
                // 1.
                if (!cached && numDownload >= 0)
                    UpdatePercent(numDownload, 1);

                bundles[bundleType] = DownloadHandlerAssetBundle.GetContent(www);
                www.Dispose();
                downloadComplete++;
            }

            Utils.log("URL = " + bundleAddress);
        }


        /// <summary>
        /// Stores one bundle's progress and reports the mean over all slots: 1, 0.5 and 0 across
        /// three bundles report 0.5. Does nothing before LoadBundles has sized the array, or when
        /// the list is empty.
        /// </summary>
        protected void UpdatePercent(int numDownload, float percent)
        {
            if (Math.Abs(totalDownload) < 0.01F || downloadArray == null) return;

            downloadArray[numDownload] = percent;

            var progress = 0f;

            foreach (var itemPercent in downloadArray)
                progress += itemPercent;

            progress /= downloadArray.Length;

            loader?.LoadValueChanged(GetType().ToString(), progress);
        }

        public virtual void UnloadAssets(UnityAction postAction)
        {
            // The coroutine is kept so that a following LoadBundles waits for it.
            unloadRoutine = StartCoroutine(DoUnloadAssets(postAction));
        }

        protected virtual IEnumerator DoUnloadAssets(UnityAction postAction)
        {
            Utils.print(() => "-------------> UNLOAD ASSETS " + GetType());
            foreach (var variable in bundles)
            {
                if (variable.Value == null) continue;
                // Unload(true) also releases the objects loaded from the bundle.
                variable.Value.Unload(true);
                Destroy(variable.Value);
            }

            yield return new WaitForEndOfFrame();
            bundles.Clear();
            bundleNames.Clear();


            // Cached sprites are destroyed too, and spriteSheets is then nulled so a new sheet
            // list can be set.
            foreach (var kvp in spriteHash)
                Destroy(kvp.Value);
            spriteHash.Clear();


            spriteSheets = null;
            // postAction runs only after unused assets have been released.
            yield return Resources.UnloadUnusedAssets();
            postAction?.Invoke();
        }

        /// <summary>
        /// Stops every coroutine on this component, including downloads in flight and an unload,
        /// then unloads the bundles and clears state. Unlike DoUnloadAssets, it neither destroys
        /// cached sprites nor releases unused assets, and it has no callback.
        /// </summary>
        public virtual IEnumerator Reset()
        {
            StopAllCoroutines();
            yield return new WaitForEndOfFrame();
            foreach (var variable in bundles) variable.Value?.Unload(true);
            yield return new WaitForEndOfFrame();
            Utils.print("-------------> RESET ASSETS " + GetType());
            bundles.Clear();
            bundleNames.Clear();
            spriteSheets = null;
            spriteHash.Clear();
        }
    }
}
