/*
 * Three area choices for effects: RectTransform, Fit and Character.
 */
namespace com.zalrotor.domain.ui.d2.effects.Common
{
    public enum EffectArea
    {
        RectTransform,
        Fit,
        Character,
    }
}
