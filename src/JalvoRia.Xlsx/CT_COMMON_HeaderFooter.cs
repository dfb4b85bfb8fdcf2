/*
 * Parses an element that has attributes and text: every attribute goes to LearnAttribute
 * unchanged, and the element's text becomes nodeValue. The reading constructor links the parent
 * and then parses straight away.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_COMMON_HeaderFooter : XlsxBase
	{
		/// <summary/>
		internal int sortOrder = 0;
		/// <summary/>
		public CT_COMMON_HeaderFooter()
		{}
		/// <summary/>
		public CT_COMMON_HeaderFooter(XmlReader reader, XlsxBase parent)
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
					LearnAttribute(reader.Name, reader.Value);
				}
				// Returning to the element is needed because IsEmptyElement and the following Read
				// must start from the element node, not from its last attribute.
				reader.MoveToElement();
			}

			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement) break;
				// If several text nodes appear, the last one read is the value kept.
				if ((reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace))
					nodeValue = reader.Value;
			}
			return true;
		}
	}
}
