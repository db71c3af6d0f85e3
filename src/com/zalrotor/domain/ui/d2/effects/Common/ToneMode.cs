namespace com.zalrotor.domain.ui.d2.effects.Common
{
    /// <summary>
    /// トーン関連のエフェクトを指定する
    /// </summary>
    public enum ToneMode
    {
        /// <summary>トーン無し</summary>
        None,

        /// <summary>グレースケール化</summary>
        Grayscale,

        /// <summary>セピア化</summary>
        Sepia,

        /// <summary>階調反転</summary>
        Nega,

        /// <summary>比較的低い解像度でのピクセルアート化(モザイク加工)</summary>
        Pixel,

        /// <summary>ディザを利用したモノクロ2値化</summary>
        Mono,

        /// <summary>一度減算した後に、255%(スクリーン)で描画する露光過多。</summary>
        Cutoff,

        /// <summary>色相シフト</summary>
        Hue,
    }
}
