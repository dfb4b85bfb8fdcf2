/*
 * Holds a line's width, cap, compound and dash settings, the text of its head and tail ends, and
 * its solid fill. isNoFill starts true, so a new line reads as unfilled until something sets it
 * false.
 */
namespace JalvoRia.Xlsx
{
    internal class XlsxDrawLn
    {
        internal int w;
        internal string cap;
        internal int cmpd;
        internal string prstDash;
        internal string headEnd_type;
        internal string headEnd_w;
        internal string headEnd_len;
        internal string tailEnd_type;
        internal string tailEnd_w;
        internal string tailEnd_len;
        internal XlsxDrawSolidFill solidFill = new XlsxDrawSolidFill();
        internal bool isNoFill = true;
    }
}
