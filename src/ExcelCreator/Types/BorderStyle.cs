namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 罫線の種類
    /// 上位8ビットが ST_BorderStyle の番号 - 1 (XlsxCore.GetLineType で取り出す)
    /// </summary>
    public enum BorderStyle
    {
        /// <summary>
        /// なし (none)
        /// </summary>
        None = 0 << 24,
        /// <summary>
        /// 細線 (thin)
        /// </summary>
        Thin = 1 << 24,
        /// <summary>
        /// 中線 (medium)
        /// </summary>
        Medium = 2 << 24,
        /// <summary>
        /// 破線 (dashed)
        /// </summary>
        Dashed = 3 << 24,
        /// <summary>
        /// 点線 (dotted)
        /// </summary>
        Dotted = 4 << 24,
        /// <summary>
        /// 太線 (thick)
        /// </summary>
        Thick = 5 << 24,
        /// <summary>
        /// 二重線 (double)
        /// </summary>
        Double = 6 << 24,
        /// <summary>
        /// 極細線 (hair)
        /// </summary>
        Hair = 7 << 24,
        /// <summary>
        /// 中破線 (mediumDashed)
        /// </summary>
        MediumDashed = 8 << 24,
        /// <summary>
        /// 一点鎖線 (dashDot)
        /// </summary>
        DashDot = 9 << 24,
        /// <summary>
        /// 中一点鎖線 (mediumDashDot)
        /// </summary>
        MediumDashDot = 10 << 24,
        /// <summary>
        /// 二点鎖線 (dashDotDot)
        /// </summary>
        DashDotDot = 11 << 24,
        /// <summary>
        /// 中二点鎖線 (mediumDashDotDot)
        /// </summary>
        MediumDashDotDot = 12 << 24,
        /// <summary>
        /// 斜め一点鎖線 (slantDashDot)
        /// </summary>
        SlantDashDot = 13 << 24,
    }
}
