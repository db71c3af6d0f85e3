/*
 * Wraps a Unity Button with separate callbacks for pointer down, up, click, enter and exit, a set
 * of flags that gates down, up and click, and an optional tween played as press feedback. Callers
 * register callbacks with the Add*Event methods and then call Enable. Until then the down and
 * click handlers do nothing, because the flags start empty. Each gated event clears its own flag
 * and makes the Button non-interactable. When Enable was given activeAfterEvent, the cleared flags
 * come back after a delay through Invoke. Down and click share one feedback setting, so the last
 * Add or Change call wins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using com.zalrotor.domain.controllers;
using com.zalrotor.airong.utils.view;
using DG.Tweening;

namespace com.zalrotor.domain.ui.d2 {

	public class ZalrotorButton : ZalrotorComponent, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {

		/// <summary>
		/// SCALE, MOVE and FADE pick the property that ApplyFeedback tweens; NONE turns feedback
		/// off.
		/// </summary>
		public enum FeedbackEventTypes {
			SCALE_X,
			SCALE_Y,
			SCALE_XY,
			MOVE_X,
			MOVE_Y,
			FADE,
			NONE,
			FLASH_SCALE
		}

		/// <summary>
		/// Bit flags, so each gated event can be switched off on its own; ALL is the three bits
		/// together and is used by the public Enable and Disable.
		/// </summary>
		[System.Flags]
		private enum ButtonTypeState {
			NONE = 0x00,
			DOWN = 0x01,
			UP = 0x02,
			CLICK = 0x04,
			ALL = DOWN | UP | CLICK
		}

		public AudioClip buttonAudioClip;
		public Button current;
		public Vector2 lastInputPosition;

		private Color lockedColor = ColorUtils.ColorHEX(0xFFFFFF, 1f);
		private Color unlockedColor = ColorUtils.ColorHEX(0xFFFFFF, 1f);
		/// <summary>
		/// Events currently allowed; it starts at NONE, so the down and click handlers ignore input
		/// until Enable is called.
		/// </summary>
		private ButtonTypeState buttonEnabled = ButtonTypeState.NONE;
		/// <summary>
		/// Flags cleared since the last Enable; ReEnableButton restores exactly these.
		/// </summary>
		private ButtonTypeState disabledTypes = ButtonTypeState.NONE;
		private RectTransform _rectTransform;
		/// <summary>
		/// Seconds before cleared flags return; used only when activeAfterEvent is set, and
		/// overwritten by the public Enable.
		/// </summary>
		private float reactivateTime = 0.8f;
		/// <summary>
		/// Endpoints captured by SetupFeedbackValues: a press tweens toward finalFeedbackValue and
		/// a release back to initialFeedbackValue, each over timeToFeedback seconds.
		/// </summary>
		private float initialFeedbackValue, finalFeedbackValue, timeToFeedback;
		private FeedbackEventTypes feedbackType;
		private Sequence feedbackSequence;
		private UnityEngine.Events.UnityAction callbackDown;
		private UnityEngine.Events.UnityAction callbackUp;
		private UnityEngine.Events.UnityAction callbackClick;
		private UnityEngine.Events.UnityAction<bool> callbackEnter;
		private UnityEngine.Events.UnityAction callbackExit;
		/// <summary>
		/// When true, every flag cleared through Disable schedules ReEnableButton; the public
		/// Disable turns it off.
		/// </summary>
		private bool activeAfterEvent;

		/// <summary>
		/// Falls back to a lookup when the cache filled in Awake is empty.
		/// </summary>
		private RectTransform rectTransform {
			get {
				if (_rectTransform == null && this.transform != null)
					_rectTransform = this.GetComponent<RectTransform>();
				return _rectTransform;
			}
		}

		/// <summary>
		/// True while any of the three flags is set, so a button whose DOWN flag was cleared by a
		/// press still reports enabled while UP or CLICK remain.
		/// </summary>
		public bool IsEnabled {
			get { return ((buttonEnabled & ButtonTypeState.DOWN) == ButtonTypeState.DOWN) || ((buttonEnabled & ButtonTypeState.UP) == ButtonTypeState.UP) || ((buttonEnabled & ButtonTypeState.CLICK) == ButtonTypeState.CLICK); }
		}

		/// <summary>
		/// Reuses or adds the Button and sets its transition to None, so it shows no state visuals
		/// until SetSprites or SetColors picks a transition.
		/// </summary>
		protected virtual void Awake() {
			feedbackType = FeedbackEventTypes.NONE;

			this.current = this.GetComponent<Button>();
			if (this.current == null) this.current = this.gameObject.AddComponent<Button>();
			this.current.interactable = true;
			this.current.transition = Selectable.Transition.None;

			_rectTransform = GetComponent<RectTransform>();
		}

		/// <summary>
		/// Once past the flag check, DOWN is cleared even when no down callback exists, so later
		/// presses are ignored until re-enabled. Feedback runs before the callback, and the sound
		/// plays only when a callback exists.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData) {
			if ((buttonEnabled & ButtonTypeState.DOWN) != ButtonTypeState.DOWN) return;
            if (this.callbackDown != null) {
				lastInputPosition = eventData.position;

				FeedbackDown();

				this.callbackDown();
				
				if (buttonAudioClip != null)
					SoundController.ME?.PlayFx(buttonAudioClip);
			}
			
			Disable(ButtonTypeState.DOWN);
		}

		/// <summary>
		/// Unlike down and click, the up callback and the release feedback run whether or not UP is
		/// set; only the clearing of UP is gated. The tween back to initialFeedbackValue happens
		/// only when an up callback is registered.
		/// </summary>
		public void OnPointerUp(PointerEventData eventData) {
            if (this.callbackUp != null) {
				lastInputPosition = eventData.position;

				FeedbackUp();
				
				this.callbackUp();
			}
			
			if ((buttonEnabled & ButtonTypeState.UP) != ButtonTypeState.UP) return;
			Disable(ButtonTypeState.UP);
		}

		/// <summary>
		/// Same pattern as OnPointerDown for the CLICK flag; click feedback tweens to the final
		/// value and then back to the initial one.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) {
			if ((buttonEnabled & ButtonTypeState.CLICK) != ButtonTypeState.CLICK) return;
            if (this.callbackClick != null) {
				lastInputPosition = eventData.position;

				FeedbackClick();
				
				this.callbackClick();
				
				if (buttonAudioClip != null)
					SoundController.ME?.PlayFx(buttonAudioClip);
			}

			Disable(ButtonTypeState.CLICK);
		}

        public void OnPointerExit(PointerEventData eventData) {
			this.callbackExit?.Invoke();
		}
		
		/// <summary>
		/// Passes true when the event already has a pressed object, e.g. the pointer re-entering
		/// while held down, and false for a plain hover.
		/// </summary>
		public void OnPointerEnter(PointerEventData eventData) {
            this.callbackEnter?.Invoke(eventData.pointerPress != null);
		}

		/// <summary>
		/// Clears all five callbacks but leaves the flags and feedback settings as they are.
		/// </summary>
		public void RemoveAllEvents() {
			this.callbackDown = null;
			this.callbackUp = null;
			this.callbackClick = null;
			this.callbackEnter = null;
			this.callbackExit = null;
		}

		/// <summary>
		/// The Image is looked up on the Button first, then in its children. Index 0 becomes its
		/// sprite, 1 pressed, 2 disabled, 3 highlighted; missing entries leave that state null, and
		/// an empty array throws at index 0.
		/// </summary>
		public void SetSprites(Sprite[] sprites) {
			Image btImg = this.current.GetComponent<Image>();
			if (btImg == null) btImg = this.current.GetComponentInChildren<Image>();

			btImg.sprite = sprites[0];

            var spriteState = new SpriteState {
				pressedSprite = sprites.Length > 1 ? sprites[1] : null,
				disabledSprite = sprites.Length > 2 ? sprites[2] : null,
				highlightedSprite = sprites.Length > 3 ? sprites[3] : null
			};

			this.current.spriteState = spriteState;
			this.current.transition = Selectable.Transition.SpriteSwap;
		}
		
		/// <summary>
		/// Copies the sprite into a new sliced sprite at VariantController's pixels-per-unit,
		/// keeping its border. Colors 1 to 3 fall back to colors[0]; e.g. two colors give pressed =
		/// colors[1] and disabled and highlighted = colors[0].
		/// </summary>
		public void SetColors(Sprite image, Color[] colors) {
			Image btImg = this.current.GetComponent<Image>();

			btImg.sprite = Sprite.Create(image.texture, image.textureRect, image.pivot, VariantController.ME.PixelsPerUnit, 0, SpriteMeshType.Tight, image.border);
			btImg.sprite.name = image.name;
			btImg.type = Image.Type.Sliced;

            var colorBlock = new ColorBlock {
				colorMultiplier = 1.0f,
				normalColor = colors[0],
				pressedColor = colors.Length > 1 ? colors[1] : colors[0],
				disabledColor = colors.Length > 2 ? colors[2] : colors[0],
				highlightedColor = colors.Length > 3 ? colors[3] : colors[0]
			};

			this.current.colors = colorBlock;
			this.current.transition = Selectable.Transition.ColorTint;
		}
		
		/// <summary>
		/// value is relative: for MOVE it is added to the current position, for SCALE it is a
		/// fraction of the current scale, and for FADE it is the target alpha itself.
		/// </summary>
		public virtual void AddDownEvent(UnityEngine.Events.UnityAction callback, FeedbackEventTypes type = FeedbackEventTypes.NONE, float value = 0f, float time = 0f) {
			this.callbackDown = callback;
			
			feedbackType = type;
			timeToFeedback = time;
			
			SetupFeedbackValues(value);
		}

		/// <summary>
		/// Start values are read again from the current state, so calling this mid-tween captures
		/// the in-between value as the new rest value.
		/// </summary>
		public virtual void ChangeFeedbackType(FeedbackEventTypes type = FeedbackEventTypes.NONE, float value = 0f, float time = 0f) {
			feedbackType = type;
			timeToFeedback = time;

			SetupFeedbackValues(value);
		}
		
		public void AddUpEvent(UnityEngine.Events.UnityAction callback) {
			this.callbackUp = callback;
		}
		
		/// <summary>
		/// Overwrites the same feedback settings as AddDownEvent, so a button with both uses
		/// whichever was registered last.
		/// </summary>
		public virtual void AddClickEvent(UnityEngine.Events.UnityAction callback, FeedbackEventTypes type = FeedbackEventTypes.NONE, float value = 0f, float time = 0f) {
			this.callbackClick = callback;

			feedbackType = type;
			timeToFeedback = time;
			
			SetupFeedbackValues(value);
		}

		public void AddEnterEvent(UnityEngine.Events.UnityAction<bool> callback) {
			this.callbackEnter = callback;
		}

		public void AddExitEvent(UnityEngine.Events.UnityAction callback) {
			this.callbackExit = callback;
		}
		
		/// <summary>
		/// With activeAfterEvent true, each flag cleared by an event comes back after
		/// reactivateTime seconds; e.g. Enable(true, 0.5f) lets a click fire again half a second
		/// later.
		/// </summary>
		public virtual void Enable(bool activeAfterEvent = false, float reactivateTime = 0.8f) {
			this.activeAfterEvent = activeAfterEvent;
			this.reactivateTime = reactivateTime;
			Enable(ButtonTypeState.ALL);
		}

		/// <summary>
		/// Also empties disabledTypes and makes the Button interactable, even when only some flags
		/// are restored.
		/// </summary>
		private void Enable(ButtonTypeState types)  {
			this.buttonEnabled |= types;
			this.disabledTypes = ButtonTypeState.NONE;
			this.current.interactable = true;
		}
		
		public void Disable() {
			this.activeAfterEvent = false;
			Disable(ButtonTypeState.ALL);
		}
		
		/// <summary>
		/// Makes the Button non-interactable even if other flags stay set; the handlers test only
		/// the flags, not interactable. Invoke finds ReEnableButton by its name string, so renaming
		/// that method stops the re-enable.
		/// </summary>
		private void Disable(ButtonTypeState types) {
			this.buttonEnabled &= (~types);
			this.disabledTypes |= types;
			this.current.interactable = false;
			
			if (this.activeAfterEvent) Invoke ("ReEnableButton", this.reactivateTime);
		}
		
		private void ReEnableButton() { Enable(this.disabledTypes); }

		/// <summary>
		/// With raycastTarget off, pointer events pass through this button's graphics to what lies
		/// behind; EnableButtonOnWorld undoes it.
		/// </summary>
		public void IgnoreButtonOnWorld() {
			SetRaycastOnChildren (false);
		}

		public void EnableButtonOnWorld() {
			SetRaycastOnChildren(true);
		}

		private void FeedbackDown() {
            if (this.feedbackType == FeedbackEventTypes.NONE)
				return;
				
            ApplyFeedback(this.finalFeedbackValue);
		}
		
		private void FeedbackUp() {
            if (this.feedbackType == FeedbackEventTypes.NONE)
				return;

            ApplyFeedback(this.initialFeedbackValue);
		}
		
		private void FeedbackClick() {
            if (this.feedbackType == FeedbackEventTypes.NONE)
				return;
				
            ApplyFeedback(this.finalFeedbackValue, true);
		}
		
		/// <summary>
		/// Kills any running feedback so two tweens never drive the same property. With
		/// applyUpWhenFinish set, completion calls this again with the initial value and the flag
		/// off, which gives a single out-and-back pulse. FADE needs the Button's image and the
		/// other types need the RectTransform; without them the sequence stays empty.
		/// </summary>
		private void ApplyFeedback(float value, bool applyUpWhenFinish = false) {
			this.feedbackSequence?.Kill();
			this.feedbackSequence = DOTween.Sequence().OnComplete(()=> { if (applyUpWhenFinish) ApplyFeedback(this.initialFeedbackValue);});
			
			switch (feedbackType) {
				case FeedbackEventTypes.FADE:
                    if (this.current?.image != null)
						this.feedbackSequence.Append(this.current.image.DOFade(value, this.timeToFeedback));
					
					break;
				
				case FeedbackEventTypes.MOVE_X:
                    if (rectTransform != null)
						this.feedbackSequence.Append(this.rectTransform.DOAnchorPosX(value, this.timeToFeedback));
					
					break;
				
				case FeedbackEventTypes.MOVE_Y:
                    if (rectTransform != null)
						this.feedbackSequence.Append(this.rectTransform.DOAnchorPosY(value, this.timeToFeedback));
					
					break;
				
				case FeedbackEventTypes.SCALE_X:
                    if (rectTransform != null)
						this.feedbackSequence.Append(this.rectTransform.DOScaleX(value, this.timeToFeedback));
					
					break;
				
				case FeedbackEventTypes.SCALE_Y:
					if (rectTransform != null)
						this.feedbackSequence.Append(this.rectTransform.DOScaleY(value, this.timeToFeedback));

					break;
				
				case FeedbackEventTypes.SCALE_XY:
					if (rectTransform != null)
						this.feedbackSequence.Append(this.rectTransform.DOScale(value, this.timeToFeedback));
					
					break;
			}
		}
		
		/// <summary>
		/// Example: MOVE_X at anchored x 100 with value 10 gives 100 to 110; SCALE_X at scale 2
		/// with value 0.1 gives 2 to 2.2. SCALE_XY reads only the y scale, and DOScale then sets
		/// all axes to it. Types without a case keep the previous endpoints.
		/// </summary>
		private void SetupFeedbackValues(float relativeValue) {
			switch (feedbackType) {
				case FeedbackEventTypes.FADE:
                    this.initialFeedbackValue = this.current?.image?.color.a ?? 0;
					this.finalFeedbackValue = relativeValue;
					break;

				case FeedbackEventTypes.MOVE_X:
                    this.initialFeedbackValue = this.rectTransform?.anchoredPosition.x ?? 0;
					this.finalFeedbackValue = this.initialFeedbackValue + relativeValue;
					break;

				case FeedbackEventTypes.MOVE_Y:
                    this.initialFeedbackValue = this.rectTransform?.anchoredPosition.y ?? 0;
					this.finalFeedbackValue = this.initialFeedbackValue + relativeValue;
					break;

				case FeedbackEventTypes.SCALE_X:
                    this.initialFeedbackValue = this.rectTransform?.localScale.x ?? 0;
					this.finalFeedbackValue = this.initialFeedbackValue + (this.initialFeedbackValue * relativeValue);
					break;
				
				case FeedbackEventTypes.SCALE_Y:
				case FeedbackEventTypes.SCALE_XY:
                    this.initialFeedbackValue = this.rectTransform?.localScale.y ?? 0;
					this.finalFeedbackValue = this.initialFeedbackValue + (this.initialFeedbackValue * relativeValue);
					break;
			}
		}

		/// <summary>
		/// GetComponentsInChildren also returns the root's own components and skips inactive
		/// children, so graphics activated later keep their old setting.
		/// </summary>
		private void SetRaycastOnChildren(bool status) {
			
			Image imgSelf = this.gameObject.GetComponent<Image>();
			Text txtSelf = this.gameObject.GetComponent<Text>();

			Image[] imgsChild = this.gameObject.GetComponentsInChildren<Image>();
			Text[] txtsChild = this.gameObject.GetComponentsInChildren<Text>();

			if (null != imgSelf) imgSelf.raycastTarget = status;
			if (null != txtSelf) txtSelf.raycastTarget = status;

            if (imgsChild != null) {
				foreach (var item in imgsChild) {
					item.raycastTarget = status;
				}
			}
			if (txtsChild != null) {
				foreach (var item in txtsChild) {
					item.raycastTarget = status;
				}
			}
		}

		/// <summary>
		/// The sequence is not in the base's tween list, so it is killed here before the base
		/// cleanup.
		/// </summary>
		public override void OnDestroy() {
			this.feedbackSequence?.Kill();
			base.OnDestroy();
		}
	}
}
