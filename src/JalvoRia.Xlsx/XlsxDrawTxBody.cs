/*
 * Models a drawing's text body as a list of paragraphs, each a list of runs. A run carries its
 * text, underline, strike, size, italic, bold, baseline, two font descriptions and a solid fill.
 * The paragraph and body types clear and drop their lists on disposal. Their CopyTo methods append
 * the other instance's items and overwrite the scalar fields.
 */
using System;
using System.Collections.Generic;

namespace JalvoRia.Xlsx
{
    internal class XlsxDrawTxBody_font
    {
        internal String typeface;
        /// <summary>
        /// pitchFamily and charset start at -1, not 0.
        /// </summary>
        internal int pitchFamily = -1;
        internal int charset = -1;
    }

    //<a:rPr lang="en-US" altLang="ja-JP" sz="1000" b="1" dirty="0" smtClean="0"/>
    internal class XlsxDrawTxBody_r
    {
        internal String t;
        internal String u;
        /// <summary>
        /// strike starts as "noStrike" while the other text fields start null.
        /// </summary>
        internal String strike = "noStrike";
        internal String align;
        internal int sz;
        internal int i;
        internal int b;
        internal int baseline;
        internal XlsxDrawTxBody_font latin = new XlsxDrawTxBody_font();
        internal XlsxDrawTxBody_font ea = new XlsxDrawTxBody_font();
        internal XlsxDrawSolidFill rPr_solidFill = new XlsxDrawSolidFill();
    }

    internal class XlsxDrawTxBody_p : XlsxDisposable
    {
        internal String pPr_algn;
        internal List<XlsxDrawTxBody_r> rs = new List<XlsxDrawTxBody_r>();

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {                    
                    this.rs.Clear();
                    this.rs = null;
                }
                this.disposed = true;
            }
        }
        /// <summary>
        /// Runs are appended after any already here and are the same objects as in s; pPr_algn is
        /// overwritten. Returns this for chaining.
        /// </summary>
        internal XlsxDrawTxBody_p CopyTo(XlsxDrawTxBody_p s)
        {
            int Cnt = s.rs.Count;
            for (int idx = 0; idx < Cnt; idx++)
            {
                this.rs.Add(s.rs[idx]);
            }
            this.pPr_algn = s.pPr_algn;
            return this;
        }
    }

    internal class XlsxDrawTxBody : XlsxDisposable
    {
        internal int wrap;
        internal int rtlCol;
        internal int anchor;
        internal int anchorCtr;
        internal int vert;

        internal List<XlsxDrawTxBody_p> ps = new List<XlsxDrawTxBody_p>();
        /// <summary>
        /// The four insets start at these values and keep them unless CopyTo or other code replaces
        /// them.
        /// </summary>
        internal int lIns = 90000;
        internal int tIns = 46800;
        internal int rIns = 90000;
        internal int bIns = 46800;

        /// <summary>
        /// A single run kept apart from the paragraph list; CopyTo leaves it untouched.
        /// </summary>
        internal XlsxDrawTxBody_r writeStringData = new XlsxDrawTxBody_r();

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {                    
                    this.ps.Clear();
                    this.ps = null;
                }
                this.disposed = true;
            }
        }
        /// <summary>
        /// Paragraphs are appended and shared with s. wrap, rtlCol, anchor, anchorCtr, vert and the
        /// four insets are overwritten, while writeStringData keeps its own run.
        /// </summary>
        internal XlsxDrawTxBody CopyTo(XlsxDrawTxBody s)
        {
            int Cnt = s.ps.Count;
            for (int idx = 0; idx < Cnt; idx++)
            {
                this.ps.Add(s.ps[idx]);
            }
            this.wrap = s.wrap;
            this.rtlCol = s.rtlCol;
            this.anchor = s.anchor;
            this.vert = s.vert;
            this.lIns = s.lIns;
            this.rIns = s.rIns;
            this.tIns = s.tIns;
            this.bIns = s.bIns;
            this.anchorCtr = s.anchorCtr;
            return this;
        }
    }
}
