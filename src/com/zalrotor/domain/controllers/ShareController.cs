/*
 * Generic singleton base for sharing. Initiate attaches a SocialShareEngine to this GameObject and
 * initiates it with the app name. Share then forwards the rect, name, text and callback to that
 * engine.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using com.zalrotor.airong.dp;
using com.zalrotor.domain.domain.share;
using UnityEngine;

namespace com.zalrotor.domain.controllers
{
    public abstract class ShareController<T> : ZalrotorSingleton<T> where T : Component
    {
        private SocialShareEngine engine;

        public virtual void Initiate(string appName) {
            this.engine = this.gameObject.AddComponent<SocialShareEngine>();
            this.engine.Initiate(appName);
        }

        /// <summary>
        /// engine stays null until Initiate has run, so Share must follow it.
        /// </summary>
        public void Share(Rect rect, string name, string text, UnityAction<bool> callback) {
            
            this.engine.CacheAndShare(rect, name, text, callback);

        }
    }
}
