// Stand-in for UnityEngine's rendering, animation and audio types. Nothing is drawn or heard:
// each keeps the state that the game sets (sprites, sorting, flips, colours) and records what
// plays, so that the host can show it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// SetPixel, Apply and ReadPixels keep no pixels in this stub, so EncodeToPNG never shows
        /// what was written or read, unlike Unity.
        /// </summary>
        public void SetPixel(int x, int y, Color c) { }
        public void Apply() { }
        public void ReadPixels(Rect source, int x, int y) { }
        public bool LoadImage(byte[] data)
        {
            if (!Png.Size(data, out int w, out int h)) return false;
            width = w; height = h;
            return true;
        }
        /// <summary>A blank PNG of this size: the stand-in draws nothing.</summary>
        public byte[] EncodeToPNG() => Png.Blank(width, height);
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        /// <summary>In pixels, from the rect's lower-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public Vector4 border { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture?.name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source?.shader; }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        /// <summary>
        /// The property name is ignored: any name sets mainTexture. SetColor likewise always sets
        /// color, and SetFloat keeps nothing, unlike Unity, which sets the named property.
        /// </summary>
        public void SetTexture(string name, Texture t) => mainTexture = t;
        public void SetFloat(string name, float v) { }
        public void SetColor(string name, Color c) => color = c;
    }
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader in this stub, never null, unlike Unity, which gives null for
        /// a shader it can't find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get; set; }
        public Material sharedMaterial { get => material; set => material = value; }
        /// <summary>
        /// This gives the renderer's own material in an array of at most one, not the per-renderer
        /// copies that Unity makes, and setting it keeps only the first.
        /// </summary>
        public Material[] materials { get => material == null ? new Material[0] : new[] { material }; set => material = value?.FirstOrDefault(); }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool isVisible => enabled && gameObject.activeInHierarchy;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public override Bounds bounds => sprite == null ? base.bounds
            : new Bounds(transform.TransformPoint(sprite.bounds.center), Vector3.Scale(sprite.bounds.size, transform.lossyScale));
        public override string ToString() => "sprite=" + (sprite?.name ?? "none") + (flipX ? " flipX" : "");
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public class Font : Object { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public float offsetZ { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1;
        public TextAnchor anchor { get; set; }
        public override string ToString() => "text=\"" + text + "\"";
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>An orthographic camera over the 1280x720 screen.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 10f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public RenderTexture targetTexture { get; set; }
        public float aspect => (float)Screen.width / Screen.height;
        public float fieldOfView { get; set; } = 60;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        float UnitsPerPixel => orthographicSize * 2f / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public void Render() { }
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<string> mStates = new List<string>();
        public AnimationClip[] animationClips => mStates.Select(s => new AnimationClip { name = s }).ToArray();
    }
    /// <summary>
    /// Every clip is one second long in this stub, whatever the animation, unlike Unity.
    /// </summary>
    public class AnimationClip : Object { public float length => 1f; }
    public class Avatar : Object { }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
        public float length => 1f;
        public int shortNameHash { get; internal set; }
        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }

    /// <summary>Plays the named states of its controller: one second each, recorded for the host.</summary>
    public class Animator : Behaviour
    {
        string mState;
        float mStartedAt;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1;
        public string currentState => mState;
        /// <summary>
        /// This uses string.GetHashCode, which .NET varies from run to run, so hashes hold only
        /// within one run, unlike Unity's fixed hash.
        /// </summary>
        public static int StringToHash(string name) => name?.GetHashCode() ?? 0;

        public void Play(string state) => Play(state, -1, float.NegativeInfinity);
        public void Play(string state, int layer) => Play(state, layer, float.NegativeInfinity);
        public void Play(string state, int layer, float normalizedTime)
        {
            if (runtimeAnimatorController == null || !runtimeAnimatorController.mStates.Contains(state))
            {
                Debug.LogWarning("Animator.GotoState: State could not be found (" + state + " on " + name + ")");
                return;
            }
            if (state == mState && float.IsNegativeInfinity(normalizedTime)) return;
            if (state != mState) EngineHost.Log("[animator] " + name + " plays " + state);
            mState = state;
            mStartedAt = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { normalizedTime = mState == null ? 0 : (Time.time - mStartedAt) * speed, shortNameHash = StringToHash(mState) };
        public bool IsInTransition(int layer) => false;
        public void StopPlayback() { }
        public void Rebind() { mState = null; }
        /// <summary>
        /// Triggers and parameters are ignored, and IsInTransition is always false, so the state
        /// changes only through Play, unlike Unity's transitions.
        /// </summary>
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool v) { }
        public void SetFloat(string name, float v) { }
        public void SetInteger(string name, int v) { }
        public override string ToString() => "animator=" + (runtimeAnimatorController?.name ?? "none") + (mState != null ? " state=" + mState : "");
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
        public int frequency { get; internal set; } = 44100;
        public int samples => (int)(length * frequency);
        public int channels => 1;
    }

    /// <summary>Records what plays; a clip ends after its length unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        float mStartedAt = -1;
        bool mPaused;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float time
        {
            get => mStartedAt < 0 ? 0 : clip == null || clip.length <= 0 ? 0 : (Time.time - mStartedAt) % clip.length;
            set => mStartedAt = Time.time - value;
        }
        public bool isPlaying => mStartedAt >= 0 && !mPaused && clip != null && (loop || Time.time - mStartedAt < clip.length);

        public void Play()
        {
            if (clip == null) return;
            mStartedAt = Time.time; mPaused = false;
            EngineHost.Log("[audio] plays " + clip.name + (loop ? " (loop)" : "") + " volume " + volume.ToString("0.00"));
        }
        public void PlayDelayed(float delay) { Play(); mStartedAt += delay; }
        public void Stop() { mStartedAt = -1; mPaused = false; }
        public void Pause() => mPaused = true;
        public void UnPause() => mPaused = false;
        public override string ToString() => "audio=" + (clip?.name ?? "none") + (isPlaying ? " playing" : "") + (loop ? " loop" : "");
    }
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }
}
