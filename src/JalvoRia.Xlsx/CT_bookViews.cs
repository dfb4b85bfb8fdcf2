/*
 * Reads a bookViews element. All of its attributes are stored generically through LearnAttribute,
 * each workbookView child becomes a CT_workbookView, and any other child element is kept through
 * AppendDefaultNodeList.
 */
using System.Xml;



namespace JalvoRia.Xlsx
{
	internal class CT_bookViews : XlsxBase
	{
	

        public CT_bookViews() : base()
        {
        }
        public CT_bookViews(XmlReader reader, XlsxBase parent) : base()
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }		

		internal override bool	GetElementData(XmlReader	reader)
		{
			SetOriginalNodeName(reader);
			if (reader.HasAttributes)
			{
				int		sAttributeCount = reader.AttributeCount;
				for (int loopCount=0; loopCount<sAttributeCount; loopCount++)
				{
					reader.MoveToAttribute(loopCount);
					LearnAttribute(reader.Name, reader.Value, null, false);
				}
				// Attributes are read before the empty-element check, because an empty element can
				// still carry attributes. The reader must be back on the element before
				// IsEmptyElement and Read are used.
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement)
			{
				return true;
			}
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name=="workbookView")
						{
							GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_workbookView>(reader);
						}
						else
						{
							AppendDefaultNodeList(reader, null);
						}
						break;
				}
			}
			return true;
		}
	}
}
