/*
 * Implements the worksheet-editing part of XlsxCore: it selects target cells, writes strings,
 * integers and doubles into them, clears, clips and pastes blocks, rows and columns, and sets page
 * layout, print area and print titles. Almost all methods act on xlsxBookInfo.xlsxSheetData, the
 * currently selected sheet, and report problems through SetError instead of throwing. Cell or Pos
 * must be called first: they store the target in cellString or cellRectangle and set cellMode.
 * CellToPosition later turns that target into coordinates whose Width and Height hold end
 * positions, not sizes. Paste-only calls such as ColumnPaste and Paste depend on an earlier clip
 * call.
 */
namespace JalvoRia.ExcelCreator.Xlsx
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Drawing;
	using JalvoRia.Xlsx;

    public partial class XlsxCore : IDisposable
    {
        /// <summary>
        /// 指定行から行を切り取り、指定シートの指定行へ貼り付ける
        /// </summary>
        /// <param name="sheetNo">貼り付け先のシート番号</param>
        /// <param name="sy">切り取り開始行</param>
        /// <param name="dy">貼り付け先の行</param>
        /// <param name="count">行数</param>
        public void RowCopyEx(int sheetNo, int sy, int dy, int count)
        {
            // When IsValid fails the method returns without calling SetError, so this method
            // records nothing for that case.
            if (IsValid() == false)
            {
                return;
            }

            // Row, column and clipboard operations refuse to run in memory-stream mode and report
            // STREAMMODE_ERROR; the page-setup and value-writing methods further down skip this
            // check.
            if (streamMode == StreamMode.MemoryStreamMode)
            {
                SetError(ErrorNo.STREAMMODE_ERROR);
                return;
            }

            if (sy < 0 || sy > _MAX_ROW)
            {
                SetError(ErrorNo.PARAMETER_ERROR);
                return;
            }
            // A dy of -1 is accepted and means clip only: the rows are still clipped from the
            // current sheet, but nothing is pasted.
            if (dy < 0 || dy > _MAX_ROW)
            {
                if (dy != -1)
                {
                    SetError(ErrorNo.PARAMETER_ERROR);
                    return;
                }
            }

            // Checks the end of the pasted block against the 1,048,576-row limit of a worksheet.
            // For example, dy 1048570 with count 10 gives 1048580 and is rejected; with dy = -1
            // the sum is count - 1.
            if (dy + count > 1048576)
            {
                SetError(ErrorNo.PARAMETER_ERROR);
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // Rows are clipped from the current sheet before the destination is looked up, so a
            // bad sheetNo reports NO_BLOCK_SELECTED even though the clip has already succeeded.
            if (xlsxBookInfo.xlsxSheetData.RowClip(sy, count) == false)
            {
                SetError(ErrorNo.CLIP_ERROR);
                return;
            }

            // The destination can be a different sheet from the source, because sheetNo is
            // resolved through the book data rather than the current selection.
            XlsxSheetData selectXlsxSheetData = xlsxBookInfo.xlsxBookData.SelectSheet(sheetNo);

            if (selectXlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            ErrorNo errorNo = ErrorNo.NO_ERROR;

            // The short-circuit skips RowPaste entirely for dy = -1, so the -1 marker never
            // reaches it.
            if(dy != -1 && selectXlsxSheetData.RowPaste(dy) == false)
            {
                errorNo = ErrorNo.CLIP_ERROR;
            }

            // SetError also receives NO_ERROR on success, so every call that gets this far reports
            // an outcome.
            SetError(errorNo);
        }

        /// <summary>
        /// 指定した列を削除して、右横を左にシフトする
        /// </summary>
        /// <param name="sx">列削除開始位置</param>
        /// <param name="count">列削除数</param>
        public void ColumnDelete(int sx, int count)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (streamMode == StreamMode.MemoryStreamMode)
            {
                SetError(ErrorNo.STREAMMODE_ERROR);
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // Column methods check the start against _MAX_COLUMN and the end against 16,384, the
            // column limit of a worksheet. A count of 0 passes; sx 16380 with count 5 gives 16385
            // and is rejected as ILLEGAL_LENGTH.
            if (sx < 0 || sx > _MAX_COLUMN)
            {
                SetError(ErrorNo.PARAMETER_ERROR);
                return;
            }
            if (count < 0 || sx + count > 16384)
            {
                SetError(ErrorNo.ILLEGAL_LENGTH);
                return;
            }

            // Passing true tells the sheet to shift the columns to the right of the range
            // leftward; ColumnClear calls the same method with false.
            xlsxBookInfo.xlsxSheetData.ColumnDelete(sx, count, true);
        }

        /// <summary>
        /// 指定した列をクリアするが、右横を左にシフトしない
        /// </summary>
        /// <param name="sx">列クリア開始位置</param>
        /// <param name="count">列クリア数</param>
        public void ColumnClear(int sx, int count)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (streamMode == StreamMode.MemoryStreamMode)
            {
                SetError(ErrorNo.STREAMMODE_ERROR);
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            if (sx < 0 || sx > _MAX_COLUMN)
            {
                SetError(ErrorNo.PARAMETER_ERROR);
                return;
            }
            if (count < 0 || sx + count > 16384)
            {
                SetError(ErrorNo.ILLEGAL_LENGTH);
                return;
            }

            // This is the same routine as ColumnDelete with shifting turned off, so the columns to
            // the right keep their positions and only the range is emptied.
            xlsxBookInfo.xlsxSheetData.ColumnDelete(sx, count, false);
        }

        /// <summary>
        /// 列の挿入
        /// </summary>
        /// <param name="sx">挿入開始位置</param>
        /// <param name="count">挿入数</param>
        public void ColumnInsert(int sx, int count)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (streamMode == StreamMode.MemoryStreamMode)
            {
                SetError(ErrorNo.STREAMMODE_ERROR);
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            if (sx < 0 || sx > _MAX_COLUMN)
            {
                SetError(ErrorNo.PARAMETER_ERROR);
                return;
            }
            // Rejects an insert whose end would pass 16,384 columns, for example sx 16383 with
            // count 2, which gives 16385.
            if (count < 0 || sx + count > 16384)
            {
                SetError(ErrorNo.ILLEGAL_LENGTH);
                return;
            }

            // The sheet does the shifting; this method only validates the arguments and forwards
            // them.
            xlsxBookInfo.xlsxSheetData.ColumnInsert(sx, count);
        }

        /// <summary>
        /// 列のコピー
        /// </summary>
        /// <param name="sx">コピー元位置</param>
        /// <param name="dx">コピー先位置(-1 の場合は切り取りのみ)</param>
        public void ColumnCopy(int sx, int dx)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (streamMode == StreamMode.MemoryStreamMode)
            {
                SetError(ErrorNo.STREAMMODE_ERROR);
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // sx equal to dx is rejected, and so is any negative dx except -1, which means clip
            // the column without pasting it.
            if (sx < 0 || sx > _MAX_COLUMN
                || ((dx < 0 || dx > _MAX_COLUMN) && dx != -1)
                || sx == dx)
            {
                SetError(ErrorNo.PARAMETER_ERROR);
                return;
            }

            ErrorNo errorNo = ErrorNo.NO_ERROR;

            // Clips exactly one column. A failed clip does not stop the paste attempt; if the
            // paste also fails, PASTE_ERROR replaces CLIP_ERROR because it is assigned later.
            if (xlsxBookInfo.xlsxSheetData.ColumnClip(sx, 1) == false)
            {
                errorNo = ErrorNo.CLIP_ERROR;
            }
            if (dx != -1 && xlsxBookInfo.xlsxSheetData.ColumnPaste(dx) == false)
            {
                errorNo = ErrorNo.PASTE_ERROR;
            }

            SetError(errorNo);
        }

        /// <summary>
        /// 列の貼り付け
        /// </summary>
        /// <param name="dx">貼り付け先位置</param>
        public void ColumnPaste(int dx)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (streamMode == StreamMode.MemoryStreamMode)
            {
                SetError(ErrorNo.STREAMMODE_ERROR);
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // There is no -1 shortcut here, because a paste always needs a real destination
            // column.
            if (dx < 0 || dx > _MAX_COLUMN)
            {
                SetError(ErrorNo.PARAMETER_ERROR);
                return;
            }

            ErrorNo errorNo = ErrorNo.NO_ERROR;

            // Pastes whatever column clip the sheet holds from an earlier call, such as ColumnCopy
            // with dx = -1.
            if (xlsxBookInfo.xlsxSheetData.ColumnPaste(dx) == false)
            {
                errorNo = ErrorNo.PASTE_ERROR;
            }

            SetError(errorNo);
        }

        /// <summary>
        /// ページ印刷センター
        /// </summary>
        /// <param name="center">PrintCenter列挙値</param>
        /// <returns>戻り値はない</returns>
        public void SetPrintCenter(int center)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            ErrorNo errorNo = ErrorNo.NO_ERROR;

            // A center of 0 is sent to SetPrintOptions as 4; every other value, including
            // negatives, is passed through unchanged. A rejected value is reported as
            // ILLEGAL_LENGTH.
            if (xlsxBookInfo.xlsxSheetData.SetPrintOptions(
                center == 0 ? 4 : center) == false)
            {
                errorNo = ErrorNo.ILLEGAL_LENGTH;
            }

            SetError(errorNo);
        }

        /// <summary>
        /// ページ印刷スタイル
        /// </summary>
        /// <param name="gridline">グリッド線</param>
        /// <param name="blackWhite">白黒印刷</param>
        /// <param name="draft">枠なしで印刷</param>
        /// <param name="headno">行、列ヘッダを印刷する</param>
        /// <param name="comment">コメントの表示の仕方</param>
        /// <param name="order">ページ印刷順</param>
        public void SetSheetMode(bool gridline, bool blackWhite, bool draft, bool headno, int comment, int order)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            ErrorNo errorNo = ErrorNo.NO_ERROR;

            // -1 fills the paper size, scale and orientation slots of SetPageSetup, the same
            // placeholder SetPageMode2 uses for order and SetPaperSize uses for everything except
            // paper size.
            if (xlsxBookInfo.xlsxSheetData.SetPageSetup(-1, -1, -1, order) == false)
            {
                errorNo = ErrorNo.ILLEGAL_LENGTH;
            }

            SetError(errorNo);
        }

        /// <summary>
        /// ページマージンサイズ
        /// </summary>
        /// <param name="left">左端余白幅</param>
        /// <param name="right">右端余白幅</param>
        /// <param name="top">上端余白幅</param>
        /// <param name="bottom">下端余白幅</param>
        /// <param name="header">ヘッダ余白幅</param>
        /// <param name="footer">フッタ余白幅</param>
        public void SetMargin2(int left, int right, int top, int bottom,
            int header, int footer)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // The arguments are whole millimetres and each one is divided by 25.4 as a double
            // before SetPageMargins sees it: 20 becomes about 0.787, and 25.4 would be exactly
            // 1.0.
            ErrorNo errorNo = ErrorNo.NO_ERROR;


            //  引数の値が1インチ=25.4mm
            if (xlsxBookInfo.xlsxSheetData.SetPageMargins(
                ((double)left/25.4),((double)right / 25.4),((double)top / 25.4),((double)bottom / 25.4),
                ((double)header / 25.4),((double)footer / 25.4)) == false)
            {
                errorNo = ErrorNo.ILLEGAL_LENGTH;
            }

            SetError(errorNo);
        }

        /// <summary>
        /// ページ設定(改良後)
        /// </summary>
        /// <param name="orientation">出力方向モード(列挙値)</param>
        /// <param name="scale">拡大縮小率</param>
        /// <param name="paperSize">用紙サイズ(列挙値)</param>
        /// <param name="pageStart">起動ページ番号</param>
        public void SetPageMode2(int orientation, int scale, int paperSize, int pageStart)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            ErrorNo errorNo = ErrorNo.NO_ERROR;

            // SetPageSetup takes paper size, scale, orientation and order, in that order, while
            // this method's arguments start with orientation, so the values are rearranged here;
            // order gets -1.
            if (xlsxBookInfo.xlsxSheetData.SetPageSetup(
                paperSize, scale, orientation, -1) == false)
            {
                errorNo = ErrorNo.ILLEGAL_LENGTH;
            }
            SetError(errorNo);
        }

        /// <summary>
        /// 用紙情報セット
        /// </summary>
        public void SetPaperSize(double height, double width, string paperName, string printerName)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // The settings buffer starts empty, with size 0 and no data. A non-zero size after the
            // overload call is what decides whether it is attached to the sheet.
            XlsxPrinterSettingsBin printerSettingsBin = new XlsxPrinterSettingsBin();
            printerSettingsBin.size = 0;
            printerSettingsBin.data = null;

            // Sizes are passed to the overload in tenths, truncated to short: height 297.0 becomes
            // 2970, and 210.55 becomes 2105. The overload returns the paper size value for
            // SetPageSetup, or -1 on failure.
            int paperSize = this.SetPaperSize((short)(height * 10),(short)(width * 10), paperName, printerName, ref printerSettingsBin);

            // On failure, any buffer data is dropped and BUFFER_OVERFLOW_ERROR is reported; the
            // sheet's printer settings and page setup are left as they were.
            if (paperSize == -1)
            {
                if (printerSettingsBin.data != null)
                {
                    printerSettingsBin.data = null;
                }
                SetError(ErrorNo.BUFFER_OVERFLOW_ERROR);
                return;
            }

            // Printer settings are attached before the paper size is applied, and only when the
            // overload produced a non-zero size.
            if (printerSettingsBin.size != 0)
            {
                xlsxBookInfo.xlsxSheetData.SetPrinterSettingsBin(printerSettingsBin);
            }
            if (printerSettingsBin.data != null)
            {
                printerSettingsBin.data = null;
            }

            if (paperSize != -1)
            {
                // Only the paper size slot gets a real value; the other three get -1, as in
                // SetPageMode2 and SetSheetMode. No SetError call runs on this path, on success or
                // otherwise.
                xlsxBookInfo.xlsxSheetData.SetPageSetup(paperSize, -1, -1, -1);
            }
        }

        /// <summary>
        /// 印刷領域を設定する
        /// </summary>
        /// <param name="sx">印刷領域開始位置</param>
        /// <param name="sy">印刷領域開始行</param>
        /// <param name="ex">印刷領域終了位置</param>
        /// <param name="ey">印刷領域終了行</param>
        public void PrintArea(int sx, int sy, int ex, int ey)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // Out-of-range coordinates are reported as ILLEGAL_LENGTH here, whereas the column
            // methods use PARAMETER_ERROR for a bad start.
            if (sx < 0 || sx > _MAX_COLUMN
                || ex < 0 || ex > _MAX_COLUMN
                || sy < 0 || sy > _MAX_ROW
                || ey < 0 || ey > _MAX_ROW)
            {
                SetError(ErrorNo.ILLEGAL_LENGTH);
                return;
            }
            // Corners may be given in either order; each axis is swapped independently so the
            // reference runs from the top-left to the bottom-right. For example, (5,2)-(8,1)
            // becomes (5,1)-(8,2).
            if (sx > ex)
            {
                int t = ex;
                ex = sx;
                sx = t;
            }
            if (sy > ey)
            {
                int t = ey;
                ey = sy;
                sy = t;
            }

            // The sheet name is formatted by GetSheetNameString, and both corners become cell
            // names through XlsxShared.Cells, giving a reference of the form sheet!start:end.
            string sheetNameStr = XlsxShared.GetSheetNameString(xlsxBookInfo.xlsxSheetData.GetSheetName());
            XlsxShared.Cells cells1 = new XlsxShared.Cells(sx, sy, 0);
            XlsxShared.Cells cells2 = new XlsxShared.Cells(ex, ey, 0);

            // _xlnm.Print_Area is the reserved defined name that spreadsheet applications read as
            // a sheet's print area. localSheetId scopes it to the current sheet, and createMode
            // true makes this a registration call, unlike the lookups in GetPrintArea, which set
            // it to false.
            DefinedNameKey definedNameKey = new DefinedNameKey();
            definedNameKey.createMode = true;
            definedNameKey.localSheetId = xlsxBookInfo.sheetNo;
            definedNameKey.name = "_xlnm.Print_Area";
            definedNameKey.areas = string.Format("{0}!{1}:{2}",
                    sheetNameStr, cells1.GetName(), cells2.GetName());
            ErrorNo errorNo = ErrorNo.NO_ERROR;
            if (xlsxBookInfo.xlsxBookData.SearchDefinedNameNo(definedNameKey) == -1)
            {
                //  既に、同じもの或いは、違うものが登録されているのでエラーとする。
                errorNo = ErrorNo.BUFFER_OVERFLOW_ERROR;
            }
            SetError(errorNo);
        }
        /// <summary>
        /// 印刷領域取得
        /// </summary>
        /// <returns>印刷領域の配列</returns>
        public Rectangle[] GetPrintArea()
        {
            if (IsValid() == false)
            {
                return null;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return null;
            }

            // The lookup key uses createMode false, so SearchDefinedNameNo is only asked to find a
            // matching name.
            DefinedNameKey definedNameKey = new DefinedNameKey();
            definedNameKey.name = "_xlnm.Print_Area";
            definedNameKey.createMode = false;
            definedNameKey.localSheetId = xlsxBookInfo.sheetNo;

            // Collects areas from up to two passes: first the name scoped to the current sheet,
            // then the book-wide name with localSheetId -1. If the current sheet index is itself
            // -1, only one pass runs.
            List<Rectangle> areaList = new List<Rectangle>();
            while (true)
            {
                int foundNo = xlsxBookInfo.xlsxBookData.SearchDefinedNameNo(definedNameKey);

                if (foundNo >= 0)
                {
                    CT_definedName definedName = xlsxBookInfo.xlsxBookData.GetDefinedName(foundNo);
                    if (definedName != null)
                    {
                        int SheetId = 1;
                        int x = -1;
                        int y = -1;
                        int w = 0;
                        int h = 0;
                        // The defined name's formula text is parsed by FormulaCtrl, and
                        // GetAreaAddress is then read by index until it returns false or reports a
                        // flag of 0, either of which ends that name's list.
                        FormulaCtrl formulaCtrl = new FormulaCtrl();
                        formulaCtrl.AnalysString(definedName.nodeValue, null, xlsxBookInfo.xlsxBookData);
                        for (int i = 0; ; i++)
                        {
                            int flag = 0;
                            if (formulaCtrl.GetAreaAddress(i, ref flag, ref SheetId, ref x, ref y, ref w, ref h) == false)
                            {
                                break;
                            }
                            if( flag == 0)
                            {
                                break;
                            }
                            // Only areas whose sheet id matches the current sheet's sheetId
                            // attribute are kept, so a book-wide name that points at another sheet
                            // contributes nothing. If sheetId does not parse, TryParse leaves 0
                            // and only an area sheet id of 0 matches.
                            int selectSheetId = -1;
                            int.TryParse(xlsxBookInfo.xlsxSheetData.sheet.sheetId.value, out selectSheetId);
                            if (selectSheetId == SheetId)
                            {
                                // x, y, w and h are stored exactly as GetAreaAddress produced
                                // them, with no conversion in this method.
                                areaList.Add(new Rectangle(x, y, w, h));
                            }
                        }
                    }
                }
                // After the sheet-scoped pass, localSheetId switches to -1 for the book-wide pass;
                // once the book-wide pass is done, the loop ends.
                if (definedNameKey.localSheetId == -1)
                {
                    break;
                }
                definedNameKey.localSheetId = -1;
            }

            // Returns null rather than an empty array when no area matched, just as it does when
            // IsValid or the sheet check fails.
            if (areaList.Count == 0)
            {
                return null;
            }
            return areaList.ToArray();
        }

        /// <summary>
        /// 印刷タイトルを設定する
        /// </summary>
        /// <param name="sy">印刷タイトル開始行</param>
        /// <param name="ey">印刷タイトル終了行</param>
        /// <param name="sx">印刷タイトル開始位置</param>
        /// <param name="ex">印刷タイトル終了位置</param>
        public void PrintTitle(int sy, int ey, int sx, int ex)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // Only upper bounds are checked. A negative value, usually -1, means that end is not
            // given, and an axis with no usable end is left out of the titles.
            if (sx > _MAX_COLUMN
                || ex > _MAX_COLUMN
                || sy > _MAX_ROW
                || ey > _MAX_ROW)
            {
                SetError(ErrorNo.ILLEGAL_LENGTH);
                return;
            }

            StringBuilder definedNameStr = new StringBuilder();
            string sheetNameStr = XlsxShared.GetSheetNameString(xlsxBookInfo.xlsxSheetData.GetSheetName());

            // When only one end of an axis is given, the other end copies it, so sx -1 with ex 3
            // titles the single column 3.
            if (sx == -1 && ex != -1)
            {
                sx = ex;
            }
            else if (sx != -1 && ex == -1)
            {
                ex = sx;
            }

            if (sy == -1 && ey != -1)
            {
                sy = ey;
            }
            else if (sy != -1 && ey == -1)
            {
                ey = sy;
            }

            // Column titles are written first. For example, sx 2 with ex 0 is swapped to 0..2
            // before GetColumnStr turns both values into column names.
            if (sx >= 0 && ex >= 0)
            {
                if (sx > ex)
                {
                    int t = ex;
                    ex = sx;
                    sx = t;
                }
                definedNameStr.Append(string.Format(
                    "{0}!{1}:{2}",
                    sheetNameStr,
                    XlsxShared.GetColumnStr(sx, false),
                    XlsxShared.GetColumnStr(ex, false)));
            }

            // Row titles are written as absolute 1-based row numbers, so sy 0 with ey 1 gives
            // sheet!$1:$2. When both axes are present, the row part follows the column part after
            // a comma.
            if (sy >= 0 && ey >= 0)
            {
                if (sy > ey)
                {
                    int t = ey;
                    ey = sy;
                    sy = t;
                }
                if (definedNameStr.Length != 0)
                {
                    definedNameStr.Append(",");
                }
                definedNameStr.Append(string.Format(
                        "{0}!${1}:${2}",
                        sheetNameStr,
                        sy + 1,
                        ey + 1));
            }

            // When neither axis has usable values there is nothing to register, so the method
            // returns without calling SetError.
            if (definedNameStr.Length == 0)
            {
                return;
            }

            // Registers the sheet-scoped _xlnm.Print_Titles name the same way PrintArea registers
            // the print area, with the same error rule if registration fails.
            DefinedNameKey definedNameKey = new DefinedNameKey();
            definedNameKey.createMode = true;
            definedNameKey.localSheetId = xlsxBookInfo.sheetNo;
            definedNameKey.name = "_xlnm.Print_Titles";
            definedNameKey.areas = definedNameStr.ToString();
            ErrorNo errorNo = ErrorNo.NO_ERROR;
            if (xlsxBookInfo.xlsxBookData.SearchDefinedNameNo(definedNameKey) == -1)
            {
                //  既に、同じもの或いは、違うものが登録されているのでエラーとする。
                errorNo = ErrorNo.BUFFER_OVERFLOW_ERROR;
            }
            SetError(errorNo);
        }
        /// <summary>
        /// 印刷タイトルを取得する
        /// </summary>
        /// <returns>印刷タイトルのRectangle</returns>
        public Rectangle GetPrintTitle()
        {
            // All four fields start at -1, and each one stays -1 unless a matching area supplies a
            // non-negative value for it, so callers can tell which parts were found.
            Rectangle printTitleRectangle = new Rectangle(-1, -1, -1, -1);
            if (IsValid() == false)
            {
                return printTitleRectangle;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return printTitleRectangle;
            }

            DefinedNameKey definedNameKey = new DefinedNameKey();
            definedNameKey.name = "_xlnm.Print_Titles";
            definedNameKey.createMode = false;
            definedNameKey.localSheetId = xlsxBookInfo.sheetNo;

            // Uses the same two-pass search as GetPrintArea, sheet scope first and then book-wide.
            // Matching areas overwrite earlier ones field by field, and only with non-negative
            // values, so several areas can end up combined in one rectangle.
            while (true)
            {
                int foundNo = xlsxBookInfo.xlsxBookData.SearchDefinedNameNo(definedNameKey);

                if (foundNo >= 0)
                {
                    CT_definedName definedName = xlsxBookInfo.xlsxBookData.GetDefinedName(foundNo);
                    if (definedName != null)
                    {
                        int SheetId = 1;
                        int x = -1;
                        int y = -1;
                        int w = 0;
                        int h = 0;
                        FormulaCtrl formulaCtrl = new FormulaCtrl();
                        formulaCtrl.AnalysString(definedName.nodeValue, null, xlsxBookInfo.xlsxBookData);
                        for (int i = 0; ; i++)
                        {
                            int flag = 0;
                            if (formulaCtrl.GetAreaAddress(i, ref flag, ref SheetId, ref x, ref y, ref w, ref h) == false)
                            {
                                break;
                            }
                            if (flag == 0)
                            {
                                break;
                            }
                            int selectSheetId = -1;
                            int.TryParse(xlsxBookInfo.xlsxSheetData.sheet.sheetId.value, out selectSheetId);
                            if (selectSheetId == SheetId)
                            {
                                if (x >= 0)
                                {
                                    printTitleRectangle.X = x;
                                }
                                if (y >= 0)
                                {
                                    printTitleRectangle.Y = y;
                                }
                                if (w >= 0)
                                {
                                    printTitleRectangle.Width = w;
                                }
                                if (h >= 0)
                                {
                                    printTitleRectangle.Height = h;
                                }
                            }
                        }
                    }
                }
                if (definedNameKey.localSheetId == -1)
                {
                    break;
                }
                definedNameKey.localSheetId = -1;
            }
            // When a start is known but its extent is not, the extent is set to the start value,
            // so X 2 with Width -1 ends as X 2, Width 2; Y and Height are handled the same way.
            if (printTitleRectangle.X >= 0 && printTitleRectangle.Width < 0)
            {
                printTitleRectangle.Width = printTitleRectangle.X;
            }
            if (printTitleRectangle.Y >= 0 && printTitleRectangle.Height < 0)
            {
                printTitleRectangle.Height = printTitleRectangle.Y;
            }

            return printTitleRectangle;
        }


        /// <summary>
        /// 用紙ヘッダ
        /// </summary>
        public void Header(string left, string center, string right)
        {
            // Header and Header2 pass false to mark a header and differ only in the header/footer
            // type; NormalWorksheet is the default type.
            SetHeaderFooter(left, center, right, false, HeaderFooterType.NormalWorksheet);
        }

        /// <summary>
        /// 用紙ヘッダ(Option)
        /// </summary>
        /// <param name="left">left code</param>
        /// <param name="center">center code</param>
        /// <param name="right">right code</param>
        /// <param name="hfType">header footer type</param>
        public void Header2(string left, string center, string right, HeaderFooterType hfType)
        {
            SetHeaderFooter(left, center, right, false, hfType);
        }

        /// <summary>
        /// 用紙フッタ
        /// </summary>
        public void Footer(string left, string center, string right)
        {
            // Footer and Footer2 pass true to SetHeaderFooter to mark a footer; otherwise they
            // match Header and Header2.
            SetHeaderFooter(left, center, right, true, HeaderFooterType.NormalWorksheet);
        }

        /// <summary>
        /// 用紙フッタ(Option)
        /// </summary>
        /// <param name="left">left code</param>
        /// <param name="center">center code</param>
        /// <param name="right">right code</param>
        /// <param name="hfType">header footer type</param>
        public void Footer2(string left, string center, string right, HeaderFooterType hfType)
        {
            SetHeaderFooter(left, center, right, true, hfType);
        }

        /// <summary>
        /// 選択したセルをクリアする
        /// </summary>
        public void Clear()
        {
            if (IsValid() == false)
            {
                return;
            }

            if (streamMode == StreamMode.MemoryStreamMode)
            {
                SetError(ErrorNo.STREAMMODE_ERROR);
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            string nextCell1 = null;
            string nextCell2 = null;

            // Only the first comma-separated item of the current selection is converted and
            // cleared here.
            Rectangle rectangle = CellToPosition(xlsxBookInfo.xlsxBookData, cellString, ref nextCell1, ref nextCell2);

            if (rectangle.X == -1 || rectangle.Y == -1)
            {
                SetError(ErrorNo.CELLS_PARAMETER_ERROR);
                return;
            }

            // BlockClear takes a start and a size, so end coordinates are converted to counts: X 2
            // with Width 5 gives 4 columns, and an end of -1 means a size of 1.
            ErrorNo errorNo = ErrorNo.NO_ERROR;

            //	位置ブロック設定

            if (xlsxBookInfo.xlsxSheetData.BlockClear(
                rectangle.X, rectangle.Y,
                (rectangle.Width != -1) ? rectangle.Width - rectangle.X + 1 : 1,
                (rectangle.Height != -1) ? rectangle.Height - rectangle.Y + 1 : 1
                ) == false)
            {
                errorNo = ErrorNo.CELLS_PARAMETER_ERROR;
            }

            SetError(errorNo);
            return;
        }

        /// <summary>
        /// 選択したセルをクリアする
        /// </summary>
        /// <param name="cellClearMode">クリアするセルの情報</param>
        /// <remarks>SetCell関数で一度選択しておくこと</remarks>
        public void Clear(CellClearMode cellClearMode)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (streamMode == StreamMode.MemoryStreamMode)
            {
                SetError(ErrorNo.STREAMMODE_ERROR);
                return;
            }

            // A full clear is delegated to Clear(), which repeats the stream-mode check and uses
            // the same current selection.
            if (cellClearMode == CellClearMode.CellClearModeAll)
            {
                Clear();
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            string nextCell1 = null;
            string nextCell2 = null;

            Rectangle rectangle = CellToPosition(xlsxBookInfo.xlsxBookData, cellString, ref nextCell1, ref nextCell2);

            if (rectangle.X == -1 || rectangle.Y == -1)
            {
                SetError(ErrorNo.CELLS_PARAMETER_ERROR);
                return;
            }

            // Every mode other than All and XFNO writes an InitValue. XFNO writes valueType XFNO
            // with an xfno of -1 instead.
            XlsxCellValue xlsxCellValue = new XlsxCellValue();
            xlsxCellValue.valueType = XlsxCellValueType.InitValue;
            if (cellClearMode == CellClearMode.CellClearModeXFNO)
            {
                xlsxCellValue.valueType = XlsxCellValueType.XFNO;
                xlsxCellValue.xfno = -1;
            }


            ErrorNo errorNo = ErrorNo.NO_ERROR;

            // The loops run inclusively up to the end coordinates, or over the start alone when an
            // end is -1.
            for (int cy = rectangle.Y; cy <= (rectangle.Height == -1 ? rectangle.Y : rectangle.Height); cy++)
            {
                for (int cx = rectangle.X; cx <= (rectangle.Width == -1 ? rectangle.X : rectangle.Width); cx++)
                {
                    // Cells that do not exist yet are skipped, so this method never creates cells.
                    // A failed write breaks only the inner loop; the next row is still tried, and
                    // the error stays set.
                    if (xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(cx, cy) != null)
                    {
                        if (xlsxBookInfo.xlsxSheetData.WriteValue(cx, cy, xlsxCellValue) == false)
                        {
                            errorNo = ErrorNo.CELLS_PARAMETER_ERROR;
                            break;
                        }
                    }
                }
            }

            SetError(errorNo);
            return;
        }

        /// <summary>
        /// 選択したセルの内容をクリップボードにコピーする
        /// </summary>
        /// <param name="cell">貼り付け先セル(省略時はコピーのみ)</param>
        public void Copy(string cell)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (streamMode == StreamMode.MemoryStreamMode)
            {
                SetError(ErrorNo.STREAMMODE_ERROR);
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            string nextCell1 = null;
            string nextCell2 = null;

            // The source block is the current selection, first item only. A selection that fails
            // to convert reports CLIP_ERROR.
            Rectangle rectangleBase = CellToPosition(xlsxBookInfo.xlsxBookData, cellString, ref nextCell1, ref nextCell2);

            if (rectangleBase.X == -1 || rectangleBase.Y == -1)
            {
                SetError(ErrorNo.CLIP_ERROR);
                return;
            }

            Rectangle rectanglePaste = new Rectangle(-1, -1, -1, -1);

            // A null or empty cell argument means clip only, and the paste rectangle then stays at
            // -1.
            if (cell != null && cell.Length != 0)
            {
                //  貼り付け先がある場合
                CellMode tempCellMode = cellMode;
                // cellMode is switched to Cell for this one conversion because in Pos mode
                // CellToPosition returns the stored rectangle and ignores the cell argument. The
                // previous mode is restored immediately afterwards.
                cellMode = CellMode.Cell;
                rectanglePaste = CellToPosition(xlsxBookInfo.xlsxBookData, cell, ref nextCell1, ref nextCell2);
                cellMode = tempCellMode;
                if (rectanglePaste.X == -1 || rectanglePaste.Y == -1)
                {
                    SetError(ErrorNo.CLIP_ERROR);
                    return;
                }
            }

            // The clip size is end minus start plus one on each axis, with -1 meaning 1:
            // (1,1)-(3,2) gives a 3 by 2 block. The paste uses only the destination's start
            // corner.
            ErrorNo errorNo = ErrorNo.NO_ERROR;

            //	位置ブロック設定

            if (xlsxBookInfo.xlsxSheetData.BlockClip(
                rectangleBase.X, rectangleBase.Y,
                (rectangleBase.Width != -1) ? rectangleBase.Width - rectangleBase.X + 1 : 1,
                (rectangleBase.Height != -1) ? rectangleBase.Height - rectangleBase.Y + 1 : 1
                ) == false)
            {
                errorNo = ErrorNo.CLIP_ERROR;
            }

            // A paste is attempted even when the clip failed; PASTE_ERROR then replaces
            // CLIP_ERROR.
            if (rectanglePaste.X != -1 && xlsxBookInfo.xlsxSheetData.BlockPaste(rectanglePaste.X, rectanglePaste.Y) == false)
            {
                errorNo = ErrorNo.PASTE_ERROR;
            }

            SetError(errorNo);
            return;
        }

        /// <summary>
        /// 選択したセルにクリップボードの内容を貼り付ける
        /// </summary>
        public void Paste()
        {
            if (IsValid() == false)
            {
                return;
            }

            if (streamMode == StreamMode.MemoryStreamMode)
            {
                SetError(ErrorNo.STREAMMODE_ERROR);
                return;
            }


            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            string nextCell1 = null;
            string nextCell2 = null;

            // In Pos mode this is the stored rectangle, and only its start corner is used as the
            // paste point.
            Rectangle rectanglePaste = CellToPosition(xlsxBookInfo.xlsxBookData, cellString, ref nextCell1, ref nextCell2);

            if (rectanglePaste.X == -1 || rectanglePaste.Y == -1)
            {
                SetError(ErrorNo.PASTE_ERROR);
                return;
            }

            ErrorNo errorNo = ErrorNo.NO_ERROR;

            // Relies on a block clipped earlier, for example by Copy.
            if (xlsxBookInfo.xlsxSheetData.BlockPaste(rectanglePaste.X, rectanglePaste.Y) == false)
            {
                errorNo = ErrorNo.PASTE_ERROR;
            }


            SetError(errorNo);
            return;
        }

        /// <summary>
        /// セルを一つ設定する
        /// </summary>
        /// <param name="cell">セル名("A3"等)</param>
        /// <returns>設定したセル</returns>
        public XlsxCore Cell(string cell)
        {
            // Equivalent to an unshifted selection, because SetCell returns the name unchanged
            // when both offsets are 0.
            return Cell(cell, 0, 0);
        }

        /// <summary>
        /// セルを一つ設定する(カーソル移動する場合)
        /// </summary>
        /// <param name="cell">セル名("A3"等)</param>
        /// <param name="cx">カレントの移動場所Ｘ</param>
        /// <param name="cy">カレントの移動場所Ｙ</param>
        /// <returns>設定したセル</returns>
        public XlsxCore Cell(string cell, int cx, int cy)
        {
            if (IsValid() == false)
            {
                return this;
            }

            // A null or empty name leaves the previous selection and cellMode as they were.
            if (string.IsNullOrEmpty(cell))
            {
                return this;
            }

            // Stores the shifted text, not coordinates; CellToPosition parses it again each time a
            // write, clear or copy uses it.
            this.cellString = SetCell(cell, cx, cy);

            this.cellMode = CellMode.Cell;

            // Returning this lets a selection and a write be chained, as in Cell(...).Str2(...).
            return this;
        }
        /// <summary>
        /// セルを範囲で設定する
        /// </summary>
        /// <param name="sx">開始位置Ｘ値</param>
        /// <param name="sy">開始位置Ｙ値</param>
        /// <returns>設定したセル</returns>
        public XlsxCore Pos(int sx, int sy)
        {
            // An end of -1 marks a single cell, the same convention CellToPosition uses for names
            // that are not ranges.
            return Pos(sx, sy, -1, -1);
        }

        /// <summary>
        /// セルを範囲で設定する
        /// </summary>
        /// <param name="sx">開始位置Ｘ値</param>
        /// <param name="sy">開始位置Ｙ値</param>
        /// <param name="ex">終了位置Ｘ値</param>
        /// <param name="ey">終了位置Ｙ値</param>
        /// <returns>設定したセル</returns>
        public XlsxCore Pos(int sx, int sy, int ex, int ey)
        {
            if (IsValid() == false)
            {
                return this;
            }

            // Width and Height hold the end column and end row, not sizes. Nothing is
            // range-checked here; the write methods reject starts beyond _MAX_COLUMN or _MAX_ROW.
            this.cellRectangle.X = sx;
            this.cellRectangle.Y = sy;
            this.cellRectangle.Width = ex;
            this.cellRectangle.Height = ey;

            this.cellMode = CellMode.Pos;

            return this;
        }

        /// <summary>
        /// セルに文字列を書き込む
        /// </summary>
        /// <param name="value">書き込む文字列(先頭の'は除去される)</param>
        /// <param name="attr">文字列属性番号</param>
        public void Str2(string value, int attr)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // One leading apostrophe is removed: "'123" stores "123", and "''x" stores "'x".
            string str = (value.Length >= 1 && value[0] == '\'') ? value.Substring(1) : value;

            // The do-while walks a comma list: each pass converts one item, nextCell1 receives the
            // rest, and the next pass converts that. On the first pass nextCell1 is empty, so the
            // stored cellString is used.
            string nextCell = this.cellString;
            string nextCell1 = "";
            string nextCell2 = "";

            ErrorNo errorNo = ErrorNo.NO_ERROR;

            bool isVar = false;

            XlsxCellValue xlsxCellValue = new XlsxCellValue();
            xlsxCellValue.valueType = XlsxCellValueType.String;
            xlsxCellValue.s = str;
            xlsxCellValue.xfno = attr;

            do
            {
                if (!string.IsNullOrEmpty(nextCell1))
                {
                    nextCell = nextCell1;
                }

                Rectangle position = CellToPosition(xlsxBookInfo.xlsxBookData, nextCell, ref nextCell1, ref nextCell2);

                // A variable name resolves to every definition registered under it. position.X and
                // Y are offsets carried over from SetCell and are added to each definition's sx
                // and sy.
                if (!string.IsNullOrEmpty(nextCell2))
                {
                    //	ユーザ定義変数
                    int varFirstIndex = -1;
                    int varNum = -1;
                    isVar = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(nextCell2, ref varFirstIndex, ref varNum);
                    if (isVar)
                    {
                        for (int i = 0; i < varNum; i++)
                        {
                            //  Xlsxでは配置固定文字列はWriteValueを使用して出力する
                            XlsxVarNameDef varNameDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(varFirstIndex + i);
                            // Entries with both a non-zero txtBoxId and a txBody are passed over
                            // here; the others are written as ordinary cells.
                            if (varNameDef.txtBoxId == 0 || varNameDef.txBody == null)
                            {
                                isVar = xlsxBookInfo.xlsxSheetData.WriteValue(varNameDef.sx + position.X, varNameDef.sy + position.Y, xlsxCellValue);
                                if (isVar == false)
                                {
                                    break;
                                }

                                // When the text contains a line feed, the cell's current alignment
                                // is copied from its xf (index 0 if the cell has none). Only
                                // wrapText is set, so the other alignment settings are kept.
                                if(str.Contains("\n"))
                                {
                                    //　テキストボックス対策で、自動折り返し対策をしておく
                                    AlignmentKey alignmentKey = new AlignmentKey();
                                    int cTxfId = 0;
                                    CT_c cT_c = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(varNameDef.sx + position.X, varNameDef.sy + position.Y);
                                    if(cT_c != null && cT_c.internals != -1)
                                    {
                                        cTxfId = cT_c.internals;
                                    }
                                    CT_xf cT_xf = xlsxBookInfo.xlsxBookData.GetXf(cTxfId);
                                    if (cT_xf != null && cT_xf.xfKey.alignmentKey != null)
                                    {
                                        cT_xf.xfKey.alignmentKey.CopyTo(ref alignmentKey);
                                    }
                                    alignmentKey.wrapText = 1;
                                    xlsxBookInfo.xlsxSheetData.SetAlignment(
                                        varNameDef.sx + position.X, varNameDef.sy + position.Y,
                                        varNameDef.sx + position.X, varNameDef.sy + position.Y,
                                        alignmentKey);
                                }
                            }
                        }
                    }
                    // isVar is false both for an unknown name and for a failed write, and both are
                    // reported as UNREGIST_VARNAME_ERROR.
                    if (!isVar)
                    {
                        errorNo = ErrorNo.UNREGIST_VARNAME_ERROR;
                    }
                    // CellToPosition only ever sets varName and never clears it, so it is reset
                    // here; otherwise the next plain item would be handled as this variable again.
                    // continue jumps to the while test, which still follows nextCell1.
                    nextCell2 = "";
                    continue;
                }

                // A bad plain-cell item ends the whole call with PARAMETER_ERROR immediately, even
                // if earlier items have already been written.
                if (position.X == -1 || position.Y == -1 || position.X > _MAX_COLUMN || position.Y > _MAX_ROW)
                {
                    SetError(ErrorNo.PARAMETER_ERROR);
                    return;
                }

                // Writes to every cell of the inclusive range; an item stored as X 1..2 and Y 1..2
                // gives four writes, and a single cell gives one.
                for (int cy = position.Y; cy <= (position.Height == -1 ? position.Y : position.Height); cy++)
                {
                    for (int cx = position.X; cx <= (position.Width == -1 ? position.X : position.Width); cx++)
                    {
                        if (xlsxBookInfo.xlsxSheetData.WriteValue(cx, cy, xlsxCellValue) == false)
                        {
                            errorNo = ErrorNo.BUFFER_OVERFLOW_ERROR;
                            break;
                        }
                        // Applies the same line-feed wrapText handling as the variable positions
                        // above, using this cell's own xf.
                        if (str.Contains("\n"))
                        {
                            //　テキストボックス対策で、自動折り返し対策をしておく
                            AlignmentKey alignmentKey = new AlignmentKey();
                            int cTxfId = 0;
                            CT_c cT_c = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(cx, cy);
                            if (cT_c != null && cT_c.internals != -1)
                            {
                                cTxfId = cT_c.internals;
                            }
                            CT_xf cT_xf = xlsxBookInfo.xlsxBookData.GetXf(cTxfId);
                            if (cT_xf != null && cT_xf.xfKey.alignmentKey != null)
                            {
                                cT_xf.xfKey.alignmentKey.CopyTo(ref alignmentKey);
                            }
                            alignmentKey.wrapText = 1;
                            xlsxBookInfo.xlsxSheetData.SetAlignment(cx, cy, cx, cy, alignmentKey);
                        }
                    }
                    // A failed write stops both loops, and the while condition then stops the walk
                    // through the remaining items.
                    if (errorNo != ErrorNo.NO_ERROR)
                    {
                        break;
                    }
                }
            }
            while (!string.IsNullOrEmpty(nextCell1) && errorNo == ErrorNo.NO_ERROR);

            SetError(errorNo);
            return;
        }
        /// <summary>
        /// セルに整数値を書き込む
        /// </summary>
        /// <param name="value">整数値</param>
        /// <param name="attr">文字列属性番号</param>
        public void Long2(int value, int attr)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // Follows the same walk as Str2 but without apostrophe stripping or wrapText handling;
            // the integer is stored in lVal.
            string nextCell = this.cellString;
            string nextCell1 = "";
            string nextCell2 = "";

            ErrorNo errorNo = ErrorNo.NO_ERROR;

            bool isVar = false;

            XlsxCellValue xlsxCellValue = new XlsxCellValue();
            xlsxCellValue.valueType = XlsxCellValueType.Long;
            xlsxCellValue.lVal = value;
            xlsxCellValue.xfno = attr;

            do
            {
                if (!string.IsNullOrEmpty(nextCell1))
                {
                    nextCell = nextCell1;
                }

                Rectangle position = CellToPosition(xlsxBookInfo.xlsxBookData, nextCell, ref nextCell1, ref nextCell2);

                // Variable definitions are offset and filtered exactly as in Str2.
                if (!string.IsNullOrEmpty(nextCell2))
                {
                    //	ユーザ定義変数
                    int varFirstIndex = -1;
                    int varNum = -1;
                    isVar = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(nextCell2, ref varFirstIndex, ref varNum);
                    if (isVar)
                    {
                        for (int i = 0; i < varNum; i++)
                        {
                            //  Xlsxでは配置固定文字列はWriteValueを使用して出力する
                            XlsxVarNameDef varNameDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(varFirstIndex + i);
                            if (varNameDef.txtBoxId == 0 || varNameDef.txBody == null)
                            {
                                isVar = xlsxBookInfo.xlsxSheetData.WriteValue(varNameDef.sx + position.X, varNameDef.sy + position.Y, xlsxCellValue);
                                if (isVar == false)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (!isVar)
                    {
                        errorNo = ErrorNo.UNREGIST_VARNAME_ERROR;
                    }
                    nextCell2 = "";
                    continue;
                }

                // Same rule as Str2: an invalid plain item aborts the call with PARAMETER_ERROR.
                if (position.X == -1 || position.Y == -1 || position.X > _MAX_COLUMN || position.Y > _MAX_ROW)
                {
                    SetError(ErrorNo.PARAMETER_ERROR);
                    return;
                }

                for (int cy = position.Y; cy <= (position.Height == -1 ? position.Y : position.Height); cy++)
                {
                    for (int cx = position.X; cx <= (position.Width == -1 ? position.X : position.Width); cx++)
                    {
                        if (xlsxBookInfo.xlsxSheetData.WriteValue(cx, cy, xlsxCellValue) == false)
                        {
                            errorNo = ErrorNo.BUFFER_OVERFLOW_ERROR;
                            break;
                        }
                    }
                    if (errorNo != ErrorNo.NO_ERROR)
                    {
                        break;
                    }
                }
            }
            while (!string.IsNullOrEmpty(nextCell1) && errorNo == ErrorNo.NO_ERROR);

            SetError(errorNo);
            return;
        }
        /// <summary>
        /// セルに浮動小数点数値を書き込む
        /// </summary>
        /// <param name="value">浮動小数点数値</param>
        /// <param name="attr">文字列属性番号</param>
        public void Double2(double value, int attr)
        {
            if (IsValid() == false)
            {
                return;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NO_BLOCK_SELECTED);
                return;
            }

            // NaN and positive or negative infinity are refused up front with
            // ILLEGAL_DOUBLE_ERROR, before any cell is touched.
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                SetError(ErrorNo.ILLEGAL_DOUBLE_ERROR);
                return;
            }

            string nextCell = this.cellString;
            string nextCell1 = "";
            string nextCell2 = "";

            ErrorNo errorNo = ErrorNo.NO_ERROR;

            bool isVar = false;

            XlsxCellValue xlsxCellValue = new XlsxCellValue();
            xlsxCellValue.valueType = XlsxCellValueType.Double;
            xlsxCellValue.dblVal = value;
            // The instance's current doubleCellValueMode is copied onto every value this call
            // writes.
            xlsxCellValue.doubleCellValueMode = doubleCellValueMode;
            xlsxCellValue.xfno = attr;

            do
            {
                if (!string.IsNullOrEmpty(nextCell1))
                {
                    nextCell = nextCell1;
                }

                Rectangle position = CellToPosition(xlsxBookInfo.xlsxBookData, nextCell, ref nextCell1, ref nextCell2);

                if (!string.IsNullOrEmpty(nextCell2))
                {
                    //	ユーザ定義変数
                    int varFirstIndex = -1;
                    int varNum = -1;
                    isVar = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(nextCell2, ref varFirstIndex, ref varNum);
                    if (isVar)
                    {
                        for (int i = 0; i < varNum; i++)
                        {
                            //  Xlsxでは配置固定文字列はWriteValueを使用して出力する
                            XlsxVarNameDef varNameDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(varFirstIndex + i);
                            if (varNameDef.txtBoxId == 0 || varNameDef.txBody == null)
                            {
                                isVar = xlsxBookInfo.xlsxSheetData.WriteValue(varNameDef.sx + position.X, varNameDef.sy + position.Y, xlsxCellValue);
                                if (isVar == false)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (!isVar)
                    {
                        errorNo = ErrorNo.UNREGIST_VARNAME_ERROR;
                    }
                    nextCell2 = "";
                    continue;
                }

                if (position.X == -1 || position.Y == -1 || position.X > _MAX_COLUMN || position.Y > _MAX_ROW)
                {
                    SetError(ErrorNo.PARAMETER_ERROR);
                    return;
                }

                for (int cy = position.Y; cy <= (position.Height == -1 ? position.Y : position.Height); cy++)
                {
                    for (int cx = position.X; cx <= (position.Width == -1 ? position.X : position.Width); cx++)
                    {
                        if (xlsxBookInfo.xlsxSheetData.WriteValue(cx, cy, xlsxCellValue) == false)
                        {
                            errorNo = ErrorNo.BUFFER_OVERFLOW_ERROR;
                            break;
                        }
                    }
                    if (errorNo != ErrorNo.NO_ERROR)
                    {
                        break;
                    }
                }
            }
            while (!string.IsNullOrEmpty(nextCell1) && errorNo == ErrorNo.NO_ERROR);

            SetError(errorNo);
            return;
        }

        /// <summary>
        /// 変数名に付けたカーソル移動量の区切り
        /// </summary>
        private const char CellOffsetMark = '\u0001';

        /// <summary>
        /// セル名をカーソル移動量(cx, cy)だけ移動したセル名にする
        /// 変数名は移動量を付けて保持し、CellToPositionで変数位置からの移動量として返す
        /// </summary>
        /// <param name="cell">セル名("A3"、"B2:D4"、変数名、","区切りの並び)</param>
        /// <param name="cx">カレントの移動場所Ｘ</param>
        /// <param name="cy">カレントの移動場所Ｙ</param>
        /// <returns>移動後のセル名</returns>
        private string SetCell(string cell, int cx, int cy)
        {
            // Zero offsets return the input unchanged, including any spaces.
            if (cx == 0 && cy == 0)
            {
                return cell;
            }

            // Each comma item is shifted separately. A variable name is trimmed and followed by
            // CellOffsetMark, cx, CellOffsetMark and cy, which CellToPosition later splits into
            // three parts.
            string[] items = cell.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                if (xlsxBookInfo.xlsxBookData.IsKeyword(item))
                {
                    items[i] = item + CellOffsetMark + cx + CellOffsetMark + cy;
                    continue;
                }

                int sx = 0, sy = 0, ex = 0, ey = 0, sFlg = 0, eFlg = 0;
                // A cell or range is parsed into a start and an end, then rebuilt with both
                // corners moved: start (1,1) and end (3,3) with cx 2 and cy 1 become (3,2)-(5,4).
                // If SetRefAddress returns null, the item is kept as it was.
                if (XlsxShared.A1toXYW(item, ref sx, ref sy, ref ex, ref ey, ref sFlg, ref eFlg))
                {
                    string moved = XlsxShared.SetRefAddress(sx + cx, sy + cy, ex + cx, ey + cy);
                    if (moved != null)
                    {
                        items[i] = moved;
                    }
                }
            }

            // Items that are neither variables nor parseable references keep their original text,
            // including surrounding spaces.
            return string.Join(",", items);
        }

        /// <summary>
        /// 現在のセル指定を座標に変換する
        /// Posで指定されているときはその範囲、Cellで指定されているときは","区切りの先頭を変換し、残りをnextCellへ返す
        /// 変数名のときはvarNameに名前を返し、X,Yは変数位置からの移動量
        /// </summary>
        /// <param name="bookData">ブックデータ</param>
        /// <param name="cell">セル名</param>
        /// <param name="nextCell">次に変換するセル名(無いときはnull)</param>
        /// <param name="varName">変数名</param>
        /// <returns>X=開始列, Y=開始行, Width=終了列, Height=終了行(範囲でないときは-1)</returns>
        private Rectangle CellToPosition(XlsxBookData bookData, string cell, ref string nextCell, ref string varName)
        {
            // nextCell is reset on every call so that a caller's loop ends once no comma remains;
            // varName is set only for variables.
            nextCell = null;
            // In Pos mode the cell argument is ignored and the stored rectangle is returned as it
            // is, so callers' item loops run only once.
            if (cellMode == CellMode.Pos)
            {
                return cellRectangle;
            }

            Rectangle rect = new Rectangle(-1, -1, -1, -1);
            if (string.IsNullOrEmpty(cell))
            {
                return rect;
            }

            string item = cell;
            // Splits at the first comma only; the remainder, which may contain more commas, goes
            // back to the caller for the next pass.
            int comma = cell.IndexOf(',');
            if (comma >= 0)
            {
                item = cell.Substring(0, comma);
                nextCell = cell.Substring(comma + 1);
            }
            // The item is split on CellOffsetMark; a plain name yields one part, and a shifted
            // variable name yields three.
            string[] parts = item.Trim().Split(CellOffsetMark);
            item = parts[0];

            if (bookData != null && bookData.IsKeyword(item))
            {
                varName = item;
                // Offsets are parsed only when there are exactly three parts; otherwise they are
                // 0. Width and Height stay -1 for variables.
                rect.X = (parts.Length == 3) ? int.Parse(parts[1]) : 0;
                rect.Y = (parts.Length == 3) ? int.Parse(parts[2]) : 0;
                return rect;
            }

            int sx = 0, sy = 0, ex = 0, ey = 0, sFlg = 0, eFlg = 0;
            // Text that cannot be parsed leaves all four fields at -1, which callers treat as a
            // bad selection.
            if (!XlsxShared.A1toXYW(item, ref sx, ref sy, ref ex, ref ey, ref sFlg, ref eFlg))
            {
                return rect;
            }
            rect.X = sx;
            rect.Y = sy;
            // End coordinates are kept only when the text contains a colon, so "B2" gives Width
            // and Height of -1 and the loops treat it as one cell.
            if (item.IndexOf(':') >= 0)
            {
                rect.Width = ex;
                rect.Height = ey;
            }
            return rect;
        }

        /// <summary>
        /// 現在のセル指定の範囲(変数名は最初の変数の位置)を取得する
        /// </summary>
        /// <returns>X=開始列, Y=開始行, Width=終了列, Height=終了行</returns>
        private Rectangle GetCellScope()
        {
            string nextCell = null;
            string varName = null;
            // Converts only the first item of the current selection.
            Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, cellString, ref nextCell, ref varName);

            // For a variable, only the first registered definition counts: its sx and sy are added
            // to the stored offsets, so a definition at (4,10) with offset (1,0) gives (5,10). An
            // unknown name returns all four fields as -1.
            if (!string.IsNullOrEmpty(varName))
            {
                int index = -1, count = -1;
                if (!xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref index, ref count))
                {
                    return new Rectangle(-1, -1, -1, -1);
                }
                XlsxVarNameDef def = xlsxBookInfo.xlsxSheetData.GetVarNameDef(index);
                rect.X += def.sx;
                rect.Y += def.sy;
            }
            // Missing ends are filled with the start, so X 3 with Width -1 becomes X 3, Width 3,
            // matching the end-coordinate form used throughout.
            if (rect.Width == -1)
            {
                rect.Width = rect.X;
            }
            if (rect.Height == -1)
            {
                rect.Height = rect.Y;
            }
            return rect;
        }
    }
}
