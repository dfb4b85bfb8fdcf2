/*
 * Parses the element under the reader: val is a typed attribute, and the a:shade, a:alpha,
 * a:lumMod and a:lumOff children are each parsed as CT_shade, which holds a single val attribute.
 * CreateShade builds a new such child in memory under a given tag name and marks this node
 * modified.
 */
using System.Xml;

namespace JalvoRia.Xlsx {
	internal class CT_schemeClr : XlsxBase {

		internal XlsxBaseAttr val;
		internal CT_shade shade;
		internal CT_shade alpha;
		internal CT_shade lumMod;
		internal CT_shade lumOff;

		public CT_schemeClr() {
		}

		public CT_schemeClr(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		protected override void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					shade = null;
					alpha = null;
					lumMod = null;
					lumOff = null;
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
					case "val":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref val,	 reader); break; 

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
					case "a:shade":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref shade,	 reader); break; 
					case "a:alpha":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref alpha,	 reader); break; 
					case "a:lumMod":    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref lumMod,  reader); break; 
					case "a:lumOff":    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref lumOff,  reader); break; 

					default:
					AppendDefaultNodeList(reader);
					break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// The new node is passed to AppendDefaultNodeList and is not assigned to shade, alpha,
		/// lumMod or lumOff, so the caller must keep the returned reference if it needs it. Its val
		/// attribute is created before SetParent, set to an empty string after the append, and then
		/// registered with LearnAttribute under the name val.
		/// </summary>
		internal CT_shade CreateShade(string tagName) {
			CT_shade e = new CT_shade();
			e.val = new XlsxBaseAttr();
			e.SetParent(this, tagName);
			AppendDefaultNodeList(null, e);
			e.val.value = "";
			e.LearnAttribute("val", null, e.val);
			SetModify();
			return e;
		}


	}
}
