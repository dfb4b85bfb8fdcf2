/*
 * Parses the element under the reader whose only recognised child is a:graphicData, handed to
 * GET_ELEMNTDATA_MACRO_CHILD_ARRAY as CT_graphicData; each attribute and every other child goes to
 * LearnAttribute or AppendDefaultNodeList.
 */
using System.Xml;


namespace JalvoRia.Xlsx {
	internal class CT_graphic : XlsxBase {

		public CT_graphic() {
		}

		public CT_graphic(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		protected override void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
				}
			}
			base.Dispose(disposing);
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
					// Only the element type is passed here, and no field of this class receives
					// the result.
					case "a:graphicData":  GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_graphicData>(reader); break; 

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
