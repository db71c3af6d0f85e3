/*
 * Plays a list of sprites as a frame animation on an Image, stepping frames with InvokeRepeating
 * every 1/fps seconds. UpdateSprite shows the current frame, fires the completion callback on the
 * last one, and then wraps or stops according to loop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace com.zalrotor.domain.ui.d2 {
	
	public class ZalrotorMovieClip : ZalrotorComponent {
		
		public Image image { get; private set; }
        public float fps { get; set; }
        /// <summary>
        /// -1 loops forever. A positive count is decremented on each wrap, and playback pauses at
        /// the wrap after it reaches 0, so 2 gives three passes; Play does not reset it.
        /// </summary>
        public int loop = -1;
        public bool preserveAspect = true;
        private List<Sprite> sprites;
		private int currentFrame, totalFrame;
		private System.Action callBack;
		
		private void Awake() {
			this.image = this.GetComponent<Image>();
			if (this.image == null) this.image = this.gameObject.AddComponent<Image> ();
			this.image.material.color = Color.white;
        }
		
		public void AddMovie(List<Sprite> sprites, float fps = 24.0f, bool preserveAspect = true) {
			this.preserveAspect = preserveAspect;
			this.fps = fps;
			this.sprites = sprites;
			// Index of the last frame, not the frame count.
			this.totalFrame = this.sprites.Count - 1 ;
			this.image.sprite = sprites[0];
			Stop();
		}
		
		/// <summary>
		/// Clears the very list passed to AddMovie, since only its reference was stored.
		/// </summary>
		public void RemoveAllMovie() {
            Pause();
            if (this.sprites != null) {
				this.sprites.Clear();
				this.sprites = new List<Sprite>();
			}
		}
		
        /// <summary>
        /// Shows frame 0 at once, then steps every 1/fps seconds; 24 fps gives about 0.042 s per
        /// frame.
        /// </summary>
        public void Play() {
            Pause();
            currentFrame = 0;
            var frequency = 1f / this.fps;
            UpdateSprite ();
            InvokeRepeating ("UpdateSprite", frequency, frequency);
        }
		
		public void Pause() {
            CancelInvoke("UpdateSprite");
        }
		
		public void Stop() {
			Pause ();
			currentFrame = 0;
			this.image.sprite = this.sprites?[currentFrame];
		}
		
		public void OnCompleteAnimation(System.Action callBack) {
			this.callBack = callBack;
		}
		
		/// <summary>
		/// UpdateSprite shows the frame and then advances the counter, so currentFrame ends one
		/// past frame, or at 0 when frame was the last.
		/// </summary>
		public void GotoAndStop(int frame) {
			CancelInvoke("UpdateSprite");
			this.currentFrame = frame;
			UpdateSprite();
		}
		
        private void UpdateSprite(){
			this.image.sprite = this.sprites[currentFrame];
			this.image.preserveAspect = this.preserveAspect;
            
            if (null == this.image || null == this.image.sprite) {
                CancelInvoke();
                return;
            }
            
			var frame = this.image.sprite.textureRect;
			
			// Fires each time the last frame is shown, including on every loop pass.
			if(this.currentFrame == this.totalFrame) this.callBack?.Invoke();
			
            if(this.currentFrame < this.totalFrame){
                this.currentFrame++;
            }else{
				this.currentFrame = 0;
                if(this.loop > 0) {
					this.loop--;
				}else if(this.loop == 0) {
					Pause();
				}
            }
        }
		
        public override void OnDestroy() {
            base.CancelInvoke();
			base.OnDestroy();
        }
    }
}
