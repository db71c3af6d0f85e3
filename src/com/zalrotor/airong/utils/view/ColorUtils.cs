/*
 * Unpacks a 0xRRGGBB integer into a Color: 0xFF8000 gives red 1, green about 0.5, blue 0.
 */
using UnityEngine;

namespace com.zalrotor.airong.utils.view {
    public static class ColorUtils {
        /// <summary>0xRRGGBB as a Color.</summary>
        public static Color ColorHEX(int hex, float alpha = 1f) {
            return new Color(((hex >> 16) & 0xFF) / 255f, ((hex >> 8) & 0xFF) / 255f, (hex & 0xFF) / 255f, alpha);
        }
    }
}
