/*
 * Parses the element under the reader: the dir and rig attributes become typed fields, an a:rot
 * child becomes a CT_rot, and any other attributes and children go to LearnAttribute and
 * AppendDefaultNodeList. Dispose clears the rot reference before the base class runs.
 */
using System.Xml;


namespace JalvoRia.Xlsx {
	internal class CT_lightRig : XlsxBase {

		internal XlsxBaseAttr dir;
		internal XlsxBaseAttr rig;
		internal CT_rot rot;

		public CT_lightRig() {
		}

		public CT_lightRig(XmlReader reader, XlsxBase parent) {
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
					case "dir":	GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref dir, reader);	break; 
					case "rig":	GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rig, reader);	break; 

					default:
					LearnAttribute(reader.Name, reader.Value);
					break;
					}
				}
				reader.MoveToElement();
			}
			// Returns at once for a self-closing element, since the read loop would otherwise move
			// past it into the following nodes.
			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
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
