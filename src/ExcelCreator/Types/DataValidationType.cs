namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 入力規則の種類 (ST_DataValidationType の番号)
    /// </summary>
    public enum DataValidationType
    {
        /// <summary>
        /// すべての値 (type 属性なし)
        /// </summary>
        None = 0,
        /// <summary>
        /// 整数 (whole)
        /// </summary>
        Whole = 1,
        /// <summary>
        /// 小数点数 (decimal)
        /// </summary>
        Decimal = 2,
        /// <summary>
        /// リスト (list)
        /// </summary>
        List = 3,
        /// <summary>
        /// 日付 (date)
        /// </summary>
        Date = 4,
        /// <summary>
        /// 時刻 (time)
        /// </summary>
        Time = 5,
        /// <summary>
        /// 文字列の長さ (textLength)
        /// </summary>
        TextLength = 6,
        /// <summary>
        /// ユーザー設定 (custom)
        /// </summary>
        Custom = 7,
    }
}
