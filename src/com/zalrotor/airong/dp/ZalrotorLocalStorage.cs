/*
 * Wraps PlayerPrefs, so keys and values are shared with any other code that uses PlayerPrefs.
 */
using UnityEngine;

namespace com.zalrotor.airong.dp {
    /// <summary>Values kept on the device, over PlayerPrefs.</summary>
    public class ZalrotorLocalStorage : ZalrotorSingleton<ZalrotorLocalStorage> {
        public bool Contains(string key) => PlayerPrefs.HasKey(key);
        public string GetString(string key, string def) => PlayerPrefs.GetString(key, def);
        public void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public int GetInt(string key, int def) => PlayerPrefs.GetInt(key, def);
        public void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public float GetFloat(string key, float def) => PlayerPrefs.GetFloat(key, def);
        public void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        /// <summary>
        /// A bool is kept as an int. The default becomes 1 or 0, and any stored value other than 0
        /// reads as true.
        /// </summary>
        public bool GetBool(string key, bool def) => PlayerPrefs.GetInt(key, def ? 1 : 0) != 0;
    }
}
