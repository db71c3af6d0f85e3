/*
 * Blur choices: None or one of three named blur variants.
 */
namespace com.zalrotor.domain.ui.d2.effects.Common
{
    public enum BlurMode
    {
        None,
        FastBlur,
        MediumBlur,
        DetailBlur
    }
}
