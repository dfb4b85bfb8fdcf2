/*
 * Plain holder for column bounds, style and width, plus a deletion flag.
 */
namespace JalvoRia.Xlsx
{
    internal class ColumnKey
    {
        internal bool deleteThisData;
        internal int max = -1;
        internal int min = -1;
        internal int style = -1;
        internal double width = -1d;
    }
}
