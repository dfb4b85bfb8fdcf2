/*
 * Holds the Relationship entries of a relationships part, together with the DefinedNameKey used by
 * defined-name lookups. GetElementData reads child elements: each Relationship becomes a
 * CT_Relationship child, and any other element is kept through AppendDefaultNodeList.
 * CreateRelationship and Import append new entries and mark the collection modified.
 * CreateRelationship issues "rIdN" ids from maxId, which it rebuilds from the existing ids
 * whenever it is -1. SelectId finds an entry by its id, and RemoveChild drops an entry by
 * reference.
 */
using System;
using System.Xml;


namespace JalvoRia.Xlsx
{
/// <summary>
/// Holds the search key and creation data for CT_definedNames.SearchDefinedNameNo. The name and
/// localSheetId fields identify the entry. A localSheetId of -1 means no localSheetId attribute is
/// written when a name is created. With createMode set, a missing name is created, or a found one
/// gets its areas replaced.
/// </summary>
internal class DefinedNameKey
{
    internal string   name;
    internal int      localSheetId = -1;
    internal string   comment;
    internal string   areas;
    internal bool     createMode;

    public DefinedNameKey() : base()
    {
    }
}
}
		
namespace JalvoRia.Xlsx
{

internal class CT_Relationships : XlsxBase
{
	/// <summary>
	/// Highest numeric suffix among the existing "rId" ids. A value of -1 means it has not been
	/// computed yet, or was invalidated by Import.
	/// </summary>
	internal	int		maxId = -1;
	public CT_Relationships() : base()
	{
	}
	public CT_Relationships(XmlReader reader, XlsxBase parent) : base()
	{
		SetParent(parent, null);
		GetElementData(reader);			
	}
	internal override bool	GetElementData(XmlReader reader)
	{
		SetOriginalNodeName(reader);
		if (reader.IsEmptyElement)
		{
			return true;
		}
		// Reading ends at the first EndElement returned. Text and other non-element nodes are
		// skipped.
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}
			switch (reader.NodeType)
			{
				case XmlNodeType.Element:
					if (reader.Name=="Relationship")
					{
						GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_Relationship>(reader);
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
	internal bool	SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
	{
		return SetDefaultElementData(entry, xml, namespaceURI);
	}
	internal CT_Relationship	CreateRelationship(string sType, string sTarget)
	{
		return CreateRelationship(sType, sTarget, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/");
	}
	
	internal CT_Relationship	CreateRelationship(string sType, string sTarget, string namespaceURI)
	{
		CT_Relationship	relationship = new CT_Relationship();
		relationship.Id = new XlsxBaseAttr();
		relationship.Type = new XlsxBaseAttr();
		relationship.Target = new XlsxBaseAttr();
		relationship.SetParent(this, "Relationship");
		// Recomputes the maximum lazily. For ids rId1, rId7 and rId3 the result is 7, so the new
		// id becomes rId8. An rId with a non-numeric suffix counts as 0, because TryParse yields 0
		// on failure.
		if (maxId == -1)
		{
		    maxId = 0;
			foreach (CT_Relationship child in mainNodeList)
			{
				if (XlsxBaseAttr.IsValid(child.Id) && string.Compare("rId", 0, child.Id.value, 0, 3)==0)
				{
					int tmp=0;
					Int32.TryParse(child.Id.value.Substring(3), out tmp);
					if (maxId < tmp)
					{
						maxId = tmp;
					}
				}
			}
		}
		relationship.Id.value = string.Format("rId{0}", ++maxId);
		// A type that already begins with "http:" is used as is. Otherwise it is appended to
		// namespaceURI, so "worksheet" becomes namespaceURI followed by "worksheet".
		if (string.Compare(sType, 0, "http:", 0, 5)==0)
		{
			relationship.Type.value = sType;
		}
		else
		{
			relationship.Type.value = string.Format("{0}{1}", namespaceURI, sType);
		}
		relationship.Target.value = sTarget;
		relationship.LearnAttribute("Id", null, relationship.Id, false);
		relationship.LearnAttribute("Type", null, relationship.Type, false);
		relationship.LearnAttribute("Target", null, relationship.Target, false);
		AddChild(relationship);
		SetModify();
		return	relationship;
	}

	internal CT_Relationship	Import(CT_Relationship	source, string	sTarget)
	{
		CT_Relationship	relationship = new CT_Relationship();
		relationship.Id = new XlsxBaseAttr();
		relationship.Type = new XlsxBaseAttr();
		relationship.Target = new XlsxBaseAttr();
		relationship.SetParent(this, "Relationship");
		relationship.Id.value = source.Id.value;
		// The id is copied verbatim from the source and may exceed the cached maximum. Resetting
		// maxId to -1 forces the next CreateRelationship to rescan all ids.
		maxId = -1;
		relationship.Type.value = source.Type.value;
		// A null sTarget keeps the source's target.
		relationship.Target.value = (sTarget != null) ? sTarget : 
		        source.Target.value;
		relationship.LearnAttribute("Id", null, relationship.Id, false);
		relationship.LearnAttribute("Type", null, relationship.Type, false);
		relationship.LearnAttribute("Target", null, relationship.Target, false);
		// TargetMode is copied only when the source has a valid, non-empty value.
		if (XlsxBaseAttr.IsValid(source.TargetMode) && (source.TargetMode.value.Length>0))
		{
			relationship.TargetMode = new XlsxBaseAttr();
			relationship.TargetMode.value = source.TargetMode.value;
			relationship.LearnAttribute("TargetMode", null, relationship.TargetMode, false);
		}
		AddChild(relationship);
		SetModify();
		return	relationship;
	}
	
	/// <summary>
	/// Linear search for an exact, case-sensitive id match. On a match it sets index and returns
	/// the entry. On no match it returns null and leaves index unchanged.
	/// </summary>
	internal CT_Relationship	SelectId(string	Id, ref int index)
	{
		int		childCount = GetMainChildCount();
		for (int loopCount=0; loopCount<childCount; loopCount++)
		{
			CT_Relationship	child = (CT_Relationship)mainNodeList[loopCount];
			if (child != null && XlsxBaseAttr.IsValid(child.Id) && 
																string.Compare(child.Id.value, Id)==0)
			{
				index = loopCount;
				return child;
			}
		}
		return	null;
	}

	/// <summary>
	/// Removes only the first entry that is the same object, then marks the collection modified.
	/// Returns false when the object is not in the list.
	/// </summary>
	internal bool	RemoveChild(CT_Relationship deleteRelationship)
	{
		int		childCount = GetMainChildCount();
		for (int loopCount=0; loopCount<childCount; loopCount++)
		{
			if (deleteRelationship==(CT_Relationship)mainNodeList[loopCount])
			{
				deleteRelationship = null;
				mainNodeList.RemoveAt(loopCount);
				SetModify();
				return true;
			}
		}
		return false;
	}
}
}
