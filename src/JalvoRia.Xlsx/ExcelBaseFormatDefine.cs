/*
 * Holds comparable, copyable keys for cell formatting: a color whose bit mask records which of its
 * parts were set, an alignment record and a protection record. Each class has a static Compare
 * that orders two instances field by field and returns at the first difference. That makes equal
 * settings compare as 0, so instances can be sorted or matched as keys. Each CopyTo overwrites
 * every field of an existing target instead of creating a new one.
 */
using System;

namespace JalvoRia.Xlsx
{
	internal class ColorDefine
	{
		/// <summary>
		/// Bit mask of the DEF_CorderValid_* constants. Each Set_ method ORs in its bit and no
		/// method clears one, so a color part left at 0 and one explicitly set to 0 differ by this
		/// mask.
		/// </summary>
		internal  uint validFlgs = 0;
		internal  uint indexed = 0;
		internal  Boolean _auto = false;
		internal  uint rgb = 0;
		internal  uint theme = 0; 
		internal  double tint = 0;

		/// <summary>
		/// The constants are distinct powers of two, so they combine without overlap: calling
		/// Set_rgb and then Set_tint leaves the mask at 4 | 16 = 20.
		/// </summary>
		internal  const int DEF_CorderValid_indexed = 1;
		internal  const int DEF_CorderValid_auto    = 2;
		internal  const int DEF_CorderValid_rgb     = 4;
		internal  const int DEF_CorderValid_theme   = 8;
		internal  const int DEF_CorderValid_tint    = 16;

		internal  void Set_indexed(uint param)
		{
			this.validFlgs |= DEF_CorderValid_indexed;
			this.indexed = param;
		}
		internal  void Set_rgb(uint param)
		{
			this.validFlgs |= DEF_CorderValid_rgb;
			this.rgb = param;
		}
		internal  void Set_tint(double param)
		{
			this.validFlgs |= DEF_CorderValid_tint;
			this.tint = param;
		}
		internal  void Set_theme(uint param)
		{
			this.validFlgs |= DEF_CorderValid_theme;
			this.theme = param;
		}
		/// <summary>
		/// Any nonzero param gives true. The flag bit is set either way, so Set_auto(0) still marks
		/// the auto part as given.
		/// </summary>
		internal  void Set_auto(uint param)
		{
			this.validFlgs |= DEF_CorderValid_auto;
			this._auto = (param == 0) ? false : true;
		}
		/// <summary>
		/// Orders by the mask, then indexed, rgb, theme and tint; _auto takes part only through its
		/// bit in the mask. Differences are taken in uint and cast back to int. With masks 1 and 2
		/// the subtraction wraps to uint.MaxValue, and the cast in the default unchecked context
		/// yields -1.
		/// </summary>
		internal  static int Compare(ColorDefine item1,ColorDefine item2)
		{
			uint subvalue;
			int retcd;
			subvalue = item1.validFlgs - item2.validFlgs;
			retcd = (int)(subvalue);
			if (subvalue != 0)	{	return retcd;	}
			subvalue = item1.indexed - item2.indexed;
			retcd = (int)(subvalue);
			if (subvalue != 0)	{	return retcd;	}
			subvalue = item1.rgb - item2.rgb;
			retcd = (int)(subvalue);
			if (subvalue != 0)	{	return retcd;	}
			subvalue = item1.theme - item2.theme;
			retcd = (int)(subvalue);
			if (subvalue != 0)	{	return retcd;	}
			if ( (retcd = item1.tint.CompareTo(item2.tint)) != 0)   {   return retcd; }
			return (0); 
		}
		/// <summary>
		/// A null target is left alone. Otherwise all six fields, mask included, are overwritten,
		/// so the target then compares equal to this instance.
		/// </summary>
		internal  void CopyTo(ref ColorDefine s)
		{
			if (s == null) return;
			s._auto = this._auto;
			s.indexed = this.indexed;
			s.rgb = this.rgb;
			s.theme = this.theme;
			s.tint = this.tint;
			s.validFlgs = this.validFlgs;
		}
	}

	internal class AlignmentKey
	{
		internal  int horizontal =0;
		internal  int indent =0;
		internal  int justifyLastLine =0;
		internal  int mergeCell =0;
		internal  int readingOrder =0;
		internal  int relativeIndent =0;
		internal  int shrinkToFit =0;
		internal  int textRotation =0;
		internal  int vertical =0;
		internal  int wrapText =0;

		/// <summary>
		/// Returns the first nonzero field difference in declared order, so horizontal outranks
		/// every later field: horizontal 1 against 3 gives -2 whatever the rest hold.
		/// </summary>
		internal  static int Compare(AlignmentKey item1,AlignmentKey item2)
		{
			int retcd;
			if ( (retcd = (int)(item1.horizontal - item2.horizontal)) != 0)   {   return retcd; }
			if ( (retcd = (int)(item1.indent - item2.indent)) != 0)           {   return retcd; }
			if ( (retcd = (int)(item1.justifyLastLine - item2.justifyLastLine)) != 0) {   return retcd; }
			if ( (retcd = (int)(item1.mergeCell - item2.mergeCell)) != 0)     {   return retcd; }
			if ( (retcd = (int)(item1.readingOrder - item2.readingOrder)) != 0){   return retcd; }
			if ( (retcd = (int)(item1.relativeIndent - item2.relativeIndent)) != 0){   return retcd; }
			if ( (retcd = (int)(item1.shrinkToFit - item2.shrinkToFit)) != 0)     {   return retcd; }
			if ( (retcd = (int)(item1.textRotation - item2.textRotation)) != 0)   {   return retcd; }
			if ( (retcd = (int)(item1.vertical - item2.vertical)) != 0)           {   return retcd; }
			if ( (retcd = (int)(item1.wrapText - item2.wrapText)) != 0)           {   return retcd; }
			return (0); 
		}
		internal  void CopyTo(ref AlignmentKey s)
		{
			if (s == null) return;
			s.horizontal = this.horizontal;
			s.indent = this.indent;
			s.justifyLastLine = this.justifyLastLine;
			s.mergeCell = this.mergeCell;
			s.readingOrder = this.readingOrder;
			s.relativeIndent = this.relativeIndent;
			s.shrinkToFit = this.shrinkToFit;
			s.textRotation = this.textRotation;
			s.vertical = this.vertical;
			s.wrapText = this.wrapText;
		}
	}

	internal class ProtectionKey
	{
        /// <summary>
        /// Starts at 1 while the other fields start at 0, so a fresh key is not equal under Compare
        /// to one whose fields are all zero.
        /// </summary>
        internal int locked = 1;
        internal  int hidden =0;
		internal  int valid =0;

        internal static int Compare(ProtectionKey item1, ProtectionKey item2)
		{
			int retcd;
            if ((retcd = (int)(item1.locked - item2.locked)) != 0) { return retcd; }
            if ((retcd = (int)(item1.hidden - item2.hidden)) != 0) { return retcd; }
			if ( (retcd = (int)(item1.valid - item2.valid)) != 0)           {   return retcd; }
			return (0); 
		}
		/// <summary>
		/// Does nothing for a null target; otherwise all three fields are overwritten.
		/// </summary>
		internal  void CopyTo(ref ProtectionKey s)
		{
			if (s == null) return;
            s.locked = this.locked;
			s.hidden = this.hidden;
			s.valid = this.valid;
		}
	}
}
