/*
 * Manages the definedNames collection. It finds or creates names by sheet scope and name, and
 * keeps them consistent when sheets are inserted, deleted or renamed and when cells move.
 * searchTable is a copy of the children sorted by ChildCompare for BinarySearch, and each entry's
 * orgTblNo points back to its mainNodeList index. SearchDefinedNameNo rebuilds searchTable
 * whenever its count differs from mainNodeList. ChangeAddress clears it on removal so the next
 * search rebuilds, while DeleteSheet patches it in place. The parent is cast to CT_workbook to
 * reach xlsxBookData.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace JalvoRia.Xlsx
{
	internal class CT_definedNames : XlsxBase
	{
		/// <summary>
		/// Sorted search index over the same CT_definedName objects held in mainNodeList. It is
		/// valid only while its count matches mainNodeList's.
		/// </summary>
		internal List<XlsxBase> searchTable = new List<XlsxBase>();

        public CT_definedNames() : base()
        {
			Init();
        }
        public CT_definedNames(XmlReader reader, XlsxBase parent) : base()
        {
			Init();
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }		

		private void		Init()
		{
			baseExtendFlags |= 1;
		}
		/// <summary>
		/// The search table is released only on the first explicit dispose. The base Dispose runs
		/// in every case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					searchTable.Clear();
					searchTable = null;
				}
			}
			base.Dispose(disposing);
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
						if (reader.Name=="definedName")
						{
							GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_definedName>(reader);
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
		/// <summary>
		/// Writing does nothing beyond ChildCheckAndDelete, which flushes modified formulas into
		/// nodeValue and drops entries that failed.
		/// </summary>
		internal override bool	SetElementData(XlsxXml xml, string namespaceURI)
		{
			ChildCheckAndDelete();
			return true;
		}
	
	/// <summary>
	/// Returns the mainNodeList index of the name whose sheet id and case-insensitive name match
	/// the key, or -1. A null key only refreshes searchTable. In createMode a found name gets its
	/// areas replaced and reparsed when areas is non-null, and a missing name is appended and its
	/// new index returned.
	/// </summary>
	internal int	SearchDefinedNameNo(DefinedNameKey	definedNameKey)
	{
		int		childCount = GetMainChildCount();
	    // Rebuild example: after a removal leaves 4 children but 5 table entries, the table is
	    // refilled and every child gets orgTblNo set to its current index.
	    if (childCount != searchTable.Count)
	    {
	        searchTable.Clear();
    		for (int loopCount=0; loopCount<childCount; loopCount++)
    		{
    			CT_definedName	child = (CT_definedName)mainNodeList[loopCount];
    			child.orgTblNo = loopCount;
    			SortedAddChild(child, searchTable);
    		}
    	}
    	if (definedNameKey == null)
    	{
    	    return -1;
    	}
		// A throwaway probe carrying only the fields ChildCompare reads: name and
		// internalLocalSheetId.
		CT_definedName	searchName = new CT_definedName();
		searchName.name = new XlsxBaseAttr();
		searchName.name.value = definedNameKey.name;
		searchName.internalLocalSheetId = definedNameKey.localSheetId;
		int		searchIndex = BinarySearch(searchName, SearchMode.FindOnly, searchTable);

		if (searchIndex >= 0)
		{
			CT_definedName	searchItem = (CT_definedName)searchTable[searchIndex];
			if (definedNameKey.createMode && definedNameKey.areas != null)
			{
				CT_definedName	newItem = (CT_definedName)mainNodeList[searchItem.orgTblNo];
				newItem.nodeValue = definedNameKey.areas;
				newItem.formulaCtrl.AnalysString(newItem.nodeValue, null, ((CT_workbook)parent).xlsxBookData);
				SetModify();
			}
			return	searchItem.orgTblNo;
		}
		if (!definedNameKey.createMode)
		{
			return	-1;
		}

		// The localSheetId attribute is only written for a sheet-scoped key (>= 0). Otherwise
		// internalLocalSheetId stays -1.
		CT_definedName	definedName = new CT_definedName();
		definedName.name = new XlsxBaseAttr();
		definedName.comment = new XlsxBaseAttr();
		definedName.SetParent(this, "definedName");
		definedName.name.value = definedNameKey.name;
		definedName.comment.value = definedNameKey.comment;
		definedName.nodeValue	= definedNameKey.areas;
		definedName.LearnAttribute("name", null, definedName.name, false);
		definedName.LearnAttribute("comment", null, definedName.comment, false);
		if (definedNameKey.localSheetId >=0)
		{
			definedName.internalLocalSheetId = definedNameKey.localSheetId;
			definedName.localSheetId = new XlsxBaseAttr();
			definedName.localSheetId.value = definedName.internalLocalSheetId.ToString();
			definedName.LearnAttribute("localSheetId", null, definedName.localSheetId, false);
		}
		definedName.formulaCtrl.AnalysString(definedName.nodeValue, null, ((CT_workbook)parent).xlsxBookData);
		// orgTblNo is set to the old child count, the index the entry takes if AddChild appends it
		// last. The returned value matches this.
		definedName.orgTblNo = childCount;
		SetModify();
		AddChild(definedName);
		// Adding to searchTable as well keeps its count equal to mainNodeList's, so the next
		// search does not rebuild.
		SortedAddChild(definedName, searchTable);
		return childCount;
	}
	/// <summary>
	/// Orders entries by internalLocalSheetId, then by case-insensitive name. For example, (-1,
	/// "Zeta") sorts before (0, "Alpha"). If the second item's name is null or empty, the first
	/// always compares greater.
	/// </summary>
	internal override int	ChildCompare(XlsxBase item1, XlsxBase item2)
	{
		CT_definedName	definedName1 = (CT_definedName)item1;
		CT_definedName	definedName2 = (CT_definedName)item2;
		if (definedName2.name.value == null || definedName2.name.value.Length<=0)
		{
		    return 1;
		}
		int	result = definedName1.internalLocalSheetId - definedName2.internalLocalSheetId;
		if (result != 0)
		{
		    return result;
		}
		return string.Compare(definedName1.name.value, definedName2.name.value, true);
	}
	
	/// <summary>
	/// Shifts every name scoped at or after start by count. With start 2 and count 1, ids 2 and 5
	/// become 3 and 6, while 1 and -1 are unchanged. A missing localSheetId attribute is created so
	/// the new value is written.
	/// </summary>
	internal bool	InsertSheet(int	start, int count)
	{
		int		childCount = GetMainChildCount();
		for (int loopCount=0; loopCount<childCount; loopCount++)
		{
			CT_definedName	targetName = (CT_definedName)mainNodeList[loopCount];
			if (targetName.internalLocalSheetId >= start)
			{
				targetName.internalLocalSheetId += count;
				if (targetName.localSheetId == null)
				{
				    targetName.localSheetId = new XlsxBaseAttr();
				}
				targetName.localSheetId.value = targetName.internalLocalSheetId.ToString();
				targetName.SetModify();
			}
		}
		return true;
	}
	/// <summary>
	/// Names scoped to the deleted sheet are removed, and names on later sheets move down by one.
	/// Deleting sheet 1 removes id 1 and turns 3 into 2. Workbook-scoped -1 entries are untouched
	/// for any non-negative id.
	/// </summary>
	internal bool	DeleteSheet(int	deleteLocalSheetId)
	{
		int		childCount = GetMainChildCount();
		for (int loopCount=0; loopCount<childCount; loopCount++)
		{
			CT_definedName	targetName = (CT_definedName)mainNodeList[loopCount];
			if (targetName.internalLocalSheetId >= deleteLocalSheetId)
			{
				if (targetName.internalLocalSheetId == deleteLocalSheetId)
				{
					// Before removal, every orgTblNo at or past the removed index is decremented,
					// so table entries keep pointing at the right mainNodeList slots after
					// RemoveAt.
					int sCount = searchTable.Count;
				    for (int loop=0; loop<sCount; loop++)
				    {
				        CT_definedName cur = (CT_definedName)searchTable[loop];
				        if (cur.orgTblNo >= loopCount)
				        {
				            cur.orgTblNo--;
				        }
				    }
				    for (int loop=0; loop<sCount; loop++)
				    {
                        if (searchTable[loop] == targetName)
                        {
                            searchTable.RemoveAt(loop);
				            break;
				        }
				    }
					targetName.SetModify();
					targetName = null;
					mainNodeList.RemoveAt(loopCount);
					// Steps back so that the element which slid into this index is examined next.
					loopCount--;
					childCount--;
				}
				else
				{
					targetName.internalLocalSheetId--;
					if (targetName.localSheetId == null)
					{
					    targetName.localSheetId = new XlsxBaseAttr();
					}
					targetName.localSheetId.value = targetName.internalLocalSheetId.ToString();
					targetName.SetModify();
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Two-phase handling of a sheet rename. A sheet id of 0 or more lets each formula react to the
	/// rename and marks the changed names. A negative id rewrites the text of every modified
	/// formula and reparses it.
	/// </summary>
	internal bool	SetRenameFlag(int targetSheetId)
	{
		int		childCount = GetMainChildCount();
		if (targetSheetId >= 0)
		{
			for (int loopCount=0; loopCount<childCount; loopCount++)
			{
				CT_definedName	targetName = (CT_definedName)mainNodeList[loopCount];
				if (targetName != null)
				{
					targetName.formulaCtrl.ChangeSheetName(targetSheetId);
					if (targetName.formulaCtrl.isModify)
					{
						targetName.SetModify();
					}
				}
			}
		}
		else
		{
			for (int loopCount=0; loopCount<childCount; loopCount++)
			{
				CT_definedName	targetName = (CT_definedName)mainNodeList[loopCount];
				if (targetName != null && targetName.formulaCtrl.isModify)
				{
					targetName.formulaCtrl.FlashString(ref targetName.nodeValue);
					targetName.formulaCtrl.AnalysString(targetName.nodeValue, null, ((CT_workbook)parent).xlsxBookData);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Each name's references are adjusted for the moved or deleted cells. When ChangeCtrlAddress
	/// returns false, the name is removed. When the workbook's isChangeName flag is set, the
	/// formula text is regenerated and reparsed.
	/// </summary>
	internal bool	ChangeAddress(int baseX, int baseY, int deleteXCount, int deleteYCount, int moveXCount, int moveYCount, int targetSheetId)
	{
		int		childCount = GetMainChildCount();
		for (int loopCount=0; loopCount<childCount; loopCount++)
		{
			CT_definedName	targetName = (CT_definedName)mainNodeList[loopCount];
			if (targetName != null)
			{
				bool	isDelete = targetName.formulaCtrl.ChangeCtrlAddress(
						targetSheetId, baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount, true, false);
			    if (! isDelete)
			    {
					// Clearing the table makes its count differ from mainNodeList's, so the next
					// SearchDefinedNameNo rebuilds it with correct orgTblNo values.
					searchTable.Clear();
					targetName.SetModify();
					targetName = null;
					mainNodeList.RemoveAt(loopCount);
					loopCount--;
					childCount--;
				}
				else
				{
				    if (isDelete) 
				    {
				        targetName.SetModify();
				    }
					if (((CT_workbook)parent).xlsxBookData.isChangeName)
					{
						targetName.formulaCtrl.FlashString(ref targetName.nodeValue);
						targetName.formulaCtrl.AnalysString(targetName.nodeValue, null, ((CT_workbook)parent).xlsxBookData);
					}
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// For each modified formula, its text is written back first. A formula in error is removed. A
	/// text starting with "#REF!" is cut to exactly "#REF!", so "#REF!$A$1" becomes "#REF!". A
	/// removal changes the count, which triggers a searchTable rebuild on the next search.
	/// </summary>
	internal bool	ChildCheckAndDelete()
	{
		int		childCount = GetMainChildCount();
		for (int loopCount=0; loopCount<childCount; loopCount++)
		{
			CT_definedName	targetName = (CT_definedName)mainNodeList[loopCount];
			if (targetName != null && targetName.formulaCtrl.isModify)
			{
				targetName.formulaCtrl.FlashString(ref targetName.nodeValue);
			    if (targetName.formulaCtrl.error)
			    {
			        targetName = null;
					mainNodeList.RemoveAt(loopCount);
					loopCount--;
					childCount--;
				}
				else if (targetName.nodeValue != null && string.Compare(targetName.nodeValue, 0, "#REF!", 0, 5)==0)
			    {
			        targetName.nodeValue = targetName.nodeValue.Substring(0, 5);
			    }
			}
		}
		return true;
	}
}
}
