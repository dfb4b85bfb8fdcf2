namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 最大位置の列の求め方 (XlsxCore.MaxData, MaxArea)
    /// </summary>
    public enum MaxEndPoint
    {
        /// <summary>
        /// 最終行の最終セルの列
        /// </summary>
        LAST = 0,
        /// <summary>
        /// 全ての行で最も右の列
        /// </summary>
        CURRENT = 1,
    }
}
