/*
 * Reads a page-margin element's attributes from an XmlReader. The top, left, right, bottom, header
 * and footer values each go into their own field, and every other attribute is passed to
 * LearnAttribute. The reading constructor sets the parent before parsing. No child content is
 * read.
 */
namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Info of Page Margin
	/// </summary>
	internal class CT_pageMargins : XlsxBase
	{
		internal XlsxBaseAttr bottom;
		internal XlsxBaseAttr footer;
		internal XlsxBaseAttr header;
		internal XlsxBaseAttr left;
		internal XlsxBaseAttr right;
		internal XlsxBaseAttr top;


		public CT_pageMargins()
		{
		}

		public CT_pageMargins(System.Xml.XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			if(GetElementData(reader) != true) { }
		}

		internal override bool GetElementData(System.Xml.XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if(reader.HasAttributes == true)
			{
				int attrcount = reader.AttributeCount;
				for(int ii = 0 ; ii < attrcount ; ii ++)
				{
					reader.MoveToAttribute(ii);
					switch(reader.Name)
					{
					case "top":
					{
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref top, reader);
					}
					break;
					case "left":
					{
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref left, reader);
					}
					break;
					case "right":
					{
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref right, reader);
					}
					break;
					case "bottom":
					{
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref bottom, reader);
					}
					break;
					case "footer":
					{
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref footer, reader);
					}
					break;
					case "header":
					{
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref header, reader);
					}
					break;

					default:
					{
						LearnAttribute(reader.Name , reader.Value, null, false, -1);
					}
					break;
					}
				}
				// Puts the reader back on the element after the attribute walk, so the caller
				// continues from this element node.
				reader.MoveToElement();
			}
			return true;
		}
	}
}
