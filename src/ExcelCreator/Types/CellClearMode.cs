namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// セルのクリア方法 (XlsxCore.Clear)
    /// </summary>
    public enum CellClearMode
    {
        /// <summary>
        /// 値と書式をクリアする
        /// </summary>
        CellClearModeAll = 0,
        /// <summary>
        /// 値だけをクリアする
        /// </summary>
        CellClearModeValue = 1,
        /// <summary>
        /// 書式だけをクリアする
        /// </summary>
        CellClearModeXFNO = 2,
    }
}
