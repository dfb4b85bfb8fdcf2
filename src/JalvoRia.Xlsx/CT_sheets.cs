/*
 * Reads the sheets list into CT_sheet children and records the highest numeric sheetId in
 * maxSheetId. CreateSheet builds a blank sheet whose five attributes are empty strings and
 * optionally appends it. It neither assigns an id nor updates maxSheetId, so the caller fills in
 * the values. SelectId finds a sheet by its r:id.
 */
using System;
using System.Xml;


namespace JalvoRia.Xlsx
{
	internal class CT_sheets : XlsxBase
	{
		/// <summary>
		/// Highest sheetId seen when the list was parsed. It is not updated by CreateSheet.
		/// </summary>
		internal int	maxSheetId;
	
        public CT_sheets() : base()
        {
        }
        public CT_sheets(XmlReader reader, XlsxBase parent) : base()
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }		

		internal override bool	GetElementData(XmlReader	reader)
		{
			SetOriginalNodeName(reader);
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
						if (reader.Name=="sheet")
						{
							GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_sheet>(reader);
						}
						else
						{
							AppendDefaultNodeList(reader, null);
						}
						break;
				}
			}
			maxSheetId = 0;
			// Each child is cast to CT_sheet. Ids 1, 4 and 2 give 4. A value that does not parse
			// counts as 0.
			foreach (CT_sheet	child in mainNodeList)
			{
				int tmp=0;
				Int32.TryParse(child.sheetId.value, out tmp);
				if (maxSheetId < tmp)
				{
					maxSheetId = tmp;
				}
			}
			return true;
		}
		
		/// <summary>
		/// With appendList false, the sheet gets this parent but is not added to the child list.
		/// The collection is marked modified in either case.
		/// </summary>
		internal CT_sheet	CreateSheet(bool appendList)
		{
			CT_sheet	sheet = new CT_sheet();
			sheet.sheetId = new XlsxBaseAttr();
			sheet.name = new XlsxBaseAttr();
			sheet.state = new XlsxBaseAttr();
			sheet.type = new XlsxBaseAttr();
			sheet.r_id = new XlsxBaseAttr();
			sheet.SetParent(this, "sheet");
			sheet.sheetId.value = "";
			sheet.name.value = "";
			sheet.state.value = "";
			sheet.type.value = "";
			sheet.r_id.value = "";
			sheet.LearnAttribute("name", null, sheet.name, false);
			sheet.LearnAttribute("sheetId", null, sheet.sheetId, false);
			sheet.LearnAttribute("state", null, sheet.state, false);
			sheet.LearnAttribute("type", null, sheet.type, false);
			sheet.LearnAttribute("r:id", null, sheet.r_id, false);
			if (appendList)
			{
				AddChild(sheet);
			}
			SetModify();
			return	sheet;
		}
		
		/// <summary>
		/// Case-sensitive match on r:id. On a match it sets index and returns the sheet. On no
		/// match it returns null and leaves index unchanged.
		/// </summary>
		internal CT_sheet	SelectId(string	Id, ref int index)
		{
			int		childCount = GetMainChildCount();
			for (int loopCount=0; loopCount<childCount; loopCount++)
			{
				CT_sheet	child = (CT_sheet)mainNodeList[loopCount];
				if (child != null && XlsxBaseAttr.IsValid(child.r_id) && 
						child.r_id.value != null && string.Compare(child.r_id.value, Id)==0)
				{
					index = loopCount;
					return child;
				}
			}
			return	null;
		}
	}
}
