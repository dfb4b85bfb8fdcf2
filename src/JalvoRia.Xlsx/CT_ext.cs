/*
 * Reads the cx and cy attributes of the element under the reader into typed fields, with any other
 * attribute going to LearnAttribute.
 */
using System.Xml;


namespace JalvoRia.Xlsx {
	internal class CT_ext : XlsxBase {

		internal XlsxBaseAttr cx;
		internal XlsxBaseAttr cy;

		public CT_ext() {
		}

		public CT_ext(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		internal override bool GetElementData(XmlReader reader) {
			SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				for (int i = 0, iEnd = reader.AttributeCount; i < iEnd; i++) {
					reader.MoveToAttribute(i);
					switch (reader.Name) {
					case "cx":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref cx,	 reader); break; 
					case "cy":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref cy,	 reader); break; 

					default:
					LearnAttribute(reader.Name, reader.Value);
					break;
					}
				}
				reader.MoveToElement();
			}
			// Content is never read: the reader is left on the start tag for the caller's loop to
			// continue from.
			return true;
		}
	}
}
