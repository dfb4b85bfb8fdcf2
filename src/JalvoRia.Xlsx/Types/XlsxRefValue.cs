/*
 * Holds the parsed parts of one cell or range reference: a sheet index, a flag for an invalid
 * sheet name, and coordinates and relative/absolute flags for each end.
 */
namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 参照文字列("Sheet1!A1:B2")の解析結果
    /// </summary>
    internal class XlsxRefValue
    {
        internal bool isInvalidSheetName;
        internal int sheetNo;               // -1:シート名なし
        internal int sx;
        internal int sy;
        internal int ex;
        internal int ey;
        internal int sflg;                  // 始点の相対/絶対フラグ
        internal int eflg;                  // 終点の相対/絶対フラグ
    }
}
