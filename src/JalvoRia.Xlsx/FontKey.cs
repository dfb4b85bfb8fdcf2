/*
 * Holds a font's settings as plain values. FontDefine keeps the numeric attributes and a color,
 * and FontKey pairs one FontDefine with the font name so that both can be copied together.
 */
using System;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class FontDefine
	{
		/// <summary/>
		internal int   b; // fstyle
		/// <summary/>
		internal int   charset;
		/// <summary/>
		internal int   condense;
		/// <summary/>
		internal int   extend;
		/// <summary/>
		internal int   family;
		/// <summary/>
		internal ColorDefine col = new ColorDefine();
		/// <summary/>
		internal int   i; // fitalic
		/// <summary/>
		internal int   outline;
		/// <summary/>
		internal int   scheme;
		/// <summary/>
		internal int   shadow;
		/// <summary/>
		internal int   strike;
		/// <summary/>
		internal double      sz; // POINT
		/// <summary/>
		internal int      u; // funderline
		/// <summary/>
		internal int   vertAlign;
		/// <summary/>
		internal void CopyTo(ref FontDefine s)
		{
			// Nothing happens for a null target. Otherwise all fourteen fields are assigned
			// directly, with col assigned like the rest rather than passed through
			// ColorDefine.CopyTo.
			if (s == null) return;

			s.b        = b;
			s.charset  = charset;
			s.condense = condense;
			s.extend   = extend;
			s.family   = family;
			s.i        = i;
			s.outline  = outline;
			s.scheme   = scheme;
			s.shadow   = shadow;
			s.strike   = strike;
			s.sz       = sz;
			s.u        = u;
			s.vertAlign= vertAlign;
			s.col      = col;
		}
	}
	/// <summary/>
	class FontKey
	{
		/// <summary/>
		internal string name;
		/// <summary/>
		internal FontDefine attr = new FontDefine();
		/// <summary/>
		public FontKey()
		{}
		/// <summary/>
		internal void CopyTo(ref FontKey s)
		{
			// A null target is skipped entirely. Otherwise the settings are copied first and then
			// the name.
			if (s == null) return;
			attr.CopyTo(ref s.attr);
			s.name = name;
		}
	}
}
