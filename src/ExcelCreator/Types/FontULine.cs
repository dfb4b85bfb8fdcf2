namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 下線の種類 (ST_UnderlineValues の番号)
    /// </summary>
    public enum FontULine
    {
        /// <summary>
        /// なし
        /// </summary>
        None = 0,
        /// <summary>
        /// 下線 (single)
        /// </summary>
        Single = 1,
        /// <summary>
        /// 二重下線 (double)
        /// </summary>
        Double = 2,
        /// <summary>
        /// 下線 会計 (singleAccounting)
        /// </summary>
        SingleAccounting = 3,
        /// <summary>
        /// 二重下線 会計 (doubleAccounting)
        /// </summary>
        DoubleAccounting = 4,
    }
}
