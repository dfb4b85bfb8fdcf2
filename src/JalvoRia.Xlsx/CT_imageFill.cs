/*
 * Reads an image fill element's imageId and texture attributes into their fields and passes any
 * other attribute to LearnAttribute. The body is not read, so the reader is left on the element.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_imageFill : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr imageId = null;
		/// <summary/>
		internal XlsxBaseAttr texture = null;
		/// <summary/>
		public CT_imageFill()
		{}
		/// <summary/>
		public CT_imageFill(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		/// <summary/>
		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if (reader.HasAttributes) {
				for (int i=0, max=reader.AttributeCount; i<max; i++) {
					reader.MoveToAttribute(i);
					switch(reader.Name) {
					case "imageId":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref imageId,reader);
						break;
					case "texture":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref texture,reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value);
						break;
					}
				}
				// Moving back to the element leaves the reader on the element node rather than on
				// its last attribute.
				reader.MoveToElement();
			}

			return true;
		}
	}
}
