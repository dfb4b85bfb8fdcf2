namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 横位置
    /// 20以上は ST_HorizontalAlignment の番号 + 19、20未満の値は左詰めのインデント量
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>
        /// 標準 (general)
        /// </summary>
        General = 20,
        /// <summary>
        /// 左詰め (left)
        /// </summary>
        Left = 21,
        /// <summary>
        /// 中央揃え (center)
        /// </summary>
        Center = 22,
        /// <summary>
        /// 右詰め (right)
        /// </summary>
        Right = 23,
        /// <summary>
        /// 繰り返し (fill)
        /// </summary>
        Fill = 24,
        /// <summary>
        /// 両端揃え (justify)
        /// </summary>
        Justify = 25,
        /// <summary>
        /// 選択範囲内で中央 (centerContinuous)
        /// </summary>
        CenterContinuous = 26,
        /// <summary>
        /// 均等割り付け (distributed)
        /// </summary>
        Distributed = 27,
    }
}
