/*
 * Holds a worksheet's rows as children ordered by row number, and serves as the entry point for
 * cell writes, reads and removal, row and column insertion and deletion, and row height. SelectRow
 * looks up a row by binary search and can create it, and the cell operations delegate to the row
 * found. start and next form a cursor over every stored cell from a given position, and GetLastPos
 * is built on that cursor. Structural edits first shift addresses held in the calc chain, defined
 * names, merged cells, hyperlinks and varName, then move the rows, cells and column properties.
 * Every method reaching the parent casts it to CT_worksheet.
 */
using System;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
	/// <summary>
	///  CT_sheetData
	/// </summary>
	internal class CT_sheetData : XlsxBase
	{
		/// <summary>
		///  Index of row currently being read
		/// </summary>
		internal int read_row_index;
		/// <summary>
		/// Cursor position inside the current row, set by start and advanced by next; int.MaxValue
		/// makes next skip the rest of that row.
		/// </summary>
		internal int read_col_index;
		internal int ownSheetIndex;
		internal int maxSharedIndex;

		internal XlsxBookData xlsxBookData = null;
		internal XlsxSheetData xlsxSheetData = null;

		internal int defry = 0;
		internal TemporaryFile searchStream = null;

		/// <summary>
		/// Read WorkBook Mode
		/// </summary>
		internal StreamMode streamMode;

		public CT_sheetData()
		{
		}

		/// <summary>
		/// The list is pre-sized to 1024 entries, and streamMode and searchStream are copied from
		/// the entry before GetElementData runs, so they are already set while the rows are parsed.
		/// </summary>
		public CT_sheetData(XmlsEntry entry, XlsxBase parent)
		{
			this.mainNodeList.Capacity = 1024;
			SetParent(parent, null);
			streamMode = entry.streamMode;
			this.searchStream = entry.searchStream;
			if (GetElementData(entry.xlsxXml.reader) != true) {
			}
		}

		/// <summary>
		/// Disposes every child node in mainNodeList before the base class releases its own
		/// resources.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			if(!disposed)
			{
				if(disposing)
				{
					int count = this.mainNodeList.Count;
					for(int i = 0 ; i < count ; i ++)
					{
						this.mainNodeList[i].Dispose();
					}

				}
			}
			base.Dispose (disposing);

		}

		/// <summary>
		/// All attributes are learned generically. Each row element becomes a CT_row child, other
		/// elements are kept through AppendDefaultNodeList, and the loop stops at the first
		/// EndElement it meets.
		/// </summary>
		internal override bool GetElementData(System.Xml.XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if(reader.HasAttributes == true)
			{
				int attrcount = reader.AttributeCount;
				for(int ii = 0 ; ii < attrcount ; ii ++)
				{
					reader.MoveToAttribute(ii);
					LearnAttribute(reader.Name , reader.Value, null, false ,-1);
				}
				reader.MoveToElement();
			}

			if(reader.IsEmptyElement == true) 
			{
				return true;
			}

			defry = -1;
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
						case "row":
						{
							this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_row>(reader);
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
		/// Rows are ordered by their zero-based ry alone; for example, rows 3 and 7 give -4, so row
		/// 3 comes first.
		/// </summary>
		internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
		{
			CT_row row1 = (CT_row)item1;
			CT_row row2 = (CT_row)item2;
			return row1.ry - row2.ry;
		}

		/// <summary>
		/// Select or Create Row (row)
		/// </summary>
		/// <param name="sy">row Number (0 to 1048575)</param>
		/// <param name="create">true : Create if non Exists. false : just examine</param>
		/// <returns>Created or Selected row (row)</returns>
		internal CT_row SelectRow(int sy, bool create)
		{
			// A throwaway row carrying only ry serves as the search key; FindOnly yields a
			// non-negative index only on an exact match.
			CT_row findRow = new CT_row();
			findRow.ry = sy;
			int rc ;
			rc = this.BinarySearch(findRow, SearchMode.FindOnly , null);
			findRow = null;
			if(rc >= 0) { return (CT_row) mainNodeList[rc]; }
			if(!create) { return null; }
			return CreateRow(sy, null);
		}

		/// <summary>
		/// Create row under sheetData
		/// </summary>
		/// <param name="sy">row Number</param>
		/// <param name="sourceRow">Exemplar row</param>
		/// <returns>Created row (row)</returns>
		internal CT_row CreateRow(int sy, CT_row sourceRow)
		{
			CT_row row;
			row = new CT_row();
			row.r = new XlsxBaseAttr();
			row.spans = new XlsxBaseAttr();
			// A non-null sourceRow means the new row is a copy, which changes how the cells and
			// attributes below are handled.
			bool copyrow = (sourceRow == null)? false : true;

			if(copyrow)
			{
				// keep source attributes
				row.Copy(sourceRow);
				// Copied cells keep their column but are moved to row sy, and each cell's
				// reference is rebuilt from (rx, sy) so it matches the new row.
				int count = row.mainNodeList.Count;
				for(int ii = 0 ; ii < count ; ii ++)
				{
					CT_c cell = (CT_c)row.mainNodeList[ii];
					cell.ry = sy;
					if(cell.r == null) { cell.r = new XlsxBaseAttr(); }
					cell.r.value = new XlsxShared.Cells(cell.rx, cell.ry).GetName();
				}
			}

			row.SetParent(this, "row");
			row.ry = sy;

			// add new attribute
			row.r.value = (row.ry + 1).ToString();
			row.LearnAttribute("r", null, row.r, copyrow, -1);
			row.LearnAttribute("spans", null, row.spans, copyrow, -1);

			// Throws InvalidCastException if the parent is not a CT_worksheet.
			CT_worksheet worksheet = (CT_worksheet)parent;
			if(!copyrow)
			{
				// Only new, non-copied rows get the sheet default height, and only when
				// sheetFormatPr has customHeight "1". A height that is already valid is kept, but
				// customHeight is set to "1" either way.
				if(worksheet.xlsxSheetData.worksheet.sheetFormatPr != null && worksheet.xlsxSheetData.worksheet.sheetFormatPr.customHeight != null &&
					worksheet.xlsxSheetData.worksheet.sheetFormatPr.customHeight.value == "1")
				{
					// Apply the default row height when sheetFormatPr->customHeight is 1
					if(XlsxBaseAttr.IsValid(row.ht) == false)
					{
						row.ht = new XlsxBaseAttr();
						row.ht.name = worksheet.xlsxSheetData.worksheet.sheetFormatPr.defaultRowHeight.name;
						row.ht.value = worksheet.xlsxSheetData.worksheet.sheetFormatPr.defaultRowHeight.value;
					}
					row.customHeight = new XlsxBaseAttr();
					row.customHeight.value = "1";
					row.LearnAttribute("ht", null, row.ht, copyrow, -1);
					row.LearnAttribute("customHeight", null, row.customHeight, copyrow, -1);
				}
			}

			// Inserts the row at its ordered position and marks the sheet modified, so later
			// binary searches still hold.
			SortedAddChild(row, null);
			this.SetModify();

			return row;
		}

		/// <summary>
		/// Remove Row(row)
		/// </summary>
		/// <param name="sy">Row Number to be deleted</param>
		/// <returns>true : Success. false : Failed or Target Row didn't exist</returns>
		internal bool RemoveRow(int sy)
		{
			bool rc ;
		
			CT_row findRow = new CT_row();
			findRow.ry = sy;
			// Returns false without changes when no row has exactly this number.
			int rowIndex = this.BinarySearch(findRow, SearchMode.FindOnly , null);

			if(rowIndex < 0) { return false; }

			SetModify();
			rc = RemoveChild(rowIndex , 1);
			return rc;
		}

		/// <summary>
		/// Delete Cell(ctCell)
		/// </summary>
		/// <param name="sx">Column of Cell to deleted</param>
		/// <param name="sy">Row of Cell to deleted</param>
		/// <returns>true : Success. false : Failed or Target Row didn't exist</returns>
		internal bool RemoveCell(int sx, int sy)
		{
			// Looks up the row without creating it, so removing a cell from an empty row returns
			// false.
			CT_row row = SelectRow(sy, false);
			if(row == null) { return false; }
			bool rc = row.RemoveCell(sx);
			return rc;
		}

		/// <summary>
		/// Write Cell Value
		/// </summary>
		/// <param name="sx">Coordinates of Cell where value write to</param>
		/// <param name="sy">Coordinates of Cell where value write to</param>
		/// <param name="cellValue">value, CellFormat, FunctionString</param>
		/// <returns>true : success, false : Failed</returns>
		internal bool WriteValue(int sx, int sy, XlsxCellValue cellValue)
		{
			// Out-of-range coordinates are rejected before anything is created; a valid write
			// creates the row if it is missing.
			if(!CheckPoint(sx, sy)) { return false; }
			CT_row row = SelectRow(sy, true);
			if(row == null) { return false; }
			row.WriteValue(sx, cellValue);
			return true;
		}

		/// <summary>
		/// Accepts columns 0 to XLSX_MAX_COLUMN and rows 0 to XLSX_MAX_ROW, both bounds inclusive.
		/// </summary>
		private bool CheckPoint(int sx, int sy)
		{
			if(sx > XlsxShared.XLSX_MAX_COLUMN) { return false; }
			if(sy > XlsxShared.XLSX_MAX_ROW) { return false; }
			if(sx < 0 || sy < 0) { return false; }
			return true;
		}

		internal CT_c SelectCell(int sx, int sy) 
		{
			CT_c retCell;
			CT_row row = SelectRow(sy, false);
			// A null row fails the type test, so a missing row returns null.
			if(!(row is CT_row)) { return null; }
			retCell = row.SelectCell(sx, false);
			return retCell;
		}

		/// <summary>
		/// Positions the cursor at the first row found by FindOfStartPos for sy, and within that
		/// row at the start position for column sx. Later rows are read from column 0. When no row
		/// qualifies, read_row_index becomes int.MaxValue and next returns false at once.
		/// </summary>
		internal bool start(int sx , int sy)
		{
			CT_row row = new CT_row();
			row.ry = sy;
			int rowIndex = this.BinarySearch(row, SearchMode.FindOfStartPos, null);
			if(rowIndex < 0) {
				read_row_index = int.MaxValue;
				return false;
			}
			read_row_index = rowIndex;

			CT_c cell = new CT_c();
			cell.rx = sx;
			CT_row rowx = (CT_row)mainNodeList[read_row_index];
			read_col_index = rowx.BinarySearch(cell, SearchMode.FindOfStartPos, null);
			if(read_col_index < 0) { read_col_index = int.MaxValue; }
			return true;
		}

		/// <summary>
		/// Returns the next stored cell in list order: rows in ascending ry, then each row's cells.
		/// When every row is exhausted it calls SetModify and returns false.
		/// </summary>
		internal bool next(ref int sx, ref int sy, ref CT_row row, ref CT_c cell)
		{
			int cnt = this.GetMainChildCount();
			while(read_row_index < cnt)
			{
				CT_row rwk = (CT_row)this.mainNodeList[read_row_index];
				int ccnt = rwk.GetMainChildCount();
				// The current row is finished, so the cursor moves to column 0 of the next row.
				if(read_col_index >= ccnt)
				{
					read_col_index = 0;
				}
				else
				{
					CT_c ckw = (CT_c)rwk.mainNodeList[read_col_index];
					sy = ckw.ry;
					sx = ckw.rx;
					row = rwk;
					cell = ckw;
					read_col_index ++;
					return true;
				}
				read_row_index++;
			}
			SetModify();
			return false;
		}

		/// <summary>
		/// Scans every cell from (0,0). A cell counts when its vMode is not EMPTY or its value or
		/// formula text is non-empty; with dataOnly false, every stored cell counts. sy becomes the
		/// row of the last counted cell. With xOnly, sx is the largest counted column; otherwise sx
		/// is the last counted cell's column. For counted cells (5,0) and (1,2), xOnly gives (5,2)
		/// and otherwise (1,2). When nothing counts, both outputs are -1 and the method returns
		/// false.
		/// </summary>
		internal bool GetLastPos(ref int sx, ref int sy, bool dataOnly, bool xOnly)
		{
			int maxx = -1;
			int maxy = -1;
			CT_row retRow = null;
			CT_c retCell = null;
			int retx;
			int rety;
			bool finded;

			finded = this.start(0 , 0);
			while(finded)
			{
				retRow = null;
				retCell = null;
				retx = rety = 0;
				finded = this.next(ref retx, ref rety, ref retRow, ref retCell);
				if(!finded)
				{
					break;
				}
				if(retCell.vMode != XlsxShared.CellData.ValueMode.EMPTY ||
					(retCell.v != null && retCell.v.nodeValue != null && retCell.v.nodeValue.Length > 0) ||
					(retCell.f != null && retCell.f.nodeValue != null && retCell.f.nodeValue.Length > 0))
				{
					maxy = rety;
					if(xOnly)
					{
						if(retx > maxx) { maxx = retx; }
					}
					else
					{
						maxx = retx;
					}
				}
				else if(dataOnly == false)
				{
					maxy = rety;
					if(xOnly)
					{
						if(retx > maxx) { maxx = retx; }
					}
					else
					{
						maxx = retx;
					}
				}
			}
			sx = maxx;
			sy = maxy;
			if(maxy < 0) { return false; }
			return true;
		}

		/// <summary>
		/// Insert Column in Sheet
		/// </summary>
		/// <param name="rx">column Number where inserted</param>
		/// <param name="count">column Number of insert</param>
		/// <returns>true:Success,false:Failed</returns>
		internal bool ColumnInsert(int rx, int count)
		{
			//　Move data by row (shift right)
			CT_worksheet worksheet = (CT_worksheet)parent;

			((CT_worksheet)parent).xlsxBookData.CalcChainChangeAddress(rx, 0, 0, 0, count, 0, worksheet);

			// Defined names, merged cells and hyperlinks are optional and skipped when null, while
			// varName is always shifted. The calc chain is shifted before any of them.
			if(((CT_worksheet)parent).xlsxBookData.workbook.definedNames != null) {
				((CT_worksheet)parent).xlsxBookData.workbook.definedNames.ChangeAddress(rx, 0, 0, 0, count, 0, worksheet.ownSheetIndex);
			}
			if(worksheet.mergeCells != null) {
				worksheet.mergeCells.ChangeAddress(rx, 0, 0, 0, count, 0);
			}
			if(worksheet.hyperlinks != null) {
				worksheet.hyperlinks.ChangeAddress(rx, 0, 0, 0, count, 0);
			}
			worksheet.xlsxSheetData.varName.ChangeAddress(rx, 0, 0, 0, count, 0);
			// Each row shifts its own cells right by count from column rx.
			for(int sy = this.GetMainChildCount() - 1 ; sy >= 0 ; sy --)
			{
				CT_row row = (CT_row)this.mainNodeList[sy];
				row.ColumnInsert(rx, count);
			}

			// Move Column Property
			CT_cols cols = ((CT_worksheet)parent).cols;
			// Column widths and styles move along with the data when a cols element exists.
			if(cols is CT_cols) {
				cols.ColumnInsert(rx, count);
			}

			SetModify();

			return true;
		}
	
		/// <summary>
		/// Delete Column in Sheet
		/// </summary>
		/// <param name="rx">column Number which delete from</param>
		/// <param name="count">column Number to delete</param>
		/// <param name="condense">true:Condense columns after deleting,false:Don't condense</param>
		/// <returns>true:Success,false:Failed</returns>
		internal bool ColumnDelete(int rx, int count, bool condense)
		{
			// Calc chain entries in columns rx through rx+count-1 are cleared over all rows; for
			// example, rx 2 and count 3 clears columns 2 to 4.
			CT_worksheet worksheet = (CT_worksheet)parent;
			((CT_worksheet)parent).xlsxBookData.CalcChainClear((CT_worksheet)parent, rx, 0, rx + count - 1, XlsxShared.XLSX_MAX_ROW);

			// Addresses are shifted left only when condense is true; otherwise the cells to the
			// right keep their positions.
			if(condense)	{
			((CT_worksheet)parent).xlsxBookData.CalcChainChangeAddress(rx, 0, count, 0, -count, 0, worksheet); 
			if(((CT_worksheet)parent).xlsxBookData.workbook.definedNames != null) {
				((CT_worksheet)parent).xlsxBookData.workbook.definedNames.ChangeAddress(rx, 0, count, 0, 0, 0, worksheet.ownSheetIndex);
			}
			if(worksheet.mergeCells != null) {
				worksheet.mergeCells.ChangeAddress(rx, 0, count, 0, 0, 0);
			}
			if(worksheet.hyperlinks != null) {
				worksheet.hyperlinks.ChangeAddress(rx, 0, count, 0, 0, 0);
			}
			worksheet.xlsxSheetData.varName.ChangeAddress(rx, 0, count, 0, 0, 0);
			}

			//　Move data by row (shift left)
			for(int sy = this.GetMainChildCount() - 1 ; sy >= 0 ; sy --)
			{
				CT_row row = (CT_row)this.mainNodeList[sy];
				row.ColumnDelete(rx, count, condense);
			}

			// Move Column Property
			CT_cols cols = ((CT_worksheet)parent).cols;
			if(cols is CT_cols) {
				cols.ColumnDelete(rx, count, condense);
			}

			SetModify();

			return true;
		}

		/// <summary>
		/// Insert Row in Sheet
		/// </summary>
		/// <param name="ry">Row Number where inserted</param>
		/// <param name="count">Row Number of inserted</param>
		/// <returns>true:Success,false:Failed</returns>
		internal bool RowInsert(int ry, int count)
		{
			//　Move data by column
			CT_worksheet worksheet = (CT_worksheet)parent;
			((CT_worksheet)parent).xlsxBookData.CalcChainChangeAddress(0, ry, 0, 0, 0, count, worksheet);
			{
				// References are shifted by count rows starting at ry before the row data moves.
				if(((CT_worksheet)parent).xlsxBookData.workbook.definedNames != null) {
					((CT_worksheet)parent).xlsxBookData.workbook.definedNames.ChangeAddress(0, ry, 0, 0, 0, count, worksheet.ownSheetIndex);
				}
				if(worksheet.mergeCells != null) {
					worksheet.mergeCells.ChangeAddress(0, ry, 0, 0, 0, count);
				}
				if(worksheet.hyperlinks != null) {
					worksheet.hyperlinks.ChangeAddress(0, ry, 0, 0, 0, count);
				}
				worksheet.xlsxSheetData.varName.ChangeAddress(0, ry, 0, 0, 0, count);
			}

			CT_row findRow = new CT_row();
			findRow.ry = ry;
			// Starts at the first row at or after ry; if none exists it returns false, and the row
			// data is left unchanged.
			int rc = this.BinarySearch(findRow, SearchMode.FindOfStartPos, null);
			if(rc < 0) { return false; }
			int cnt = this.GetMainChildCount();
			int sIndex = -1;
			int delcnt = 0;
			for( ; rc < cnt ; rc ++)
			{
				CT_row rowx = (CT_row)this.mainNodeList[rc];
				// Because rows are in ascending order, once one row would pass XLSX_MAX_ROW, all
				// the rest would too, so that row and every row after it are removed together.
				if(rowx.ry + count > XlsxShared.XLSX_MAX_ROW)
				{
					sIndex = rc;
					delcnt = cnt - rc;
					break;
				}
				// The row number, its one-based r and each cell's reference are updated together
				// so they stay consistent.
				rowx.ry += count;
				if(rowx.r != null) {
					rowx.r.value = (rowx.ry + 1).ToString();
				}
				int ccount = rowx.mainNodeList.Count;
				for(int ii = 0 ; ii < ccount ; ii ++)
				{
					CT_c ctCell = (CT_c)rowx.mainNodeList[ii];
					ctCell.ry += count;
					if(ctCell.r == null) { ctCell.r = new XlsxBaseAttr(); }
					ctCell.r.value = new XlsxShared.Cells(ctCell.rx, ctCell.ry).GetName();
					ctCell.LearnAttribute("r", null, ctCell.r, true, -1);
				}
			}
			if(delcnt != 0) {
				this.RemoveChild(sIndex, delcnt);
			}

			this.SetModify();

			return true;
		}

		/// <summary>
		/// Delete Row in Sheet
		/// </summary>
		/// <param name="ry">Row Number which delete from</param>
		/// <param name="count">Row Number to delete</param>
		/// <param name="condense">true:Condense columns after deleting,false:Don't condense</param>
		/// <returns>true:Success,false:Failed</returns>
		internal bool RowDelete(int ry, int count, bool condense)
		{
			CT_worksheet worksheet = (CT_worksheet)parent;
			// The cell block starting at row ry is cleared, and calc chain entries in rows ry
			// through ry+count-1 are dropped, before any rows are removed.
			worksheet.xlsxSheetData.BlockClear(0, ry, 16383, count);
			((CT_worksheet)parent).xlsxBookData.CalcChainClear((CT_worksheet)parent, 0, ry, XlsxShared.XLSX_MAX_COLUMN, ry + count - 1);
			if(condense)	{
			((CT_worksheet)parent).xlsxBookData.CalcChainChangeAddress(0, ry, 0, count, 0, -count, worksheet);
			if(((CT_worksheet)parent).xlsxBookData.workbook.definedNames != null) {
				((CT_worksheet)parent).xlsxBookData.workbook.definedNames.ChangeAddress(0, ry, 0, count, 0, 0, worksheet.ownSheetIndex);
			}
			if(worksheet.mergeCells != null) {
				worksheet.mergeCells.ChangeAddress(0, ry, 0, count, 0, 0);
			}
			if(worksheet.hyperlinks != null) {
				worksheet.hyperlinks.ChangeAddress(0, ry, 0, count, 0, 0);
			}
			worksheet.xlsxSheetData.varName.ChangeAddress(0, ry, 0, count, 0, 0);
			}

			CT_row findRow = new CT_row();
			findRow.ry = ry;
			int rowIndex = this.BinarySearch(findRow, SearchMode.FindOfStartPos, null);
			if(rowIndex < 0) { return false; }
			int cnt = this.GetMainChildCount();
			int sIndex = -1;
			int delcnt = 0;
			for( ; rowIndex < cnt ; rowIndex ++)
			{
				CT_row rowx = (CT_row)this.mainNodeList[rowIndex];
				// Rows from ry up to ry+count-1 form one run starting at sIndex, which is removed
				// in a single call. For example, ry 3 and count 2 remove rows 3 and 4; with
				// condense, row 7 becomes row 5 with r "6", and without condense later rows keep
				// their numbers.
				if(rowx.ry < ry + count)
				{
					if(sIndex < 0)
					{
						sIndex = rowIndex;
					}
					delcnt ++;
				}
				else if(condense)
				{
					if(rowx.r != null) {
						// r is computed before ry is decremented, which is why both the -count and
						// the +1 appear here.
						rowx.r.value = (rowx.ry - count + 1).ToString();
					}
					rowx.ry -= count;
					int ccount = rowx.mainNodeList.Count;
					for(int ii = 0 ; ii < ccount ; ii ++)
					{
						CT_c ctCell = (CT_c)rowx.mainNodeList[ii];
						ctCell.ry -= count;
						if(ctCell.r == null) { ctCell.r = new XlsxBaseAttr(); }
						ctCell.r.value = new XlsxShared.Cells(ctCell.rx, ctCell.ry).GetName();
						ctCell.LearnAttribute("r", null, ctCell.r, true, -1);
					}
				}
			}
			if(delcnt != 0) {
				this.RemoveChild(sIndex, delcnt);
			}

			this.SetModify();

			return true;
		}

		/// <summary>
		/// get Height of Row
		/// </summary>
		/// <param name="sy">Row Number</param>
		/// <param name="rowHeight">Row height</param>
		/// <returns>true:found specified row,rowHeight valid,false:not found specified row,rowHright invalid</returns>
		internal bool GetRowHeight(int sy, ref double rowHeight)
		{
			CT_row row = SelectRow(sy, false);
			if(row == null) { return false; }
			// A valid hidden attribute reports a height of 0 whatever ht holds.
			if(XlsxBaseAttr.IsValid(row.hidden))
			{
				rowHeight = 0;
				return true;
			}
			if(XlsxBaseAttr.IsValid(row.ht))
			{
				// ht is parsed with the invariant culture; if parsing fails, rowHeight becomes 0
				// and the method still returns true.
				double.TryParse(row.ht.value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out rowHeight);
				return true;
			}
			return false;
		}

		/// <summary>
		/// set Height of Row
		/// </summary>
		/// <param name="sy">Row Number</param>
		/// <param name="rowHeight">Row Height</param>
		/// <returns>true:Success,false:Failed</returns>
		internal bool SetRowHeight(int sy, double rowHeight)
		{
			// Negative heights and out-of-range rows are rejected. A height of 0 hides the row
			// with hidden "1" and leaves ht untouched.
			if(rowHeight < 0) { return false; }
			if(sy < 0 || sy > XlsxShared.XLSX_MAX_ROW) { return false; }
			CT_row row = SelectRow(sy, true);
			if(row == null) { return false; }
			if(rowHeight == 0)
			{
				if(row.hidden == null) { row.hidden = new XlsxBaseAttr(); }
				if(row.hidden.value != "1")
				{
					row.hidden.value = "1";
					row.LearnAttribute("hidden", null, row.hidden, false, -1);
				}
				return true;
			}
			// Any non-zero height unhides the row by removing the hidden attribute.
			if(rowHeight != 0 && row.hidden != null)
			{
				row.RemoveAttribute("hidden");
				row.hidden = null;
			}
			if(row.ht == null) { row.ht = new XlsxBaseAttr(); }
			if(row.customHeight == null) { row.customHeight = new XlsxBaseAttr(); }
			// validHt is true when ht was not yet valid, meaning the attribute is being added;
			// then both ht and customHeight are registered. If ht already existed but customHeight
			// did not, only customHeight is registered.
			bool validHt = XlsxBaseAttr.IsValid(row.ht) ? false : true;
			row.ht.value = rowHeight.ToString(System.Globalization.CultureInfo.InvariantCulture);
			bool validCustomHeight = XlsxBaseAttr.IsValid(row.customHeight) ? false : true;
			row.customHeight.value = "1";
			if(validHt) {
				row.LearnAttribute("ht", null, row.ht, false, -1);
				row.LearnAttribute("customHeight", null, row.customHeight, false, -1);
			}
			else if(validCustomHeight)
			{
				row.LearnAttribute("customHeight", null, row.customHeight, false, -1);
			}
			return true;
		}

		/// <summary>
		/// get Xf of row
		/// </summary>
		/// <param name="sy">Row Number</param>
		/// <returns>Xf number</returns>
		internal int GetRowXfNo(int sy)
		{
			// Returns -1 when the row is missing or has no valid s; an s value that cannot be
			// parsed yields 0.
			CT_row row = SelectRow(sy, false);
			if(row == null || !XlsxBaseAttr.IsValid(row.s)) { return -1; }
			int wk = 0;
			int.TryParse(row.s.value, out wk);
			return wk;
		}

		/// <summary>
		/// Assign shape IDs to the sheet's controls
		/// </summary>
		/// <param name="shapeId"></param>
		internal void SetShapeId(int shapeId)
		{
			int cnt = 0;
			// Rounds up to the next block of 1024 and adds 1; for example, shapeId 1500 or 1024
			// gives 2049, and shapeId 0 gives 1025. The controls then get consecutive ids from
			// that value.
			int newShapeId = (shapeId / 1024 + 1) * 1024 + 1;
			CT_controls controls = ((CT_worksheet)parent).alternateContent.choice.controls;
			cnt = controls.childNodeList.Count;
			if(cnt > 0)
			{
				for(int ii = 0 ; ii < cnt ; ii ++)
				{
					((CT_AlternateContent)controls.childNodeList[ii].customClass).choice.control.shapeId.value = (newShapeId + ii).ToString();
				}
			}
		}

	}

}
