/*
 * Parses the element under the reader: the fov, prst and zoom attributes go to typed fields, an
 * a:rot child is parsed into a CT_rot, and every other attribute and child goes to LearnAttribute
 * or AppendDefaultNodeList.
 */
using System.Xml;


namespace JalvoRia.Xlsx {
	internal class CT_camera : XlsxBase {

		internal XlsxBaseAttr fov;
		internal XlsxBaseAttr prst;
		internal XlsxBaseAttr zoom;
		internal CT_rot rot;

		public CT_camera() {
		}

		public CT_camera(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		protected override void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					rot = null;
				}
			}
			base.Dispose(disposing);
		}

		internal override bool GetElementData(XmlReader reader) {
			SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				for (int i = 0, iEnd = reader.AttributeCount; i < iEnd; i++) {
					reader.MoveToAttribute(i);
					switch (reader.Name) {
					case "fov":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fov,	 reader); break; 
					case "prst":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref prst,	 reader); break; 
					case "zoom":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref zoom,	 reader); break; 

					default:
					LearnAttribute(reader.Name, reader.Value);
					break;
					}
				}
				reader.MoveToElement();
			}
			// A self-closing element has no children, so rot stays null in that case and callers
			// reading it must allow for null.
			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
					// The child is matched by the qualified name a:rot, so only that exact prefix
					// lands in rot; the same element under any other prefix goes to the default
					// branch.
					case "a:rot":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref rot,	 reader); break; 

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
