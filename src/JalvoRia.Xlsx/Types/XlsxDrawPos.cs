/*
 * One drawing anchor corner: a column and a row, each with its offset within that cell.
 */
namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 図形のアンカー位置(xdr:from / xdr:to)
    /// </summary>
    internal class XlsxDrawPos
    {
        internal int col;
        internal int colOff;
        internal int row;
        internal int rowOff;
    }
}
