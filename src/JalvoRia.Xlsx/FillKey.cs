/*
 * Holds a fill's settings as plain values. FillDefine gathers pattern, gradient and image settings
 * with two colors, and FillKey wraps one FillDefine so it can be copied as a unit.
 */
using System;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class FillDefine
	{
		/// <summary/>
		internal int         patternType;
		/// <summary/>
		internal int         gradientFillType;
		/// <summary/>
		internal int         imageId;
		/// <summary/>
		internal int         texture;

		/// <summary/>
		internal ColorDefine fgcol = new ColorDefine();
		/// <summary/>
		internal ColorDefine bgcol = new ColorDefine();
		/// <summary/>
		internal double      left;
		/// <summary/>
		internal double      right;
		/// <summary/>
		internal double      top;
		/// <summary/>
		internal double      bottom;
		/// <summary/>
		internal double      degree;
		/// <summary/>
		public FillDefine()
		{
			// -1 marks each numeric setting as unset, so a fresh FillDefine has all nine numeric
			// fields at -1 and two new colors.
			patternType      = -1;
			gradientFillType = -1;
			imageId          = -1;
			texture          = -1;
			left             = -1; 
			right            = -1; 
			top              = -1; 
			bottom           = -1; 
			degree           = -1; 
		}
		/// <summary/>
		internal void CopyTo(ref FillDefine s)
		{
			// A null target is ignored. Otherwise each of the eleven fields is assigned directly,
			// the two colors included, without the ColorDefine.CopyTo call that BorderDefine uses.
			if (s == null) return;
			s.bgcol = bgcol;
			s.bottom = bottom;
			s.degree = degree;
			s.fgcol = fgcol;
			s.gradientFillType = gradientFillType;
			s.imageId = imageId;
			s.left = left;
			s.patternType = patternType;
			s.right = right;
			s.texture = texture;
			s.top = top;
		}
	}
	/// <summary/>
	class FillKey
	{
		/// <summary/>
		internal FillDefine    attr = new FillDefine();
		/// <summary/>
		public FillKey()
		{}
		/// <summary/>
		internal void CopyTo(ref FillKey s)
		{
			if (s == null) return;
			attr.CopyTo(ref s.attr);
		}
	}
}
