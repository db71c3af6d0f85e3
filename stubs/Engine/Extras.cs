// Stand-in for the rest of UnityEngine that the framework calls: asset bundles (a bundle is a zip
// of files laid out as the Resources folder is), UnityWebRequest and WWW over HTTP, Caching,
// Hash128, JsonUtility (System.Text.Json over public fields), particles, scenes and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    /// <summary>
    /// The header text is dropped here; Unity keeps it in the attribute's header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    /// <summary>
    /// The limits are dropped here; Unity keeps them in the attribute's min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float a, float b) { } }
    /// <summary>
    /// The text is dropped here; Unity keeps it in the attribute's tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
    /// <summary>
    /// The required type is dropped here, so the attribute adds nothing; Unity's AddComponent adds
    /// the required component along with it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

    public struct Hash128
    {
        readonly string mValue;
        Hash128(string v) { mValue = v; }
        /// <summary>
        /// Parse keeps the text as given, so any non-empty string counts as valid and prints back
        /// unchanged; Unity reads hex digits into a 128-bit value that is valid only when nonzero.
        /// </summary>
        public static Hash128 Parse(string s) => new Hash128(s);
        public bool isValid => !string.IsNullOrEmpty(mValue);
        public override string ToString() => mValue ?? "";
    }

    public static class Caching
    {
        internal static readonly HashSet<string> sCached = new HashSet<string>();
        public static bool ready => true;
        public static bool IsVersionCached(string url, Hash128 hash) => sCached.Contains(url + "#" + hash);
        public static bool ClearCache() { sCached.Clear(); return true; }
    }

    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset => allAssets.FirstOrDefault();
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    /// <summary>A zip whose entries are assets as the Resources folder holds them, named by file.</summary>
    public class AssetBundle : Object
    {
        readonly string mFolder;
        AssetBundle(string folder) { mFolder = folder; }

        internal static AssetBundle FromBytes(byte[] zip)
        {
            var folder = Path.Combine(Path.GetTempPath(), "bundle-" + Guid.NewGuid().ToString("N"));
            using (var archive = new ZipArchive(new MemoryStream(zip))) archive.ExtractToDirectory(folder);
            return new AssetBundle(folder);
        }
        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? FromBytes(File.ReadAllBytes(path)) : null;
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.Complete();
            return r;
        }

        T[] All<T>(string name) where T : Object
        {
            var old = EngineHost.ResourcesPath;
            EngineHost.ResourcesPath = mFolder;
            try { return name == null ? Resources.LoadAll<T>("") : Resources.LoadAll<T>("").Where(a => string.Equals(a.name, Path.GetFileNameWithoutExtension(name), StringComparison.OrdinalIgnoreCase)).ToArray(); }
            finally { EngineHost.ResourcesPath = old; }
        }
        public string[] GetAllAssetNames() => Directory.EnumerateFiles(mFolder, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(mFolder, f).ToLowerInvariant()).ToArray();
        public bool Contains(string name) => GetAllAssetNames().Any(n => Path.GetFileNameWithoutExtension(n) == name.ToLowerInvariant() || n == name.ToLowerInvariant());
        public T LoadAsset<T>(string name) where T : Object => All<T>(name).FirstOrDefault();
        public Object LoadAsset(string name) => All<Object>(name).FirstOrDefault();
        public T[] LoadAllAssets<T>() where T : Object => All<T>(null);
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object => All<T>(name);
        public AssetBundleRequest LoadAssetAsync(string name) { var r = new AssetBundleRequest { allAssets = All<Object>(name) }; r.Complete(); return r; }
        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name, Type type)
        {
            var r = new AssetBundleRequest { allAssets = All<Object>(name).Where(type.IsInstanceOfType).ToArray() };
            r.Complete();
            return r;
        }
        public string[] GetAllScenePaths() => Directory.EnumerateFiles(mFolder, "*.unity", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(mFolder, f).Replace('\\', '/')).ToArray();
        /// <summary>
        /// Unload does nothing here, so the extracted folder stays on disk; Unity frees the bundle,
        /// and also its loaded assets when the argument is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    /// <summary>WWW: an HTTP GET whose texture and text are there once isDone.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient sHttp = new HttpClient();
        byte[] mBytes;
        public WWW(string url)
        {
            this.url = url;
            // The stand-in reaches this machine only: any other host is unreachable.
            if (!new Uri(url).IsLoopback) { error = "Cannot resolve destination host"; isDone = true; return; }
            sHttp.GetByteArrayAsync(url).ContinueWith(t =>
            {
                if (t.IsFaulted) error = t.Exception.GetBaseException().Message; else mBytes = t.Result;
                isDone = true;
            });
        }
        public string url { get; }
        public volatile bool isDone;
        public string error { get; private set; }
        public byte[] bytes => mBytes;
        public string text => mBytes == null ? null : System.Text.Encoding.UTF8.GetString(mBytes);
        /// <summary>As Unity does, what is not an image gives the 8x8 question-mark texture.</summary>
        public Texture2D texture { get { var t = new Texture2D(2, 2); return t.LoadImage(mBytes) ? t : new Texture2D(8, 8); } }
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Public properties are written and read too, while private fields marked SerializeField
        /// are left out, unlike Unity's JsonUtility, which uses only public fields and
        /// SerializeField fields.
        /// </summary>
        static readonly JsonSerializerOptions sOptions = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, sOptions);
        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, sOptions);
        public static string ToJson(object o) => JsonSerializer.Serialize(o, o.GetType(), sOptions);
    }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    /// <summary>
    /// A particle system with Unity's defaults: while it plays it emits 10 particles a second for its
    /// 5-second duration (again and again when it loops), each flying off at 5 units a second within
    /// a 25-degree cone for 5 seconds. It steps to Time.time whenever it is read.
    /// </summary>
    public class ParticleSystem : Component, IClonedComponent
    {
        public struct Particle { public Vector3 position { get; set; } public Vector3 velocity { get; set; } public float remainingLifetime { get; set; } }
        public struct MainModule
        {
            internal ParticleSystem mSystem;
            public bool loop { get => mSystem.mLoop; set => mSystem.mLoop = value; }
            public int maxParticles { get => mSystem.mMax; set => mSystem.mMax = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => mSystem.mSpace; set => mSystem.mSpace = value; }
        }
        internal bool mLoop = true;
        internal int mMax = 1000;
        internal ParticleSystemSimulationSpace mSpace;
        List<Particle> mParticles = new List<Particle>();
        bool mEmitting;
        float mPlayedAt, mSteppedAt, mDue;
        int mEmitted;
        public MainModule main => new MainModule { mSystem = this };
        public bool isPlaying { get { Step(); return mEmitting; } }
        public int particleCount { get { Step(); return mParticles.Count; } }
        public void Play() { Step(); if (!mEmitting) { mEmitting = true; mPlayedAt = Time.time; mDue = 0; } }
        public void Stop() { Step(); mEmitting = false; }
        public void Clear() => mParticles.Clear();
        /// <summary>
        /// The withChildren argument is ignored, so child systems never count; Unity also checks
        /// them when it is true.
        /// </summary>
        public bool IsAlive(bool withChildren = true) => isPlaying || mParticles.Count > 0;
        public int GetParticles(Particle[] particles)
        {
            Step();
            int n = Math.Min(particles.Length, mParticles.Count);
            mParticles.CopyTo(0, particles, 0, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size) { mParticles.Clear(); mParticles.AddRange(particles.Take(size)); }
        void IClonedComponent.OnCloned() => mParticles = new List<Particle>(mParticles);

        void Step()
        {
            float dt = Time.time - mSteppedAt;
            mSteppedAt = Time.time;
            if (dt <= 0) return;
            for (int i = mParticles.Count - 1; i >= 0; i--)
            {
                var p = mParticles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0) mParticles.RemoveAt(i); else mParticles[i] = p;
            }
            if (!mEmitting) return;
            if (!mLoop && Time.time - mPlayedAt >= 5) { mEmitting = false; return; }
            for (mDue += 10 * dt; mDue >= 1 && mParticles.Count < mMax; mDue--, mEmitted++)
            {
                float angle = ((mEmitted * 37) % 51 - 25) * Mathf.Deg2Rad;
                mParticles.Add(new Particle { position = mSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero, velocity = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0) * 5, remainingLifetime = 5 });
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Every scene is named Main here; Unity gives the scene's own name.
    /// </summary>
    public struct Scene { public string name => "Main"; }
    public static class SceneManager
    {
        /// <summary>
        /// Nothing here ever raises this event; Unity raises it when the active scene changes.
        /// </summary>
        public static event Events.UnityAction<Scene, Scene> activeSceneChanged;
        public static Scene GetActiveScene() => default;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler { public byte[] data { get; internal set; } public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data); }
    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        public static AssetBundle GetContent(UnityWebRequest www) => www.downloadHandler.data == null ? null : AssetBundle.FromBytes(www.downloadHandler.data);
    }
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    /// <summary>An HTTP GET; an asset-bundle request also marks its version as cached.</summary>
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient sHttp = new HttpClient();
        readonly string mCacheKey;
        public UnityWebRequest(string url) { this.url = url; }
        UnityWebRequest(string url, string cacheKey) : this(url) { mCacheKey = cacheKey; downloadHandler = new DownloadHandlerAssetBundle(); }
        public static UnityWebRequest Get(string url) => new UnityWebRequest(url) { downloadHandler = new DownloadHandler() };
        /// <summary>
        /// The crc is ignored here; Unity checks a nonzero crc against the download and fails the
        /// request on a mismatch.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string url, Hash128 hash, uint crc) => new UnityWebRequest(url, url + "#" + hash);
        public string url { get; }
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public volatile bool mDone;
        public bool isDone => mDone;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        /// <summary>
        /// Progress jumps from 0 to 1 here; Unity reports the fraction downloaded so far.
        /// </summary>
        public float downloadProgress => mDone ? 1 : 0;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            var http = timeout > 0 ? new HttpClient { Timeout = TimeSpan.FromSeconds(timeout) } : sHttp;
            http.GetAsync(url).ContinueWith(async t =>
            {
                try
                {
                    var r = t.Result;
                    responseCode = (long)r.StatusCode;
                    downloadHandler.data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) { isHttpError = true; error = "HTTP/1.1 " + responseCode; }
                    else if (mCacheKey != null) lock (Caching.sCached) Caching.sCached.Add(mCacheKey);
                }
                catch (Exception e) { isNetworkError = true; error = e.GetBaseException().Message; }
                mDone = true;
                EngineHost.Post(op.Complete);
            });
            return op;
        }
        /// <summary>
        /// Dispose does nothing here, so disposeDownloadHandlerOnDispose has no effect; Unity frees
        /// the request and, when that flag is set, its download handler.
        /// </summary>
        public void Dispose() { }
    }
}
