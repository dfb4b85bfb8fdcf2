/*
 * Read-only accessors on the partial XlsxCore class that pull page setup, cell values, number
 * formats, column and row sizes, page breaks, the colour palette, fonts and drawing shapes out of
 * xlsxBookInfo and flatten them into integers, strings and ref parameters. Sheet-level getters
 * read xlsxBookInfo.xlsxSheetData, while format, xf, font and palette getters read
 * xlsxBookInfo.xlsxBookData. Every method first returns early when IsValid() is false. Most sheet
 * getters then call SetError with ErrorNo.CANNOTACCESS and return when no sheet data is loaded,
 * which leaves ref outputs as the caller passed them. Two sequences keep state between calls:
 * GetReadBin walks cells with a cursor that offset 0 rewinds, and GetShapeCount resets a position
 * that GetShapeType increments.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using JalvoRia.Xlsx;
using JalvoRia.ExcelCreator;



namespace JalvoRia.ExcelCreator.Xlsx
{
    public partial class XlsxCore : IDisposable
    {
        /// <summary>
        /// Reads the paper dimensions and paper name from the sheet's binary printer settings
        /// block. Each size is a 16-bit value read with BitConverter.ToInt16 at a fixed byte offset
        /// and widened into the Int32 output.
        /// </summary>
        public void GetPaperSize(ref Int32 height, ref Int32 width, ref string paperName)
        {
            if (IsValid() == false) return;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }

            XlsxPrinterSettingsBin printerSettingsBin = new XlsxPrinterSettingsBin();
            xlsxBookInfo.xlsxSheetData.GetPrinterSettingsBin(ref printerSettingsBin);
            // GetPrinterSettingsBin fills the struct in place. A size of 0 means there is no
            // settings block, and then every output keeps the caller's value.
            if (printerSettingsBin.size != 0)
            {
                Byte[] asIntBuffer = new Byte[2];
                Array.Copy(printerSettingsBin.data, 80, asIntBuffer, 0, 2);
                height = BitConverter.ToInt16(asIntBuffer, 0);
                asIntBuffer = new Byte[2];
                Array.Copy(printerSettingsBin.data, 82, asIntBuffer, 0, 2);
                width = BitConverter.ToInt16(asIntBuffer, 0);

                asIntBuffer = new Byte[2];
                Array.Copy(printerSettingsBin.data, 76, asIntBuffer, 0, 2);
                Int16 size = BitConverter.ToInt16(asIntBuffer, 0);

                // The pair 2970 by 2100 is reported as 0 by 0, so callers get zero sizes for that
                // paper instead of its dimensions.
                if ((height == 2970) && (width == 2100))
                {
                    height = 0;
                    width = 0;
                }

                //papername
                asIntBuffer = new Byte[64];
                // The name is a 64-byte UTF-16 field (32 characters) at offset 102.
                // Encoding.Unicode keeps any trailing NUL characters, so they are cut below.
                Array.Copy(printerSettingsBin.data, 102, asIntBuffer, 0, 64);
                paperName = Encoding.Unicode.GetString(asIntBuffer);
                // Text is cut at the first NUL, so "ABC\0\0" becomes "ABC". IndexOf returns 0 when
                // the field starts with NUL, which falls to the second branch and gives an empty
                // name.
                if (paperName.IndexOf('\0') > 0)
                    paperName = paperName.Substring(0, paperName.IndexOf('\0'));
                else if (string.IsNullOrEmpty(paperName) == false && (paperName[0] == '\0'))
                    paperName = "";
            }
        }

        /// <summary>
        /// Fetches the six page margins, multiplies each by 25.4 and rounds with Math.Round's
        /// default midpoint-to-even rule. The Rectangle is used as four slots rather than a shape:
        /// X is left, Y is top, Width is right and Height is bottom. For example, left 0.75 gives
        /// 19.05, stored as 19, and header 0.3 gives 7.62, stored as 8.
        /// </summary>
        public void GetMargin(ref System.Drawing.Rectangle margin, ref short header, ref short footer)
        {
            if (IsValid() == false) return;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }

            double left = 0;
            double right = 0;
            double top = 0;
            double bottom = 0;
            double headeri = 0;
            double footeri = 0;


            xlsxBookInfo.xlsxSheetData.GetPageMargins(ref left, ref right, ref top, ref bottom, ref headeri, ref footeri);

            margin.X = (int)Math.Round(left * 25.4, 0);
            margin.Y = (int)Math.Round(top * 25.4, 0);
            margin.Width = (int)Math.Round(right * 25.4, 0);
            margin.Height = (int)Math.Round(bottom * 25.4, 0);
            header = (short)Math.Round(headeri * 25.4, 0);
            footer = (short)Math.Round(footeri * 25.4, 0);
        }
        /// <summary>
        /// get header, footer string with formatcode.
        /// </summary>
        public void GetHeaderFooter2(ref string header, ref string footer)
        {
            if (IsValid() == false) return;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }

            header = xlsxBookInfo.xlsxSheetData.GetHeaderString(0);
            footer = xlsxBookInfo.xlsxSheetData.GetFooterString(0);

        }

        /// <summary>
        /// Cursor-style cell reader. The caller passes offset 0 on the first call to rewind the
        /// sheet with top(), then calls again with the x and y this call returned. nextOffset
        /// becomes 1 on a rewind and -1 once next() finds no further cell, which is the loop's stop
        /// signal. dataType is 0 for style only, 1 for string, 2 for double and 3 for integer or
        /// boolean. Outputs that the matched case does not write keep the caller's values.
        /// </summary>
        public void GetReadBin(ref Int32 x, ref Int32 y, ref Int32 xfno, ref String stringData, ref Int32 dataType,
                           ref Double dbldata, ref Int32 intData, ref string formula, Int32 offset, ref Int32 nextOffset)
        {
            if (IsValid() == false) return;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }


            // Any non-zero offset skips the rewind and continues from where the previous next()
            // call left the sheet's cursor.
            if (offset == 0)
            {
                xlsxBookInfo.xlsxSheetData.top();
                nextOffset = 1;   // top
            }

            CT_row row = new CT_row();
            CT_c cell = new CT_c();
            // next() works on copies, so x and y change only when a cell was found. On the final,
            // failing call the caller's last position is left intact.
            Int32 nextX = x;
            Int32 nextY = y;
            if (xlsxBookInfo.xlsxSheetData.next(ref nextX, ref nextY, ref row, ref cell))
            {
                XlsxCellValue xlsxCellValue = new XlsxCellValue();
                cell.GetCellValue(ref xlsxCellValue);

                switch(xlsxCellValue.valueType)
                {
                    // A cell that has only a style index reports dataType 0 and no value. Every
                    // case maps an xfno of -1 to style 0.
                    case XlsxCellValueType.XFNO:
                        dataType = 0;
                        xfno = xlsxCellValue.xfno != -1 ? xlsxCellValue.xfno : 0;
                        break;
                    case XlsxCellValueType.Long:
                        dataType = 3;
                        intData = (int)xlsxCellValue.lVal;
                        // formula is written only when the cell carries formula text in s. A value
                        // cell read after a formula cell therefore keeps the earlier formula
                        // unless the caller clears it.
                        if (string.IsNullOrEmpty(xlsxCellValue.s) == false)
                        {
                            formula = xlsxCellValue.s;
                        }
                        xfno = xlsxCellValue.xfno != -1 ? xlsxCellValue.xfno : 0;
                        break;
                    case XlsxCellValueType.Double:
                        dataType = 2;
                        dbldata = (double)xlsxCellValue.dblVal;
                        if(string.IsNullOrEmpty(xlsxCellValue.s) == false)
                        {
                            formula = xlsxCellValue.s;
                        }
                        xfno = xlsxCellValue.xfno != -1 ? xlsxCellValue.xfno : 0;
                        break;
                    // Booleans share dataType 3 with longs and arrive in intData as 1 or 0.
                    case XlsxCellValueType.Boolean:
                        dataType = 3;
                        intData = xlsxCellValue.bVal ? 1 : 0;
                        xfno = xlsxCellValue.xfno != -1 ? xlsxCellValue.xfno : 0;
                        break;
                    case XlsxCellValueType.String:
                        dataType = 1;
                        stringData = xlsxCellValue.s;
                        xfno = xlsxCellValue.xfno != -1 ? xlsxCellValue.xfno : 0;
                        break;
                    case XlsxCellValueType.FormulaS:
                        dataType = 1;
                        stringData = xlsxCellValue.strVal;
                        if (string.IsNullOrEmpty(xlsxCellValue.s) == false)
                        {
                            formula = xlsxCellValue.s;
                        }
                        xfno = xlsxCellValue.xfno != -1 ? xlsxCellValue.xfno : 0;
                        break;
                    // This kind reports dataType 1 but fills both dbldata and stringData, so both
                    // outputs carry a value.
                    case XlsxCellValueType.FormulaV:
                        dataType = 1;
                        dbldata = xlsxCellValue.dblVal;
                        stringData =xlsxCellValue.strVal;
                        xfno = xlsxCellValue.xfno != -1 ? xlsxCellValue.xfno : 0;
                        break;
                    case XlsxCellValueType.DateString:
                        dataType = 2;
                        // Convert.ToDateTime parses s with the current culture and throws
                        // FormatException on text it cannot parse. ToOADate then gives a serial
                        // number in which noon of any day ends in .5.
                        dbldata = Convert.ToDateTime(xlsxCellValue.s).ToOADate();
                        xfno = xlsxCellValue.xfno != -1 ? xlsxCellValue.xfno : 0;
                        break;
                    // Unrecognised value types leave dataType and all value outputs untouched, but
                    // x and y still advance.
                    default:
                        break;
                }

                // to next cell position
                x = nextX;
                y = nextY;
            }
            else
            {
                nextOffset = -1;     // following is not exist
            }
        }

        /// <summary>
        /// Resolves a number format id to its format code. A custom numFmt entry in the book wins;
        /// otherwise ids 1 through _MAX_BUILTINFMT map to built-in codes. Id 0, negative ids and
        /// larger ids with no custom entry return an empty string.
        /// </summary>
        public string GetFormat(Int32 fmtNo)
        {
            if (IsValid() == false) return "";
            CT_numFmt numfmt = xlsxBookInfo.xlsxBookData.GetNumFmtId(fmtNo);
            string fmt = "";
            if (numfmt == null && fmtNo > 0 && fmtNo <= _MAX_BUILTINFMT)
            { // inline.
                fmt = CT_numFmt.GetBuiltinNumFmt(fmtNo);
            }
            else if (numfmt != null)
            {
                fmt = numfmt.numFmtKey.formatCode;
            }
            return fmt;
        }

        /// <summary>
        /// Same resolution as the overload that takes an id, but starting from a cell. The cell's
        /// xf index gives the xf record, and that record's numFmtId is then resolved. A missing
        /// cell or xf returns an empty string.
        /// </summary>
        public string GetFormat(Int32 x, Int32 y)
        {
            if (IsValid() == false) return "";

            CT_c cell = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(x, y);
            if (cell == null) { return ""; }
            XlsxCellValue xlsxCellValue = new XlsxCellValue();
            cell.GetCellValue(ref xlsxCellValue);

            CT_xf xf = xlsxBookInfo.xlsxBookData.GetXf(xlsxCellValue.xfno);
            if (xf == null) { return ""; }
            XFKey xfKey = xf.xfKey;

            CT_numFmt numfmt = xlsxBookInfo.xlsxBookData.GetNumFmtId(xfKey.numFmtId);
            string fmt = "";
            if (numfmt == null && xfKey.numFmtId > 0 && xfKey.numFmtId <= _MAX_BUILTINFMT)
            { // inline.
                fmt = CT_numFmt.GetBuiltinNumFmt(xfKey.numFmtId);
            }
            else if (numfmt != null)
            {
                fmt = numfmt.numFmtKey.formatCode;
            }
            return fmt;
        }
        /// <summary>
        /// Returns the numFmtId of the cell's xf, with two different failure values: -1 when the
        /// core is invalid or no cell exists at x,y, and 0 when the cell's xf cannot be found.
        /// </summary>
        public Int32 GetFormatNo(Int32 x, Int32 y)
        {
            if (IsValid() == false) return -1;

            CT_c cell = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(x, y);
            if (cell == null) { return -1; }

            XlsxCellValue xlsxCellValue = new XlsxCellValue();
            cell.GetCellValue(ref xlsxCellValue);
            CT_xf xf = xlsxBookInfo.xlsxBookData.GetXf(xlsxCellValue.xfno);
            if (xf == null) { return 0; }
            return xf.xfKey.numFmtId;
        }
        /// <summary>
        /// Prepares the value text for Format.FormatString and tidies its result. For numeric
        /// dataType 2 and 3 the text gets a \x0001 prefix. When no text is given, the prefix is
        /// followed by dblData.ToString() in the current culture, so 3.5 becomes \x0001 followed by
        /// "3.5". color is overwritten only when FormatString reports something other than -1, and
        /// isDateTime is passed straight through.
        /// </summary>
        public string FormatCellData(int dataType, string stringData, double dblData, string format, int formatNo, bool formatMode, ref int color, ref bool isDateTime)
        {
            if (IsValid() == false) return "";

            int TmpColor = -1;

            StringBuilder s = new StringBuilder(stringData);
            if(dataType == 2 || dataType == 3)
            {
                if (string.IsNullOrEmpty(stringData))
                {
                    s = new StringBuilder((new string('\x0001',1))); // add "\x0001"
                    s = s.Append(dblData.ToString());
                }
                else
                {
                    s = s.Insert(0, new string('\x0001', 1)); // add "\x0001"
                }
            }
            StringBuilder f = new StringBuilder(JalvoRia.ExcelCreator.Format.FormatString(s.ToString(), dblData, format, formatNo, ref TmpColor, ref isDateTime, formatMode));
            if (f.Length == 0) { return f.ToString(); }
            if (TmpColor != -1) { color = TmpColor; }
            // A result that starts with NUL is returned as is. Otherwise the first character is
            // dropped for numeric types, or for any type when it is 0x02; for example, \x0002
            // followed by "abc" from a string cell returns "abc".
            if (f[0] != '\0')
            {
                if ((dataType == 2) || (dataType == 3) || f[0] == 0x02)
                {
                    f = f.Remove(0, 1);
                }
            }
            return f.ToString();
        }
        /// <summary>
        /// Returns 0 both on failure and when the sheet reports style 0, so the two cases can only
        /// be told apart through the error state.
        /// </summary>
        public Int32 GetColXfNo(Int32 col)
        {
            if (IsValid() == false) return 0;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return 0;
            }
            return xlsxBookInfo.xlsxSheetData.GetColXfNo(col); ;
        }
        /// <summary>
        /// Looks for a width in this order: the column's own width, then the sheet default (index
        /// -1), then GetDefaultColWidth() divided by 256. A width of exactly 0 is returned
        /// unchanged. Otherwise a width of 1.625 or more loses 0.625, a smaller positive width is
        /// divided by 1.625, and the value is rounded to two decimals. For example, 9.140625
        /// becomes 8.515625, then 852 hundredths, returned as 8.52; 1.0 becomes 0.615, returned as
        /// 0.62.
        /// </summary>
        public Double GetColWidth(Int32 col)
        {
            if (IsValid() == false) return 0;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return 0;
            }

            // -1 is the starting value, and a value still negative after the call is treated as
            // not set.
            Double d = -1;
            xlsxBookInfo.xlsxSheetData.GetColWidth(col, ref d);
            if (d == 0) { return d; }
            else if (d < 0)
            {
                xlsxBookInfo.xlsxSheetData.GetColWidth(-1, ref d);
                if (d < 0)
                {
                    d = this.GetDefaultColWidth() / 256;
                }
            }

            Double tmp = (Double)d;
            if (tmp >= 1.625) tmp = tmp - 0.625;
            else if (tmp > 0) tmp = tmp / 1.625;

            // Adding 0.5 before the long cast truncates rounds positive values half up to
            // hundredths.
            d = (((long)(tmp * 100 + (d < 0 ? -0.5 : 0.5))) / 100.0);

            return d;
        }
        /// <summary>
        /// Fills colWidth[0..col-1] with widths in 1/256 units. Every slot first gets the sheet
        /// default width times 256, or GetDefaultColWidth() unscaled when no default is set. Then
        /// each col element that has a width overrides its internalMin..internalMax range, and
        /// hidden columns get 0. The array must hold at least col entries, and range indexes at or
        /// beyond col are skipped. For example, width "8.43" gives 2158. When col is 0, nothing is
        /// written.
        /// </summary>
        public void GetColWidthEx(ref Int32[] colWidth, Int32 col)
        {
            if (IsValid() == false) return;

            if (col == 0) { return; }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }
            int colWidthIndex;
            int colSize = xlsxBookInfo.xlsxSheetData.GetColCount();

            // set default width
            double d = -1;
            xlsxBookInfo.xlsxSheetData.GetColWidth(-1, ref d);
            Int32 tmp = (d >= 0 ? (Int32)(d * 256) : (Int32)GetDefaultColWidth());
            for (colWidthIndex = 0; colWidthIndex < col; colWidthIndex++)
                colWidth[colWidthIndex] = tmp;

            for (colWidthIndex = 0; colWidthIndex < colSize; colWidthIndex++)
            {
                CT_col xlsxCol = xlsxBookInfo.xlsxSheetData.GetCol(colWidthIndex);
                if (XlsxBaseAttr.IsValid(xlsxCol.width))
                {
                    if (XlsxBaseAttr.IsValid(xlsxCol.hidden)) // non-display -> 0
                        tmp = 0;
                    else
                        tmp = (Int32)(double.Parse(xlsxCol.width.value, CultureInfo.InvariantCulture) * 256);

                    // internalMin and internalMax are used directly as array indexes. Where ranges
                    // overlap, later col elements overwrite earlier ones.
                    for (int tmpCol = xlsxCol.internalMin; tmpCol <= xlsxCol.internalMax; tmpCol++)
                    {
                        if (tmpCol < col)
                            colWidth[tmpCol] = tmp;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the row's height, or the sheet's default height (row index -1) when the row
        /// reports -1. Any other value, including 0, is returned as is.
        /// </summary>
        public Double GetRowHeight(Int32 row)
        {
            if (IsValid() == false) return 0;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return 0;
            }
            double ret = 0;
            xlsxBookInfo.xlsxSheetData.GetRowHeight(row, ref ret);
            if (ret == -1)
            {
                xlsxBookInfo.xlsxSheetData.GetRowHeight(-1, ref ret);
            }

            return ret;
        }

        /// <summary>
        /// Fills rowHeight[0..row-1] with heights times 100. Every slot first gets the default
        /// height; then each stored row with a hidden flag or an explicit ht overrides its ry slot,
        /// and hidden rows get 0. Only rows whose ry is below row are written; for example, ht "15"
        /// gives 1500. When row is 0, nothing is written.
        /// </summary>
        public void GetRowHeightEx(Int32[] rowHeight, Int32 row)
        {
            if (IsValid() == false) return;

            if (row == 0) { return; }
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }
            double d = 0;
            xlsxBookInfo.xlsxSheetData.GetRowHeight(-1, ref d, true);
            // The cast truncates, so a default of 14.999 gives 1499.
            Int32 tmp = (Int32)(d * 100);
            int rowIndex;
            for (rowIndex = 0; rowIndex < row; rowIndex++)
                rowHeight[rowIndex] = tmp;

            int rowSize = xlsxBookInfo.xlsxSheetData.GetRowCount();
            for (rowIndex = 0; rowIndex < rowSize; rowIndex++)
            {
                CT_row row1 = xlsxBookInfo.xlsxSheetData.GetRow(rowIndex);

                if (XlsxBaseAttr.IsValid(row1.hidden) || XlsxBaseAttr.IsValid(row1.ht))
                {
                    if (row > row1.ry)
                    {
                        if (XlsxBaseAttr.IsValid(row1.hidden))
                        {
                            rowHeight[row1.ry] = 0;
                        }
                        else
                        {
                            rowHeight[row1.ry] = (Int32)((double.Parse(row1.ht.value, CultureInfo.InvariantCulture) * 100));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// vCount counts column breaks and hCount counts row breaks. GetVBreak and GetHBreak read
        /// those same lists by index, so these counts bound their count argument.
        /// </summary>
        public void GetBreakCount(ref Int32 vCount, ref Int32 hCount)
        {
            if (IsValid() == false) return;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }
            vCount = xlsxBookInfo.xlsxSheetData.GetColBreaksCount();
            hCount = xlsxBookInfo.xlsxSheetData.GetRowBreaksCount();
        }
        /// <summary>
        /// Copies the first count column break positions into vBreak, which must have at least
        /// count slots. Each position is fetched separately by index.
        /// </summary>
        public void GetVBreak(Int32[] vBreak, Int32 count)
        {
            if (IsValid() == false) return;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }

            for (int i = 0; i < count; i++)
            {
                Int32 tmp = 0;
                xlsxBookInfo.xlsxSheetData.GetColBreak(i, ref tmp);
                vBreak[i] = tmp;
            }
        }
        /// <summary>
        /// Row-break counterpart of GetVBreak. hBreak must have at least count slots.
        /// </summary>
        public void GetHBreak(Int32[] hBreak, Int32 count)
        {
            if (IsValid() == false) return;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }

            for (int i = 0; i < count; i++)
            {
                Int32 tmp = 0;
                xlsxBookInfo.xlsxSheetData.GetRowBreak(i, ref tmp);
                hBreak[i] = tmp;
            }
        }

        /// <summary>
        /// get sheet print mode.
        /// </summary>
        /// <param name="order">printing order</param>
        /// <param name="center">vertical or horizontal centering</param>
        public void GetSheetMode(ref Int32 order, ref Int32 center)
        {
            if (IsValid() == false) return;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }

            // These three outputs of GetPageSetup land in locals and are discarded. Only order,
            // from GetPageSetup, and center, from GetPrintOptions, reach the caller.
            Int32 pageOrder = -1;
            Int32 vCentered = -1;
            Int32 hCentered = -1;
            xlsxBookInfo.xlsxSheetData.GetPageSetup(ref pageOrder, ref vCentered, ref hCentered, ref order);
            xlsxBookInfo.xlsxSheetData.GetPrintOptions(ref center);
        }

        /// <summary>
        /// Builds a 64-entry Color array from the book's palette, stores it in the colorPalettes
        /// field in place of any earlier array, and returns that same array. Each rgb hex string is
        /// parsed to an integer and split by shifting 16 and 8 bits, and each part is masked with
        /// _MAX_FORMAT, which also serves as alpha. Slots past the palette's size stay
        /// default(Color). An empty palette returns null and leaves the field cleared.
        /// </summary>
        public System.Drawing.Color[] GetColorPalette()
        {
            if (IsValid() == false) return null;

            if (this.colorPalettes != null)
            {
                this.colorPalettes = null;
            }

            int paletteSize;
            paletteSize = xlsxBookInfo.xlsxBookData.GetPaletteCount();
            if (paletteSize <= 0)
            {
                return null;
            }

            this.colorPalettes = new System.Drawing.Color[64];
            for (int i = 0; i < 64 && i < paletteSize; i ++)
            {
                Int32 color = (Int32)XlsxShared.hexToUint(xlsxBookInfo.xlsxBookData.GetPalette(i).rgb.value);
                this.colorPalettes[i] = System.Drawing.Color.FromArgb(_MAX_FORMAT, (_MAX_FORMAT & (color >> 0x10)), (_MAX_FORMAT & (color >> 8)), (_MAX_FORMAT & color));
            }
            return this.colorPalettes;
        }


        /// <summary>
        /// Looks up the font record by number; when none exists, every output keeps the caller's
        /// value. fontStyle is rebuilt from zero as bits: 0x01 when attr.b is non-zero, 0x02 for
        /// attr.i, 0x04 for strike, 0x08 for vertAlign 2 and 0x10 for vertAlign 3. For example, b
        /// and strike together give 0x05. fontULine is written only when u is non-zero.
        /// </summary>
        public void GetFont(Int32 fontNo, ref string fontName, ref Double fontPoint, ref Int32 fontColor, ref Int32 fontStyle, ref Int32 fontULine)
        {
            if (IsValid() == false) return;

            CT_font font = xlsxBookInfo.xlsxBookData.GetFont(fontNo);
            if (font == null) { return; }

            FontKey fontKey = font.fontKey;
            
            fontName = fontKey.name;
            fontPoint = fontKey.attr.sz;
            fontColor = (int)GetColor(fontKey.attr.col, false);

            fontStyle = 0;
            if( fontKey.attr.b != 0) { fontStyle = fontStyle | 0x01; };
            if( fontKey.attr.i != 0) { fontStyle = fontStyle | 0x02; };
            if( fontKey.attr.strike != 0) { fontStyle = fontStyle | 0x04; };
            if( fontKey.attr.vertAlign == 2) { fontStyle = fontStyle | 0x08; };
            if( fontKey.attr.vertAlign == 3) { fontStyle = fontStyle | 0x10; };
            if (fontKey.attr.u != 0) { fontULine = fontKey.attr.u; }
        }

        /// <summary>
        /// Reports the xf, number format and font counts, clamping any negative count to 0.
        /// </summary>
        public void GetAttrCount(ref Int32 attr, ref Int32 format, ref Int32 font)
        {
            if (IsValid() == false) return;

            attr = xlsxBookInfo.xlsxBookData.GetXfCount();
            if (attr < 0) { attr = 0; }

            format = xlsxBookInfo.xlsxBookData.GetNumFmtCount();
            if (format < 0) { format = 0; }

            font = xlsxBookInfo.xlsxBookData.GetFontCount();
            if (font < 0) { font = 0; }
        }

        /// <summary>
        /// Starts shape enumeration: count is the sheet's drawing count and pos is reset to 0.
        /// </summary>
        public void GetShapeCount(ref Int32 count, ref Int32 pos)
        {
            if (IsValid() == false) return;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }

            count = (int)xlsxBookInfo.xlsxSheetData.GetDrawCount();
            pos = 0;
        }

        /// <summary>
        /// Reports every shape as type 0. Its only other effect is moving pos forward by one, so
        /// repeated calls step pos from 0 up to the count from GetShapeCount.
        /// </summary>
        public void GetShapeType(ref Int32 shapeType, ref Int32 pos)
        {
            if (IsValid() == false) return;

            shapeType = 0;
            pos++;
        }

        /// <summary>
        /// Converts the drawing at index pos into SHAPEDATA and SHAPEPOSITION. When GetDrawValue
        /// returns null, both structures are left as passed. Colours, line and arrow settings,
        /// fill, picture bytes, text box state and text margins go into shapeData; the anchor cells
        /// and offsets go into shapePosition.
        /// </summary>
        public void GetShapeData(Int32 pos, ref SHAPEDATA shapeData, ref SHAPEPOSITION shapePosition)
        {
            if (IsValid() == false) return;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.CANNOTACCESS);
                return;
            }
            XlsxDrawValue tdrdw = xlsxBookInfo.xlsxSheetData.GetDrawValue(pos);
            if (tdrdw != null)
            {
                shapeData.shapeType = tdrdw.ShapeType;
                // Both adjust points start at 0. The shape types listed below then get preset
                // values, and any "val" guides in avLst override those presets afterwards.
                shapeData.yellowPoint1 = shapeData.yellowPoint2 = 0;
                #region yellowPoint
                switch ((xlsxShapeType)(shapeData.shapeType))
                {
                    case xlsxShapeType.leftArrow:
                        shapeData.yellowPoint1 = 5400;
                        break;
                    case xlsxShapeType.rightArrow:
                        shapeData.yellowPoint1 = 5400;
                        break;
                    case xlsxShapeType.rightArrowCallout:
                        shapeData.yellowPoint1 = 3600;
                        break;
                    case xlsxShapeType.flowChart_Delay:
                        shapeData.yellowPoint1 = 6326;
                        break;
                    case xlsxShapeType.actionButtonHome:
                        shapeData.yellowPoint1 = 10800;
                        break;
                    case xlsxShapeType.mathMinus:
                        shapeData.yellowPoint1 = 5400;
                        break;
                    case xlsxShapeType.mathPlus:
                        shapeData.yellowPoint1 = 5400;
                        break;
                    case xlsxShapeType.star5:
                        shapeData.yellowPoint1 = 5400;
                        break;
                    case xlsxShapeType.star4:
                        shapeData.yellowPoint1 = 5400;
                        break;
                    case xlsxShapeType.downArrow:
                        shapeData.yellowPoint1 = 2700;
                        break;
                    case xlsxShapeType.upArrow:
                        shapeData.yellowPoint1 = 18900;
                        break;
                    case xlsxShapeType.flowChart_StoredData:
                        shapeData.yellowPoint1 = 3600;
                        break;
                    case xlsxShapeType.trapezoid:
                        shapeData.yellowPoint1 = 1800;
                        break;
                    case xlsxShapeType.right:
                        shapeData.yellowPoint1 = 3600;
                        break;
                    case xlsxShapeType.flowChart_ExternalStorage:
                        shapeData.yellowPoint1 = 1800;
                        break;
                    case xlsxShapeType.flowChart_Manual_Operation:
                        shapeData.yellowPoint1 = 1800;
                        break;
                    case xlsxShapeType.flowChart_ManualInput:
                        shapeData.yellowPoint1 = 1800;
                        shapeData.yellowPoint2 = 10800;
                        break;
                    case xlsxShapeType.flowChart_Terminator:
                        shapeData.yellowPoint1 = 1800;
                        shapeData.yellowPoint2 = 10800;
                        break;
                }
                // The second guide sets yellowPoint2 when its formula starts with "val" in any
                // case. Text from index 4 on is parsed and scaled by 216/1000 in integer
                // arithmetic, so "val 50000" gives 10800. A failed parse leaves result at 0, so
                // the point becomes 0.
                if (tdrdw.avLst.gd.Count > 1)
                {
                    XlsxDrawAvLst_gd gdTmp;
                    gdTmp = tdrdw.avLst.gd[1];
                    if (gdTmp != null && String.Compare(gdTmp.fmla, 0, "val", 0, 3, true) == 0)
                    {
                        Int32 result = 0;
                        Int32.TryParse(gdTmp.fmla.Substring(4), out result);
                        shapeData.yellowPoint2 = (result * 216 / 1000);
                    }
                }
                // The first guide sets yellowPoint1 the same way, and each guide touches only its
                // own point.
                if (tdrdw.avLst.gd.Count > 0)
                {
                    XlsxDrawAvLst_gd gdTmp;
                    gdTmp = tdrdw.avLst.gd[0];
                    if (gdTmp != null && String.Compare(gdTmp.fmla, 0, "val", 0, 3, true) == 0)
                    {
                        Int32 result = 0;
                        Int32.TryParse(gdTmp.fmla.Substring(4), out result);
                        shapeData.yellowPoint1 = (result * 216 / 1000);
                    }
                }
                #endregion

               
                // Each optional enumeration string maps to its index through GetIndex, and a null
                // string maps to 0. The dash and arrow-type fields below follow the same rule.
                shapeData.lineCap = tdrdw.ln.cap != null ? ST_LineCapValues.GetIndex(tdrdw.ln.cap) : 0;

                // Line colour priority: no fill gives -1, then a theme colour adjusted by its
                // lumMod, lumOff and shade values, then an explicit hex RGB. The last fallback is
                // the theme colour named by the style's line reference, with zero adjustments.
                if (tdrdw.ln.isNoFill)
                {
                    shapeData.lineColor = -1;
                }
                else if (tdrdw.ln.solidFill.schemeClr_val != 0)
                {
                    // theme line color
                    shapeData.lineColor = (int)GetSchemeColor(
                        Tools.GetColorRGB(GetThemeSchemeColorFromIndex(tdrdw.ln.solidFill.schemeClr_val)),
                        tdrdw.ln.solidFill.schemeClr_lumMod_val,
                        tdrdw.ln.solidFill.schemeClr_lumOff_val,
                        tdrdw.ln.solidFill.schemeClr_shade_val
                    );
                }
                else if (tdrdw.ln.solidFill.srgbClr_val != null && tdrdw.ln.solidFill.srgbClr_val.Length != 0)
                {
                    shapeData.lineColor = Tools.GetColorRGB((int)XlsxShared.hexToUint(tdrdw.ln.solidFill.srgbClr_val));
                }
                else
                {
                    shapeData.lineColor = (int)GetSchemeColor(
                        Tools.GetColorRGB(GetThemeSchemeColorFromIndex(tdrdw.style.lnRef.schemeClr_val)),
                        0, 0);
                }
                shapeData.lineDash = tdrdw.ln.prstDash != null ? ST_PresetLineDashValues.GetIndex(tdrdw.ln.prstDash) : 0;

                // A cmpd of -1 means unset and maps to 0; other values shift down by one, so 2
                // becomes 1.
                shapeData.lineStyle = (tdrdw.ln.cmpd == -1 ? 0 : tdrdw.ln.cmpd - 1);
                // A zero width is replaced by 9525, so lineWidth is never 0.
                shapeData.lineWidth = (tdrdw.ln.w == 0 ? 9525 : tdrdw.ln.w);
                // Rotation uses integer division by 60000, so 5400000 gives 90.
                shapeData.angle = (tdrdw.xfrm_rot != 0) ? (tdrdw.xfrm_rot / 60000) : 0;
                shapeData.flipH = tdrdw.isFlipH ? true : false;
                shapeData.flipV = tdrdw.isFlipV ? true : false;

                shapeData.drawType = (Int32)(tdrdw.DrawType);

                shapeData.arrowStyleS = (tdrdw.ln.headEnd_type != null ? ST_LineEndTypes.GetIndex(tdrdw.ln.headEnd_type) : 0);
                // Head size combines two indexes as width index times 3 plus length index; width 1
                // and length 2 give 5. A missing part contributes 0.
                shapeData.arrowSizeS =
                    (tdrdw.ln.headEnd_w != null ? ST_LineEndSizes.GetIndex(tdrdw.ln.headEnd_w) * 3 : 0) +
                    (tdrdw.ln.headEnd_len != null ? ST_LineEndSizes.GetIndex(tdrdw.ln.headEnd_len) : 0);

                shapeData.arrowStyleE = (tdrdw.ln.tailEnd_type != null ? ST_LineEndTypes.GetIndex(tdrdw.ln.tailEnd_type) : 0);
                // Tail size is built the same way from the tail end's width and length.
                shapeData.arrowSizeE =
                    (tdrdw.ln.tailEnd_w != null ? ST_LineEndSizes.GetIndex(tdrdw.ln.tailEnd_w) * 3 : 0) +
                    (tdrdw.ln.tailEnd_len != null ? ST_LineEndSizes.GetIndex(tdrdw.ln.tailEnd_len) : 0);

                shapeData.isNoFill = tdrdw.isNoFill ? true : false;
                shapeData.isHalfCls = tdrdw.solidFill.schemeClr_alpha_val == 0 ? false : true;
                shapeData.isHalfCls = tdrdw.solidFill.srgbClr_alpha_val == 0 ? false : true;
                // Fill colour follows the same priority as line colour, except that there is no
                // no-fill branch; isNoFill reports that case separately.
                if (tdrdw.solidFill.schemeClr_val != 0)
                {
                    shapeData.fillColor = (int)GetSchemeColor(
                        Tools.GetColorRGB(GetThemeSchemeColorFromIndex(tdrdw.solidFill.schemeClr_val)),
                        tdrdw.solidFill.schemeClr_lumMod_val,
                        tdrdw.solidFill.schemeClr_lumOff_val,
                        tdrdw.solidFill.schemeClr_shade_val
                    );
                }
                else if (tdrdw.solidFill.srgbClr_val != null && tdrdw.solidFill.srgbClr_val.Length != 0)
                {
                    shapeData.fillColor = Tools.GetColorRGB((int)XlsxShared.hexToUint(tdrdw.solidFill.srgbClr_val));
                }
                else
                {
                    shapeData.fillColor = (int)GetSchemeColor(
                    Tools.GetColorRGB(GetThemeSchemeColorFromIndex(tdrdw.style.fillRef.schemeClr_val)),
                        0, 0);
                }
                shapeData.isImage = false;
                // Picture bytes go into a new array of dwSize bytes.
                if (tdrdw.DrawType == XlsxDrawType.Picture)
                {
                    shapeData.isImage = true;
                    Byte[] ba = new Byte[tdrdw.dwSize];
                    tdrdw.pEntry.CopyTo(ba, 0);
                    shapeData.image = ba;
                    // The metafile flag depends only on the file name. EndsWith here is
                    // case-sensitive, so a name ending in ".EMF" gives false.
                    if (tdrdw.fileName.EndsWith(".emf") || tdrdw.fileName.EndsWith(".pct"))
                    {
                        shapeData.bMetafile = true;
                    }
                    else
                    {
                        shapeData.bMetafile = false;
                    }
                }
                shapeData.isTextBox = tdrdw.isTextBox ? true : false;
                // A text box whose first paragraph has no runs is reported as not a text box. When
                // there are no paragraphs at all, the flag stays set.
                if (shapeData.isTextBox)
                {
                    if (tdrdw.txBody.ps.Count > 0 && tdrdw.txBody.ps[0].rs.Count == 0)
                    {
                        shapeData.isTextBox = false;
                    }
                }
                // Margins default to 25 and 13, which equal the default insets 90000 and 46800
                // divided by 3600. Any other inset is divided by 3600 in integer arithmetic, so
                // 180000 gives 50.
                shapeData.textMargin.X = 25;
                shapeData.textMargin.Width = 25;
                shapeData.textMargin.Y = 13;
                shapeData.textMargin.Height = 13;
                if (tdrdw.txBody.lIns != 90000) { shapeData.textMargin.X = tdrdw.txBody.lIns / 3600; }
                if (tdrdw.txBody.tIns != 46800) { shapeData.textMargin.Y = tdrdw.txBody.tIns / 3600; }
                if (tdrdw.txBody.rIns != 90000) { shapeData.textMargin.Width = tdrdw.txBody.rIns / 3600; }
                if (tdrdw.txBody.bIns != 46800) { shapeData.textMargin.Height = tdrdw.txBody.bIns / 3600; }

                // Start offsets are divided by 9525. An end column or row of -1 means there is no
                // end anchor: the end cell falls back to the start cell, and the end offset
                // becomes the start offset plus the extent divided by 9525. For example, colOff
                // 95250 and ext_cx 952500 give sxh 10 and exh 110.
                shapePosition.sx = tdrdw.from.col;
                shapePosition.sxh = tdrdw.from.colOff / 9525;
                shapePosition.sy = tdrdw.from.row;
                shapePosition.syv = tdrdw.from.rowOff / 9525;
                shapePosition.ex = tdrdw.to.col == -1 ? tdrdw.from.col : tdrdw.to.col;
                shapePosition.exh = tdrdw.to.colOff == -1 ? shapePosition.sxh + (tdrdw.ext_cx / 9525) : tdrdw.to.colOff / 9525;
                shapePosition.ey = tdrdw.to.row == -1 ? tdrdw.from.row : tdrdw.to.row;
                shapePosition.eyv = tdrdw.to.rowOff == -1 ? shapePosition.syv + (tdrdw.ext_cy / 9525) : (tdrdw.to.rowOff / 9525);
                shapeData.fPrintsWithSheet = tdrdw.fPrintsWithSheet;
                shapeData.name = tdrdw.name;
            }
        }
    }
}
