namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 範囲に引く罫線の形 (XlsxCore.Box)
    /// </summary>
    public enum BoxType
    {
        /// <summary>
        /// 範囲の外枠 (Box の既定)
        /// </summary>
        BOX_FRAME = 0,
        /// <summary>
        /// 範囲の全てのセルの枠線 (格子)
        /// </summary>
        BOX_LTC = 1,
        /// <summary>
        /// 上辺
        /// </summary>
        BOX_OVER = 2,
        /// <summary>
        /// 下辺
        /// </summary>
        BOX_UNDER = 3,
        /// <summary>
        /// 左辺
        /// </summary>
        BOX_LEFT = 4,
        /// <summary>
        /// 右辺
        /// </summary>
        BOX_RIGHT = 5,
    }
}
