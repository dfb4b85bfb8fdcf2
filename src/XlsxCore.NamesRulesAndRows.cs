/*
 * Implements part of the XlsxCore workbook facade: it edits the area lists of defined names, reads
 * shared strings, data validations, conditional formats with their differential formats, and
 * hyperlinks of the current sheet, sets page margins, and deletes, clears, inserts, copies and
 * pastes rows. Every public member first calls IsValid and, if that fails, returns a neutral value
 * without setting an error; most members then need a current sheet in xlsxBookInfo.xlsxSheetData
 * and report Err_4 without one. The name editors look up a name first in the current sheet's scope
 * and then in workbook scope, parse its formula into area addresses, rewrite the matching area,
 * and write the formula text back. The row editors refuse to run in write stream mode and check
 * the row bounds before handing the work to the sheet data, and RowCopy and RowPaste share the row
 * that RowClip stores there.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using JalvoRia.Xlsx;

namespace JalvoRia.ExcelCreator.Xlsx
{
    /// <summary>
    /// core operations on the Xlsx workbook
    /// </summary>
    public partial class XlsxCore : IDisposable
    {
        /// <summary>
        /// modify the range of name
        /// </summary>
        /// <param name="cellName">Name of cell</param>
        /// <param name="oldArea">Address</param>
        /// <param name="newArea">Address</param>
        public void ModifyRange(string cellName, Rectangle oldArea, Rectangle newArea)
        {
            // If the core object is not valid, the method returns without calling SetError; every
            // member below starts the same way.
            if (!IsValid())
            {
                return;
            }
            // Names are matched against the current sheet's id, so a sheet must be selected first.
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            // Both limits are checked against Width and Height, and the rectangle is rejected only
            // when both of them are negative. A single negative side passes, so a rectangle that
            // spans only a row or only a column can still be stored.
            if (((newArea.Width < 0) && (newArea.Height < 0))
             || (newArea.Width > _MAX_COLUMN)
             || (newArea.Height > _MAX_ROW))
            {
                SetError(ErrorNo.Err_32);
                return;
            }
            // A start of -1 with a valid end becomes 0, so X = -1 and Width = 5 is stored as X = 0
            // and Width = 5. When Width is also negative, the -1 is kept.
            if ((newArea.X == -1) && (newArea.Width >= 0))
            {
                newArea.X = 0;
            }
            if ((newArea.Y == -1) && (newArea.Height >= 0))
            {
                newArea.Y = 0;
            }
            // The key starts in the current sheet's scope (sheetNo). After that pass the loop
            // below sets it to -1 and searches the workbook-scoped name with the same text.
            DefinedNameKey definedKey = new DefinedNameKey();
            definedKey.name = cellName;
            definedKey.createMode = false;
            definedKey.localSheetId = xlsxBookInfo.sheetNo;
            // The loop runs at most two passes. If sheetNo is already -1, the break below ends it
            // after the first pass.
            for (; ; )
            {
                // search Name
                int index = xlsxBookInfo.xlsxBookData.SearchDefinedNameNo(definedKey);
                // exist Name
                if (index >= 0)
                {
                    CT_definedName definedName = xlsxBookInfo.xlsxBookData.GetDefinedName(index);
                    // set Name
                    if (definedName != null)
                    {
                        // These values are overwritten by each GetAreaAddress call. wSht starts at
                        // 1 only so that it holds a defined value before the first call.
                        int wSht = 1;
                        int wFirstCol = -1;
                        int wFirstRow = -1;
                        int wW = -1;
                        int wH = -1;
                        // A separate FormulaCtrl parses the stored text only so that its areas can
                        // be read. The changes below go to the name's own formulaCtrl, so this
                        // local object is never written back.
                        FormulaCtrl formula = new FormulaCtrl(); // ModifyRange
                        formula.AnalysString(definedName.nodeValue, null, xlsxBookInfo.xlsxBookData);
                        int wCount = 0;
                        int wIdx = 0;
                        // The loop reads area wIdx until GetAreaAddress returns false or reports a
                        // count of zero. The count set through wCount is also what DeleteRange
                        // uses to spot a single-area name.
                        for (; formula.GetAreaAddress(wIdx, ref wCount, ref wSht, ref wFirstCol, ref wFirstRow, ref wW, ref wH) && (wCount != 0); wIdx++)
                        {
                            int wSheet = 0;
                            // The current sheet's id is parsed on every pass. If the text is not a
                            // number, TryParse leaves 0, and then no area matches unless the
                            // formula also has sheet 0.
                            int.TryParse(xlsxBookInfo.xlsxSheetData.sheet.sheetId.value, out wSheet);
                            // Areas on other sheets are skipped. Only an area that matches X, Y,
                            // Width and Height of oldArea exactly is replaced.
                            if (wSht != wSheet)
                            {
                                // out of area
                            }
                            else if ((wFirstCol != oldArea.X) || (wFirstRow != oldArea.Y) || (wW != oldArea.Width) || (wH != oldArea.Height))
                            {
                                // out of area
                            }
                            else
                            {
                                // Replaces the area at the matched index with newArea and keeps
                                // its sheet number.
                                definedName.formulaCtrl.SetAreaAddress(wIdx, wSht, newArea.X, newArea.Y, newArea.Width, newArea.Height);
                                // FlashString writes the edited area list back into nodeValue,
                                // which is the text that gets saved. The next line parses that
                                // text again, using the workbook data reached through the name's
                                // parent's parent, so the control and the text stay in step.
                                definedName.formulaCtrl.FlashString(ref definedName.nodeValue);
                                definedName.formulaCtrl.AnalysString(definedName.nodeValue, null, ((CT_workbook)definedName.parent.parent).xlsxBookData);
                                definedName.SetModify();
                                // Only the first matching area is changed. A duplicate of oldArea
                                // later in the list, or in workbook scope, is left as it is.
                                return;
                            }
                        }
                    }
                }
                // The workbook-scope pass is the last one. Breaking here stops the loop from
                // searching scope -1 again and again.
                if (definedKey.localSheetId == -1)
                {
                    break;
                }
                definedKey.localSheetId = -1;
            }
            // This is reached only when neither scope had a name with an area equal to oldArea.
            SetError(ErrorNo.Err_32);
            return;
        }
        /// <summary>
        /// append the range of name
        /// </summary>
        /// <param name="cellName">Name of cell</param>
        /// <param name="rc">Address</param>
        public void AppendRange(string cellName, Rectangle rc)
        {
            // Adds rc as a new area to a name that already exists. The same two-scope search as in
            // ModifyRange is used, and rc is not range-checked here.
            if (!IsValid())
            {
                return;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            DefinedNameKey definedKey = new DefinedNameKey();
            definedKey.name = cellName;
            definedKey.createMode = false;
            definedKey.localSheetId = xlsxBookInfo.sheetNo;
            for (; ; )
            {
                // search Name
                int index = xlsxBookInfo.xlsxBookData.SearchDefinedNameNo(definedKey);
                // exist Name
                if (index >= 0)
                {
                    CT_definedName definedName = xlsxBookInfo.xlsxBookData.GetDefinedName(index);
                    // set Name
                    if (definedName != null)
                    {
                        int wSht = 1;
                        int wFirstCol = -1;
                        int wFirstRow = -1;
                        int wW = -1;
                        int wH = -1;
                        FormulaCtrl formula = new FormulaCtrl();
                        formula.AnalysString(definedName.nodeValue, null, xlsxBookInfo.xlsxBookData);
                        int wCount = 0;
                        int wIdx = 0;
                        for (; formula.GetAreaAddress(wIdx, ref wCount, ref wSht, ref wFirstCol, ref wFirstRow, ref wW, ref wH) && (wCount != 0); wIdx++)
                        {
                            int wSheet = 0;
                            int.TryParse(xlsxBookInfo.xlsxSheetData.sheet.sheetId.value, out wSheet);
                            // The name must already have at least one area on the current sheet. A
                            // name whose areas all point to other sheets gets nothing added.
                            if (wSht != wSheet)
                            {
                                // out of area
                            }
                            else
                            {
                                // Index -1 is passed where ModifyRange passes the matched index,
                                // and the sheet number is taken from the first area found on the
                                // current sheet.
                                definedName.formulaCtrl.SetAreaAddress(-1, wSht, rc.X, rc.Y, rc.Width, rc.Height);
                                definedName.formulaCtrl.FlashString(ref definedName.nodeValue);
                                definedName.formulaCtrl.AnalysString(definedName.nodeValue, null, ((CT_workbook)definedName.parent.parent).xlsxBookData);
                                definedName.SetModify();
                                // The area is added once, in the first scope that qualifies, and
                                // then the method returns.
                                return;
                            }
                        }
                    }
                }
                // When neither scope qualifies, the loop ends without SetError, so a failed append
                // leaves the error state unchanged.
                if (definedKey.localSheetId == -1)
                {
                    break;
                }
                definedKey.localSheetId = -1;
            }
        }
        /// <summary>
        /// delete the range of name
        /// </summary>
        /// <param name="cellName">Name of cell</param>
        /// <param name="rc">Address</param>
        public void DeleteRange(string cellName, Rectangle rc)
        {
            if (!IsValid())
            {
                return;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }

            // Removes every area equal to rc from the name, in the current sheet's scope first and
            // then in workbook scope. If the matching area is the name's only area, the whole name
            // is removed.
            DefinedNameKey definedKey = new DefinedNameKey();
            definedKey.name = cellName;
            definedKey.createMode = false;
            definedKey.localSheetId = xlsxBookInfo.sheetNo;
            for (; ; )
            {
                // search Name
                int index = xlsxBookInfo.xlsxBookData.SearchDefinedNameNo(definedKey);
                // exist Name
                if (index >= 0)
                {
                    CT_definedName definedName = xlsxBookInfo.xlsxBookData.GetDefinedName(index);
                    // set Name
                    if (definedName != null)
                    {
                        int wSht = 1;
                        int wFirstCol = -1;
                        int wFirstRow = -1;
                        int wW = -1;
                        int wH = -1;
                        FormulaCtrl formula = new FormulaCtrl();
                        formula.AnalysString(definedName.nodeValue, null, xlsxBookInfo.xlsxBookData);
                        int wCount = 0;
                        int wIdx = 0;
                        for (; formula.GetAreaAddress(wIdx, ref wCount, ref wSht, ref wFirstCol, ref wFirstRow, ref wW, ref wH) && (wCount != 0); wIdx++)
                        {
                            int wSheet = 0;
                            int.TryParse(xlsxBookInfo.xlsxSheetData.sheet.sheetId.value, out wSheet);
                            if (wSht != wSheet)
                            {
                                // out of area
                            }
                            else if ((wFirstCol != rc.X) || (wFirstRow != rc.Y) || (wW != rc.Width) || (wH != rc.Height))
                            {
                                // out of area
                            }
                            else
                            {
                                // Removing the last area would leave an empty formula, so the
                                // whole name is deleted instead. localSheetId is passed so that
                                // DeleteName removes the name in the scope of the current pass.
                                if (wCount == 1)
                                {
                                    // delete name because only one area
                                    DeleteName(cellName, definedKey.localSheetId);
                                    // DeleteName has already changed the name list, so the method
                                    // returns instead of going on with the now stale index.
                                    return;
                                }
                                else
                                {
                                    // Removes the area from the name's own control, then writes
                                    // the text back, parses it again and marks the name as
                                    // modified.
                                    definedName.formulaCtrl.DelAreaAddress(wIdx);
                                    definedName.formulaCtrl.FlashString(ref definedName.nodeValue);
                                    definedName.formulaCtrl.AnalysString(definedName.nodeValue, null, ((CT_workbook)definedName.parent.parent).xlsxBookData);
                                    definedName.SetModify();
                                    // Book data is updated here, before the local parser reads the
                                    // edited text.
                                    xlsxBookInfo.xlsxBookData.SetElementData(); // p.r.n
                                    // The local FormulaCtrl still holds the old area list. It has
                                    // to parse the new text, or the loop would keep reading areas
                                    // that were already deleted.
                                    formula.AnalysString(definedName.nodeValue, null, xlsxBookInfo.xlsxBookData);
                                    // The following areas move down by one, so the index steps
                                    // back to read the same slot again. For areas [A, B, A] with
                                    // rc = A: slot 0 is deleted, leaving [B, A]; slot 0 is then B;
                                    // slot 1 is A and is deleted, leaving [B].
                                    wIdx--; // because remove a range
                                }
                            }
                        }
                    }
                }
                if (definedKey.localSheetId == -1)
                {
                    break;
                }
                definedKey.localSheetId = -1;
            }
        }
        /// <summary>
        /// delete name
        /// </summary>
        /// <param name="cellName">Name of cell</param>
        /// <param name="index">-2(all) -1(workbook) other value(sheet)</param>
        public void DeleteName(string cellName, int index)
        {
            if (!IsValid())
            {
                return;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            // -2 removes every entry with this name in all scopes, not only one scope.
            if (index == -2)
            {
                // delete all names
                CT_workbook workbook = xlsxBookInfo.xlsxBookData.workbook;
                // number is the loop bound and is lowered by hand, because each RemoveAt shortens
                // the list.
                int number = workbook.definedNames.mainNodeList.Count;
                for (int wI = 0; wI < number; wI++)
                {
                    string name = ((CT_definedName)workbook.definedNames.mainNodeList[wI]).name.value;
                    // The comparison ignores case, so "Total" and "TOTAL" are both removed.
                    if (0 == string.Compare(cellName, name, true))
                    {
                        workbook.definedNames.mainNodeList.RemoveAt(wI);
                        workbook.definedNames.SetModify();
                        number--;
                        // Steps back so that the element moved into slot wI is checked on the next
                        // pass.
                        wI--;
                    }
                }
            }
            else
            {
                DefinedNameKey definedKey = new DefinedNameKey();
                definedKey.name = cellName;
                definedKey.createMode = false;
                // Here index is a localSheetId, and -1 means the workbook scope, as ModifyRange
                // uses it.
                definedKey.localSheetId = index;
                // search Name
                int number = xlsxBookInfo.xlsxBookData.SearchDefinedNameNo(definedKey);
                // exist Name
                if (number >= 0)
                {
                    // The search result is used both as the GetDefinedName index and as the
                    // position in definedNames.mainNodeList for RemoveAt. The code therefore
                    // relies on these two indexes matching.
                    CT_definedName definedName = xlsxBookInfo.xlsxBookData.GetDefinedName(number);
                    if (definedName != null)
                    {
                        // The name text is compared again, without regard to case, before the
                        // entry is removed.
                        string name = definedName.name.value;
                        // delete Name
                        if (0 == string.Compare(cellName, name, true))
                        {
                            CT_workbook workbook = xlsxBookInfo.xlsxBookData.workbook;
                            // Setting the variable to null only drops this local reference. The
                            // entry itself is removed by RemoveAt on the next lines.
                            definedName = null;
                            workbook.definedNames.mainNodeList.RemoveAt(number);
                            workbook.definedNames.SetModify();
                        }
                    }
                }
            }
            // Book data is refreshed on every path past the checks, even when nothing matched and
            // nothing was removed.
            xlsxBookInfo.xlsxBookData.SetElementData(); // p.r.n
        }
        /// <summary>
        /// check merge cells
        /// </summary>
        /// <value>check mode</value>
        public bool MergeCellAreaCheckMode
        {
            // The property can only be set. The value goes straight to the current sheet's data,
            // so it needs a selected sheet, and an invalid core ignores it.
            set
            {
                if (!IsValid())
                {
                    return;
                }
                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.Err_4);
                    return;
                }
                xlsxBookInfo.xlsxSheetData.MergeCellAreaCheckMode = value;
            }
        }

        /// <summary>
        /// Returns the number of shared string.
        /// </summary>
        /// <value>the number of shared string</value>
        public int SharedStringCount
        {
            get
            {
                // Shared strings belong to the whole workbook, so no sheet has to be selected. An
                // invalid core returns 0 without setting an error.
                if (!IsValid())
                {
                    return 0;
                }
                return xlsxBookInfo.xlsxBookData.GetSharedStringCount();
            }
        }

        /// <summary>
        /// Returns the shared string.
        /// </summary>
        /// <param name="index">Specifies the integer value for the selected shared string</param>
        public string GetSharedString(int index)
        {
            if (!IsValid())
            {
                return null;
            }
            // Returns null when the core is invalid. The range of index is checked only inside the
            // book data.
            return xlsxBookInfo.xlsxBookData.GetSharedString(index);
        }

        /// <summary>
        /// Returns the number of data validation.
        /// </summary>
        /// <returns>the number of data validation</returns>
        public int GetDataValidationCount()
        {
            if (!IsValid())
            {
                return 0;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return 0;
            }
            // Counts the validations of the current sheet, which is the range of index for
            // GetDataValidation.
            return xlsxBookInfo.xlsxSheetData.GetDataValidationCount();
        }

        /// <summary>
        /// Returns the data validation.
        /// </summary>
        /// <param name="index">Specifies the integer value for the selected data validation</param>
        public DataValidation GetDataValidation(int index)
        {
            if (!IsValid())
            {
                return null;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return null;
            }
            DataValidation dataValidation = null;
            // A null element gives a null result. A non-null element always gives an object, even
            // if most of its attributes are missing.
            CT_dataValidation element = xlsxBookInfo.xlsxSheetData.GetDataValidation(index);
            if (element != null)
            {
                dataValidation = new DataValidation();
                // Each attribute is copied only if it is present, so an absent attribute keeps the
                // DataValidation default.
                if (XlsxBaseAttr.IsValid(element.type))
                {
                    dataValidation.type = (DataValidationType)ST_DataValidationType.GetIndex(element.type.value);
                }
                if (XlsxBaseAttr.IsValid(element._operator))
                {
                    dataValidation._operator = (DataValidationOperator)ST_DataValidationOperatorType.GetIndex(element._operator.value);
                }
                if (XlsxBaseAttr.IsValid(element.allowBlank))
                {
                    // Boolean attributes become 1 or 0.
                    dataValidation.allowBlank = XlsxBaseAttr.IsTrue(element.allowBlank) ? 1 : 0;
                }
                if (XlsxBaseAttr.IsValid(element.showInputMessage))
                {
                    dataValidation.showInputMessage = XlsxBaseAttr.IsTrue(element.showInputMessage) ? 1 : 0;
                }
                if (XlsxBaseAttr.IsValid(element.showErrorMessage))
                {
                    dataValidation.showErrorMessage = XlsxBaseAttr.IsTrue(element.showErrorMessage) ? 1 : 0;
                }
                if (XlsxBaseAttr.IsValid(element.promptTitle))
                {
                    dataValidation.promptTitle = element.promptTitle.value;
                }
                if (XlsxBaseAttr.IsValid(element.prompt))
                {
                    dataValidation.prompt = element.prompt.value;
                }
                if (XlsxBaseAttr.IsValid(element.errorTitle))
                {
                    dataValidation.errorTitle = element.errorTitle.value;
                }
                if (XlsxBaseAttr.IsValid(element.error))
                {
                    dataValidation.error = element.error.value;
                }
                if (XlsxBaseAttr.IsValid(element.sqref))
                {
                    // sqref holds space-separated references. For example "A1:B3 D5" becomes two
                    // CellPosition entries, one for each piece.
                    string[] sparr = element.sqref.value.Split(' ');
                    dataValidation.cellPositions = new CellPositionCollection();
                    for (int i = 0; i < sparr.Length; i++)
                    {
                        dataValidation.cellPositions.Add(new CellPosition(sparr[i]));
                    }
                }
                // How formula1 and formula2 are turned into data, min and max depends on the
                // validation type.
                switch (dataValidation.type)
                {
                    case DataValidationType.List:
                        if (element.formula1 != null)
                        {
                            // Any double quote marks an inline list. Trim removes quotes only at
                            // the two ends, so "\"Yes,No,Maybe\"" splits on commas into three
                            // items.
                            if (element.formula1.nodeValue.Contains("\""))
                            {
                                string s = element.formula1.nodeValue.Trim('\"');
                                dataValidation.data = s.Split(',');
                            }
                            else
                            {
                                int firstCol = -1;
                                int firstRow = -1;
                                int lastCol = -1;
                                int lastRow = -1;
                                int axcss = -1;
                                int aycss = -1;
                                List<string> arr = new List<string>();
                                // The formula is first tried as a plain A1 reference on the
                                // current sheet, which fills the first and last column and row.
                                if (XlsxShared.A1toXYW(element.formula1.nodeValue, ref firstCol, ref firstRow, ref lastCol, ref lastRow, ref axcss, ref aycss))
                                {
                                    // A single-cell reference has no last part, so first and last
                                    // are set equal and the loops read exactly one cell.
                                    if (lastCol < 0)
                                        lastCol = firstCol;
                                    if (lastRow < 0)
                                        lastRow = firstRow;
                                    //as cell
                                    for (int y = firstRow; y <= lastRow; y++)
                                    {
                                        for (int x = firstCol; x <= lastCol; x++)
                                        {
                                            // Cells whose value is null are skipped, so the list
                                            // can be shorter than the referenced range.
                                            object obj = Pos(x, y).Value;
                                            if (obj != null)
                                            {
                                                arr.Add(obj.ToString());
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    List<int> shNoList = new List<int>();
                                    // If the formula is not an A1 reference, it is resolved as a
                                    // name. NameRangePos returns the rectangles and, in shNoList,
                                    // the sheet id of each one at the same index.
                                    Rectangle[] rcSet = NameRangePos(element.formula1.nodeValue, true, ref shNoList);
                                    if (rcSet != null)
                                    {
                                        int currentSheetId = 0;
                                        int.TryParse(xlsxBookInfo.xlsxSheetData.sheet.sheetId.value, out currentSheetId);
                                        for (int idx = 0; idx < rcSet.Length; idx++)
                                        {
                                            Rectangle rc = (Rectangle)rcSet[idx];
                                            int shNo = shNoList[idx];
                                            // Width and Height serve as the last column and row
                                            // here. A negative one means the area is a single
                                            // column or row at X or Y.
                                            int maxX = rc.Width >= 0 ? rc.Width : rc.X;
                                            int maxY = rc.Height >= 0 ? rc.Height : rc.Y;
                                            // for all cells
                                            for (int wSY = rc.Y; wSY <= maxY; wSY++)
                                            {
                                                for (int wSX = rc.X; wSX <= maxX; wSX++)
                                                {
                                                    // Cells on the current sheet are read with Pos.
                                                    // Cells on other sheets have to be found through the
                                                    // book's sheet list.
                                                    if (shNo == currentSheetId)
                                                    {
                                                        object obj = Pos(wSX, wSY).Value;
                                                        if (obj != null)
                                                        {
                                                            arr.Add(obj.ToString());
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The sheet list is searched by sheetId for every
                                                        // single cell. Each break below leaves only this
                                                        // search loop, so the outer loops go on with the
                                                        // next cell.
                                                        int sheetCount = xlsxBookInfo.xlsxBookData.sheetDataList.Count;
                                                        for (int index2 = 0; index2 < sheetCount; index2++)
                                                        {
                                                            int id = 0;
                                                            int.TryParse(xlsxBookInfo.xlsxBookData.sheetDataList[index2].sheet.sheetId.value, out id);
                                                            if (shNo == id)
                                                            {
                                                                // get cell
                                                                CT_c cell = xlsxBookInfo.xlsxBookData.sheetDataList[index2].worksheet.sheetData.SelectCell(wSX, wSY);
                                                                // A cell that is absent on the other sheet adds
                                                                // nothing to the list.
                                                                if (cell == null)
                                                                {
                                                                    break;
                                                                }
                                                                // get data
                                                                XlsxCellValue value = new XlsxCellValue();
                                                                // The raw cell value is turned into an object
                                                                // according to its stored type. Types not listed
                                                                // leave obj null, so the cell is skipped.
                                                                cell.GetCellValue(ref value);
                                                                object obj = null;
                                                                try
                                                                {
                                                                    switch (value.valueType)
                                                                    {
                                                                        case XlsxCellValueType.Int64:
                                                                            obj = value.i64Val;
                                                                            break;
                                                                        case XlsxCellValueType.Long:
                                                                            obj = value.lVal;
                                                                            break;
                                                                        case XlsxCellValueType.Double:
                                                                        // Error cells go through the same branch as doubles
                                                                        // and give their dblVal.
                                                                        case XlsxCellValueType.Error:
                                                                            obj = value.dblVal;
                                                                            break;
                                                                        case XlsxCellValueType.String:
                                                                            obj = value.s;
                                                                            break;
                                                                        case XlsxCellValueType.FormulaS:
                                                                            obj = value.strVal;
                                                                            break;
                                                                        case XlsxCellValueType.DateString:
                                                                            // DateTime.Parse uses the current culture and can
                                                                            // throw. The empty catch leaves obj null, so a date
                                                                            // that fails to parse is skipped and does not abort
                                                                            // the whole read.
                                                                            obj = DateTime.Parse(value.s);
                                                                            break;
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                                if (obj == null)
                                                                {
                                                                    break;
                                                                }
                                                                arr.Add(obj.ToString());
                                                                // Once the matching sheet is found and its cell is
                                                                // read, the search stops, because sheet ids are not
                                                                // searched again for this cell.
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // If neither the A1 path nor the name path produced a range, data
                                // ends up as an empty array rather than null.
                                dataValidation.data = arr.ToArray();
                            }
                        }
                        break;
                    // A custom rule's formula is returned as text, without parsing.
                    case DataValidationType.Custom:
                        if (element.formula1 != null)
                        {
                            dataValidation.data = new string[] { element.formula1.nodeValue };
                        }
                        break;
                    default:
                        // Other types, such as whole number, decimal, date and length, store
                        // numeric bounds in min and max, and store non-numeric formulas in data.
                        double number = 0.0;
                        if (element.formula1 != null)
                        {
                            // The invariant culture is used, so "1.5" parses the same way on every
                            // system locale.
                            if (double.TryParse(element.formula1.nodeValue, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            {
                                dataValidation.min = number;
                            }
                            else
                            {
                                dataValidation.data = new string[] { element.formula1.nodeValue };
                            }
                        }
                        if (element.formula2 != null)
                        {
                            // Worked cases: formula1 "1" and formula2 "10" give min 1 and max 10,
                            // and data stays unset. "A1" and "B1" give data ["A1", "B1"]. "5" and
                            // "B1" give min 5 and data ["B1"].
                            if (double.TryParse(element.formula2.nodeValue, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            {
                                dataValidation.max = number;
                            }
                            else if (dataValidation.data != null && element.formula1 != null)
                            {
                                // data is already set only when formula1 was not numeric, so both
                                // formulas are kept together in order.
                                dataValidation.data = new string[] { element.formula1.nodeValue, element.formula2.nodeValue };
                            }
                            else
                            {
                                // This is reached when formula1 was numeric or absent, so only
                                // formula2 goes into data.
                                dataValidation.data = new string[] { element.formula2.nodeValue };
                            }
                        }
                        break;
                }
            }
            return dataValidation;
        }

        /// <summary>
        /// Returns the number of conditional Formatting.
        /// </summary>
        /// <returns>the number of conditional Formatting</returns>
        public int GetConditionalFormattingCount()
        {
            if (!IsValid())
            {
                return 0;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return 0;
            }
            return xlsxBookInfo.xlsxSheetData.GetConditionalFormattingCount();
        }

        /// <summary>
        /// Returns the conditional Formatting.
        /// </summary>
        /// <param name="index">Specifies the integer value for the selected Formatting</param>
        public ConditionalFormatting GetConditionalFormatting(int index)
        {
            if (!IsValid())
            {
                return null;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return null;
            }
            ConditionalFormatting conditionalFormatting = null;
            CT_conditionalFormatting element = xlsxBookInfo.xlsxSheetData.GetConditionalFormatting(index);
            if (element != null)
            {
                conditionalFormatting = new ConditionalFormatting();
                // sqref is split into CellPosition entries at each space, as in GetDataValidation,
                // but here it is read without checking that it exists.
                string[] sparr = element.sqref.value.Split(' ');
                for (int x = 0; x < sparr.Length; x++)
                {
                    conditionalFormatting.cellPositions.Add(new CellPosition(sparr[x]));
                }
                int number = element.mainNodeList.Count;
                for (int y = 0; y < number; y++)
                {
                    CT_cfRule cfRule = (CT_cfRule)element.mainNodeList[y];
                    ConditionalFormattingRule rule = new ConditionalFormattingRule();
                    // Attributes that are absent become -1, so callers can tell a missing type,
                    // operator, priority or stopIfTrue from a real value.
                    rule.type = ((XlsxBaseAttr.IsValid(cfRule.type)) ? ST_CfType.GetIndex(cfRule.type.value) : -1);
                    // Convert.ToInt32 parses the attribute text and throws on text that is not a
                    // number.
                    int dxfId = ((XlsxBaseAttr.IsValid(cfRule.dxfId)) ? Convert.ToInt32(cfRule.dxfId.value) : -1);
                    // The rule's format is read from the book's differential format list.
                    // GetFormatting returns null when Getdxf finds no entry for the id.
                    rule.dxf = GetFormatting(dxfId);
                    // stopIfTrue has three states: 1 when true, 0 when false, and -1 when the
                    // attribute is missing.
                    rule.stopIfTrue = ((XlsxBaseAttr.IsValid(cfRule.stopIfTrue)) ? (XlsxBaseAttr.IsTrue(cfRule.stopIfTrue) ? 1 : 0) : -1);
                    rule._operator = ((XlsxBaseAttr.IsValid(cfRule._operator)) ? ST_ConditionalFormattingOperatorType.GetIndex(cfRule._operator.value) : -1);
                    rule.priority = ((XlsxBaseAttr.IsValid(cfRule.priority)) ? Convert.ToInt32(cfRule.priority.value) : -1);
                    // Every child node of the rule is read as a formula, in document order, and
                    // its nodeValue is copied into the array.
                    int cnt = cfRule.mainNodeList.Count;
                    rule.formula = new string[cnt];
                    for (int z = 0; z < cnt; z++)
                    {
                        rule.formula[z] = cfRule.mainNodeList[z].nodeValue;
                    }
                    conditionalFormatting.cfRules.Add(rule);
                }
            }
            return conditionalFormatting;
        }
        /// <summary>
        /// Returns the Formatting.
        /// </summary>
        /// <param name="dxfId">index of the differential format</param>
        private Formatting GetFormatting(int dxfId)
        {
            if (!IsValid())
            {
                return null;
            }
            // Without a differential format entry there is nothing to convert, so the result is
            // null rather than an empty Formatting.
            CT_dxf dxf = xlsxBookInfo.xlsxBookData.Getdxf(dxfId);
            if (dxf == null) { return null; }
            Formatting formatting = new Formatting();
            // font
            if (dxf.font != null)
            {
                if (dxf.font.b != null)
                {
                    // A bold element without a val attribute counts as on (1). With val, its text
                    // is parsed as an integer.
                    formatting.b = ((XlsxBaseAttr.IsValid(dxf.font.b.val)) ? Convert.ToInt32(dxf.font.b.val.value) : 1);
                }
                if (dxf.font.i != null)
                {
                    formatting.i = ((XlsxBaseAttr.IsValid(dxf.font.i.val)) ? Convert.ToInt32(dxf.font.i.val.value) : 1);
                }
                if (dxf.font.strike != null)
                {
                    formatting.strike = ((XlsxBaseAttr.IsValid(dxf.font.strike.val)) ? Convert.ToInt32(dxf.font.strike.val.value) : 1);
                }
                if (dxf.font.u != null)
                {
                    if (XlsxBaseAttr.IsValid(dxf.font.u.val))
                    {
                        // "none" gives 0, "double" gives 2, and any other value gives 1, as does
                        // an underline element that has no val.
                        switch (dxf.font.u.val.value)
                        {
                            case "none":
                                formatting.u = 0;
                                break;
                            case "double":
                                formatting.u = 2;
                                break;
                            default:
                                formatting.u = 1;
                                break;
                        }
                    }
                    else
                    {
                        formatting.u = 1;
                    }
                }
                // Each color part is taken from colorDefine only when the matching attribute is
                // present. Otherwise it falls back to 0, or false for auto, and rgb is resolved
                // through GetColor.
                formatting.indexed = (uint)((dxf.font.color != null && dxf.font.color.indexed != null) ? dxf.font.color.colorDefine.indexed : 0);
                formatting._auto = (dxf.font.color != null && dxf.font.color._auto != null) ? dxf.font.color.colorDefine._auto : false;
                formatting.theme = (uint)((dxf.font.color != null && dxf.font.color.theme != null) ? dxf.font.color.colorDefine.theme : 0);
                formatting.tint = ((dxf.font.color != null && dxf.font.color.tint != null) ? dxf.font.color.colorDefine.tint : 0);
                formatting.rgb = (uint)((dxf.font.color != null) ? GetColor(dxf.font.color.colorDefine, false) : 0);
            }
            // NumberFormat
            if (dxf.numFmt != null)
            {
                // ifmt comes from the internal number format id, cast to short. The format code is
                // added only when the attribute exists.
                formatting.ifmt = (short)dxf.numFmt.internalNumFmtId;
                if (XlsxBaseAttr.IsValid(dxf.numFmt.formatCode))
                {
                    formatting.formatCode = dxf.numFmt.formatCode.value;
                }
            }
            // fill
            if (dxf.fill != null)
            {
                FillKey fill = dxf.fill.fillKey;
                // Pattern types are shifted down by one, and 0 or below becomes -1. For example,
                // patternType 2 gives fls 1, and then the flags passed to GetColor for background
                // and foreground are swapped.
                formatting.fls = ((fill.attr.patternType > 0) ? ((short)(fill.attr.patternType - 1)) : ((short)-1));
                // The short cast and the comparison with 0 only turn the choice into a bool.
                // Background gets false when fls is 1 and true otherwise, and foreground gets the
                // opposite.
                formatting.icvBack = (int)GetColor(fill.attr.bgcol, (short)((formatting.fls == 1) ? 0 : 1) != 0);
                formatting.icvFore = (int)GetColor(fill.attr.fgcol, (short)((formatting.fls == 1) ? 1 : 0) != 0);
            }
            if (dxf.protection != null)
            {
                if (XlsxBaseAttr.IsValid(dxf.protection.hidden))
                {
                    // TryParse writes 0 when the text is not an integer, so such a value leaves
                    // fHidden, and fLocked below, at 0.
                    short.TryParse(
                        dxf.protection.hidden.value,
                        out formatting.fHidden);
                }
                if (XlsxBaseAttr.IsValid(dxf.protection.locked))
                {
                    short.TryParse(
                        dxf.protection.locked.value,
                        out formatting.fLocked);
                }
            }
            // border
            if (dxf.border != null)
            {
                // In borderKey.pos, slot 0 is left, 1 right, 2 top, 3 bottom and 4 diagonal, so
                // top and right are not in declaration order.
                BorderKey border = dxf.border.borderKey;
                if (dxf.border.left != null)
                {
                    formatting.icvLeft = (int)GetColor(border.pos[0].col, false);
                    // Style numbers are shifted down by one, and anything at 1 or below becomes 0.
                    // For example, styleNo 3 gives dgLeft 2.
                    formatting.dgLeft = (short)((border.pos[0].styleNo > 0) ? ((short)(border.pos[0].styleNo - 1)) : (short)0);
                }
                if (dxf.border.top != null)
                {
                    formatting.icvTop = (int)GetColor(border.pos[2].col, false);
                    formatting.dgTop = (short)((border.pos[2].styleNo > 0) ? ((short)(border.pos[2].styleNo - 1)) : (short)0);
                }
                if (dxf.border.right != null)
                {
                    formatting.icvRight = (int)GetColor(border.pos[1].col, false);
                    formatting.dgRight = (short)((border.pos[1].styleNo > 0) ? ((short)(border.pos[1].styleNo - 1)) : (short)0);
                }
                if (dxf.border.bottom != null)
                {
                    formatting.icvBottom = (int)GetColor(border.pos[3].col, false);
                    formatting.dgBottom = (short)((border.pos[3].styleNo > 0) ? ((short)(border.pos[3].styleNo - 1)) : (short)0);
                }
                if (dxf.border.diagonal != null)
                {
                    formatting.icvDiag = (int)GetColor(border.pos[4].col, false);
                    formatting.dgDiag = (short)((border.pos[4].styleNo > 0) ? ((short)(border.pos[4].styleNo - 1)) : (short)0);
                }
                // The diagonal flags come from the border key whether or not a diagonal element
                // exists.
                formatting.grbitDiag = (short)((short)border.diagonal);
            }
            return formatting;
        }

        /// <summary>
        /// Returns the number of hyperlinks.
        /// </summary>
        /// <returns>the number of hyperlinks</returns>
        public int GetHyperlinkCount()
        {
            if (!IsValid())
            {
                return 0;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return 0;
            }
            return xlsxBookInfo.xlsxSheetData.GetHyperlinkCount();
        }

        /// <summary>
        /// Returns the selected hyperlink.
        /// </summary>
        /// <param name="index">Specifies the integer value for the selected hyperlink</param>
        public Hyperlink GetHyperlink(int index)
        {
            if (!IsValid())
            {
                return null;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return null;
            }
            Hyperlink hyperlink = null;
            CT_hyperlink element = xlsxBookInfo.xlsxSheetData.GetHyperlink(index);
            // Only hyperlinks that carry a relationship id produce a result. A hyperlink without
            // r_id returns null, just like an index with no element.
            if ((element != null) && (element.r_id != null))
            {
                hyperlink = new Hyperlink();
                hyperlink.cellPosition = new CellPosition(element.reference.value);
                int select = -1;
                // The target address lives in the sheet's relationships, not on the hyperlink
                // element, so it is looked up by r_id.
                CT_Relationship relationship = xlsxBookInfo.xlsxSheetData.sheetRelationships.SelectId(element.r_id.value, ref select);
                hyperlink.hyperlink = relationship.Target.value;
            }
            return hyperlink;
        }

        /// <summary>
        /// Set margin
        /// </summary>
        /// <param name="left">left of the left margin</param>
        /// <param name="right">right of the right margin</param>
        /// <param name="top">top of the top margin</param>
        /// <param name="bottom">bottom of the bottom margin</param>
        public void SetMargin(int left, int right, int top, int bottom)
        {
            if (!IsValid())
            {
                return;
            }
            // A negative argument falls back to a default: 20 for left and right, 25 for top and
            // bottom. These defaults are applied before the sheet check.
            if (left < 0)
            {
                left = 20;
            }
            if (right < 0)
            {
                right = 20;
            }
            if (top < 0)
            {
                top = 25;
            }
            if (bottom < 0)
            {
                bottom = 25;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            // The arguments are divided by 25.4, the number of millimetres in an inch, so a left
            // value of 20 is passed as about 0.787. The last two values are passed as -1.
            if (!xlsxBookInfo.xlsxSheetData.SetPageMargins(((double)left) / 25.4, ((double)right) / 25.4, ((double)top) / 25.4, ((double)bottom) / 25.4, -1, -1))
            {
            	SetError(ErrorNo.Err_5);
            }
        }
        /// <summary>
        /// delete rows
        /// </summary>
        /// <param name="sy">first row number to delete</param>
        /// <param name="count">number of rows to delete</param>
        public void RowDelete(int sy, int count)
        {
            if (!IsValid())
            {
                return;
            }
            if (streamMode == StreamMode.Write)
            {
                SetError(ErrorNo.Err_6);
                return;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            // sy is a zero-based row that must be between 0 and _MAX_ROW.
            if ((sy < 0) || (sy > _MAX_ROW))
            {
                SetError(ErrorNo.Err_32);
                return;
            }
            // The last affected row is sy + count - 1, and it must not be past _MAX_ROW. With sy =
            // _MAX_ROW, a count of 1 passes and a count of 2 gives Err_34.
            if ((count <= 0) || (sy + count > _MAX_ROW + 1))
            {
                SetError(ErrorNo.Err_34);
                return;
            }
            // true selects deleting the rows. RowClear calls the same sheet method with false.
            xlsxBookInfo.xlsxSheetData.RowDelete(sy, count, true);
        }
        /// <summary>
        /// delete rows(character string joined as table)
        /// </summary>
        /// <param name="sy">first row number to delete</param>
        /// <param name="count">number of rows to delete</param>
        public void TableRowDelete(int sy, int count)
        {
            if (!IsValid())
            {
                return;
            }
            if (streamMode == StreamMode.Write)
            {
                SetError(ErrorNo.Err_6);
                return;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            if ((sy < 0) || (sy > _MAX_ROW))
            {
                SetError(ErrorNo.Err_32);
                return;
            }
            if ((count <= 0) || (sy + count > _MAX_ROW + 1))
            {
                SetError(ErrorNo.Err_34);
                return;
            }
            // Same checks as RowDelete, but the work goes to the sheet's table-aware delete.
            xlsxBookInfo.xlsxSheetData.TableRowDelete(sy, count);
        }
        /// <summary>
        /// delete rows data
        /// </summary>
        /// <param name="sy">first row number to clear</param>
        /// <param name="count">number of rows to clear</param>
        public void RowClear(int sy, int count)
        {
            if (!IsValid())
            {
                return;
            }
            if (streamMode == StreamMode.Write)
            {
                SetError(ErrorNo.Err_6);
                return;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            if ((sy < 0) || (sy > _MAX_ROW))
            {
                SetError(ErrorNo.Err_32);
                return;
            }
            if ((count <= 0) || (sy + count > _MAX_ROW + 1))
            {
                SetError(ErrorNo.Err_34);
                return;
            }
            // Same checks and the same sheet method as RowDelete, but with false as the third
            // argument, which is the only difference between clearing and deleting here.
            xlsxBookInfo.xlsxSheetData.RowDelete(sy, count, false);
        }
        /// <summary>
        /// insert rows
        /// </summary>
        /// <param name="sy">first row number to insert</param>
        /// <param name="count">number of rows to insert</param>
        public void RowInsert(int sy, int count)
        {
            if (!IsValid())
            {
                return;
            }
            if (streamMode == StreamMode.Write)
            {
                SetError(ErrorNo.Err_6);
                return;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            if ((sy < 0) || (sy > _MAX_ROW))
            {
                SetError(ErrorNo.Err_32);
                return;
            }
            if ((count <= 0) || (sy + count > _MAX_ROW + 1))
            {
                SetError(ErrorNo.Err_34);
                return;
            }
            // The bound check means the inserted block must fit below _MAX_ROW, counting from sy.
            xlsxBookInfo.xlsxSheetData.RowInsert(sy, count);
        }
        /// <summary>
        /// insert rows(character string joined as table)
        /// </summary>
        /// <param name="sy">first row number to insert</param>
        /// <param name="count">number of rows to insert</param>
        public void TableRowInsert(int sy, int count)
        {
            if (!IsValid())
            {
                return;
            }
            if (streamMode == StreamMode.Write)
            {
                SetError(ErrorNo.Err_6);
                return;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            if ((sy < 0) || (sy > _MAX_ROW))
            {
                SetError(ErrorNo.Err_32);
                return;
            }
            if ((count <= 0) || (sy + count > _MAX_ROW + 1))
            {
                SetError(ErrorNo.Err_34);
                return;
            }
            // Same checks as RowInsert, but the work goes to the sheet's table-aware insert.
            xlsxBookInfo.xlsxSheetData.TableRowInsert(sy, count);
        }
        /// <summary>
        /// copy rows
        /// </summary>
        /// <param name="sy">source row number</param>
        /// <param name="dy">destination row number</param>
        public void RowCopy(int sy, int dy)
        {
            if (!IsValid())
            {
                return;
            }
            if (streamMode == StreamMode.Write)
            {
                SetError(ErrorNo.Err_6);
                return;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            // && binds tighter than ||, so dy is rejected only when it is out of range and not -1.
            // dy = -1 is allowed and only clips the row, which a later RowPaste can place. Copying
            // a row onto itself is rejected.
            if ((sy < 0) || (sy > _MAX_ROW) || ((dy < 0) || (dy > _MAX_ROW)) && (dy != -1) || (sy == dy))
            {
                SetError(ErrorNo.Err_32);
                return;
            }
            ErrorNo error = ErrorNo.NO_ERROR;
            // One row is clipped into the sheet data, where RowPaste picks it up, so the clip must
            // come before any paste.
            if (!xlsxBookInfo.xlsxSheetData.RowClip(sy, 1))
            {
                error = ErrorNo.Err_21;
            }
            // The paste is tried even if the clip failed. If both fail, Err_22 replaces Err_21.
            if ((dy != -1) && !xlsxBookInfo.xlsxSheetData.RowPaste(dy))
            {
                error = ErrorNo.Err_22;
            }
            // SetError is called on every path that gets this far, with NO_ERROR when both steps
            // worked.
            SetError(error);
        }
        /// <summary>
        /// paste rows
        /// </summary>
        /// <param name="dy">destination row number</param>
        public void RowPaste(int dy)
        {
            if (!IsValid())
            {
                return;
            }
            if (streamMode == StreamMode.Write)
            {
                SetError(ErrorNo.Err_6);
                return;
            }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.Err_4);
                return;
            }
            if ((dy < 0) || (dy > _MAX_ROW))
            {
                SetError(ErrorNo.Err_32);
                return;
            }
            ErrorNo error = ErrorNo.NO_ERROR;
            // Pastes the row stored by an earlier RowClip, for example after RowCopy(sy, -1).
            // Err_22 is set when the sheet data reports failure.
            if (!xlsxBookInfo.xlsxSheetData.RowPaste(dy))
            {
                error = ErrorNo.Err_22;
            }
            SetError(error);
        }
    }
}
