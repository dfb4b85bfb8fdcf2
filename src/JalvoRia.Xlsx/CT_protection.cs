/*
 * Reads a protection element's hidden and locked attributes into fields, learns any others, and
 * does not read the body.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_protection : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr hidden = null;

		internal XlsxBaseAttr locked = null;
		/// <summary/>
		public CT_protection()
		{}
		/// <summary/>
		public CT_protection(XmlReader reader, XlsxBase parent)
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
					// Attribute names are matched exactly and case-sensitively, so "Hidden" falls
					// to the default branch and is learned as an unknown attribute.
					switch(reader.Name) {
					case "hidden":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref hidden,reader);
						break;
					case "locked":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref locked,reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value);
						break;
					}
				}
				reader.MoveToElement();
			}

			return true;
		}
	}
}
