namespace com.zalrotor.domain.ui.d2.effects.Common
{
    public enum ColorMode
    {
        /// <summary>
        /// 乗算(オーソドックスなグラフィックス描画方法)
        /// </summary>
        Multiply,

        /// <summary>
        /// 強制指定
        /// </summary>
        Fill,

        /// <summary>
        /// 加算(エッジ等の用途)
        /// </summary>
        Add,

        /// <summary>
        /// 減算(影の用途)
        /// </summary>
        Subtract,
    }
}
