/*
 * Base MonoBehaviour for these UI classes. It tracks tweens registered through TweenRef, finds or
 * adds components on objects by name, and builds child objects, images and text fields. OnDestroy
 * kills the registered tweens and every tween targeting this transform or its descendants. It also
 * stops coroutines and pending Invokes and sets destroyed. Subclasses that override OnDestroy call
 * the base last.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using com.zalrotor.domain.controllers;
using com.zalrotor.domain.asset;
using com.zalrotor.airong.utils;
using com.zalrotor.airong.utils.view;

namespace com.zalrotor.domain.ui.d2 {
	public class ZalrotorComponent : MonoBehaviour {

        /// <summary>
        /// Created on the first TweenRef and set back to null by KillReferencedTweens, so a later
        /// TweenRef starts a fresh list.
        /// </summary>
        private List<Tween> mTweenRefs;
		
		protected void TweenRef(params Tween[] tweeners) {
            if (mTweenRefs == null)
                mTweenRefs = new List<Tween>();
            mTweenRefs.AddRange(tweeners);
        }
		
        protected void KillReferencedTweens() {
            mTweenRefs?.ForEach(t => t.Kill());
            mTweenRefs = null;
        }
		
		/// <summary>
		/// GameObject.Find searches the loaded scenes by name among active objects only; no match
		/// returns null.
		/// </summary>
		protected T GameObjectGetComponent<T> (string name) where T : Component {
			return GameObject.Find(name)?.GetComponent<T>() ?? default(T);
		}
		
		protected T GameObjectAddComponent<T> (string name) where T : Component {
			return GameObject.Find(name)?.AddComponent<T>() ?? default(T);
		}
		
		/// <summary>
		/// transform.Find matches a direct child by name, or a path such as "a/b". Unlike
		/// FindDeepChild, it does not search deeper levels.
		/// </summary>
		protected T TransformChildGetComponent<T> (Component parent, string name) where T : Component {
			return parent.transform.Find(name)?.GetComponent<T>() ?? default(T);
		}

		protected T TransformChildAddComponent<T> (Component parent, string name) where T : Component {
			return parent.transform.Find(name)?.gameObject.AddComponent<T>() ?? default(T);
		}

        protected T TransformChildGetComponent<T> (GameObject parent, string name) where T : Component {
			return parent.transform.Find(name)?.GetComponent<T>() ?? default(T);
		}

		protected T TransformChildAddComponent<T> (GameObject parent, string name) where T : Component {
			return parent.transform.Find(name)?.gameObject.AddComponent<T>() ?? default(T);
		}

		protected T TransformChildGetComponent<T> (string name) where T : Component {
			return this.transform.Find(name)?.GetComponent<T>() ?? default(T);
		}

		protected T TransformChildAddComponent<T> (string name) where T : Component {
			return this.transform.Find(name)?.gameObject.AddComponent<T>() ?? default(T);
		}

		/// <summary>
		/// Attaches a new ZalrotorImage to the named child on each call. A missing child gives
		/// null, and the chained SetSprite then throws.
		/// </summary>
		protected ZalrotorImage setChildSprite(Component parent, string name, AssetController ac, string sprite, bool preserveAspect = true) {
			return TransformChildAddComponent<ZalrotorImage> (parent.transform, name).SetSprite(ac.GetSprite(sprite), preserveAspect);
		}

        protected ZalrotorImage setChildSprite(GameObject parent, string name, AssetController ac, string sprite, bool preserveAspect = true) {
			return TransformChildAddComponent<ZalrotorImage> (parent.transform, name).SetSprite(ac.GetSprite(sprite), preserveAspect);
		}

		/// <summary>
		/// Sliced variants load through GetAsset&lt;Sprite&gt; rather than GetSprite and pass
		/// through SetSlicedSprite, which copies the sprite.
		/// </summary>
		protected ZalrotorImage setChildSlicedSprite(Component parent, string name, AssetController ac, string sprite) {
			return TransformChildAddComponent<ZalrotorImage> (parent.transform, name).SetSlicedSprite(ac.GetAsset<Sprite>(sprite));
		}

        protected ZalrotorImage setChildSlicedSprite(GameObject parent, string name, AssetController ac, string sprite) {
			return TransformChildAddComponent<ZalrotorImage> (parent.transform, name).SetSlicedSprite(ac.GetAsset<Sprite>(sprite));
		}
		
		protected ZalrotorImage setSprite (Component cp, AssetController ac, string sprite, bool preserveAspect = true) {
			return cp.gameObject.AddComponent<ZalrotorImage> ().SetSprite (ac.GetSprite(sprite), preserveAspect);
		}

		protected ZalrotorImage setSprite(GameObject cp, AssetController ac, string sprite, bool preserveAspect = true) {
			return cp.AddComponent<ZalrotorImage>().SetSprite(ac.GetSprite(sprite), preserveAspect);
		}
		
		protected ZalrotorImage setSlicedSprite(Component cp, AssetController ac, string sprite) {
			return cp.gameObject.AddComponent<ZalrotorImage>().SetSlicedSprite(ac.GetAsset<Sprite>(sprite));
		}
		
		protected ZalrotorImage setSlicedSprite(GameObject cp, AssetController ac, string sprite) {
			return cp.AddComponent<ZalrotorImage>().SetSlicedSprite(ac.GetAsset<Sprite>(sprite));
		}
		
		/// <summary>
		/// Set true in OnDestroy and never reset.
		/// </summary>
		public bool destroyed { get; private set; }
		
		public virtual void OnDestroy() {
			this.destroyed = true;
			KillReferencedTweens();
			KillAllTween(this.transform);
			this.StopAllCoroutines();
			CancelInvoke();
        }
		
		/// <summary>
		/// With no id or no AssetController, this makes an empty object with a RectTransform. Under
		/// a parent it sets local scale and anchored 3D position from Statics after SetParent,
		/// which by default keeps world values. With both id and AssetController it instantiates
		/// the prefab asset, through ZalrotorInstantiator when parented. objName replaces the
		/// default name only when non-empty.
		/// </summary>
		public  virtual GameObject AddGameObject(Component parent, string objName = "", AssetController ac = null, string id = "") {
			GameObject go;
			if (id == "" || null == ac) {
				go = new GameObject();
				if (null == go.GetComponent<RectTransform>()) go.AddComponent<RectTransform>();
				if (null != parent) {
					go.transform.SetParent(parent.transform);
					go.GetComponent<RectTransform>().localScale = Statics.VECTOR3_ONE;
					go.GetComponent<RectTransform>().anchoredPosition3D = Statics.VECTOR3_ZERO;
				}
			} else {
				go = parent != null ?
					ZalrotorInstantiator.Instantiate (this, ac.GetAsset<GameObject>(id), parent.transform) :
					GameObject.Instantiate(ac.GetAsset<GameObject>(id));
			}
			if ("" != objName) go.name = objName;
			return go;
		}

		/// <summary>
		/// No id is passed, so AddGameObject always creates an empty object here and ac only
		/// supplies the sprite. The RectTransform is sized to the sprite's pixel rect; e.g. a 64x32
		/// sprite gives sizeDelta (64, 32).
		/// </summary>
		public ZalrotorImage AddImage(Component parent, AssetController ac, string spriteName, bool preserveAspect = true) {
			var go = AddGameObject(parent.transform, "Image" + spriteName, ac);
			var img = go.AddComponent<ZalrotorImage>();
			var sprite = ac.GetSprite(spriteName);
			img.SetSprite(sprite, preserveAspect);
			img.GetComponent<RectTransform> ().localScale = Statics.VECTOR3_ONE;
			img.GetComponent<RectTransform> ().anchoredPosition3D = Statics.VECTOR3_ZERO;
			img.GetComponent<RectTransform> ().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
			return img;
		}

		/// <summary>
		/// Same as the Component overload, except the size is left as created rather than taken
		/// from the sprite.
		/// </summary>
		public ZalrotorImage AddImage(GameObject parent, AssetController ac, string spriteName, bool preserveAspect = true) {
			var go = AddGameObject(parent.transform, "Image" + spriteName, ac);
			var img = go.AddComponent<ZalrotorImage>();
			img.SetSprite(ac.GetSprite(spriteName), preserveAspect);
			img.GetComponent<RectTransform> ().localScale = Statics.VECTOR3_ONE;
			img.GetComponent<RectTransform> ().anchoredPosition3D = Statics.VECTOR3_ZERO;
			return img;
		}

        /// <summary>
        /// The Unity Text is added and configured before ZalrotorText, which then receives the
        /// string and a color built from the hex int.
        /// </summary>
        public virtual ZalrotorText AddTextField(Vector2 size, string text, Font font, int color = 0x00) {
            var go = AddGameObject(this.transform, "Text");
            var txt = go.AddComponent<UnityEngine.UI.Text>();
            txt.font = font;
            txt.alignment = TextAnchor.MiddleCenter;
            txt.gameObject.GetComponent<RectTransform>().sizeDelta = size;

            var zalrotorText = go.AddComponent<ZalrotorText>();
            zalrotorText.text = text;
            zalrotorText.color = ColorUtils.ColorHEX(color);
            return zalrotorText;
        }
		
        /// <summary>
        /// Depth-first: DOKill on this transform, then on each child in turn, stopping tweens whose
        /// target is any Transform in the subtree.
        /// </summary>
        public static void KillAllTween(Transform t) {
            t.DOKill();
            foreach (Transform item in t) KillAllTween(item);
        }
		
		/// <summary>
		/// Checks direct children first at each level, then searches each child's subtree in order;
		/// it returns the first match or null.
		/// </summary>
		protected Transform FindDeepChild(Transform aParent, string aName) {
			Transform child = aParent.Find(aName);
			if (child != null)
				return child;
			foreach (Transform c in aParent) {
				child = FindDeepChild(c, aName);
				if (child != null) return child;
			}
			return null;
		}
	}
}
