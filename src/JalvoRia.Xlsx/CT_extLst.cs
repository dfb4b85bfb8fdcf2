/*
 * Reads an extension list element. Each ext or a:ext child is parsed as a CT_SHEET_ext, and other
 * attributes and children go to the generic helpers.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	internal class CT_extLst : XlsxBase
	{
		internal CT_SHEET_ext ext;

		public CT_extLst()
			: base()
		{
		}

		public CT_extLst(XmlReader reader, XlsxBase parent)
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
					LearnAttribute(reader.Name, reader.Value);
				}
				reader.MoveToElement();
			}

			#region Update Element Data

			if (reader.IsEmptyElement)
				return true;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element)
				{
					// Both ext names feed the same single ext field, so when several ext children
					// appear, each is passed to that one ref in turn.
					switch (reader.Name)
					{
						case "ext":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_SHEET_ext>(ref ext, reader);
							break;
						case "a:ext":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_SHEET_ext>(ref ext, reader);
							break;
						default:
							AppendDefaultNodeList(reader);
							break;
					}
				}
			}

			#endregion

			return true;
		}
	}
}
