namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 作成するブックの形式
    /// 値は Excel の版 (XlsxZip.CreateXmlx() の既定は 2007)、Strict は負の値 (XlsxCore.CreateBook が負なら isStrict)
    /// </summary>
    public enum xlsxVersion
    {
        /// <summary>
        /// Excel 2007 形式 (Transitional)
        /// </summary>
        ExcelOffice2007Transitional = 2007,
        /// <summary>
        /// Excel 2010 形式 (Transitional)
        /// </summary>
        ExcelOffice2010Transitional = 2010,
        /// <summary>
        /// Excel 2013 形式 (Transitional)
        /// </summary>
        ExcelOffice2013Transitional = 2013,
        /// <summary>
        /// Excel 2016 形式 (Transitional)
        /// </summary>
        ExcelOffice2016Transitional = 2016,
        /// <summary>
        /// Excel 2019 形式 (Transitional)
        /// </summary>
        ExcelOffice2019Transitional = 2019,
        /// <summary>
        /// Excel 2013 形式 (Strict)
        /// </summary>
        ExcelCreator2013Strict = -2013,
        /// <summary>
        /// Excel 2016 形式 (Strict)
        /// </summary>
        ExcelCreator2016Strict = -2016,
        /// <summary>
        /// Excel 2019 形式 (Strict)
        /// </summary>
        ExcelCreator2019Strict = -2019,
    }
}
