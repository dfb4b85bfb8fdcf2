/*
 * Parses a sheetView element. showZeros, tabSelected and workbookViewId go into their own fields,
 * other attributes go to LearnAttribute, and a selection child becomes a CT_selection. SetActivate
 * later writes the top-left cell and the selection's active cell and range from one range string,
 * creating the selection when none was parsed.
 */
using System;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// contents of sheetView
	/// </summary>
	internal class CT_sheetView : XlsxBase
	{
		internal XlsxBaseAttr colorId;
		internal XlsxBaseAttr defaultGridColor;
		internal XlsxBaseAttr rightToLeft;
		internal XlsxBaseAttr showFormulas;
		internal XlsxBaseAttr showGridLines;
		internal XlsxBaseAttr showOutlineSymbols;
		internal XlsxBaseAttr showRowColHeaders;
		internal XlsxBaseAttr showRuler;
		internal XlsxBaseAttr showWhiteSpace;
		internal XlsxBaseAttr showZeros;
		/// <summary>
		/// Sheet is Selected
		/// </summary>
		internal XlsxBaseAttr tabSelected;
		/// <summary>
		/// Cells in left top corner
		/// </summary>
		internal XlsxBaseAttr topLeftCell;
		internal XlsxBaseAttr view;
		internal XlsxBaseAttr windowProtection;
		internal XlsxBaseAttr workbookViewId;
		internal XlsxBaseAttr zoomScale;
		internal XlsxBaseAttr zoomScaleNormal;
		internal XlsxBaseAttr zoomScalePageLayoutView;
		internal XlsxBaseAttr zoomScaleSheetLayoutView;
		internal CT_selection selection ;

		public CT_sheetView()
		{
		}

		public CT_sheetView(System.Xml.XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			if(GetElementData(reader) != true) {
			}
		}
	
		/// <summary>
		/// Drops only the reference to the selection child and leaves the rest to the base Dispose.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(!disposed) {
				if(disposing) {
					/* dispose managed resource */
					selection = null;
				}
			}
			base.Dispose(disposing);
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
					case "showZeros":
					{
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref showZeros, reader);
					}
					break;
					case "tabSelected":
					{
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref tabSelected, reader);
					}
					break;
					case "workbookViewId":
					{
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref workbookViewId, reader);
					}
					break;

					default:
					{
						LearnAttribute(reader.Name , reader.Value, null, false, -1);
					}
					break;
					}
				}
					reader.MoveToElement();
			}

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
						case "selection":
						{
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_selection>(ref this.selection, reader);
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

		/// <summary>
		/// Specify the current selected range of cell
		/// </summary>
		/// <param name="cellArea">Range of active cell</param>
		/// <returns>true:Success,false:Failed</returns>
		internal bool SetActivate(string cellArea)
		{

			// top left cell
			if(XlsxBaseAttr.IsValid(topLeftCell) == false) { topLeftCell = new XlsxBaseAttr(); }
			// For "B2:D5", the part before the colon is "B2", and the first comma-separated item
			// of that part, "B2", becomes both topLeftCell and activeCell, while sqref gets the
			// whole "B2:D5". For "A1,C3:D4", the first item is "A1".
			string[] cell = cellArea.Split(':');
			string[] topLeftCornerCell = cell[0].Split(',');
			string topLeftAttributeValue = topLeftCornerCell[0];
			topLeftCell.value = topLeftAttributeValue;
			LearnAttribute("topLeftCell", null, topLeftCell, true, -1);

			// selection
			if(this.selection == null) 
			{
				// A selection is built only when none was parsed. It is attached with this view as
				// parent, and the view is marked modified.
				this.selection = new CT_selection(); 
				selection.SetParent(this, "selection");
				AppendDefaultNodeList(null, selection, 0, false);
				this.SetModify();
			}

			// An existing valid attribute object is reused and only its value is overwritten;
			// otherwise a new one is created and registered.
			if(XlsxBaseAttr.IsValid(this.selection.activeCell) == false) { this.selection.activeCell = new XlsxBaseAttr(); }
			this.selection.activeCell.value = topLeftAttributeValue;
			this.selection.LearnAttribute("activeCell", null, this.selection.activeCell, true, -1);

			if(XlsxBaseAttr.IsValid(this.selection.sqref) == false) { this.selection.sqref = new XlsxBaseAttr(); }
			this.selection.sqref.value = cellArea;
			this.selection.LearnAttribute("sqref", null, this.selection.sqref, true, -1);
			return true;
		}

	}
}
