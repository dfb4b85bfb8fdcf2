/*
 * Holds a gradient fill: its stops as position and color-text pairs, linear angle settings, flip
 * and path text, and two rectangles. Dispose clears and drops the stop list, and CopyTo fills this
 * instance from another one.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace JalvoRia.Xlsx
{
    internal class XlsxDrawGradFillGs
    {
        internal int pos;
        internal string srgbClr_val;
    }

    internal class XlsxDrawGradFill : XlsxDisposable
    {
        internal String flip;
        internal String path;
        internal int rotWithShape;
        internal bool lin_Valid;
        internal int lin_ang;
        internal int lin_scaled;
        internal Rectangle path_fillToRect = new Rectangle(0,0,0,0);
        internal Rectangle tileRect = new Rectangle(0, 0, 0, 0);
        internal List<XlsxDrawGradFillGs> gsLst = new List<XlsxDrawGradFillGs>();

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {                    
                    this.gsLst.Clear();
                    this.gsLst = null;
                }
                this.disposed = true;
            }
        }
        /// <summary>
        /// Stops are appended after any already present and are the same objects as in s, while
        /// every other field is overwritten. The two Rectangle fields are structs, so they are
        /// copied by value and later edits to s do not reach them. Returns this for chaining.
        /// </summary>
        internal XlsxDrawGradFill CopyTo(XlsxDrawGradFill s)
        {
            int Cnt = s.gsLst.Count;
            for (int idx = 0; idx < Cnt; idx++)
            {
                this.gsLst.Add(s.gsLst[idx]);
            }
            this.flip = s.flip;
            this.path = s.path;
            this.rotWithShape = s.rotWithShape;
            this.lin_Valid = s.lin_Valid;
            this.lin_ang = s.lin_ang;
            this.lin_scaled = s.lin_scaled;
            this.path_fillToRect = s.path_fillToRect;
            this.tileRect = s.tileRect;
            return this;
        }
    }
}
