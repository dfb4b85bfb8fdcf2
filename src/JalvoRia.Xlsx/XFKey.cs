/*
 * Holds the comparable values of an xf record: four style indexes, the parent xfId, apply flags as
 * bits, pivotButton and quotePrefix as ints, and alignment and protection keys. CopyTo copies all
 * of them into an existing target and does nothing for null.
 */
using System;
using System.Collections.Generic;

namespace JalvoRia.Xlsx
{
    internal class XFKey
    {

        /// <summary>
        /// ApplyFlags bits: TagToKey sets one per apply attribute, and KeyToTag writes "1" for each
        /// set bit.
        /// </summary>
        internal const int DEF_XF_applyAlignment = 0x01;
        internal const int DEF_XF_applyBorder = 0x02;
        internal const int DEF_XF_applyFill = 0x04;
        internal const int DEF_XF_applyFont = 0x08;
        internal const int DEF_XF_applyNumberFormat = 0x10;
        internal const int DEF_XF_applyProtection = 0x20;

		internal int numFmtId;
		internal int fontId;
		internal int fillId;
		internal int borderId;
		internal int xfId;
		internal int ApplyFlags;
		internal int pivotButton;
		internal int quotePrefix;
        internal AlignmentKey alignmentKey = new AlignmentKey();
        internal ProtectionKey protectionKey = new ProtectionKey();

		internal void CopyTo(ref XFKey s)
        {
            if (s == null) return;
            if (this.alignmentKey != null)
            {
                this.alignmentKey.CopyTo(ref s.alignmentKey);
            }
            if (this.protectionKey != null)
            {
                this.protectionKey.CopyTo(ref s.protectionKey);
            }
            s.numFmtId = this.numFmtId;
            s.fontId = this.fontId;
			s.fillId = this.fillId;
			s.borderId = this.borderId;
			s.xfId = this.xfId;
			s.ApplyFlags = this.ApplyFlags;
			s.pivotButton = this.pivotButton;
			s.quotePrefix = this.quotePrefix;
        }
    }
}
