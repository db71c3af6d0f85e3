using UnityEngine;

namespace com.zalrotor.airong.dp {
    /// <summary>A component that exists once; the first use of ME creates it on its own object.</summary>
    public class ZalrotorSingleton<T> : MonoBehaviour where T : Component {
        private static T me;

        public static T ME {
            get {
                if (me == null) {
                    var go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    me = go.AddComponent<T>();
                }
                return me;
            }
        }

        public virtual void Awake() {
            if (me == null) me = this as T;
        }
    }
}
