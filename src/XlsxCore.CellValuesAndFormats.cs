/*
 * Implements the cell-level value and style accessors of XlsxCore. The typed setters (Date,
 * Double, Int64, AttrNo) first parse the current cell spec with CellToPosition. For each piece of
 * the spec they send one XlsxCellValue through WriteValue, either to a rectangular range or to the
 * cells registered under a variable name, shifted by the parsed position. Getters read only the
 * first addressed cell, through SelectCell and GetCellValue, and convert the stored value type to
 * the requested one. Value routes an arbitrary object to the matching typed setter, and
 * SetDataSource copies a DataSet's first table starting at the current position. Style setters
 * hand a selector and one value slot to SetCellStyles, and outcomes are reported through SetError.
 */
using System;
using System.Drawing;
using JalvoRia.Xlsx;

namespace JalvoRia.ExcelCreator.Xlsx
{
    public partial class XlsxCore : IDisposable
    {
        /// <summary>
        /// Writes a DateTime as a DateString cell value in the sortable "s" pattern
        /// (yyyy-MM-ddTHH:mm:ss) instead of an OLE serial number. Value uses this path only when
        /// the book is strict. The loop below is the same multi-piece write that the Double and
        /// Int64 setters use.
        /// </summary>
        private DateTime Date
        {
            set
            {
                if (!IsValid()) return;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return;
                }

                // basestr starts as the whole cell spec. Each pass of CellToPosition returns the
                // unparsed remainder in nextcell, so a spec listing several cells or ranges is
                // consumed one piece per pass.
                string basestr = cellString;

                string nextcell = "";
                string calledVarNameFuncName = "";

                ErrorNo error = ErrorNo.NO_ERROR;

                bool result = false;
                XlsxCellValue val = new XlsxCellValue();
                val.valueType = XlsxCellValueType.DateString;
                val.s = value.ToString("s");

                do
                {
                    if (!String.IsNullOrEmpty(nextcell))
                    {
                        basestr = nextcell;
                    }

                    // rect carries the start column X and start row Y. The loops below treat Width
                    // and Height as the inclusive end column and end row, where -1 means the start
                    // cell only.
                    Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                    // A variable name in the spec sends the write to every cell defined under that
                    // name. rect then acts as an offset, added to each definition's sx and sy.
                    if (!String.IsNullOrEmpty(calledVarNameFuncName))
                    {
                        // Variable-name writes are refused unless streamMode is Normal. This early
                        // return leaves the NO_STREAM_WITH_VARNAME error in place instead of
                        // reaching the final SetError.
                        if (streamMode != StreamMode.Normal)
                        {
                            SetError(ErrorNo.NO_STREAM_WITH_VARNAME);
                            return;
                        }

                        int index = -1, range = -1;
                        // GetVarIndexPosition yields the first definition index and a count; e.g.
                        // index 4 and range 3 visit definitions 4, 5 and 6. A failed lookup leaves
                        // result false, which becomes VAR_CELL_WRITE_ERROR below.
                        if ((result = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(calledVarNameFuncName, ref index, ref range)) == true)
                        {
                            for (int k = 0; k < range; k++)
                            {
                                XlsxVarNameDef varDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(index + k);

                                // Definitions tied to a text box receive the value's ToString()
                                // text in the text body instead of a cell write.
                                if (varDef.txtBoxId != 0 && varDef.txBody != null)
                                {
                                    result = varDef.txBody.ChangeString(value.ToString());
                                }
                                else
                                {
                                    result = xlsxBookInfo.xlsxSheetData.WriteValue(varDef.sx + rect.X, varDef.sy + rect.Y, val);
                                }
                                if (result == false)
                                    break;
                            }
                        }

                        if (result == false)
                            error = ErrorNo.VAR_CELL_WRITE_ERROR;

                        // The name is cleared because CellToPosition receives it by ref. In a
                        // do-while, continue jumps to the loop condition, so the pass ends here
                        // when nextcell is empty or an error was recorded.
                        calledVarNameFuncName = "";
                        continue;
                    }

                    // The bounds check covers only plain cell references. An out-of-range piece
                    // aborts at once, and pieces written in earlier passes stay written.
                    if (rect.X == -1 || rect.Y == -1 || rect.X > _MAX_COLUMN || rect.Y > _MAX_ROW)
                    {
                        SetError(ErrorNo.CELL_OUTOFRANGE);
                        return;
                    }

                    // Example: X=2, Y=3, Width=4, Height=-1 writes (2,3), (3,3) and (4,3). The
                    // first WriteValue that fails stops the column loop, the row loop and the
                    // outer do-while.
                    for (int i = rect.Y; i <= ((rect.Height != -1) ? rect.Height : rect.Y); i++)
                    {
                        for (int j = rect.X; j <= ((rect.Width != -1) ? rect.Width : rect.X); j++)
                        {
                            if (xlsxBookInfo.xlsxSheetData.WriteValue(j, i, val) == false)
                            {
                                error = ErrorNo.CELL_WRITE_ERROR;
                                break;
                            }
                        }
                        if (error != ErrorNo.NO_ERROR)
                            break;
                    }

                } while (!String.IsNullOrEmpty(nextcell) && error == ErrorNo.NO_ERROR);

                // The final code is reported even when it is NO_ERROR.
                SetError(error);
            }
        }

