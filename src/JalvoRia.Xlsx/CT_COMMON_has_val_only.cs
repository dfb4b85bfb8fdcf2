/*
 * Reads an element whose only known attribute is val, storing it through
 * GET_ELEMNTDATA_MACRO_ATTRIBUTES; every other attribute goes to LearnAttribute.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_COMMON_has_val_only : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr val = null;
		/// <summary/>
		public CT_COMMON_has_val_only()
		{}
		/// <summary/>
		public CT_COMMON_has_val_only(XmlReader reader, XlsxBase parent)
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
					case "val":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref val,reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value);
						break;
					}
				}
				reader.MoveToElement();
			}

			// No Read call follows, so content is not consumed here and the reader ends on the
			// element itself.
			return true;
		}
	}
}
