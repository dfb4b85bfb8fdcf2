/*
 * Reads an element's text content into nodeValue and hands any child elements to
 * AppendDefaultNodeList. Attributes are not examined at all, so none are learned.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_COMMON_has_int_only : XlsxBase
	{
		/// <summary/>
		public CT_COMMON_has_int_only()
		{}
		/// <summary/>
		public CT_COMMON_has_int_only(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		/// <summary/>
		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement) break;
				// Plain whitespace counts here too, so whitespace-only content such as "  "
				// becomes the value.
				if ((reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)) {
					nodeValue = reader.Value;
				} else if (reader.NodeType == XmlNodeType.Element) {
					AppendDefaultNodeList(reader);
				}
			}
			return true;
		}
	}
}
