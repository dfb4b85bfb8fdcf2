/*
 * Parses a sheetViews container. Its attributes are learned generically, each sheetView child is
 * parsed into a CT_sheetView, and any other child element is kept through AppendDefaultNodeList
 * until the first EndElement.
 */
namespace JalvoRia.Xlsx
{
	/// <summary>
	/// contents of sheetView
	/// </summary>
	internal class CT_sheetViews : XlsxBase
	{
		internal CT_sheetView sheetView;

		public CT_sheetViews()
		{
		}

		public CT_sheetViews(System.Xml.XmlReader reader, XlsxBase parent)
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
					LearnAttribute(reader.Name , reader.Value, null, false, -1);
				}
				reader.MoveToElement();
			}

			// An empty sheetViews element returns right after its attributes, and no child is
			// read.
			if(reader.IsEmptyElement == true) { return true; }

			while(reader.Read())
			{
				if(reader.NodeType == System.Xml.XmlNodeType.EndElement)
				{
					break;
				}
				else if(reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					switch(reader.Name)
					{
						case "sheetView":
						{
							this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_sheetView>(reader);
						}
						break;
						default:
						{
							AppendDefaultNodeList(reader, null, -1, false);
						}
						break;
					}
				}
			}
			return true;
		}
	}

}
