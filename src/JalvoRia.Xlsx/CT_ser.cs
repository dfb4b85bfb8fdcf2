/*
 * Parses the element under the reader, keeping a c:val child as a typed CT_val and passing all
 * attributes and other children to LearnAttribute and AppendDefaultNodeList.
 */
using System.Xml;

namespace JalvoRia.Xlsx {
	internal class CT_ser : XlsxBase {

		internal CT_val val;

		public CT_ser() {
		}

		public CT_ser(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		internal override bool GetElementData(XmlReader reader) {
			SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				for (int i = 0, iEnd = reader.AttributeCount; i < iEnd; i++) {
					reader.MoveToAttribute(i);
					LearnAttribute(reader.Name, reader.Value);
				}
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
					// Through CT_val and then CT_numRef, this child leads to the c:f node held in
					// CT_numRef.f.
					case "c:val":  GET_ELEMNTDATA_MACRO_CHILD_NODE(ref val,  reader); break; 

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
