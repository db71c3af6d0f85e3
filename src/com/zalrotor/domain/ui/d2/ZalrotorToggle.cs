/*
 * Wraps a UI Toggle with image and text helpers, a click sound and an enabled or disabled state.
 * Awake finds or adds the Toggle, subscribes OnToggleClicked, and wraps the target graphic, the
 * checkmark graphic, the ImageIcon child and the first child Text. OnToggleClicked forwards each
 * change to onValueChanged unless the toggle is disabled. ActiveToggle switches interactivity and
 * dims or restores the visuals.
 */
using com.zalrotor.airong.utils;
using com.zalrotor.domain.asset;
using com.zalrotor.domain.controllers;
using UnityEngine;
using UnityEngine.UI;

namespace com.zalrotor.domain.ui.d2
{
    /// <summary>
    /// Serializable so the event can be shown and wired in the Unity inspector.
    /// </summary>
    [System.Serializable]
    public class ZalrotorToggleEvent : UnityEngine.Events.UnityEvent<bool> { }

    public class ZalrotorToggle : ZalrotorComponent
    {
        public Toggle currentToggle;

        public ZalrotorToggleEvent onValueChanged = new ZalrotorToggleEvent();

        public AudioClip toggleAudioClip;
        
        public ZalrotorImage backgroundImage;
        public ZalrotorImage checkmarkImage;
        public ZalrotorImage iconImage;
        public ZalrotorText text;

        bool mIsDisabled;
        bool mLastValue;

        public bool isOn
        {
            // Reads false and ignores writes when no Toggle has been found yet.
            get { return currentToggle != null && currentToggle.isOn; }
            set
            {
                if (currentToggle == null) return;
                currentToggle.isOn = value;
            }
        }

        protected virtual void Awake()
        {
            configureToggle();
        }

        void configureToggle()
        {
            currentToggle = GetComponent<Toggle>();
            if (currentToggle == null) currentToggle = gameObject.AddComponent<Toggle>();
            currentToggle.onValueChanged.AddListener(OnToggleClicked);
            // Requires targetGraphic, graphic and a child Text to be present, or these lines
            // throw.
            backgroundImage = currentToggle.targetGraphic.gameObject.AddComponent<ZalrotorImage>();
            checkmarkImage = currentToggle.graphic.gameObject.AddComponent<ZalrotorImage>();
            iconImage = this.TransformChildAddComponent<ZalrotorImage>(currentToggle, "ImageIcon");
            text = currentToggle.GetComponentInChildren<Text>().gameObject.AddComponent<ZalrotorText>();
        }

        protected virtual void OnToggleClicked(bool active)
        {
            // While disabled, changes, including programmatic isOn writes, are neither forwarded
            // nor recorded in mLastValue.
            if (mIsDisabled)
                return;

            if (onValueChanged != null)
                onValueChanged.Invoke(active);

            // The sound plays only when switching from off to on, as tracked by mLastValue;
            // turning off is silent.
            if (toggleAudioClip != null && active && active != mLastValue)
                SoundController.ME?.PlayFx(toggleAudioClip, 1, 0);

            mLastValue = active;
        }

        public virtual void DisableToggle(bool alterImage)
        {
            ActiveToggle(false, alterImage);
        }

        public virtual void EnableToggle()
        {
            ActiveToggle(true);
        }

        public virtual void ConfigureToggle (string text, Sprite backgroundSprite, Sprite checkmarkSprite, Sprite iconImage, AudioClip clip = null)
        {
            this.text.text = text;
            backgroundImage.SetSprite(backgroundSprite, true);
            checkmarkImage.SetSprite(checkmarkSprite, true);
            this.iconImage.SetSprite(iconImage, true);

            // A null clip keeps the existing sound instead of clearing it.
            if (clip != null)
                toggleAudioClip = clip;
        }

        protected void ActiveToggle(bool active, bool alterImage = true)
        {
            mIsDisabled = !active;
            currentToggle.interactable = active;

            // With alterImage false only interactivity changes, and the colors stay as they are.
            if (!alterImage)
                return;

            // Disabled visuals drop to 30% alpha; the background image is never dimmed.
            var alpha = mIsDisabled ? .3f : 1f;
            if (checkmarkImage != null)
            {
                var c = checkmarkImage.color;
                c.a = alpha;
                checkmarkImage.color = c;
            }
            if (iconImage != null)
            {
                var c = iconImage.color;
                c.a = alpha;
                iconImage.color = c;
            }
            if (text != null)
            {
                var c = text.color;
                c.a = alpha;
                text.color = c;
            }
        }
    }
}
