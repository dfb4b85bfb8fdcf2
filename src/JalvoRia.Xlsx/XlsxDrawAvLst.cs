/*
 * Holds a drawing's list of name and formula pairs. Dispose clears and drops the list, and CopyTo
 * appends another instance's pairs.
 */
using System;
using System.Collections.Generic;

namespace JalvoRia.Xlsx
{
    internal class XlsxDrawAvLst_gd
    {
        internal String name;
        internal String fmla;
    }

    internal class XlsxDrawAvLst : XlsxDisposable
    {
        internal List<XlsxDrawAvLst_gd> gd = new List<XlsxDrawAvLst_gd>();

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {                    
                    this.gd.Clear();
                    this.gd = null;
                }
                this.disposed = true;
            }
        }
        /// <summary>
        /// Appends rather than replaces, so entries already here stay, and the pair objects are
        /// shared with s, not cloned. Returns this so calls can be chained.
        /// </summary>
        internal XlsxDrawAvLst CopyTo(XlsxDrawAvLst s)
        {
            int Cnt = s.gd.Count;
            for (int idx = 0; idx < Cnt; idx++)
            {
                this.gd.Add(s.gd[idx]);
            }
            return this;
        }
    }
}
