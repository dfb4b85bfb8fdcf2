using System;
using System.Globalization;
using System.Xml;
#if NET_5
using System.Runtime.Versioning;
#endif

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Worksheet
	/// </summary>
	internal class CT_worksheet : XlsxBase
	{
		internal CT_sheetData sheetData = null;
		internal CT_dimension dimension = null;
		internal CT_sheetViews sheetViews = null;
		internal CT_sheetFormatPr sheetFormatPr = null;
		internal CT_cols cols = null;
		internal CT_phoneticPr phoneticPr = null;
		internal CT_printOptions printOptions = null;
		internal CT_pageMargins pageMargins = null;
		internal CT_pageSetup pageSetup = null;
		internal CT_headerFooter headerFooter = null;
		internal CT_drawing drawing = null;
		internal CT_mergeCells mergeCells = null;
		internal CT_colBreaks colBreaks = null;
		internal CT_colBreaks rowBreaks = null;
		internal CT_sheetProtection sheetProtection = null;
		internal CT_hyperlinks hyperlinks = null;
		internal CT_extLst extLst = null;
		internal CT_controls controls = null;
		internal CT_AlternateContent alternateContent = null;
		internal CT_SHEET_autoFilter autoFilter = null;
		internal CT_conditionalFormatting conditionalFormatting = null;
		internal CT_dataValidations dataValidations = null;

		internal XlsxBookData xlsxBookData = null;
		internal XlsxSheetData xlsxSheetData = null;

		internal int ownSheetIndex = -1;	//xlsx only

		internal int maxShapeId = 0;
		internal XlsxBaseAttr uid = null;

		public CT_worksheet()
		{
		}
		public CT_worksheet(XlsxBase parent, XmlsEntry entry)
		{
			SetParent(parent, null);
			this.GetElementData(entry);
		}

		protected override void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					if (this.sheetData != null)
					{
						this.sheetData.Dispose();
						this.sheetData = null;
					}
					this.dimension = null;
					this.sheetViews = null;
					this.sheetFormatPr = null;
					this.cols = null;
					this.phoneticPr = null;
					this.printOptions = null;
					this.pageMargins = null;
					this.pageSetup = null;
					this.headerFooter = null;
					this.drawing = null;
					this.mergeCells = null;
					this.colBreaks = null;
					this.rowBreaks = null;
					this.sheetProtection = null;
					this.hyperlinks = null;
					this.extLst = null;
					this.controls = null;
					this.alternateContent = null;
					this.autoFilter = null;
				}
			}
			base.Dispose(disposing);
		}

		//get element part3で終了(正常にGetElementDataが完了した事)を返す。
		internal bool GetElementData(XmlsEntry entry)
		{
			XmlReader reader = entry.xlsxXml.reader;

			SetOriginalNodeName(reader);

			if (reader.HasAttributes)
			{
				int nArttibuteCount = reader.AttributeCount;

				for (int i = 0; i < nArttibuteCount; i++)
				{
					reader.MoveToAttribute(i);

					if (reader.Name == "xr:uid")
						this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.uid, reader);
					else
						LearnAttribute(reader.Name, reader.Value, null, false, -1);
				}
				reader.MoveToElement();
			}

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}

				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "sheetData":
							this.sheetData = new CT_sheetData(entry, this);
							AppendDefaultNodeList(reader, this.sheetData);
							break;
						case "dimension":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_dimension>(ref this.dimension, reader); break;
						case "sheetViews":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_sheetViews>(ref this.sheetViews, reader); break;
						case "sheetFormatPr":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_sheetFormatPr>(ref this.sheetFormatPr, reader); break;
						case "cols":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_cols>(ref this.cols, reader); break;
						case "phoneticPr":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_phoneticPr>(ref this.phoneticPr, reader); break;
						case "printOptions":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_printOptions>(ref this.printOptions, reader); break;
						case "pageMargins":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_pageMargins>(ref this.pageMargins, reader); break;
						case "pageSetup":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_pageSetup>(ref this.pageSetup, reader); break;
						case "headerFooter":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_headerFooter>(ref this.headerFooter, reader); break;
						case "drawing":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_drawing>(ref this.drawing, reader); break;
						case "mergeCells":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_mergeCells>(ref this.mergeCells, reader); break;
						case "colBreaks":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_colBreaks>(ref this.colBreaks, reader); break;
						case "rowBreaks":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_colBreaks>(ref this.rowBreaks, reader); break;
						case "hyperlinks":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_hyperlinks>(ref this.hyperlinks, reader); break;
						case "extLst":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_extLst>(ref this.extLst, reader); break;
						case "controls":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_controls>(ref this.controls, reader); break;
						case "mc:AlternateContent":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_AlternateContent>(ref this.alternateContent, reader); break;
						case "autoFilter":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_SHEET_autoFilter>(ref this.autoFilter, reader); break;

						//AlternateContent(mc:を省略している古いexcel対応)
						case "AlternateContent":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_AlternateContent>(ref this.alternateContent, reader); break;
						//複数のconditionalFormattingが含まれているかもしれないので配列で対応する。
						case "conditionalFormatting":
							this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_conditionalFormatting>(reader); break;
						case "dataValidations":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_dataValidations>(ref this.dataValidations, reader); break;
						case "sheetProtection":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_sheetProtection>(ref this.sheetProtection, reader); break;
						default:
							AppendDefaultNodeList(reader); break;
					}
				}
			}

			if (this.rowBreaks != null)
				this.rowBreaks.rowBreakMode = true;

			reader.Close();

			return true;
		}
		internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
		{
			if (this.modify == false)
				return true;

			if (this.colBreaks != null)
				this.colBreaks.SetElementData(xml, namespaceURI);
			if (this.rowBreaks != null)
				this.rowBreaks.SetElementData(xml, namespaceURI);
			if (this.mergeCells != null)
				this.mergeCells.SetElementData(xml, namespaceURI);
			if (this.headerFooter != null)
				this.headerFooter.SetElementData(xml, namespaceURI);

			return this.SetDefaultElementData(entry, xml, namespaceURI);
		}

		///	<summary>指定したcolumnを探して返す。</summary>
		///	<param name="rx">column</param>

		internal CT_col SelectColumn(int rx)
		{
			if (this.cols == null)
				return null;

			return this.cols.SelectColumn(rx);
		}

		///	<summary>
		///	指定したcolumnを新規作成して返す。
		///	既に作られていた場合は、情報の大きいほうに併合する。
		///	</summary>
		///	<param name="columnKey">column</param>

		internal CT_col CreateColumn(ColumnKey columnKey)
		{
			if (this.cols == null)
			{
				this.cols = new CT_cols();
				this.cols.SetParent(this, "cols");
				//sheetData の前にLinkする。
				AppendDefaultNodeList(null, this.cols, SearchDefaultNodeList("sheetData"));
			}

			if (this.cols == null)
				return null;

			return this.cols.CreateColumn(columnKey);
		}

		internal bool SetMergeCell(int sx, int sy, int ex, int ey, bool deleteThisData, bool mergeCellAreaCheckMode)
		{
			if (this.mergeCells == null)
			{
				this.mergeCells = new CT_mergeCells();
				this.mergeCells.count = new XlsxBaseAttr();
				this.mergeCells.SetParent(this, "mergeCells");
				this.mergeCells.count.value = "1";
				//Attribute をparse
				this.mergeCells.LearnAttribute("count", null, this.mergeCells.count, false, -1);
				int n = SearchDefaultNodeList("phoneticPr");
				if (n == -1)
					n = SearchDefaultNodeList("pageMargins");
				AppendDefaultNodeList(null, this.mergeCells, n);
			}

			if (this.mergeCells == null)
				return false;

			if (this.mergeCells.SetMergeCell(sx, sy, ex, ey, deleteThisData, mergeCellAreaCheckMode) == false)
				return false;

			return true;
		}
		internal int SetColBreak(int sx, bool deleteThisData)
		{
			if (this.colBreaks == null)
			{
				//row Breakが無い場合は、まず作る
				if (this.rowBreaks == null)
					SetRowBreak(0, false);

				this.colBreaks = new CT_colBreaks();
				this.colBreaks.count = new XlsxBaseAttr();
				this.colBreaks.manualBreakCount = new XlsxBaseAttr();
				this.colBreaks.SetParent(this, "colBreaks");
				this.colBreaks.count.value = "1";
				this.colBreaks.manualBreakCount.value = "1";
				//Attribute をparse
				this.colBreaks.LearnAttribute("count", null, this.colBreaks.count, false, -1);
				this.colBreaks.LearnAttribute("manualBreakCount", null, this.colBreaks.manualBreakCount, false, -1);
				AppendDefaultNodeList(null, this.colBreaks, SearchDefaultNodeList("rowBreaks"), true);
			}

			if (this.colBreaks == null)
				return 50;
			
			return this.colBreaks.SetBreak(sx, deleteThisData);
		}

		///	<summary>指定した場所にPageBreakを挿入する。</summary>
		///	<param name="sy">挿入位置(行)</param>
		///	<param name="deleteThisData">削除指示</param>

		internal int SetRowBreak(int sy, bool deleteThisData)
		{
			if (this.rowBreaks == null)
			{
				this.rowBreaks = new CT_colBreaks();
				this.rowBreaks.count = new XlsxBaseAttr();
				this.rowBreaks.manualBreakCount = new XlsxBaseAttr();
				this.rowBreaks.SetParent(this, "rowBreaks");
				this.rowBreaks.rowBreakMode = true;
				this.rowBreaks.count.value = "1";
				this.rowBreaks.manualBreakCount.value = "1";
				//Attribute をparse
				this.rowBreaks.LearnAttribute("count", null, this.rowBreaks.count, false, -1);
				this.rowBreaks.LearnAttribute("manualBreakCount", null, this.rowBreaks.manualBreakCount, false, -1);

				int n = SearchDefaultNodeList("colBreaks");
				if (n == -1)
					n = SearchDefaultNodeList("cellWatches");
				if (n == -1)
					n = SearchDefaultNodeList("ignoredErrors");	//逆順
				if (n == -1)
					n = SearchDefaultNodeList("drawing");			//逆順
				if (n == -1)
					n = SearchDefaultNodeList("legacyDrawing");	//逆順
				if (n == -1)
					n = SearchDefaultNodeList("legacyDrawingHF");	//逆順

				AppendDefaultNodeList(null, this.rowBreaks, n);
			}

			if (this.rowBreaks == null)
				return 50;

			return this.rowBreaks.SetBreak(sy, deleteThisData);
		}
		internal bool GetColWidth(int sx, ref double colWidth)
		{
			if (this.cols == null)
				return false;

			CT_col existColumn = this.cols.SelectColumn(sx);

			if (existColumn == null)
				return false;

			if (XlsxBaseAttr.IsValid(existColumn.width))
			{
				if (XlsxBaseAttr.IsValid(existColumn.hidden))
				{
					colWidth = 0;
					return true;
				}

				double.TryParse(existColumn.width.value, NumberStyles.Float, CultureInfo.InvariantCulture, out colWidth);
				return true;
			}

			return false;
		}
		internal bool SetColWidth(int sx, double colWidth)
		{
			//0で隠Cellになる
			if (colWidth < 0)
				return false;

			//列番号はxlsのバイナリ形式で決められたものなので、それに従う。
			if (sx < 0 || sx > XlsxShared.XLSX_MAX_COLUMN)
				return false;

			ColumnKey newColumnKey = new ColumnKey();
			newColumnKey.min = sx;
			newColumnKey.max = sx;
			newColumnKey.width = colWidth;

			if (this.CreateColumn(newColumnKey) == null)
				return false;

			return true;
		}
		internal int GetColXfNo(int sx)
		{
			if (this.cols == null)
				return -1;

			CT_col col = this.cols.SelectColumn(sx);

			if (col == null)
				return -1;

			if (col.style == null)
				return -1;

			int no = 0;
			int.TryParse(col.style.value, out no);
			return no;
		}


		//-------PageMargin(小数点単位)---------
		internal bool SetPageMargins(double left, double right, double top, double bottom, double header, double footer)
		{
			if (this.pageMargins == null)
			{
				this.pageMargins = new CT_pageMargins();

				this.pageMargins.SetParent(this, "pageMargins");
				AppendDefaultNodeList(null, this.pageMargins, SearchDefaultNodeList("phoneticPr"), true);
			}

			//オリジナルFile関係なく追加あるいは上書きする。
			if (this.pageMargins.left == null)
				this.pageMargins.left = new XlsxBaseAttr();
			if (this.pageMargins.right == null)
				this.pageMargins.right = new XlsxBaseAttr();
			if (this.pageMargins.top == null)
				this.pageMargins.top = new XlsxBaseAttr();
			if (this.pageMargins.bottom == null)
				this.pageMargins.bottom = new XlsxBaseAttr();
			if (this.pageMargins.header == null)
				this.pageMargins.header = new XlsxBaseAttr();
			if (this.pageMargins.footer == null)
				this.pageMargins.footer = new XlsxBaseAttr();
			if (left >= 0)
				this.pageMargins.left.value = left.ToString("G17", CultureInfo.InvariantCulture);
			if (right >= 0)
				this.pageMargins.right.value = right.ToString("G17", CultureInfo.InvariantCulture);
			if (top >= 0)
				this.pageMargins.top.value = top.ToString("G17", CultureInfo.InvariantCulture);
			if (bottom >= 0)
				this.pageMargins.bottom.value = bottom.ToString("G17", CultureInfo.InvariantCulture);
			if (header >= 0)
				this.pageMargins.header.value = header.ToString("G17", CultureInfo.InvariantCulture);
			if (footer >= 0)
				this.pageMargins.footer.value = footer.ToString("G17", CultureInfo.InvariantCulture);

			if (this.pageMargins.left.value == null)
				this.pageMargins.left.value = "0.7874";
			if (this.pageMargins.right.value == null)
				this.pageMargins.right.value = "0.7874";
			if (this.pageMargins.top.value == null)
				this.pageMargins.top.value = "0.98425";
			if (this.pageMargins.bottom.value == null)
				this.pageMargins.bottom.value = "0.98425";
			if (this.pageMargins.header.value == null)
				this.pageMargins.header.value = "0.3";
			if (this.pageMargins.footer.value == null)
				this.pageMargins.footer.value = "0.3";

			//attributeList をクリアする。(リストの中身はクリアしないと漏れる)
			int aCount = this.pageMargins.attributeList.Count;
			for (int i = 0; i < aCount; i++)
				this.pageMargins.attributeList[i] = null;
			this.pageMargins.attributeList.Clear();
			//Attribute をparse
			this.pageMargins.LearnAttribute("left", null, this.pageMargins.left, false, -1);
			this.pageMargins.LearnAttribute("right", null, this.pageMargins.right, false, -1);
			this.pageMargins.LearnAttribute("top", null, this.pageMargins.top, false, -1);
			this.pageMargins.LearnAttribute("bottom", null, this.pageMargins.bottom, false, -1);
			this.pageMargins.LearnAttribute("header", null, this.pageMargins.header, false, -1);
			this.pageMargins.LearnAttribute("footer", null, this.pageMargins.footer, false, -1);

			this.SetModify();
			return true;
		}
		internal bool GetPageMargins(ref double left, ref double right, ref double top, ref double bottom, ref double header, ref double footer)
		{
			left = right = top = bottom = header = footer = 0;

			if (this.pageMargins == null)
				return false;

			if (XlsxBaseAttr.IsValid(this.pageMargins.left))
				double.TryParse(this.pageMargins.left.value, NumberStyles.Float, CultureInfo.InvariantCulture, out left);
			if (XlsxBaseAttr.IsValid(this.pageMargins.right))
				double.TryParse(this.pageMargins.right.value, NumberStyles.Float, CultureInfo.InvariantCulture, out right);
			if (XlsxBaseAttr.IsValid(this.pageMargins.top))
				double.TryParse(this.pageMargins.top.value, NumberStyles.Float, CultureInfo.InvariantCulture, out top);
			if (XlsxBaseAttr.IsValid(this.pageMargins.bottom))
				double.TryParse(this.pageMargins.bottom.value, NumberStyles.Float, CultureInfo.InvariantCulture, out bottom);
			if (XlsxBaseAttr.IsValid(this.pageMargins.header))
				double.TryParse(this.pageMargins.header.value, NumberStyles.Float, CultureInfo.InvariantCulture, out header);
			if (XlsxBaseAttr.IsValid(this.pageMargins.footer))
				double.TryParse(this.pageMargins.footer.value, NumberStyles.Float, CultureInfo.InvariantCulture, out footer);

			return true;
		}
		// <pageSetup paperSize="9" pageOrder="overThenDown" scale="75" orientation="landscape" r:id="rId3"></pageSetup>
		//  1:Letter paper(8.5 in. by 11 in.)
		//	2:Letter small paper (8.5 in. by 11 in.)
		//	3:Tabloid paper (11 in. by 17 in.)
		//	4:Ledger paper (17 in. by 11 in.)
		//	5:Legal paper (8.5 in. by 14 in.)
		//	6:Statement paper (5.5 in. by 8.5 in.)
		//	7:Executive paper (7.25 in. by 10.5 in.)
		//	8:A3 paper (297 by 420 millimeters)
		//	9:A4 paper (210 by 297 millimeters)
		//	10:A4 small paper (210 by 297 millimeters)
		//	11:A5 paper (148 by 210 millimeters
		//	12:B4 paper (250 by 353 millimeters)
		//	13:B5 paper (176 by 250 millimeters)
		//	14:Folio paper (8.5 in. by 13 in.)
		//	15:Quarto paper (215 by 275 millimeters)
		//	16:Standard paper (10 in. by 14 in.)
		//	17:Standard paper (11 in. by 17 in.)
		//	18:Note paper (8.5 in. by 11 in.)
		//	19:#9 envelope (3.875 in. by 8.875 in.)
		//	20:#10 envelope (4.125 in. by 9.5 in.)
		//	21:#11 envelope (4.5 in. by 10.375 in.)
		//	22:#12 envelope (4.75 in. by 11 in.)
		//	23:#14 envelope (5 in. by 11.5 in.)
		//	24:C paper (17 in. by 22 in.)
		//	25:D paper (22 in. by 34 in.)
		//	26:E paper (34 in. by 44 in.)
		//	27:DL envelope (110 by 220 millimeters)
		//	28:C5 envelope (162 by 229 millimeters)
		//	29:C3 envelope (324 by 458 millimeters)
		//	30:C4 envelope (229 by 324 millimeters)
		//	31:C6 envelope (114 by 162 millimeters)
		//	32:C65 envelope (114 by 229 millimeters)
		//	33:B4 envelope (250 by 353 millimeters)
		//	34:B5 envelope (176 by 250 millimeters)
		//	35:B6 envelope (176 by 125 millimeters)
		//	36:Italy envelope (110 by 230 millimeters)
		//	37:Monarch envelope (3.875 in. by 7.5 in.).
		//	38:6 3/4 envelope (3.625 in. by 6.5 in.)
		//	39:US standard fanfold (14.875 in. by 11 in.)
		//	40:German standard fanfold (8.5 in. by 12 in.)
		//	41:German legal fanfold (8.5 in. by 13 in.)
		//	42:B4 (ISO) (250 by 353 millimeters)
		//	125:US Government Letter

		//pageOrder:downThenOver overThenDown
		//scale :Specifies the current page scaling mode where ‘75%’, ‘50%’ is an example of a fixed scaling mode

		internal bool SetPageSetup(int paperSize, int scale, int orientation, int pageOrder)
		{
			if (this.pageSetup == null)
			{
				this.pageSetup = new CT_pageSetup();

				this.pageSetup.SetParent(this, "pageSetup");
				AppendDefaultNodeList(null, this.pageSetup, SearchDefaultNodeList("pageMargins"), true);
			}

			//オリジナルFile関係なく追加あるいは上書きする。
			if (this.pageSetup.paperSize == null)
				this.pageSetup.paperSize = new XlsxBaseAttr();
			if (this.pageSetup.scale == null)
				this.pageSetup.scale = new XlsxBaseAttr();
			if (this.pageSetup.orientation == null)
				this.pageSetup.orientation = new XlsxBaseAttr();
			if (this.pageSetup.pageOrder == null)
				this.pageSetup.pageOrder = new XlsxBaseAttr();
			if (this.pageSetup.r_id == null)
				this.pageSetup.r_id = new XlsxBaseAttr();

			if (paperSize >= 0)
				this.pageSetup.paperSize.value = paperSize.ToString();
			if (scale >= 0)
				this.pageSetup.scale.value = scale.ToString();
			if (orientation >= 0)
				this.pageSetup.orientation.value = ST_Orientation.GetName(orientation);
			if (pageOrder >= 0)
				this.pageSetup.pageOrder.value = pageOrder == 0 ? "" : "overThenDown";

			if (this.pageSetup.paperSize.value == null)
				this.pageSetup.paperSize.value = "9";
			if (this.pageSetup.pageOrder.value == null)
				this.pageSetup.pageOrder.value = "";
			if (this.pageSetup.scale.value == null)
				this.pageSetup.scale.value = "100";
			if (this.pageSetup.orientation.value == null)
				this.pageSetup.orientation.value = "portrait";
			if (this.pageSetup.r_id.value == null)
				this.pageSetup.r_id.value = "";

			//Attribute をparse
			this.pageSetup.LearnAttribute("paperSize", null, this.pageSetup.paperSize, true, -1);
			this.pageSetup.LearnAttribute("pageOrder", null, this.pageSetup.pageOrder, true, -1);
			this.pageSetup.LearnAttribute("scale", null, this.pageSetup.scale, true, -1);
			this.pageSetup.LearnAttribute("orientation", null, this.pageSetup.orientation, true, -1);
			this.pageSetup.LearnAttribute("r:id", null, this.pageSetup.r_id, true, -1);

			this.SetModify();
			return true;
		}
		internal bool GetPageSetup(ref int paperSize, ref int scale, ref int orientation, ref int pageOrder)
		{
			paperSize = scale = -1;
			orientation = -1;
			pageOrder = 0;

			if (this.pageSetup == null)
				return false;

			if (XlsxBaseAttr.IsValid(this.pageSetup.paperSize))
				int.TryParse(this.pageSetup.paperSize.value, out paperSize);
			if (XlsxBaseAttr.IsValid(this.pageSetup.scale))
				int.TryParse(this.pageSetup.scale.value, out scale);
			if (XlsxBaseAttr.IsValid(this.pageSetup.orientation))
				orientation = ST_Orientation.GetIndex(this.pageSetup.orientation.value);

			pageOrder = 0;
			if (XlsxBaseAttr.IsValid(this.pageSetup.pageOrder) &&
					string.Compare(this.pageSetup.pageOrder.value, "overThenDown") == 0)
				pageOrder = 1;

			return true;
		}

		//centerMode : 1 = horizontal 2 = vertical 3 = Both

		internal bool SetPrintOptions(int centerMode)
		{
			if (this.printOptions == null)
			{
				this.printOptions = new CT_printOptions();

				this.printOptions.SetParent(this, "printOptions");
				AppendDefaultNodeList(null, this.printOptions, SearchDefaultNodeList("pageMargins"));//ちゃんと、この位置だと確認
			}

			//オリジナルFile関係なく追加あるいは上書きする。
			if (this.printOptions.horizontalCentered == null)
				this.printOptions.horizontalCentered = new XlsxBaseAttr();
			if (this.printOptions.verticalCentered == null)
				this.printOptions.verticalCentered = new XlsxBaseAttr();

			this.printOptions.horizontalCentered.value = (centerMode & 1) != 0 ? "1" : "";
			this.printOptions.verticalCentered.value = (centerMode & 2) != 0 ? "1" : "";

			//Attribute をparse
			this.printOptions.LearnAttribute("horizontalCentered", null, this.printOptions.horizontalCentered, true, -1);
			this.printOptions.LearnAttribute("verticalCentered", null, this.printOptions.verticalCentered, true, -1);

			this.SetModify();
			return true;
		}
		internal bool GetPrintOptions(ref int centerMode)
		{
			centerMode = 0;

			if (this.printOptions == null)
				return false;

			if (XlsxBaseAttr.IsValid(this.printOptions.horizontalCentered) && string.Compare(this.printOptions.horizontalCentered.value, "1") == 0)
				centerMode |= 1;
			if (XlsxBaseAttr.IsValid(this.printOptions.verticalCentered) && string.Compare(this.printOptions.verticalCentered.value, "1") == 0)
				centerMode |= 2;

			return true;
		}

		//----------画面用にCT_worksheetがあるので、ここにHeaderFooter　関連を書く。----
		internal bool SetHeaderFooterMode(int mode)
		{
			if (this.headerFooter == null)
			{
				this.headerFooter = new CT_headerFooter();

				this.headerFooter.SetParent(this, "headerFooter");
				int n = SearchDefaultNodeList("pageSetup");
				if (n < 0)
					n = SearchDefaultNodeList("pageMargins");

				//pageMargin よりあと
				AppendDefaultNodeList(null, this.headerFooter, n, true);
			}

			if (this.headerFooter.differentOddEven == null)
				this.headerFooter.differentOddEven = new XlsxBaseAttr();
			if (this.headerFooter.differentFirst == null)
				this.headerFooter.differentFirst = new XlsxBaseAttr();

			this.headerFooter.differentOddEven.value = (mode & 1) != 0 ? "1" : "";
			this.headerFooter.differentFirst.value = (mode & 2) != 0 ? "1" : "";

			this.headerFooter.LearnAttribute("differentOddEven", null, this.headerFooter.differentOddEven, true, -1);
			this.headerFooter.LearnAttribute("differentFirst", null, this.headerFooter.differentFirst, true, -1);

			this.headerFooter.SetModify();
			return true;
		}
		internal bool SetHeaderFooter(string newSheetName, bool footerMode, int mode)
		{
			//xml:space="preserve"
			bool space = false;
			if (!string.IsNullOrEmpty(newSheetName))
			{
				char c = newSheetName[newSheetName.Length - 1];
				if (c == ' ' || c == '\n')
					space = true;
			}

			if (this.headerFooter == null)
				SetHeaderFooterMode(0);

			string nodeName;
			CT_COMMON_HeaderFooter myHeaderFooter = new CT_COMMON_HeaderFooter();
			if (footerMode)
			{
				switch (mode)
				{
					case 0:
						nodeName = "oddFooter";
						myHeaderFooter = this.headerFooter.oddFooter;
						break;
					case 1:
						nodeName = "evenFooter";
						myHeaderFooter = this.headerFooter.evenFooter;
						break;
					case 2:
						nodeName = "firstFooter";
						myHeaderFooter = this.headerFooter.firstFooter;
						break;
					default:
						return false;
				}
			}
			else
			{
				switch (mode)
				{
					case 0:
						nodeName = "oddHeader";
						myHeaderFooter = this.headerFooter.oddHeader;
						break;
					case 1:
						nodeName = "evenHeader";
						myHeaderFooter = this.headerFooter.evenHeader;
						break;
					case 2:
						nodeName = "firstHeader";
						myHeaderFooter = this.headerFooter.firstHeader;
						break;
					default:
						return false;
				}
			}

			if (myHeaderFooter == null)
			{
				myHeaderFooter = new CT_COMMON_HeaderFooter();
				myHeaderFooter.SetParent(this.headerFooter, nodeName);

				this.headerFooter.AppendDefaultNodeList(null, myHeaderFooter);

				if (footerMode)
				{
					switch (mode)
					{
						case 0:
							this.headerFooter.oddFooter = myHeaderFooter;
							break;
						case 1:
							this.headerFooter.evenFooter = myHeaderFooter;
							break;
						case 2:
							this.headerFooter.firstFooter = myHeaderFooter;
							break;
						default:
							return false;
					}
				}
				else
				{
					switch (mode)
					{
						case 0:
							this.headerFooter.oddHeader = myHeaderFooter;
							break;
						case 1:
							this.headerFooter.evenHeader = myHeaderFooter;
							break;
						case 2:
							this.headerFooter.firstHeader = myHeaderFooter;
							break;
						default:
							return false;
					}
				}
			}

			//文末がスペースの場合は、渡される文字列の文末及び文頭の空白は全て削除される。
			if (space)
			{
				myHeaderFooter.RemoveAttribute("xml:space");
				myHeaderFooter.LearnAttribute("xml:space", "preserve", null, true, -1);
			}
			else
			{
				myHeaderFooter.RemoveAttribute("xml:space");
			}

			//Xml文字列に変換 -- SetModify() でもChange状態でもchilNode.outerTextにAmpersandなどの変換を加えていると、書き込む時に二重に変換してしまう。
			myHeaderFooter.nodeValue = newSheetName;
			myHeaderFooter.SetModify();

			return true;
		}

		///	<summary>drawing を設定。</summary>
		///	<param name="r_id">&lt;drawing r:id="rId9"/&gt; のr_id</param>

		internal bool SetDrawing(string r_id)
		{
			if (this.drawing == null)
			{
				this.drawing = new CT_drawing();

				this.drawing.SetParent(this, "drawing");
				//legacyDrawing or legacyDrawingHF or extLst の前に付ける
				int n = SearchDefaultNodeList("legacyDrawing");
				if (n == -1)
					n = SearchDefaultNodeList("legacyDrawingHF");
				if (n == -1)
					n = SearchDefaultNodeList("webPublishItems");
				if (n == -1)
					n = SearchDefaultNodeList("extLst");

				AppendDefaultNodeList(null, this.drawing, n);
			}

			if (this.drawing.r_id == null)
				this.drawing.r_id = new XlsxBaseAttr();

			this.drawing.r_id.value = r_id;

			//ここをしないと、Setabase() -ToStringする際にAttributeを追加しても出る
			//document上は表示がなくても表示される。(パースされていないから)
			this.drawing.LearnAttribute("r:id", null, this.drawing.r_id, false, -1);

			this.SetModify();
			return true;
		}
	}
}
