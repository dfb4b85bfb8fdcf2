namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 設定するヘッダ・フッタ (XlsxCore.Header2, Footer2)
    /// </summary>
    public enum HeaderFooterType
    {
        /// <summary>
        /// 通常 (奇数ページ) のヘッダ・フッタ (oddHeader, oddFooter)
        /// </summary>
        NormalWorksheet = 0,
        /// <summary>
        /// 偶数ページのヘッダ・フッタ (evenHeader, evenFooter)
        /// </summary>
        EvenPage = 1,
        /// <summary>
        /// 先頭ページのヘッダ・フッタ (firstHeader, firstFooter)
        /// </summary>
        FirstPage = 2,
    }
}
