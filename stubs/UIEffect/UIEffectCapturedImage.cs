// Stand-in for UIEffect's UIEffectCapturedImage, which the framework vendors into its own
// namespace: a RawImage that captures the screen with a blur. Nothing is rendered here, so the
// capture keeps its settings and holds a blank texture of the screen's size.
using com.zalrotor.domain.ui.d2.effects.Common;
using UnityEngine;
using UnityEngine.UI;

namespace com.zalrotor.domain.ui.d2.effects
{
    public class UIEffectCapturedImage : RawImage
    {
        public float blur { get; set; }
        public BlurMode blurMode { get; set; }

        public void Capture() => texture = new Texture2D(Screen.width, Screen.height);

        public void Release() => texture = null;
    }
}
