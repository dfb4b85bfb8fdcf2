/*
 * Reads a drawing reference element. Its r:id attribute goes into r_id through
 * GET_ELEMNTDATA_MACRO_ATTRIBUTES, and every other attribute goes to LearnAttribute.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	internal class CT_drawing : XlsxBase
	{
		internal XlsxBaseAttr r_id;

		public CT_drawing()
			: base()
		{
		}

		public CT_drawing(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent);
			GetElementData(reader);
		}

		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if(reader.HasAttributes)
			{
				int attrCount = reader.AttributeCount;
				for (int i = 0; i < attrCount; i++)
				{
					reader.MoveToAttribute(i);
					if (reader.Name == "r:id")
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r_id, reader);
					else
						LearnAttribute(reader.Name, reader.Value);
				}
				reader.MoveToElement();
			}

			// No child or text content is read, and the reader is left on the element node.
			return true;
		}


	}
}