        /// <summary>
        /// Double型データとして扱うXLSXCoreインスタンスのセルをセットします
        /// </summary>
        /// <param name="value">Double型データをセットします</param>
        /// <value>Double型データを取得、セットします</value>
        /// \~English
        /// <summary>
        /// Set the cell of XLSXCore instance to set to handle as double type data in 
        /// </summary>
        /// <param name="value">Set the double data in</param>
        /// <value>Obtaining the Double type data, to set up</value>
        public double Double
        {
            // Reads only the first cell of the spec: nextcell and any variable name returned by
            // CellToPosition are ignored. A missing cell returns 0 without setting an error.
            get
            {
                double d = 0;

                if (!IsValid()) return d;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return d;
                }

                string basestr = cellString;

                string nextcell = null;
                string calledVarNameFuncName = null;

                Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                CT_c c = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(rect.X, rect.Y);
                if (c == null)
                {
                    return d;
                }


                XlsxCellValue val = new XlsxCellValue();
                // GetCellValue fills val with the stored type, and each case converts it. A
                // conversion that throws leaves d at 0 and reports CELL_DATA_IS_NOT_NUMERIC.
                c.GetCellValue(ref val);
                try
                {
                    switch (val.valueType)
                    {
                        case XlsxCellValueType.Int64:
                            d = System.Convert.ToDouble(val.i64Val);
                            break;
                        case XlsxCellValueType.Long:
                            d = (double)val.lVal;
                            break;
                        case XlsxCellValueType.Double:
                        // Error cells give their dblVal as the number.
                        case XlsxCellValueType.Error:
                            d = val.dblVal;
                            break;
                        case XlsxCellValueType.String:
                            d = System.Convert.ToDouble(val.s);
                            break;
                        case XlsxCellValueType.FormulaS:
                            d = System.Convert.ToDouble(val.strVal);
                            break;
                        case XlsxCellValueType.DateString:
                            // Date strings are turned back into an OLE Automation serial number
                            // (whole days in the integer part, time of day in the fraction), the
                            // same form the non-strict Value setter stores.
                            DateTime date = DateTime.Parse(val.s);
                            d = date.ToOADate();
                            break;

                        // Types not listed, such as Boolean or FormulaV, return 0 without an
                        // error.
                        default:
                            return d;
                    }
                }
                catch (Exception)
                {
                    SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                }

                return d;
            }
            // Rejects NaN and infinities before any cell is touched. It then writes a Double cell
            // value, carrying this instance's doubleCellValueMode, through the same multi-piece
            // loop as Date.
            set
            {
                if (!IsValid()) return;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return;
                }

                if (double.IsNaN(value) || double.IsInfinity(value))
                {
                    SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                    return;
                }
                string basestr = cellString;

                string nextcell = "";
                string calledVarNameFuncName = "";

                ErrorNo error = ErrorNo.NO_ERROR;

                bool result = false;
                XlsxCellValue val = new XlsxCellValue();
                val.valueType = XlsxCellValueType.Double;
                val.dblVal = value;
                val.doubleCellValueMode =  doubleCellValueMode;

                do
                {
                    if (!String.IsNullOrEmpty(nextcell))
                    {
                        basestr = nextcell;
                    }

                    Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                    if (!String.IsNullOrEmpty(calledVarNameFuncName))
                    {
                        if (streamMode != StreamMode.Normal)
                        {
                            SetError(ErrorNo.NO_STREAM_WITH_VARNAME);
                            return;
                        }

                        int index = -1, range = -1;
                        if ((result = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(calledVarNameFuncName, ref index, ref range)) == true)
                        {
                            for (int k = 0; k < range; k++)
                            {
                                XlsxVarNameDef varDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(index + k);

                                if (varDef.txtBoxId != 0 && varDef.txBody != null)
                                {
                                    // Text-box targets receive the double's ToString() in the
                                    // current culture; cell targets receive the binary value in
                                    // val.
                                    result = varDef.txBody.ChangeString(value.ToString());
                                }
                                else
                                {
                                    result = xlsxBookInfo.xlsxSheetData.WriteValue(varDef.sx + rect.X, varDef.sy + rect.Y, val);
                                }
                                if (result == false)
                                    break;
                            }
                        }

                        if (result == false)
                            error = ErrorNo.VAR_CELL_WRITE_ERROR;

                        calledVarNameFuncName = "";
                        continue;
                    }

                    // An out-of-range piece returns early, so the final SetError is not reached
                    // and CELL_OUTOFRANGE stays in place.
                    if (rect.X == -1 || rect.Y == -1 || rect.X > _MAX_COLUMN || rect.Y > _MAX_ROW)
                    {
                        SetError(ErrorNo.CELL_OUTOFRANGE);
                        return;
                    }

                    for (int i = rect.Y; i <= ((rect.Height != -1) ? rect.Height : rect.Y); i++)
                    {
                        for (int j = rect.X; j <= ((rect.Width != -1) ? rect.Width : rect.X); j++)
                        {
                            
                            if (xlsxBookInfo.xlsxSheetData.WriteValue(j, i, val) == false)
                            {
                                error = ErrorNo.CELL_WRITE_ERROR;
                                break;
                            }
                        }
                        if (error != ErrorNo.NO_ERROR)
                            break;
                    }
                } while (!String.IsNullOrEmpty(nextcell) && error == ErrorNo.NO_ERROR);

