/*
 * Serves the game's assets by name: views, sprites, sounds and animator controllers, all read from
 * Resources the first time any of them is asked for. Names are kept per kind, so the view
 * "Character0" and the controller "Character0" do not clash. Startup adds it first.
 */
using System.Collections.Generic;
using System.Linq;
using com.zalrotor.airong.utils;
using UnityEngine;

namespace com.main.utils
{
    public class ThunderAssetController : MonoBehaviour
    {
        private static Dictionary<string, GameObject> mGameObjects;
        private static Dictionary<string, Sprite> mSprites;
        private static Dictionary<string, AudioClip> mAudioClips;
        private static Dictionary<string, RuntimeAnimatorController> mAnimatorControllers;

        private void Awake()
        {
            Load();
        }

        private static void Load()
        {
            if (mGameObjects != null) return;
            mGameObjects = Index(Resources.LoadAll<GameObject>(""));
            mSprites = Index(Resources.LoadAll<Sprite>(""));
            mAudioClips = Index(Resources.LoadAll<AudioClip>(""));
            mAnimatorControllers = Index(Resources.LoadAll<RuntimeAnimatorController>(""));
        }

        private static Dictionary<string, T> Index<T>(T[] assets) where T : Object
        {
            var index = new Dictionary<string, T>();
            foreach (var asset in assets) index[asset.name] = asset;
            return index;
        }

        private static T Get<T>(Dictionary<string, T> index, string name) where T : Object
        {
            Load();
            if (name != null && index.TryGetValue(name, out var asset)) return asset;
            Utils.logError("missing " + typeof(T).Name + " " + name);
            return null;
        }

        public static GameObject GetGameObject(string name) => Get(mGameObjects, name);

        public static Sprite GetSprite(string name) => Get(mSprites, name);

        public static AudioClip GetAudioClip(string name) => Get(mAudioClips, name);

        public static RuntimeAnimatorController GetAnimatorController(string name) => Get(mAnimatorControllers, name);

        /// <summary>A random one of the clips whose names start with the prefix.</summary>
        public static AudioClip GetRandomAudioClip(string prefix)
        {
            Load();
            var clips = mAudioClips.Values.Where(c => c.name.StartsWith(prefix)).ToList();
            if (clips.Count == 0)
            {
                Utils.logError("missing AudioClip " + prefix + "*");
                return null;
            }
            return clips[RandomUtils.generate(clips.Count)];
        }
    }
}
