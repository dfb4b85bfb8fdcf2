/*
 * Reads a sheet protection element whose data lives in its attributes. Seventeen known names,
 * autoFilter through sort, each go to their own XlsxBaseAttr field through
 * GET_ELEMNTDATA_MACRO_ATTRIBUTES, and any other attribute goes to LearnAttribute. Child elements
 * are passed on without interpretation, and text is skipped.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	internal class CT_sheetProtection : XlsxBase
	{
		/// <summary>
		/// A field is written only when an attribute with exactly its name is read, so an absent
		/// attribute leaves the field at its default value.
		/// </summary>
		internal XlsxBaseAttr autoFilter;
		internal XlsxBaseAttr deleteColumns;
		internal XlsxBaseAttr deleteRows;
		internal XlsxBaseAttr formatCells;
		internal XlsxBaseAttr formatColumns;
		internal XlsxBaseAttr formatRows;
		internal XlsxBaseAttr insertColumns;
		internal XlsxBaseAttr insertHyperlinks;
		internal XlsxBaseAttr insertRows;
		internal XlsxBaseAttr objects;
		internal XlsxBaseAttr password;
		internal XlsxBaseAttr pivotTables;
		internal XlsxBaseAttr scenarios;
		internal XlsxBaseAttr selectLockedCells;
		internal XlsxBaseAttr selectUnlockedCells;
		internal XlsxBaseAttr sheet;
		internal XlsxBaseAttr sort;

		public CT_sheetProtection()
			: base()
		{
		}

		public CT_sheetProtection(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent);
			GetElementData(reader);
		}

		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if (reader.HasAttributes)
			{
				// attrCount is taken once before the loop, and MoveToAttribute(i) moves by index
				// without changing the count.
				int attrCount = reader.AttributeCount;
				for (int i = 0; i < attrCount; i++)
				{
					reader.MoveToAttribute(i);
					// The string switch is ordinal and case-sensitive, so a prefixed or
					// differently cased name falls through to LearnAttribute.
					switch (reader.Name)
					{
						case ("autoFilter"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref autoFilter, reader);
							break;
						case ("deleteColumns"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref deleteColumns, reader);
							break;
						case ("deleteRows"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref deleteRows, reader);
							break;
						case ("formatCells"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref formatCells, reader);
							break;
						case ("formatColumns"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref formatColumns, reader);
							break;
						case ("formatRows"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref formatRows, reader);
							break;
						case ("insertColumns"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref insertColumns, reader);
							break;
						case ("insertHyperlinks"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref insertHyperlinks, reader);
							break;
						case ("insertRows"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref insertRows, reader);
							break;
						case ("objects"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref objects, reader);
							break;
						case ("password"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref password, reader);
							break;
						case ("pivotTables"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref pivotTables, reader);
							break;
						case ("scenarios"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref scenarios, reader);
							break;
						case ("selectLockedCells"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref selectLockedCells, reader);
							break;
						case ("selectUnlockedCells"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref selectUnlockedCells, reader);
							break;
						case ("sheet"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref sheet, reader);
							break;
						case ("sort"):
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref sort, reader);
							break;
						default:
							LearnAttribute(reader.Name, reader.Value);
							break;
					}
				}
				// Moves back from the last attribute to the element node before checking
				// IsEmptyElement or reading on.
				reader.MoveToElement();
			}

			#region Update Element Data

			// A self-closing element ends the parse here, since there is no content to read.
			if (reader.IsEmptyElement)
				return true;

			// Reads up to the first EndElement. Any child element goes to AppendDefaultNodeList,
			// and text or whitespace nodes are skipped.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element)
					AppendDefaultNodeList(reader);
			}

			#endregion

			return true;
		}
	}
}
