/*
 * Ensures an Image on its object and sets plain or sliced sprites, color and visibility on it; the
 * sprite setters return this for chaining.
 */
using UnityEngine;
using UnityEngine.UI;
using com.zalrotor.domain.controllers;

namespace com.zalrotor.domain.ui.d2 {
	
	public class ZalrotorImage : ZalrotorComponent {
		
		public Image image { get; private set; }

        public virtual void Awake() {
			this.image = this.GetComponent<Image>();
			if (this.image == null) this.image = this.gameObject.AddComponent<Image> ();
			this.image.preserveAspect = true;
		}

		public ZalrotorImage SetSprite (Sprite sprite, bool preserveAspect = true) {
			// Repeats the lookup in case SetSprite runs while image is still unset.
			if (null == this.image) this.image = this.GetComponent<Image>();
			if (null == this.image) this.image = this.gameObject.AddComponent<Image> ();
			this.image.sprite = sprite;
			this.image.preserveAspect = preserveAspect;
			return this;
		}
		
		/// <summary>
		/// Each call creates a runtime copy of the sprite at VariantController's pixels-per-unit
		/// with the same border. The previous copy is destroyed first and the last one in
		/// OnDestroy, so copies do not pile up. preserveAspect is turned off so the sliced image
		/// can stretch to its rect.
		/// </summary>
		public ZalrotorImage SetSlicedSprite (Sprite sprite) {
			this.image.type = Image.Type.Sliced;

			if (slicedSprite != null) Destroy(slicedSprite);
			slicedSprite = Sprite.Create(sprite.texture, sprite.rect, sprite.pivot, VariantController.ME.PixelsPerUnit, 0, SpriteMeshType.Tight, sprite.border);
			this.image.sprite = slicedSprite;
			this.image.sprite.name = sprite.name;
			this.image.preserveAspect = false;
			return this;
		}
		
		/// <summary>
		/// Color is a struct, so it is copied, changed and assigned back.
		/// </summary>
		public void ChangeAlpha(float value) {
			var color = this.color;
			color.a = value;
			this.color = color;
		}

		public Color color {
			get { return this.image.color; }
			set { this.image.color = value; }
		}
		
		public void Enable () { this.image.enabled = true; }
		public void Disable () { this.image.enabled = false; }

        private Sprite slicedSprite;

        public override void OnDestroy() {
			Destroy (slicedSprite);
			base.OnDestroy();
		}
	}
}
