/*
 * Parses the element under the reader into a node with no typed fields: each attribute is passed
 * to LearnAttribute and each child element to AppendDefaultNodeList, until the first end tag ends
 * the read loop.
 */
using System.Xml;


namespace JalvoRia.Xlsx {
	internal class CT_backdrop : XlsxBase {

		public CT_backdrop() {
		}

		public CT_backdrop(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		/// <summary>
		/// There are no child references of its own to clear, so disposal defers to the base class.
		/// </summary>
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
