/*
 * Reads the w, h and prst attributes of the element under the reader into typed XlsxBaseAttr
 * fields, and passes any other attribute to LearnAttribute.
 */
using System.Xml;

namespace JalvoRia.Xlsx {
	internal class CT_bevelB : XlsxBase {

		internal XlsxBaseAttr prst;
		internal XlsxBaseAttr w;
		internal XlsxBaseAttr h;

		public CT_bevelB() {
		}

		public CT_bevelB(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		internal override bool GetElementData(XmlReader reader) {
			SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				for (int i = 0, iEnd = reader.AttributeCount; i < iEnd; i++) {
					reader.MoveToAttribute(i);
					switch (reader.Name) {
					case "w":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref w,	 reader); break; 
					case "h":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref h,	 reader); break; 
					case "prst":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref prst,	 reader); break; 

					default:
					LearnAttribute(reader.Name, reader.Value);
					break;
					}
				}
				reader.MoveToElement();
			}
			// Only attributes are read: the method returns without reading past the start tag,
			// leaving the reader on the element for the caller.
			return true;
		}
	}
}
