/*
 * Holds a color element in two forms: the raw attributes auto, indexed, rgb, theme and tint, and a
 * ColorDefine built from them. Parsing stores the attributes and then calls TagToKey to fill the
 * ColorDefine. KeyToTag runs the other way, writing attributes back from whichever parts of the
 * ColorDefine are flagged valid.
 */
using System;
using System.Xml;
using System.Globalization;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_color : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr _auto = null;
		/// <summary/>
		internal XlsxBaseAttr indexed = null;
		/// <summary/>
		internal XlsxBaseAttr rgb = null;
		/// <summary/>
		internal XlsxBaseAttr theme = null;
		/// <summary/>
		internal XlsxBaseAttr tint = null;
		/// <summary/>
		internal ColorDefine colorDefine = new ColorDefine();

		/// <summary/>
		public CT_color()
		{}
		/// <summary/>
		public CT_color(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		/// <summary/>
		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if (reader.HasAttributes) {
				for (int i=0, max=reader.AttributeCount; i<max; i++) {
					reader.MoveToAttribute(i);
					switch(reader.Name) {
					case "auto":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref _auto,reader);
						break;
					case "indexed":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref indexed,reader);
						break;
					case "rgb":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rgb,reader);
						break;
					case "theme":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref theme,reader);
						break;
					case "tint":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref tint,reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value);
						break;
					}
				}
				reader.MoveToElement();
			}
			TagToKey();
			return true;
		}
		/// <summary/>
		internal void TagToKey() {
			// indexed and theme use UInt32.Parse, so a non-numeric or negative value throws
			// instead of being skipped.
			if (XlsxBaseAttr.IsValid(indexed))       colorDefine.Set_indexed(UInt32.Parse(indexed.value));
			if (XlsxBaseAttr.IsValid(theme))         colorDefine.Set_theme (UInt32.Parse(theme.value));
			if (XlsxBaseAttr.IsValid(_auto)) {
				uint auto;
				// An auto value that is not an unsigned number, such as "true", counts as 1.
				if (!UInt32.TryParse(_auto.value, out auto)) auto = 1;

						                             colorDefine.Set_auto(auto);
			}
			if (XlsxBaseAttr.IsValid(rgb))           {
				uint rgbUint = XlsxShared.hexToUint(rgb.value);
				colorDefine.Set_rgb(rgbUint);
			}
			if (XlsxBaseAttr.IsValid(tint))          {
				double d; 
				// Parsed with the invariant culture, so "0.5" reads the same under any locale. If
				// parsing fails, d is left at 0 and a tint of 0 is still set.
				Double.TryParse(tint.value, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
						                             colorDefine.Set_tint(d);
			}
		}
		/// <summary/>
		internal void KeyToTag() {
			// Each bit of validFlgs governs one attribute: 1 indexed, 2 auto, 4 rgb, 8 theme, 16
			// tint. Existing attribute objects are reused and overwritten, and each is registered
			// again through LearnAttribute.
			if ((colorDefine.validFlgs & 1u) != 0) {
				if (indexed == null) indexed = new XlsxBaseAttr();
									 indexed.value = colorDefine.indexed.ToString();
									 LearnAttribute("indexed", null, indexed);
			}
			if ((colorDefine.validFlgs & 2u) != 0) {
				if (_auto == null) _auto = new XlsxBaseAttr();
									    _auto.value = (colorDefine._auto ? "1" : "0");
									    LearnAttribute("auto", null, _auto);
			}
			if ((colorDefine.validFlgs & 4u) != 0) {
				if (rgb == null) rgb = new XlsxBaseAttr();
				                                 // Written as eight upper-case hex digits, so
				                                 // 0xFF0000 becomes "00FF0000".
				                                 rgb.value = String.Format("{0:X8}", colorDefine.rgb);
												 LearnAttribute("rgb", null, rgb);
			}
			if ((colorDefine.validFlgs & 8u) != 0) {
				if (theme == null) theme = new XlsxBaseAttr();
				                                 theme.value = colorDefine.theme.ToString();
									             LearnAttribute("theme", null, theme);
			}
			if ((colorDefine.validFlgs & 16u) != 0) {
				if (tint == null) tint = new XlsxBaseAttr();
												 // Written with seventeen fixed decimals in the
												 // invariant culture, so 0.5 becomes
												 // "0.50000000000000000".
												 tint.value = String.Format(CultureInfo.InvariantCulture, "{0:f17}", colorDefine.tint);
												 LearnAttribute("tint", null, tint);
			}
		}
	}
}
