/*
 * Reads a header/footer settings element. Four known attributes go to their own fields, and the
 * six odd, even and first header and footer children each go to a CT_COMMON_HeaderFooter field.
 * SetElementData only reorders childNodeList through SortTable, so those children come out in a
 * fixed order whatever order they were read in. The ordering rests on CT_headerFooter_compare,
 * which reads a sortOrder value from each list entry's customClass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace JalvoRia.Xlsx
{
	internal class CT_headerFooter : XlsxBase
	{
		internal XlsxBaseAttr alignWithMargins;
		internal XlsxBaseAttr differentFirst;
		internal XlsxBaseAttr differentOddEven;
		internal XlsxBaseAttr scaleWithDoc;
		internal CT_COMMON_HeaderFooter evenFooter;
		internal CT_COMMON_HeaderFooter evenHeader;
		internal CT_COMMON_HeaderFooter firstFooter;
		internal CT_COMMON_HeaderFooter firstHeader;
		internal CT_COMMON_HeaderFooter oddFooter;
		internal CT_COMMON_HeaderFooter oddHeader;

		public CT_headerFooter()
			: base()
		{
		}

		public CT_headerFooter(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent);
			GetElementData(reader);
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					evenFooter = null;
					evenHeader = null;
					firstFooter = null;
					firstHeader = null;
					oddFooter = null;
					oddHeader = null;
				}
			}
			base.Dispose(disposing);
		}


		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if (reader.HasAttributes)
			{
				int attrCount = reader.AttributeCount;
				for (int i = 0; i < attrCount; i++)
				{
					reader.MoveToAttribute(i);
					switch (reader.Name)
					{
						case ("alignWithMargins"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref alignWithMargins, reader);
							break;
						case ("differentFirst"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref differentFirst, reader);
							break;
						case ("differentOddEven"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref differentOddEven, reader);
							break;
						case ("scaleWithDoc"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref scaleWithDoc, reader);
							break;
						default:
							LearnAttribute(reader.Name, reader.Value);
							break;
					}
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
					// Each of the six names maps to its own field, and a repeated name is passed
					// to the same ref again.
					switch (reader.Name) 
					{
						case "oddHeader":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_HeaderFooter>(ref oddHeader, reader);
							break;
						case "oddFooter":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_HeaderFooter>(ref oddFooter, reader);
							break;
						case "evenHeader":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_HeaderFooter>(ref evenHeader, reader);
							break;
						case "evenFooter":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_HeaderFooter>(ref evenFooter, reader);
							break;
						case "firstHeader":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_HeaderFooter>(ref firstHeader, reader);
							break;
						case "firstFooter":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_HeaderFooter>(ref firstFooter, reader);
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


		/// <summary>
		/// Neither xml nor namespaceURI is used; the only effect is the reordering done in
		/// SortTable.
		/// </summary>
		internal override bool SetElementData(XlsxXml xml, string namespaceURI)
		{
			#region Update Element Data

			SortTable();
			
			#endregion

			return true;
		}

		internal void SortTable()
		{
			// Returns early on an empty list, before any sortOrder is set.
			int cnt = childNodeList.Count;
			if (cnt < 1)
				return;

			#region Update sortOrder

			// Ranks 1 to 6 give the order oddHeader, oddFooter, evenHeader, evenFooter,
			// firstHeader, firstFooter. A child that is absent is simply not ranked.
			if (oddHeader != null)
				oddHeader.sortOrder = 1;
			if (oddFooter != null)
				oddFooter.sortOrder = 2;
			if (evenHeader != null)
				evenHeader.sortOrder = 3;
			if (evenFooter != null)
				evenFooter.sortOrder = 4;
			if (firstHeader != null)
				firstHeader.sortOrder = 5;
			if (firstFooter != null)
				firstFooter.sortOrder = 6;
			
			#endregion

			// Sorts the whole list. The comparer casts every entry's customClass to
			// CT_COMMON_HeaderFooter, so any entry whose customClass is not one makes the sort
			// throw.
			childNodeList.Sort(0, cnt, new CT_headerFooter_compare<XlsxBase>());
		}
	}

	internal class CT_headerFooter_compare<T> : IComparer<T> where T : XlsxBase
	{
		#region IComparer<T> 멤버

		public int Compare(T item1, T item2)
		{
			CT_COMMON_HeaderFooter ct1 = (CT_COMMON_HeaderFooter)item1.customClass;
			CT_COMMON_HeaderFooter ct2 = (CT_COMMON_HeaderFooter)item2.customClass;
			// Subtracting these small ranks cannot overflow. For example, comparing ranks 2 and 5
			// gives -3, so the oddFooter entry sorts before the firstHeader entry.
			return (ct1.sortOrder - ct2.sortOrder);
		}

		#endregion
	}
}
