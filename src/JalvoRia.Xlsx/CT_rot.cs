/*
 * Reads the lat, lon and rev attributes of the element under the reader into typed fields; any
 * other attribute goes to LearnAttribute, and the element's content is not read.
 */
using System.Xml;

namespace JalvoRia.Xlsx {
	internal class CT_rot : XlsxBase {

		internal XlsxBaseAttr lat;
		internal XlsxBaseAttr lon;
		internal XlsxBaseAttr rev;

		public CT_rot() {
		}

		public CT_rot(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		internal override bool GetElementData(XmlReader reader) {
			SetOriginalNodeName(reader);
			// With no attributes present, all three fields stay null.
			if (reader.HasAttributes) {
				for (int i = 0, iEnd = reader.AttributeCount; i < iEnd; i++) {
					reader.MoveToAttribute(i);
					switch (reader.Name) {
					case "lat":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref lat,	 reader); break; 
					case "lon":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref lon,	 reader); break; 
					case "rev":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rev,	 reader); break; 

					default:
					LearnAttribute(reader.Name, reader.Value);
					break;
					}
				}
				reader.MoveToElement();
			}
			return true;
		}
	}
}
