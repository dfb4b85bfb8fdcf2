namespace JalvoRia.Xlsx
{
    /// <summary>
    /// クリップの単位
    /// </summary>
    internal enum ClipMode
    {
        /// <summary>
        /// Picks whether a clip covers a cell range, whole rows or whole columns.
        /// </summary>
        Block,      // セル範囲
        Row,        // 行
        Column,     // 列
    }
}
