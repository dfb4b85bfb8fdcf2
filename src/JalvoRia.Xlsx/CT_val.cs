/*
 * Parses the element under the reader, keeping a c:numRef child as a typed CT_numRef and passing
 * each attribute to LearnAttribute and each other child to AppendDefaultNodeList.
 */
using System.Xml;

namespace JalvoRia.Xlsx {
	internal class CT_val : XlsxBase {

		internal CT_numRef numRef;

		public CT_val() {
		}

		public CT_val(XmlReader reader, XlsxBase parent) {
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
					// The child is matched by its qualified name; with no such child numRef stays
					// null, so code walking from ser through val to numRef must check each step
					// for null.
					case "c:numRef":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref numRef,	 reader); break; 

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
