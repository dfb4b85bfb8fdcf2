/*
 * Parses the element under the reader: the contourW, extrusionH and prstMaterial attributes become
 * typed fields, and the a:bevelB and a:bevelT children are both parsed as CT_bevelB. Any other
 * attributes and children go to LearnAttribute and AppendDefaultNodeList, and Dispose clears the
 * two bevel references before the base class runs.
 */
using System.Xml;


namespace JalvoRia.Xlsx {
	internal class CT_sp3d : XlsxBase {

		internal XlsxBaseAttr contourW;
		internal XlsxBaseAttr extrusionH;
		internal XlsxBaseAttr prstMaterial;
		internal CT_bevelB bevelB;
		internal CT_bevelB bevelT;

		public CT_sp3d() {
		}

		public CT_sp3d(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		protected override void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					bevelB = null;
					bevelT = null;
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
					case "contourW":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref contourW,	 reader); break; 
					case "extrusionH":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref extrusionH,	 reader); break; 
					case "prstMaterial":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref prstMaterial,	 reader); break; 

					default:
					LearnAttribute(reader.Name, reader.Value);
					break;
					}
				}
				reader.MoveToElement();
			}
			// When the element is self-closing, the method returns here and both bevel fields
			// remain null.
			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
					case "a:bevelB":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref bevelB,	 reader); break; 
					// a:bevelT reuses CT_bevelB, so bevelT carries the same w, h and prst
					// attributes as bevelB.
					case "a:bevelT":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref bevelT,	 reader); break; 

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
