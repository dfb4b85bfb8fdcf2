/*
 * Reads an element whose one known attribute is rgb, stored through the attribute macro. Other
 * attributes are learned, and the body is not read.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_rgbColor : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr rgb = null;
		/// <summary/>
		public CT_rgbColor()
		{}
		/// <summary/>
		public CT_rgbColor(XmlReader reader, XlsxBase parent)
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
					case "rgb":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rgb,reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value);
						break;
					}
				}
				// Returning to the element is needed because the attribute loop left the reader on
				// the last attribute.
				reader.MoveToElement();
			}

			return true;
		}
	}
}
