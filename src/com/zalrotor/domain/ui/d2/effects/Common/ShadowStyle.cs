namespace com.zalrotor.domain.ui.d2.effects.Common
{
    /// <summary>
    /// 影
    /// </summary>
    public enum ShadowStyle
    {
        /// <summary>影の指定無し</summary>
        None,

        /// <summary>単純なオフセットシャドウ</summary>
        Shadow,

        /// <summary>オフセットなしで四方に影を散らすアウトライン</summary>
        Outline,

        /// <summary>八方にシャドウを散らすアウトライン</summary>
        Outline8,

        /// <summary>影を3つ重ねる</summary>
        Shadow3,
    }
}
