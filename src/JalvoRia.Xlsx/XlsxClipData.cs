/*
 * Holds a copied block of cells: the source sheet id, a start position and counts, and lists of
 * copied cells, rows, merged areas and column entries. Clear disposes the copied cells and rows
 * and empties every list, so the object can be filled again. Dispose does the same and then sets
 * the lists to null, so the object cannot be reused afterward.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Resources;
#pragma warning disable 1587

namespace JalvoRia.Xlsx
{
    /// <summary> XlsxClipData </summary>
    internal class XlsxClipData : XlsxDisposable
    {
        /// <summary>
        /// -1 until a sheet is recorded.
        /// </summary>
        internal int sheetId = -1;
        internal int sx;
        internal int sy;
        internal int xcnt;
        internal int ycnt;
        internal ClipMode clipMode;
        internal List<CT_c> blockList = new List<CT_c>();
        internal List<CT_row> rowList = new List<CT_row>();
        internal List<RectArea> mergeList = new List<RectArea>();
        internal List<ColumnKey> colList = new List<ColumnKey>();

        /// <summary> Constructor </summary>
        public XlsxClipData()
            : base()
        {
        }

        /// <summary> Clear </summary>
        public void Clear()
        {
            // Cells and rows are disposed, not only removed; column and merge entries are just
            // removed.
            foreach (CT_c block in blockList) block.Dispose();
            blockList.Clear();
            foreach (CT_row row in rowList) row.Dispose();
            rowList.Clear();

            colList.Clear();
            mergeList.Clear();
        }
        /// <summary> Releasing resources </summary>
        /// <param name="disposing">true:Called by the Dispose method. false:Called by the Finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    foreach (CT_c block in blockList) block.Dispose();
                    blockList.Clear();
                    blockList = null;

                    foreach (CT_row row in rowList) row.Dispose();
                    rowList.Clear();
                    rowList = null;

                    colList.Clear();
                    colList = null;
                    mergeList.Clear();
                    mergeList = null;
                }
                // The flag is set here; base.Dispose is not called.
                disposed = true;
            }
        }
    }
}
