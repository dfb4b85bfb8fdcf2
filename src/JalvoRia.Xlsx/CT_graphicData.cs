/*
 * Parses the element under the reader: its uri attribute is stored in a typed field, c:chart
 * children are passed to GET_ELEMNTDATA_MACRO_CHILD_ARRAY as CT_chart, and everything else is kept
 * through LearnAttribute or AppendDefaultNodeList.
 */
using System.Xml;

namespace JalvoRia.Xlsx {
	internal class CT_graphicData : XlsxBase {

		internal XlsxBaseAttr uri;

		public CT_graphicData() {
		}

		public CT_graphicData(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		internal override bool GetElementData(XmlReader reader) {
			SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				for (int i = 0, iEnd = reader.AttributeCount; i < iEnd; i++) {
					reader.MoveToAttribute(i);
					switch (reader.Name) {
					case "uri":	GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref uri, reader);	break; 

					default:
					LearnAttribute(reader.Name, reader.Value);
					break;
					}
				}
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
					// Matching is on the qualified name c:chart; the same element under another
					// prefix goes to the default branch instead.
					case "c:chart":  GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_chart>(reader);		  break; 

					default:
					AppendDefaultNodeList(reader);
					break;
					}
				}
			}
			return true;
		}
	}
}