                SetError(error);
            }
        }


        /// <summary>
        /// Int64型として扱うXlsxCoreインスタンスのセルをセットします
        /// </summary>
        /// <value>Int64型データを取得、セットします</value>
        public long Int64
        {
            // Mirrors the Double getter but produces a long. Error cells are read from lVal here
            // rather than dblVal.
            get
            {
                long l = 0;

                if (!IsValid()) return l;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return l;
                }

                string basestr = cellString;

                string nextcell = null;
                string calledVarNameFuncName = null;

                Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                CT_c c = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(rect.X, rect.Y);
                if (c == null)
                {
                    return l;
                }

                XlsxCellValue val = new XlsxCellValue();
                c.GetCellValue(ref val);
                try
                {
                    switch (val.valueType)
                    {
                        case XlsxCellValueType.Int64:
                            l = val.i64Val;
                            break;
                        case XlsxCellValueType.Long:
                        case XlsxCellValueType.Error:
                            l = val.lVal;
                            break;
                        case XlsxCellValueType.Double:
                            // Convert.ToInt64 rounds to the nearest integer with ties to even, so
                            // 2.5 gives 2 and 3.5 gives 4. Values outside the long range throw and
                            // are reported as not numeric.
                            l = Convert.ToInt64(val.dblVal);
                            break;
                        case XlsxCellValueType.String:
                            // Text must be an integer literal: "1.5" throws a FormatException,
                            // ending as CELL_DATA_IS_NOT_NUMERIC with 0 returned.
                            l = Convert.ToInt64(val.s);
                            break;
                        case XlsxCellValueType.FormulaS:
                            l = Convert.ToInt64(val.strVal);
                            break;

                        // DateString has no case here, so a date cell reads as 0 with no error.
                        default:
                            return l;

                    }
                }
                catch (Exception)
                {
                    SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                }

                return l;
            }
            // Any long is accepted, so no range check precedes the write. The loop matches the
            // Double setter, with the value carried as Int64.
            set
            {
                if (!IsValid()) return;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return;
                }

                string basestr = cellString;

                string nextcell = "";
                string calledVarNameFuncName = "";

                ErrorNo error = ErrorNo.NO_ERROR;

                bool result = false;
                XlsxCellValue val = new XlsxCellValue();
                val.valueType = XlsxCellValueType.Int64;
                val.i64Val = value;

                do
                {
                    if (!String.IsNullOrEmpty(nextcell))
                    {
                        basestr = nextcell;
                    }

                    Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                    if (!String.IsNullOrEmpty(calledVarNameFuncName))
                    {
                        if (streamMode != StreamMode.Normal)
                        {
                            SetError(ErrorNo.NO_STREAM_WITH_VARNAME);
                            return;
                        }

                        int index = -1, range = -1;
                        if ((result = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(calledVarNameFuncName, ref index, ref range)) == true)
                        {
                            for (int k = 0; k < range; k++)
                            {
                                XlsxVarNameDef varDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(index + k);

                                if (varDef.txtBoxId != 0 && varDef.txBody != null)
                                {
                                    result = varDef.txBody.ChangeString(value.ToString());
                                }
                                else
                                {
                                    result = xlsxBookInfo.xlsxSheetData.WriteValue(varDef.sx + rect.X, varDef.sy + rect.Y, val);
                                }
                                if (result == false)
                                    break;
                            }
                        }

                        if (result == false)
                            error = ErrorNo.VAR_CELL_WRITE_ERROR;

                        calledVarNameFuncName = "";
                        continue;
                    }

                    if (rect.X == -1 || rect.Y == -1 || rect.X > _MAX_COLUMN || rect.Y > _MAX_ROW)
                    {
                        SetError(ErrorNo.CELL_OUTOFRANGE);
                        return;
                    }

                    for (int i = rect.Y; i <= ((rect.Height != -1) ? rect.Height : rect.Y); i++)
                    {
                        for (int j = rect.X; j <= ((rect.Width != -1) ? rect.Width : rect.X); j++)
                        {
                            if (xlsxBookInfo.xlsxSheetData.WriteValue(j, i, val) == false)
                            {
                                error = ErrorNo.CELL_WRITE_ERROR;
                                break;
                            }
                        }
                        if (error != ErrorNo.NO_ERROR)
                            break;
                    }

                } while (!String.IsNullOrEmpty(nextcell) && error == ErrorNo.NO_ERROR);

                SetError(error);
            }
        }

        /// <summary>
        /// objectとして扱うXlsxCoreインスタンスのセルをセットします
        /// </summary>
        /// <value>object型データを取得、セットします</value>
        public object Value
        {
            // Returns the stored value boxed as read, or null when the cell is missing or its type
            // has no case. The type of an Int64 cell stays long, String and FormulaS give text,
            // and DateString gives a parsed DateTime.
            get
            {
                object o = null;

                if (!IsValid()) return o;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return o;
                }

                string basestr = cellString;

                string nextcell = null;
                string calledVarNameFuncName = null;

                Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                CT_c c = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(rect.X, rect.Y);
                if (c == null)
                {
                    return o;
                }

                XlsxCellValue val = new XlsxCellValue();
                c.GetCellValue(ref val);
                try
                {
                    switch (val.valueType)
                    {
                        case XlsxCellValueType.Int64:
                            o = val.i64Val;
                            break;
                        case XlsxCellValueType.Long:
                            o = val.lVal;
                            break;
                        case XlsxCellValueType.Double:
                        case XlsxCellValueType.Error:
                            o = val.dblVal;
                            break;
                        case XlsxCellValueType.String:
                            o = val.s;
                            break;
                        case XlsxCellValueType.FormulaS:
                            o = val.strVal;
                            break;
                        case XlsxCellValueType.DateString:
                            // Only DateTime.Parse can throw in this switch, yet its failure is
                            // still reported as CELL_DATA_IS_NOT_NUMERIC.
                            o = DateTime.Parse(val.s);
                            break;
                        default:
                            return o;
                    }
                }
                catch (Exception)
                {
                    SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                }

                return o;
            }
            // A null value is ignored without setting an error. The runtime TypeCode picks the
            // typed setter that receives the value, so each case takes on that setter's checks,
            // stream-mode rule and error reporting.
            set
            {
                if (!IsValid()) return;

                if (value == null)
                    return;


                double d;
                string s = null;

                System.Type t = value.GetType();
                try
                {
                    switch (Type.GetTypeCode(t))
                    {
                        case TypeCode.SByte:
                        case TypeCode.Byte:
                        case TypeCode.Int16:
                        case TypeCode.UInt16:
                        case TypeCode.Int32:
                            // Signed and unsigned integers up to 16 bits, and Int32, go through
                            // the Long property. UInt32 is excluded here because its upper range
                            // does not fit in Int32.
                            Long = Convert.ToInt32(value);
                            break;

                        case TypeCode.Double:
                            d = Convert.ToDouble(value);
                            if (double.IsNaN(d) || double.IsInfinity(d))
                            {
                                SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                                return;
                            }
                            Double = d;
                            break;
                        case TypeCode.Single:
                            d = Convert.ToDouble(value);
                            if (double.IsNaN(d) || double.IsInfinity(d))
                            {
                                SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                                return;
                            }
                            Double = d;
                            break;
                        // In a strict book the date is stored as a DateString through Date.
                        // Otherwise it is stored as its OLE serial number through Double.
                        case TypeCode.DateTime:
                            {
                                System.DateTime dd = Convert.ToDateTime(value);
                                d = dd.ToOADate();
                                if (double.IsNaN(d) || double.IsInfinity(d))
                                {
                                    SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                                    return;
                                }
                                if (xlsxBookInfo.xlsxBookData.isStrict)
                                    Date = dd;
                                else
                                    Double = d;
                            }
                            break;
                        case TypeCode.Decimal:
                            d = Convert.ToDouble(value);
                            if (double.IsNaN(d) || double.IsInfinity(d))
                            {
                                SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                                return;
                            }
                            Double = d;
                            break;
                        // UInt32 and Int64 both fit in a long and go through the Int64 setter.
                        case TypeCode.UInt32:
                        case TypeCode.Int64:
                            Int64 = Convert.ToInt64(value);
                            break;
                        case TypeCode.UInt64:
                            // UInt64 can exceed long, so it is stored as a double; values above
                            // 2^53 round to the nearest representable double.
                            Double = Convert.ToDouble(value);
                            break;
                        default:
                            // Every other type, including string, bool and char, is written as its
                            // ToString() text. A string of two or more characters starting with
                            // '=' goes to Func as a formula, so a lone "=" stays text.
                            s = value.ToString();
                            if (s.Length > 1 && s[0] == '=')
                            {
                                Func = s;
                            }
                            else
                            {
                                Str = s;
                            }
                            break;
                    }
                }
                catch (Exception)
                {
                    // Exceptions from the conversions or from the delegated setters all surface as
                    // CELL_DATA_IS_NOT_NUMERIC.
                    SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                }

            }
        }

        /// <summary>
        /// XLSX_COREオブジェクトにデータベースアクセスオブジェクトのレコードを設定します
        /// </summary>
        /// <param name="dataSource">データを格納したDataSet</param>
        public void SetDataSource(object dataSource)
        {
            // Copies the first table of a DataSet onto the sheet, with its top-left cell at the
            // current position. The argument must be a DataSet, because of the cast below.
            if (!IsValid()) return;

            if (dataSource == null)
                return;

            ErrorNo error = ErrorNo.NO_ERROR;



            int x = -1, y = -1;
            try
            {
                // If the position cannot be read, the copy falls back to the origin. A -1 on
                // either axis is also mapped to 0 below, so a missing column or row starts at the
                // first one.
                GetCurrentPos(ref x, ref y);
            }
            catch
            {
                x = y = 0;
            }
            System.Data.DataSet ds = (System.Data.DataSet)dataSource;

            if (y == -1)
                y = 0;
            if (x == -1)
                x = 0;
            // Clipping keeps both loop ends below _MAX_ROW and _MAX_COLUMN. Example: y=5 with 10
            // table rows gives rows=15, so sheet rows 5 to 14 receive source rows 0 to 9.
            int rows = Math.Min(ds.Tables[0].Rows.Count + y, _MAX_ROW);
            int cols = Math.Min(ds.Tables[0].Columns.Count + x, _MAX_COLUMN);
            for (int i = y; i < rows; i++)
            {
                for (int j = x; j < cols; j++)
                {
                    // The offsets i-y and j-x map sheet coordinates back to table row and column
                    // indices.
                    object d = ds.Tables[0].Rows[i - y][j - x];

                    // A DataRow returns DBNull.Value for missing fields, which is not null. Such a
                    // field reaches the default case and is written as its empty ToString() text.
                    if (d == null)
                        continue;

                    XlsxCellValue val = new XlsxCellValue();
                    // The mapping follows the Value setter but fills val directly instead of
                    // calling the typed properties. Cells are written one by one with no
                    // variable-name handling or stream-mode check.
                    switch (Type.GetTypeCode(d.GetType()))
                    {
                        case TypeCode.SByte:
                        case TypeCode.Byte:
                        case TypeCode.Int16:
                        case TypeCode.UInt16:
                        case TypeCode.Int32:
                            val.valueType = XlsxCellValueType.Long;
                            val.lVal = Convert.ToInt32(d);
                            break;
                        case TypeCode.UInt64:
                        case TypeCode.Single:
                        case TypeCode.Double:
                        case TypeCode.Decimal:
                            val.valueType = XlsxCellValueType.Double;
                            val.dblVal = Convert.ToDouble(d);
                            // A NaN or infinite number stops the copy at once, and cells already
                            // written stay.
                            if (double.IsNaN(val.dblVal) || double.IsInfinity(val.dblVal))
                            {
                                SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                                return;
                            }
                            break;
                        case TypeCode.DateTime:
                            {
                                DateTime dt = Convert.ToDateTime(d);
                                // Strict books get the date as a DateString in the "s" pattern,
                                // matching the Date setter. Other books get the OLE serial number.
                                if (xlsxBookInfo.xlsxBookData.isStrict)
                                {
                                    val.valueType = XlsxCellValueType.DateString;
                                    val.s = dt.ToString("s");
                                }
                                else
                                {
                                    val.valueType = XlsxCellValueType.Double;
                                    val.dblVal = dt.ToOADate();
                                    if (double.IsNaN(val.dblVal) || double.IsInfinity(val.dblVal))
                                    {
                                        SetError(ErrorNo.CELL_DATA_IS_NOT_NUMERIC);
                                        return;
                                    }
                                }
                            }
                            break;
                        case TypeCode.UInt32:
                        case TypeCode.Int64:
                            val.valueType = XlsxCellValueType.Int64;
                            val.i64Val = Convert.ToInt64(d);
                            break;
                        default:
                            val.valueType = XlsxCellValueType.String;
                            val.s = d.ToString();
                            break;
                    }

                    if (xlsxBookInfo.xlsxSheetData.WriteValue(j, i, val) == false)
                    {
                        error = ErrorNo.CELL_WRITE_ERROR;
                        // This break leaves only the column loop; the check after it ends the row
                        // loop.
                        break;
                    }


                }

                if (error != ErrorNo.NO_ERROR)
                    break;
            }

            SetError(error);
        }

        /// <summary>
        /// Cellのデータのタイプを取得する
        /// </summary>
        /// <value>Cellのデータタイプ</value>
        public int DataType
        {
            // Uses the first cell of the spec and returns GetDataType's code for it.
            get
            {
                if (!IsValid()) return 0;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return 0;
                }

                string basestr = cellString;

                string nextcell = null;
                string calledVarNameFuncName = null;

                Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                return GetDataType(rect.X, rect.Y);
            }
        }

        /// <summary>
        /// セルに関数式を設定します
        /// </summary>
        /// <value>SetFuncのため取得不可</value>
        public string Func
        {
            // A write-only alias of the Formula setter; both pass the text to Func2 with a null
            // second argument.
            set
            {
                Func2(value, null);
            }
        }

        /// <summary>
        /// セルに関数式を設定します
        /// </summary>
        public string Formula
        {
            // Returns the formula text of the first addressed cell, or an empty string when there
            // is no cell or no formula.
            get
            {
                if (!IsValid()) return "";

                string s = "";

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return s;
                }

                string basestr = cellString;

                string nextcell = null;
                string calledVarNameFuncName = null;

                Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                CT_c c = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(rect.X, rect.Y);
                if (c == null)
                {
                    return s;
                }
                // Only formulas flagged as modified are refreshed, so their text reflects any
                // shifted references before it is read.
                if (c.f != null && c.f.formulaCtrl.isModify)
                {
                    c.f.FlashString();      // 行列の挿入・削除で変更した参照を文字列に戻す
                    c.f.LoadCtrlString();
                }

                XlsxCellValue val = new XlsxCellValue();
                c.GetCellValue(ref val);
                // For numeric and FormulaS cells the formula text is taken from val.s when it is
                // non-empty. String, Error and DateString cells always give an empty string here.
                switch (val.valueType)
                {
                    case XlsxCellValueType.Long:
                    case XlsxCellValueType.Int64:
                    case XlsxCellValueType.Double:
                    case XlsxCellValueType.FormulaS:
                        if (val.s != null && val.s.Length > 0)
                            s = val.s;
                        break;
                    case XlsxCellValueType.String:
                    case XlsxCellValueType.Error:
                    case XlsxCellValueType.DateString:
                    default:
                        return s;
                }

                return s;
            }
            set
            {
                Func2(value, null);
            }
        }
        /// <summary>
        /// セルに関数式を設定後、呼出し变数名称をクリアする場合に設定する、
        /// true(クリアする)、false(クリアしない)をセットする
        /// </summary>
        /// <value>true(S),false(G)</value>
        public bool ClearVarNameFlg
        {
            get
            {
                return clearVarNameFlg;
            }
            set
            {
                clearVarNameFlg = value;
            }
        }

        /// <summary>
        /// Excelデータ表示形式取得・設定
        /// </summary>
        /// <value>表示形式の情報</value>
        /// \~English
        /// <summary>
        /// Excel get / set data display format
        /// </summary>
        /// <value>Format</value>
        public string Format
        {
            // Reads the number format of the first addressed cell through GetFormat.
            get
            {
                if (!IsValid()) return "";

                string s = "";

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return s;
                }

                string basestr = cellString;

                string nextcell = null;
                string calledVarNameFuncName = null;

                Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                return GetFormat(rect.X, rect.Y);
            }

            set
            {
                if (!IsValid()) return;

                if (String.IsNullOrEmpty(value))
                    return;

                // The limit applies to the text as given, before the replacements below make it
                // longer.
                if (value.Length > _MAX_FORMAT)
                {
                    SetError(ErrorNo.PARAM_LENGTH_OVER);
                    return;
                }

                // Japanese format keywords and color names are replaced with the English keywords
                // shown, and both cases of the G/標準 token map to General. The replacement is done
                // before the format reaches SetCellStyles.
                value = value.Replace("G/標準", "General");
                value = value.Replace("g/標準", "General");
                value = value.Replace("赤", "Red");
                value = value.Replace("色", "Color");
                value = value.Replace("青", "Blue");
                value = value.Replace("緑", "Green");
                value = value.Replace("黄", "Yellow");
                value = value.Replace("白", "White");
                value = value.Replace("黒", "Black");
                value = value.Replace("水", "Cyan");
                value = value.Replace("紫", "Magenta");

                // SetCellStyles takes a style selector plus a string slot, a double slot and an
                // int slot. Each setter fills only the slot its style uses and leaves the others
                // at "", 0.0 or 0.
                SetCellStyles(CellStyles.Format, value, 0.0, 0);
            }
        }

        /// <summary>
        /// フォント名を設定する、取得不可
        /// </summary>
        public string FontName
        {
            set
            {
                if (!IsValid()) return;

                if (String.IsNullOrEmpty(value))
                    return;

                // Names longer than 32 characters are rejected with an error, while null or empty
                // names are ignored without one.
                if (value.Length > 32)
                {
                    SetError(ErrorNo.PARAM_LENGTH_OVER);
                    return;
                }

                SetCellStyles(CellStyles.FontName, value, 0.0, 0);
            }
        }

        /// <summary>
        /// フォントサイズ(ポイント指定)を設定する、取得不可
        /// </summary>
        public double FontPoint
        {
            set
            {
                if (!IsValid()) return;

                // Sizes outside 1 to 409 points inclusive are rejected, reusing the
                // PARAM_LENGTH_OVER code.
                if (value < 1.0 || value > 409.0)
                {
                    SetError(ErrorNo.PARAM_LENGTH_OVER);
                    return;
                }

                SetCellStyles(CellStyles.FontPoint, "", value, 0);
            }
        }

        /// <summary>
        /// フォント色を設定する、取得不可
        /// </summary>
        public Color FontColor
        {
            set
            {
                if (!IsValid()) return;

                // Masking with 0xFFFFFF keeps red, green and blue and drops alpha; e.g. opaque red
                // 0xFFFF0000 becomes 0x00FF0000. Because the top byte is cleared, this value never
                // overlaps the palette form written by FontColor2.
                SetCellStyles(CellStyles.FontColor, "", 0.0, value.ToArgb() & 0x0ffffff);
            }
        }

        /// <summary>
        /// フォント色を設定する(xlColor = パレット茜, パレットオートカラー指定)、取得不可
        /// </summary>
        public xlColor FontColor2
        {
            set
            {
                if (!IsValid()) return;

                // The palette value is ORed with 0x70000000, the same form that BackColor2
                // returns; e.g. index 3 becomes 0x70000003.
                SetCellStyles(CellStyles.FontColor, "", 0.0, (int)value | 0x70000000);
            }
        }

        /// <summary>
        /// フォントスタイルを設定する、取得不可
        /// </summary>
        public FontStyle FontStyle
        {
            set
            {
                if (!IsValid()) return;

                SetCellStyles(CellStyles.FontStyle, "", 0.0, (int)value);
            }
        }

        public FontULine FontULine
        {
            set
            {
                if (!IsValid()) return;

                SetCellStyles(CellStyles.FontULine, "", 0.0, (int)value);
            }
        }

        /// <summary>
        /// 背景色を設定する、取得不可
        /// </summary>
        public Pattern Pattern
        {
            set
            {
                if (!IsValid()) return;

                SetCellStyles(CellStyles.Pattern, "", 0.0, (int)value);
            }
        }

        /// <summary>
        /// 背景色を設定する、取得不可
        /// </summary>
        public Color ForeColor
        {
            set
            {
                if (!IsValid()) return;

                // Unlike FontColor, the full ARGB value including alpha is passed. The 0xFFFFFFFF
                // mask and the cast back to int leave the bits unchanged.
                SetCellStyles(CellStyles.ForeColor, "", 0.0, (int)(value.ToArgb() & 0xffffffff));
            }
        }

        /// <summary>
        /// 背景色を設定する(xlColor = パレット茜, パレットオートカラー指定)、取得不可
        /// </summary>
        public xlColor ForeColor2
        {
            set
            {
                if (!IsValid()) return;

                // Uses the same 0x70000000 palette form as FontColor2, applied to the ForeColor
                // style.
                SetCellStyles(CellStyles.ForeColor, "", 0.0, (int)value | 0x70000000);
            }
        }

        /// <summary>
        /// セルの背景色
        /// </summary>
        public Color BackColor
        {
            get
            {
                // AttrNo is -1 when the object is invalid, the sheet is missing, the position is
                // out of range or no cell exists. Every one of these reads as white.
                int attrNo = AttrNo;
                if (attrNo == -1)
                    return Color.White;

                CellAttrInfo info = new CellAttrInfo();
                GetAttr(attrNo, ref info);

                // icvBack holds red in its low byte, green in the next byte and blue in the third;
                // e.g. 0x00FF8040 gives R=0x40, G=0x80, B=0xFF. The three-argument FromArgb makes
                // the result fully opaque.
                return Color.FromArgb(info.icvBack & 0xff, (info.icvBack & 0xff00) >> 8, (info.icvBack & 0xff0000) >> 16);
            }
            set
            {
                if (!IsValid()) return;

                // Passes the full ARGB value, as ForeColor does.
                SetCellStyles(CellStyles.BackColor, "", 0.0, (int)(value.ToArgb() & 0xffffffff));
            }
        }

        /// <summary>
        /// セルの背景色
        /// </summary>
        public xlColor BackColor2
        {
            get
            {
                Color color = BackColor;

                int i;
                // Searches the 66 default palette entries for the first whose ARGB equals the
                // background exactly. The background is always opaque, so a palette entry only
                // matches if its alpha is 255.
                for (i = 0; i < 66; i++)
                {
                    if (Tools.GetDefaultPalette(i).ToArgb() == color.ToArgb())
                        break;
                }

                // With no match, the bare 0x70000000 value is returned, the same value that index
                // 0 produces.
                if (i == 66)
                    return (xlColor)0x70000000;
                else
                    return (xlColor)(i | 0x70000000);
            }
            set
            {
                if (!IsValid()) return;

                SetCellStyles(CellStyles.BackColor, "", 0.0, (int)value | 0x70000000);
            }
        }


        public HorizontalAlignment HorizontalAlignment
        {
            set
            {
                if (!IsValid()) return;

                SetCellStyles(CellStyles.HorizontalAlignment, "", 0.0, (int)value);
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            set
            {
                if (!IsValid()) return;

                SetCellStyles(CellStyles.VerticalAlignment, "", 0.0, (int)value);
            }
        }

        public Orientation Orientation
        {
            set
            {
                if (!IsValid()) return;

                SetCellStyles(CellStyles.Orientation, "", 0.0, (int)value);
            }
        }

        public bool WrapText
        {
            set
            {
                if (!IsValid()) return;

                // Booleans go to SetCellStyles as 1 or 0 in the int slot; ShrinkToFit, MergeCells
                // and Locked follow the same rule.
                SetCellStyles(CellStyles.WrapText, "", 0.0, value ? 1 : 0);
            }
        }

        public bool ShrinkToFit
        {
            set
            {
                if (!IsValid()) return;

                SetCellStyles(CellStyles.ShrinkToFit, "", 0.0, value ? 1 : 0);
            }
        }
        /// <summary>
        /// 指定したセル範囲を結合するかどうかを設定する、取得不可
        /// </summary>
        public bool MergeCells
        {
            set
            {
                if (!IsValid()) return;

                SetCellStyles(CellStyles.MergeCells, "", 0.0, value ? 1 : 0);
            }
        }
        /// <summary>
        /// ワークシートのセル保護
        /// </summary>
        public bool Locked
        {
            // Returns true, the locked default, whenever the cell cannot be addressed or found,
            // but returns false when the object itself is invalid.
            get
            {
                if (!IsValid()) return false;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return true;
                }

                string basestr = cellString;

                string nextcell = null;
                string calledVarNameFuncName = null;

                Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                if (rect.X == -1 || rect.Y == -1)
                {
                    SetError(ErrorNo.CELL_OUTOFRANGE);
                    return true;
                }

                CT_c c = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(rect.X, rect.Y);

                if (c == null)
                {
                    SetError(ErrorNo.CELL_DATA_NOT_FOUND);
                    return true;
                }

                CellAttrInfo info = new CellAttrInfo();
                // Presetting fLocked to 1 makes a cell read as locked unless GetAttr clears the
                // flag.
                info.fLocked = 1;

                GetAttr(c.internals, ref info);

                if (info.fLocked == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (!IsValid()) return;

                SetCellStyles(CellStyles.Locked, "", 0.0, value ? 1 : 0);
            }
        }
        /// <summary>
        /// セルをセットした時点で改ページを挿入するか否かを指定する
        /// true　挿入する
        /// false　挿入しない
        /// </summary>
        public bool Break
        {
            // Uses the start of the current spec. It sets a column break when the column is known
            // and a row break when the row is known, so a single cell sets both. SetColBreak and
            // SetRowBreak receive the negation of value as their second argument.
            set
            {
                if (!IsValid()) return;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return;
                }

                int x = -1, y = -1;

                GetCurrentPos(xlsxBookInfo.xlsxBookData, ref x, ref y);

                // Only a position where both axes are -1 counts as out of range, because each axis
                // is handled on its own below.
                if (x == -1 && y == -1)
                {
                    SetError(ErrorNo.CELL_OUTOFRANGE);
                    return;
                }

                int res1 = 0, res2 = 0;
                if (x != -1)
                {
                    res1 = xlsxBookInfo.xlsxSheetData.SetColBreak(x, value ? false : true);
                }

                if (y != -1)
                {
                    res2 = xlsxBookInfo.xlsxSheetData.SetRowBreak(y, value ? false : true);
                }

                // When both calls fail, the row result is reported. A nonzero result is cast
                // directly to ErrorNo, and on success SetError is not called at all.
                if (res1 != 0 || res2 != 0)
                {
                    if (res2 != 0)
                    {
                        SetError((ErrorNo)res2);
                        return;
                    }
                    else
                    {
                        SetError((ErrorNo)res1);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the style index stored in the first addressed cell's internals field, the same
        /// number GetAttr accepts. -1 marks every failure path.
        /// </summary>
        public int AttrNo
        {
            get
            {
                int attrNo = -1;

                if (!IsValid()) return attrNo;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return attrNo;
                }

                string basestr = cellString;

                string nextcell = null;
                string calledVarNameFuncName = null;

                Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                if (rect.X == -1 || rect.Y == -1)
                {
                    SetError(ErrorNo.CELL_OUTOFRANGE);
                    return attrNo;
                }


                CT_c c = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(rect.X, rect.Y);

                if (c == null)
                {
                    SetError(ErrorNo.CELL_DATA_NOT_FOUND);
                    return attrNo;
                }

                return c.internals;
            }
            // Applies a style index to every addressed cell, writing an XFNO-type value through
            // the same multi-piece loop as the value setters. Unlike them, it does not check
            // streamMode and skips text-box definitions instead of writing text to them. Variable
            // failures are reported as CELL_WRITE_ERROR.
            set
            {
                if (!IsValid()) return;

                if (xlsxBookInfo.xlsxSheetData == null)
                {
                    SetError(ErrorNo.THIS_OBJECT_NOT_WORKSHEET);
                    return;
                }

                XlsxCellValue val = new XlsxCellValue();
                val.valueType = XlsxCellValueType.XFNO;
                val.xfno = value;

                string basestr = cellString;
                string nextcell = "";
                string calledVarNameFuncName = "";

                ErrorNo error = ErrorNo.NO_ERROR;

                do
                {
                    if (!String.IsNullOrEmpty(nextcell))
                    {
                        basestr = nextcell;
                    }
                    Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, basestr, ref nextcell, ref calledVarNameFuncName);

                    if (!String.IsNullOrEmpty(calledVarNameFuncName))
                    {
                        int index = -1, range = -1;
                        bool result;
                        if ((result = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(calledVarNameFuncName, ref index, ref range)) == true)
                        {
                            for (int k = 0; k < range; k++)
                            {
                                XlsxVarNameDef varDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(index + k);
                                if (varDef.txtBoxId == 0 || varDef.txBody == null)
                                {
                                    result = xlsxBookInfo.xlsxSheetData.WriteValue(varDef.sx + rect.X, varDef.sy + rect.Y, val);
                                    if (result == false)
                                        break;
                                }
                            }
                        }

                        if (result == false)
                            error = ErrorNo.CELL_WRITE_ERROR;

                        calledVarNameFuncName = "";
                        continue;
                    }

                    if (rect.X == -1 || rect.Y == -1 || rect.X > _MAX_COLUMN || rect.Y > _MAX_ROW)
                    {
                        SetError(ErrorNo.CELL_OUTOFRANGE);
                        return;
                    }

                    for (int i = rect.Y; i <= ((rect.Height != -1) ? rect.Height : rect.Y); i++)
                    {
                        for (int j = rect.X; j <= ((rect.Width != -1) ? rect.Width : rect.X); j++)
                        {
                            if (xlsxBookInfo.xlsxSheetData.WriteValue(j, i, val) == false)
                            {
                                error = ErrorNo.CELL_WRITE_ERROR;
                                break;
                            }
                        }
                        if (error != ErrorNo.NO_ERROR)
                            break;
                    }
                } while (!String.IsNullOrEmpty(nextcell) && error == ErrorNo.NO_ERROR);

                SetError(error);
            }
        }

        /// <summary>
        /// 現在の実行位置(行と列)を取得する
        /// </summary>
        /// <param name="x">実行位置の列(．番地を基点)</param>
        /// <param name="y">実行位置の行(．番地を基点)</param>
        public void GetCurrentPos(ref int x, ref int y)
        {
            // x and y stay untouched when the object is invalid. Otherwise both are set, and both
            // become -1 when no position exists.
            if (!IsValid()) return;

            int ix = 0, iy = 0;

            if (!GetCurrentPos(xlsxBookInfo.xlsxBookData, ref ix, ref iy))
            {
                x = y = -1;
                return;
            }

            x = ix;
            y = iy;
        }

        /// <summary>
        /// 現在のセル指定の開始位置(変数名は変数の位置に移動量を加えた位置)を取得する
        /// </summary>
        /// <param name="bookData">ブックデータ</param>
        /// <param name="x">列</param>
        /// <param name="y">行</param>
        /// <returns>位置が無いときはfalse</returns>
        internal bool GetCurrentPos(XlsxBookData bookData, ref int x, ref int y)
        {
            // GetCellScope's X and Y give the start column and start row. Either can be -1 on its
            // own, and the method returns false only when both are.
            Rectangle rect = GetCellScope();

            x = rect.X;
            y = rect.Y;
            return (x != -1 || y != -1);
        }

        /// <summary>
        /// 指定セルのデータのタイプを取得する(GetReadBinと同じ値)
        /// </summary>
        /// <param name="x">列</param>
        /// <param name="y">行</param>
        /// <returns>0:データ無し 1:文字列 2:実数 3:整数・論理値</returns>
        private int GetDataType(int x, int y)
        {
            // Strings and formulas (FormulaS, FormulaV) give 1, doubles and date strings give 2,
            // and Long, Int64 and Boolean give 3. A missing cell or any other type gives 0.
            CT_c c = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(x, y);
            if (c == null)
            {
                return 0;
            }

            XlsxCellValue val = new XlsxCellValue();
            c.GetCellValue(ref val);
            switch (val.valueType)
            {
                case XlsxCellValueType.String:
                case XlsxCellValueType.FormulaS:
                case XlsxCellValueType.FormulaV:
                    return 1;
                case XlsxCellValueType.Double:
                case XlsxCellValueType.DateString:
                    return 2;
                case XlsxCellValueType.Long:
                case XlsxCellValueType.Int64:
                case XlsxCellValueType.Boolean:
                    return 3;
                default:
                    return 0;
            }
        }
    }

}
