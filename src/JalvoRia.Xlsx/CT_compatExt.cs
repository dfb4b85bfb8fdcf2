/*
 * Reads the spid attribute of the element under the reader into a typed field and passes any other
 * attribute to LearnAttribute; the method does not read past the start tag, so content is left for
 * the caller.
 */
using System.Xml;


namespace JalvoRia.Xlsx {
	internal class CT_compatExt : XlsxBase {

		internal XlsxBaseAttr spid;

		public CT_compatExt() {
		}

		public CT_compatExt(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		internal override bool GetElementData(XmlReader reader) {
			SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				for (int i = 0, iEnd = reader.AttributeCount; i < iEnd; i++) {
					reader.MoveToAttribute(i);
					switch (reader.Name) {
					case "spid":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref spid,	 reader); break; 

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
