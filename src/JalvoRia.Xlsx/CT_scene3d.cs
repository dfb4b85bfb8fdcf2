/*
 * Parses the element under the reader, whose a:backdrop, a:camera, a:ext and a:lightRig children
 * are each parsed into their own typed node. All attributes go to LearnAttribute and unrecognised
 * children to AppendDefaultNodeList, and Dispose clears the four child references before the base
 * class runs.
 */
using System.Xml;


namespace JalvoRia.Xlsx {
	internal class CT_scene3d : XlsxBase {

		internal CT_backdrop backdrop;
		internal CT_camera camera;
		internal CT_ext ext;
		internal CT_lightRig lightRig;

		public CT_scene3d() {
		}

		public CT_scene3d(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		protected override void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					backdrop = null;
					camera = null;
					ext = null;
					lightRig = null;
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
				// Children can come in any order; each is dispatched by its qualified name, and
				// the loop ends at the first end tag it meets.
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
					// CT_backdrop keeps no typed fields, so its content is reached only through
					// that node's own default list.
					case "a:backdrop":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref backdrop,  reader); break; 
					case "a:camera":    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref camera,		reader); break; 
					case "a:ext":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref ext,		reader); break; 
					case "a:lightRig":	GET_ELEMNTDATA_MACRO_CHILD_NODE(ref lightRig,   reader); break; 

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
