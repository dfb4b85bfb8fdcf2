/*
 * Parses the element under the reader, keeping a c:f child as a typed CT_f in f and passing each
 * attribute to LearnAttribute and each other child to AppendDefaultNodeList.
 */
using System.Xml;

namespace JalvoRia.Xlsx {
	/// <summary>
	/// 数値参照
	/// </summary>
	internal class CT_numRef : XlsxBase {

		/// <summary>
		/// 参照先
		/// </summary>
		internal CT_f f;

		public CT_numRef() {
		}

		public CT_numRef(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		/// <summary>
		/// 要素読出し
		/// </summary>
		/// <param name="reader">読出し</param>
		/// <returns>成否</returns>
		internal override bool GetElementData(XmlReader reader) {
			SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				for (int i = 0, iEnd = reader.AttributeCount; i < iEnd; i++) {
					reader.MoveToAttribute(i);
					LearnAttribute(reader.Name, reader.Value);
				}
				reader.MoveToElement();
			}
			// A self-closing element has no children or end tag, so the method returns before the
			// read loop and f stays null.
			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
					// Only a child named exactly c:f fills f; if none appears before the end tag,
					// f remains null after reading.
					case "c:f":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref f,	 reader); break; 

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
