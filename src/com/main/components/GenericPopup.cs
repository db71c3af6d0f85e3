/*
 * A two-button popup. Awake finds the description text and both buttons, and Init sets the text
 * and decides which buttons appear. Clicking either button runs its action and destroys the popup
 * object. Init must come after Awake, since it uses the fields Awake sets.
 */
using com.zalrotor.domain.ui.d2;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace com.main.components
{
    public class GenericPopup : ThunderComponent
    {
        private UnityAction mPositiveAction;
        private UnityAction mNegativeAction;

        private ZalrotorButton mButtonPositive;
        private ZalrotorButton mButtonNegative;
        private ZalrotorText mTextDesc;
        private ZalrotorText mTextPositive;
        private ZalrotorText mTextNegative;

        protected void Awake()
        {
            mButtonPositive = TransformChildAddComponent<ZalrotorButton>(this, "Holder/Layout/ButtonPositive");
            mButtonPositive.AddClickEvent(PositiveHandler, ZalrotorButton.FeedbackEventTypes.SCALE_XY);
            mButtonNegative = TransformChildAddComponent<ZalrotorButton>(this, "Holder/Layout/ButtonNegative");
            mButtonNegative.AddClickEvent(NegativeHandler, ZalrotorButton.FeedbackEventTypes.SCALE_XY);
            mTextDesc = TransformChildAddComponent<ZalrotorText>(this, "Holder/Text");
            mTextPositive = TransformChildAddComponent<ZalrotorText>(mButtonPositive, "Text");
            mTextNegative = TransformChildAddComponent<ZalrotorText>(mButtonNegative, "Text");
        }

        public void Init(string text, UnityEngine.Events.UnityAction positiveAction = null, string positiveLabel = "", UnityEngine.Events.UnityAction negativeAction = null, string negativeLabel = "")
        {
            // Both buttons start hidden. Each is shown only if it gets an action or a label.
            mButtonPositive.gameObject.SetActive(false);
            mButtonNegative.gameObject.SetActive(false);

            mTextDesc.text = text;

            // A label alone is enough: Init(text, null, "OK") shows an OK button that just closes
            // the popup. With neither an action nor a label on either side, no button is shown.
            if (positiveAction != null || !string.IsNullOrEmpty(positiveLabel))
            {
                mPositiveAction = positiveAction;
                mButtonPositive.gameObject.SetActive(true);
                mTextPositive.text = positiveLabel;
                mButtonPositive.Enable();
            }

            if (negativeAction == null && string.IsNullOrEmpty(negativeLabel))
                return;

            mNegativeAction = negativeAction;
            mButtonNegative.gameObject.SetActive(true);
            mTextNegative.text = negativeLabel;
            mButtonNegative.Enable();
        }

        private void PositiveHandler()
        {
            // The action runs first. Destroy takes effect at the end of the frame, so the action
            // still sees a live popup.
            mPositiveAction?.Invoke();
            CloseMe();
        }

        private void NegativeHandler()
        {
            mNegativeAction?.Invoke();
            CloseMe();
        }

        private void CloseMe()
        {
            // Removes the whole popup object, not just this component.
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
