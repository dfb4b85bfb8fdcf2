namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// セルの指定方法
    /// </summary>
    public enum CellMode
    {
        /// <summary>
        /// セル名で指定 (XlsxCore.Cell)
        /// </summary>
        Cell = 0,
        /// <summary>
        /// 座標で指定 (XlsxCore.Pos)
        /// </summary>
        Pos = 1,
    }
}
