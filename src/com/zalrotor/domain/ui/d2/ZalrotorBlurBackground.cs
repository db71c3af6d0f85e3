/*
 * Adds a full-screen blurred snapshot behind other UI, shown and hidden on request. Awake adds the
 * capture component. CreateBlurBackground builds the object, stretches it over its parent and sets
 * its draw order. ApplyBlur sets the blur amount and mode before capturing, and RemoveBlur
 * releases the capture and hides the object.
 */
using com.zalrotor.domain.ui.d2.effects;
using com.zalrotor.domain.ui.d2.effects.Common;
using UnityEngine;

namespace com.zalrotor.domain.ui.d2
{
    public class ZalrotorBlurBackground : ZalrotorButton
    {
        private UIEffectCapturedImage mCapturedImage;

        protected override void Awake()
        {
            base.Awake();

            mCapturedImage = gameObject.AddComponent<UIEffectCapturedImage>();
            mCapturedImage.color = airong.utils.view.ColorUtils.ColorHEX(0x808080, 1);
        }

        public void ApplyBlur(float blurMultiplier = 1f, BlurMode blurMode = BlurMode.DetailBlur)
        {
            mCapturedImage.blur = blurMultiplier;
            mCapturedImage.blurMode = blurMode;
            // The object is made active before Capture runs.
            mCapturedImage.gameObject.SetActive(true);
            mCapturedImage.Capture();
        }

        public void RemoveBlur()
        {
            mCapturedImage.Release();
            mCapturedImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Zero anchors and offsets from 0 to 1 make it fill the parent. The default index of -1
        /// places it last, so it draws above its siblings.
        /// </summary>
        public static ZalrotorBlurBackground CreateBlurBackground(Transform parent, int siblingIndex = -1)
        {
            var blurBG = new GameObject("BackgroundBlur").AddComponent<ZalrotorBlurBackground>();
            blurBG.transform.SetParent(parent);
            blurBG.transform.localScale = airong.utils.Statics.VECTOR3_ONE;

            var rect = blurBG.GetComponent<RectTransform>();
            rect.anchorMax = airong.utils.Statics.VECTOR2_ONE;
            rect.anchorMin = airong.utils.Statics.VECTOR2_ZERO;
            rect.offsetMin = airong.utils.Statics.VECTOR2_ZERO;
            rect.offsetMax = airong.utils.Statics.VECTOR2_ZERO;

            if (siblingIndex == -1)
                blurBG.transform.SetAsLastSibling();
            else
                blurBG.transform.SetSiblingIndex(siblingIndex);

            return blurBG;
        }
    }
}
