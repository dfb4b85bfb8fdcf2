/*
 * Holds one worksheet of a loaded workbook and carries out sheet-level edits on it: clipping and
 * pasting cells, rows and columns, changing cell formats, row and column sizes, drawings and
 * pictures, table and chart ranges, printer settings and view settings. Most cell work is handed
 * to the parsed worksheet tree in worksheet and its sheetData. Book-wide state lives on
 * xlsxBookData, including the shared clip data, style tables, content types, zip entries and id
 * counters, so both fields must be set before almost any method runs. Each clip method fills
 * xlsxBookData.clipData and sets its clipMode, and the matching paste method refuses any other
 * mode, so a paste only works after the matching clip. Part relationships are read by
 * LoadRelationships or built on demand by CreateRelationFile and CreateDrawing. SetElementData
 * writes the drawing, relationship and worksheet trees back into their entries.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing.Text;
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// シートデータを管理するクラス
	/// </summary>
    internal class XlsxSheetData : XlsxDisposable
    {
        /// <summary>
        /// Owning book. The shared clip data, style and format lookups, zip entries and book-wide
        /// id counters are all reached through this field, so it must be assigned before any clip,
        /// paste, format, drawing or printer-settings call.
        /// </summary>
        internal XlsxBookData xlsxBookData = null;		// ブックデータの参照
        /// <summary>
        /// Parsed root of the sheet part. GetElementData creates it and Dispose releases it, and
        /// nearly every method below dereferences it, or its sheetData, directly.
        /// </summary>
        internal CT_worksheet worksheet = null;				// シートのルート要素
        /// <summary>
        /// Read only by GetSheetState, which returns the value of its state attribute.
        /// </summary>
        internal CT_sheet sheet = null;						// 新規シートで削除できるオブジェクト
        /// <summary>
        /// Stays null until LoadRelationships finds the sheet's drawing relationship or
        /// CreateDrawing builds a new drawing part. While it is null, the draw-count helpers report
        /// 0, GetDrawValue gives null and the image helpers return false or null.
        /// </summary>
        internal XlsxDrawing xlsxDrawing = null;			// 図形情報
        /// <summary>
        /// Only set to null by Dispose in the code shown here.
        /// </summary>
        internal XlsxComments xlsxComments = null;			// コメント情報
        /// <summary>
        /// Entry of the sheet part itself. LoadRelationships and CreateRelationFile derive the
        /// relationships file name from its fullName, and SetElementData writes the worksheet tree
        /// into it.
        /// </summary>
        internal XmlsEntry xmlsEntry = null;				// XMLSファイルエントリ
        /// <summary>
        /// Entry of the sheet's relationships part. LoadRelationships sets it when that part exists
        /// and CreateRelationFile sets it when a new part is made. SetElementData writes
        /// sheetRelationships back only when this entry is set.
        /// </summary>
        internal XmlsEntry relsXmlsEntry = null;			// Relsファイルエントリ
        /// <summary>
        /// Collects the variable definitions that ClearVarName records for keyword cells and text
        /// boxes. GetVarIndexPosition and GetVarNameDef read from it.
        /// </summary>
        internal XlsxVarName varName = new XlsxVarName();	// 変数情報
        internal CT_Relationship myOwnRelationship = null;	// 自分自身を参照しているオブジェクト
        /// <summary>
        /// Parsed relationships of the sheet. It is null for a sheet with no relationships part
        /// until CreateRelationFile supplies one, which CreateDrawData, SetPrinterSettingsBin and
        /// CopyRelationFile do when they need it.
        /// </summary>
        internal CT_Relationships sheetRelationships = null;// シートの参照情報
        /// <summary>
        /// Current sheet name. SetSheetName passes it to the book's RenameSheet as the name to look
        /// up.
        /// </summary>
        internal string name = "";							// シート名
        /// <summary>
        /// Passed by reference to GetRelationType for each relationship that LoadRelationships
        /// walks.
        /// </summary>
        internal uint validEntryFlags;						// 有効エントリフラグ
        /// <summary>
        /// Passed to ChangeCtrlAddress by BlockPaste when pasted formulas are shifted.
        /// GetChangeRefSheetFlg and SetChangeRefSheetFlg read and write it.
        /// </summary>
        internal bool isChangeRefSheet = false;				// リファレンスが属するシートを変更したための更新フラグ
        /// <summary>
        /// Read by SetMergeCell and by BlockPaste, and changed through the MergeCellAreaCheckMode
        /// setter. When it is false, BlockPaste skips its first SetMergeCell call over the pasted
        /// area.
        /// </summary>
        internal bool mergeCellAreaCheckMode = true;		// 結合セルをチェックするかどうかのフラグ

        /// <summary>
        /// XlsxSheetDataクラスのインスタンスを初期化する
        /// </summary>
		public XlsxSheetData()
        {
        }
        /// <summary>
        /// XlsxSheetDataクラスのインスタンスを初期化する
        /// </summary>
        /// <param name="entry">XMLSファイルエントリ</param>
        public XlsxSheetData(XmlsEntry entry)
        {
            // Parses the entry into worksheet during construction. xmlsEntry and xlsxBookData are
            // not set here, so the caller must assign them before LoadRelationships,
            // SetElementData or any book-dependent call.
            this.GetElementData(entry);
        }
        /// <summary>
        /// オブジェクトを解体する
        /// </summary>
        /// <param name="disposing">ユーザが明示的/暗黙的にオブジェクトを解体したかどうか</param>
        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes every call after the first do nothing.
            if (!this.disposed)
            {
                // Only an explicit dispose releases the worksheet tree. The drawing, comments and
                // relationships are only dereferenced here, not disposed.
                if (disposing)
                {
                    if (this.worksheet != null)
                    {
                        this.worksheet.Dispose();
                        this.worksheet = null;
                    }
                    this.xlsxDrawing = null;
                    this.xlsxComments = null;
                    this.sheetRelationships = null;
                }
                // Set on both paths, so a later call, explicit or not, skips all of the work
                // above.
                this.disposed = true;
            }
        }
        /// <summary>
        /// シートデータ情報を取得して自要素に格納する
        /// </summary>
        /// <param name="entry">XMLSファイルエントリ</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool GetElementData(XmlsEntry entry)
        {
            // Replaces any previous worksheet tree with a new one parsed from entry, passing null
            // as the first constructor argument. The result is true whenever the constructor
            // returns.
            this.worksheet = new CT_worksheet(null, entry);

            return true;
        }
        /// <summary>
        /// シートデータ情報をエントリ上へ設定する
        /// </summary>
        /// <param name="entry">XMLSファイルエントリ</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetElementData(XmlsEntry entry)
        {
            // The drawing part is written first, into its own entry and with that entry's
            // namespace URI.
            if (this.xlsxDrawing != null)
            {
                this.xlsxDrawing.SetElementData(this.xlsxDrawing.xmlsEntry, this.xlsxDrawing.xmlsEntry.xlsxXml, this.xlsxDrawing.xmlsEntry.xlsxXml.namespaceURI);
            }
            // Relationships are written only when both the parsed list and its entry exist. A
            // sheet that never had or built a relationships part skips this step.
            if (this.relsXmlsEntry != null && this.sheetRelationships != null)
            {
                this.sheetRelationships.SetElementData(this.relsXmlsEntry, this.relsXmlsEntry.xlsxXml, this.relsXmlsEntry.xlsxXml.namespaceURI); ;
            }
            // The worksheet is written into this.xmlsEntry, while the namespace URI comes from the
            // entry argument. The method's result is that write's result alone, or false when
            // worksheet is null, whatever happened in the two writes above.
            return (this.worksheet != null) ? this.worksheet.SetElementData(this.xmlsEntry, xmlsEntry.xlsxXml, entry.xlsxXml.namespaceURI) : false;
        }
        /// <summary>
        /// 参照情報を読み込む
        /// </summary>
        /// <param name="index">ブック上のシートインデックス</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool LoadRelationships(int index)
        {
            // Cleared first so that a sheet whose relationships part is missing ends with
            // relsXmlsEntry null and a false result.
            this.relsXmlsEntry = null;

            //ブック上の参照情報読み込みチェック
            InternalFileName internalFileName = new InternalFileName(this.xmlsEntry.fullName);
            // The relationships file name is derived from the sheet part's full name, so xmlsEntry
            // must be set before this call.
            string oldRelationsipsFileName = internalFileName.GetRelationsipsFileName();
            XmlsEntry relEntry = this.xlsxBookData.SearchEntry(null, oldRelationsipsFileName);
            if (relEntry == null)
            {
                // No relationships part: nothing else is loaded, and sheetRelationships and
                // xlsxDrawing keep whatever they held before.
                return false;
            }
            this.relsXmlsEntry = relEntry;

            // Parses the relationships from the entry's reader. Below, each relation's target is
            // then resolved to its zip entry.
            this.sheetRelationships = new CT_Relationships(this.relsXmlsEntry.xlsxXml.reader, null);
            XlsxBookData book = this.xlsxBookData;
            int relationCount = this.sheetRelationships.GetMainChildCount();
            for (int i = 0; i < relationCount; ++i)
            {
                CT_Relationship relation = (CT_Relationship)this.sheetRelationships.mainNodeList[i];
                // Targets are relative to the sheet, and RootPathConvert turns them into a
                // book-root path for SearchEntry. A target with no matching entry leaves the
                // relation's xmlsEntry null.
                relation.xmlsEntry = book.SearchEntry(null, XlsxShared.RootPathConvert(relation.Target.value, false));
                // Only the first drawing relationship builds a drawing, because later ones find
                // xlsxDrawing already set. GetRelationType receives validEntryFlags by reference
                // for every relation, drawing or not.
                if (book.GetRelationType(relation.Type.value, ref this.validEntryFlags) == XlsxRelationType.Drawing && this.xlsxDrawing == null)
                {
                    // Builds the drawing from the target entry, links it to the book and copies
                    // the strict-mode setting. It then calls the drawing's LoadRelationships and
                    // LoadDrawTableAll, in that order, before GetDrawValue reads draw values
                    // below.
                    this.xlsxDrawing = new XlsxDrawing(relation.xmlsEntry.xlsxXml.reader);
                    this.xlsxDrawing.xlsxBookData = this.xlsxBookData;
                    this.xlsxDrawing.xmlsEntry = relation.xmlsEntry;
                    this.xlsxDrawing.xmlsEntry.xlsxXml.isStrict = this.xlsxBookData.isStrict;
                    this.xlsxDrawing.LoadRelationships();
                    this.xlsxDrawing.LoadDrawTableAll();
                    // Recomputes maxId as the largest id among the loaded draw values, so shapes
                    // later made by CreateDrawData are numbered above it. For ids 3, 7 and 5 it
                    // ends at 7, and with no draw values it stays 0. The index parameter is reused
                    // as the loop counter here.
                    int idMax = this.GetDrawCount();
                    this.xlsxDrawing.maxId = 0;
                    for (index = 0; index < idMax; ++index)
                    {
                        XlsxDrawValue drawValue = this.GetDrawValue(index);
                        if (drawValue != null && this.xlsxDrawing.maxId < drawValue.id)
                        {
                            this.xlsxDrawing.maxId = drawValue.id;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 指定セルのクリップを行う
        /// </summary>
        /// <param name="sx">移動元X座標</param>
        /// <param name="sy">移動元Y座標</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool CellClip(int sx, int sy)
        {
            // A single cell is clipped as a 1 by 1 block, so the clip data ends in Block mode and
            // can be pasted with CellPaste or BlockPaste.
            return this.BlockClip(sx, sy, 1, 1);
        }
        /// <summary>
        /// 指定セルにクリップされた値や書式設定を貼り付ける
        /// </summary>
        /// <param name="sx">移動先X座標</param>
        /// <param name="sy">移動先Y座標</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool CellPaste(int sx, int sy)
        {
            // Fails unless the last clip left Block mode, because BlockPaste checks the mode.
            return this.BlockPaste(sx, sy);
        }
        /// <summary>
        /// クリップ領域を指定して行のクリップを行う
        /// </summary>
        /// <param name="sy">移動元Y座標</param>
        /// <param name="count">行数</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool RowClip(int sy, int count)
        {
            // Negative start rows and counts below 1 are rejected before the clip data is touched,
            // so the previous clip survives.
            if (sy < 0 || count < 1)
            {
                return false;
            }
            // Last clipped row, inclusive: sy 4 with count 3 gives rows 4 to 6.
            int ey = sy + count - 1;
            if (ey > XlsxShared.XLSX_MAX_ROW)
            {
                return false;
            }

            XlsxClipData clipData = this.xlsxBookData.clipData;
            // Clips every cell of the rows as a block starting at column 0. This runs before the
            // row copies are added because BlockClip starts by calling Clear on the same clip
            // data. It also records sy and ycnt, which RowPaste uses later.
            this.BlockClip(0, sy, 16384, count);
            // Only rows that exist are copied. Empty rows add nothing, so rowList can hold fewer
            // entries than count.
            for (; sy <= ey; ++sy)
            {
                CT_row row = this.worksheet.sheetData.SelectRow(sy, false);
                if (row != null)
                {
                    CT_row newRow = new CT_row();
                    // Each row is copied into a new CT_row through Copy before it is stored in the
                    // clip.
                    newRow.Copy(row);
                    clipData.rowList.Add(newRow);
                }
            }
            // Replaces the Block mode that BlockClip set, so only RowPaste accepts this clip until
            // another clip is made.
            clipData.clipMode = ClipMode.Row;

            return true;
        }
        /// <summary>
        /// クリップされた行を貼り付ける
        /// </summary>
        /// <param name="sy">移動先Y座標</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool RowPaste(int sy)
        {
            XlsxClipData clipData = this.xlsxBookData.clipData;
            // Refuses anything but a row clip. The target rows are then cleared across the width,
            // using the ycnt rows recorded by BlockClip.
            if (clipData.clipMode != ClipMode.Row)
            {
                return false;
            }

            //クリア
            this.BlockClear(0, sy, 16383, clipData.ycnt);
            // Old rows are removed bottom-up, from sy + ycnt - 1 down to sy, so the copied rows
            // created next replace them instead of being combined with them.
            for (int sr = clipData.ycnt - 1; sr >= 0; --sr)
            {
                //古い行の削除
                this.RemoveRow(sy + sr);
            }

            for (int i = 0; i < clipData.rowList.Count; ++i)
            {
                if (clipData.rowList[i] != null)
                {
                    // A pasted row keeps its offset within the clip. A row copied from 5 when the
                    // clip started at 3 and pasted at 10 lands at row 12.
                    int dy = clipData.rowList[i].ry - clipData.sy + sy;
                    worksheet.sheetData.CreateRow(dy, clipData.rowList[i]);
                }
            }

            // BlockPaste only accepts Block mode, so the mode is switched for this call and then
            // set back to Row, leaving the same clip ready to paste again.
            clipData.clipMode = ClipMode.Block;
            bool fRet = this.BlockPaste(0, sy);
            clipData.clipMode = ClipMode.Row;

            return fRet;
        }
        /// <summary>
        /// 行を挿入する
        /// </summary>
        /// <param name="sy">挿入先位置のY座標</param>
        /// <param name="count">行数</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool RowInsert(int sy, int count)
        {
            // Shifts cell data through sheetData only. Table and chart ranges are adjusted
            // separately through TableRowInsert.
            return this.worksheet.sheetData.RowInsert(sy, count);
        }
        /// <summary>
        /// 行を削除する
        /// </summary>
        /// <param name="sy">削除先位置のY座標</param>
        /// <param name="count">行数</param>
        /// <param name="condense">削除した行以下の行を詰めるかどうか</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool RowDelete(int sy, int count, bool condense)
        {
            // condense is passed unchanged to sheetData. Table and chart ranges are adjusted
            // separately through TableRowDelete.
            return this.worksheet.sheetData.RowDelete(sy, count, condense);
        }
        /// <summary>
        /// クリップ領域を指定して列のクリップを行う
        /// </summary>
        /// <param name="sx">移動元X座標</param>
        /// <param name="count">列数</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool ColumnClip(int sx, int count)
        {
            // Rejects a negative start column or a count below 1.
            if (sx < 0 || count < 1)
            {
                return false;
            }
            // Last clipped column, inclusive. The check against XLSX_MAX_COLUMN happens inside
            // BlockClip.
            int ex = sx + count - 1;

            XlsxClipData clipData = xlsxBookData.clipData;
            // Clips every cell of the columns as a block starting at row 0. As in RowClip, this
            // comes before the column records because BlockClip starts by clearing the clip data.
            this.BlockClip(sx, 0, count, 1048576);
            for (; sx <= ex; ++sx)
            {
                // Only columns that have a column definition are recorded. Columns without one add
                // no entry to colList.
                CT_col col = this.SelectColumn(sx);
                if (col != null)
                {
                    // Each recorded key covers exactly one column, with min equal to max, even
                    // when the source definition spans several columns.
                    ColumnKey colKey = new ColumnKey();
                    colKey.min = sx;
                    colKey.max = sx;
                    if (XlsxBaseAttr.IsValid(col.style))
                    {
                        // A style that fails to parse leaves colKey.style at 0, the value TryParse
                        // writes on failure.
                        int.TryParse(col.style.value, out colKey.style);
                    }
                    if (XlsxBaseAttr.IsValid(col.width))
                    {
                        // The width is parsed with the invariant culture, so a stored "8.43" reads
                        // as 8.43 under any current culture.
                        double.TryParse(col.width.value, NumberStyles.Float, CultureInfo.InvariantCulture, out colKey.width);
                    }
                    clipData.colList.Add(colKey);
                }
            }
            // Only ColumnPaste accepts this mode.
            clipData.clipMode = ClipMode.Column;

            return true;
        }
        /// <summary>
        /// クリップされた列を貼り付ける
        /// </summary>
        /// <param name="sx">移動先X座標</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool ColumnPaste(int sx)
        {
            XlsxClipData clipData = this.xlsxBookData.clipData;
            // Refuses anything but a column clip.
            if (clipData.clipMode != ClipMode.Column)
            {
                return false;
            }

            // As in RowPaste, the cells go through BlockPaste in Block mode and the mode is
            // restored afterwards, so the clip stays reusable.
            clipData.clipMode = ClipMode.Block;
            bool fRet = this.BlockPaste(sx, 0);
            clipData.clipMode = ClipMode.Column;

            // A key that spans the whole target width and has deleteThisData set goes to
            // CreateColumn before the clipped columns are re-created on that span.
            ColumnKey colKey = new ColumnKey();
            colKey.min = sx;
            colKey.max = sx + clipData.xcnt - 1;
            colKey.deleteThisData = true;
            this.CreateColumn(colKey);

            for (int index = 0; index < clipData.colList.Count; ++index)
            {
                if (clipData.colList[index] != null)
                {
                    // Each recorded column is moved by the paste offset. A column clipped at 4
                    // from a clip starting at 2 and pasted at 7 becomes column 9. Afterwards min
                    // and max are set back to 4, so the stored clip is unchanged for the next
                    // paste.
                    int clipX = clipData.colList[index].min;
                    clipData.colList[index].min = clipX - clipData.sx + sx;
                    clipData.colList[index].max = clipX - clipData.sx + sx;
                    this.CreateColumn(clipData.colList[index]);
                    clipData.colList[index].min = clipX;
                    clipData.colList[index].max = clipX;
                }
            }

            return fRet;
        }
        /// <summary>
        /// 列を挿入する
        /// </summary>
        /// <param name="sx">挿入先位置のX座標</param>
        /// <param name="count">列数</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool ColumnInsert(int sx, int count)
        {
            // Shifts cell data through sheetData only. Table and chart ranges are adjusted
            // separately through TableColumnInsert.
            return this.worksheet.sheetData.ColumnInsert(sx, count);
        }
        /// <summary>
        /// 列を削除する
        /// </summary>
        /// <param name="sx">削除先位置のX座標</param>
        /// <param name="count">列数</param>
        /// <param name="condense">削除した列以下の列を詰めるかどうか</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool ColumnDelete(int sx, int count, bool condense)
        {
            // Same split as RowDelete: cell data here, table and chart ranges through
            // TableColumnDelete.
            return this.worksheet.sheetData.ColumnDelete(sx, count, condense);
        }
        /// <summary>
        /// grp内の図形に対して、行列挿入・削除を行う
        /// </summary>
        /// <param name="sx">X座標</param>
        /// <param name="xModifyCount">X方向変更数。+値は挿入、−値は削除。</param>
        /// <param name="sy">Y座標</param>
        /// <param name="yModifyCount">Y方向変更数。+値は挿入、−値は削除。</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool TableModify(int sx, int xModifyCount, int sy, int yModifyCount)
        {
            // Updates table ranges and the addresses in the sheet's charts after rows or columns
            // are inserted or deleted. A positive count means insertion and a negative one
            // deletion, and rows and columns are handled in separate steps.
            XlsxBookData book = this.xlsxBookData;
            CT_Relationships relationships = this.sheetRelationships;
            // A sheet without relationships has nothing to update and returns true at once.
            int relationCount = (relationships != null) ? relationships.GetMainChildCount() : 0;    // 参照情報の無いシート(新規シート)
            // Walks the relationships from the end, because a table whose range vanishes has its
            // relationship removed with RemoveAt. In a forward loop that removal would shift the
            // indexes still to be visited.
            for (int index = relationCount - 1; index >= 0; --index)
            {
                CT_Relationship relation = (CT_Relationship)relationships.mainNodeList[index];
                // A local flags variable keeps this lookup away from the sheet's validEntryFlags
                // field.
                uint validEntryFlags = 0;
                XlsxRelationType relationType = book.GetRelationType(relation.Type.value, ref validEntryFlags);
                if (relationType == XlsxRelationType.Drawing)
                {
                    // Drawing relationships are skipped when the drawing, or the drawing's own
                    // relationships, were never loaded.
                    if (this.xlsxDrawing == null || this.xlsxDrawing.drawingRelationships == null)
                    {
                        continue;
                    }
                    CT_Relationships drawingRelationships = this.xlsxDrawing.drawingRelationships;
                    int relationDrawingCount = drawingRelationships.GetMainChildCount();
                    for (int index2 = 0; index2 < relationDrawingCount; ++index2)
                    {
                        CT_Relationship relationDrawing = (CT_Relationship)drawingRelationships.mainNodeList[index2];
                        XmlsEntry entry = book.SearchEntry(null, XlsxShared.RootPathConvert(relationDrawing.Target.value, false));
                        uint validEntryFlags2 = 0;
                        XlsxRelationType relationTypeDrawing = book.GetRelationType(relationDrawing.Type.value, ref validEntryFlags2);
                        // Only chart relationships whose part exists in the zip are updated.
                        if (entry != null && relationTypeDrawing == XlsxRelationType.Chart)
                        {
                            DirectChangeChart directChangeChart = new DirectChangeChart();
                            // The sign of each count chooses the ChangeCtrlAddress call. An insert
                            // passes the count in one argument position and a delete passes its
                            // magnitude in another, for rows at sy and columns at sx. A zero count
                            // makes no call for that direction.
                            if (yModifyCount > 0)
                            {
                                directChangeChart.ChangeCtrlAddress(entry, this.xlsxBookData, this.worksheet.ownSheetIndex, 0, sy, 0, 0, 0, yModifyCount, true);
                            }
                            if (yModifyCount < 0)
                            {
                                directChangeChart.ChangeCtrlAddress(entry, this.xlsxBookData, this.worksheet.ownSheetIndex, 0, sy, 0, -yModifyCount, 0, 0, true);
                            }
                            if (xModifyCount > 0)
                            {
                                directChangeChart.ChangeCtrlAddress(entry, this.xlsxBookData, this.worksheet.ownSheetIndex, sx, 0, 0, 0, xModifyCount, 0, true);
                            }
                            if (xModifyCount < 0)
                            {
                                directChangeChart.ChangeCtrlAddress(entry, this.xlsxBookData, this.worksheet.ownSheetIndex, sx, 0, -xModifyCount, 0, 0, 0, true);
                            }
                        }
                    }
                }
                // This is a separate if, not an else-if, but a relationship has a single type, so
                // at most one of the two branches runs.
                if (relationType == XlsxRelationType.Table)
                {
                    XmlsEntry entry = book.SearchEntry(null, XlsxShared.RootPathConvert(relation.Target.value, false));
                    if (entry != null)
                    {
                        bool deleteRelation = false;
                        // A new reader is built over entry.fileData, so the table is parsed from
                        // the part's stored bytes each time.
                        entry.xlsxXml.reader = System.Xml.XmlReader.Create(new MemoryStream(entry.fileData), new System.Xml.XmlReaderSettings() { IgnoreComments = true, IgnoreProcessingInstructions = true });
                        entry.xlsxXml.Attach();
                        entry.xlsxXml.namespaceURI = entry.xlsxXml.reader.NamespaceURI;
                        CT_table table = new CT_table(entry.xlsxXml.reader, null);
                        bool isModifyTable = false;
                        // The table's bounds are parsed from its reference before any change. They
                        // stay -1 if the table has no reference, and sxTable is set back to -1 if
                        // parsing fails.
                        int sxTable = -1, sxAutoTable = -1, syTable = -1, exTable = -1, eyTable = -1, eyAutoTable = -1;
                        if (table.reference.value != null)
                        {
                            string tmpstr = table.reference.value;
                            if (!XlsxShared.A1toXYW(tmpstr, ref sxTable, ref syTable, ref exTable, ref eyTable, ref sxAutoTable, ref eyAutoTable))
                            {
                                sxTable = -1;
                            }
                            // ret stays 0 when no row change is requested. A result of 2 marks the
                            // table for removal. A result of 1 means tmpstr now holds the moved
                            // reference, which is stored and then repeated on the autoFilter
                            // range.
                            int ret = 0;
                            if (yModifyCount > 0)
                            {
                                ret = FormulaCtrl.ChangeAddressRef(0, sy, 0, 0, 0, yModifyCount, ref tmpstr);
                            }
                            if (yModifyCount < 0)
                            {
                                ret = FormulaCtrl.ChangeAddressRef(0, sy, 0, -yModifyCount, 0, 0, ref tmpstr);
                            }
                            if (ret == 2)
                            {
                                deleteRelation = true;
                            }
                            if (ret == 1)
                            {
                                table.reference.value = tmpstr;
                                isModifyTable = true;
                                if (table.autoFilter != null && table.autoFilter.reference.value != null)
                                {
                                    if (yModifyCount > 0)
                                    {
                                        ret = FormulaCtrl.ChangeAddressRef(0, sy, 0, 0, 0, yModifyCount, ref table.autoFilter.reference.value);
                                    }
                                    if (yModifyCount < 0)
                                    {
                                        ret = FormulaCtrl.ChangeAddressRef(0, sy, 0, -yModifyCount, 0, 0, ref table.autoFilter.reference.value);
                                    }
                                }
                            }
                            // Reset so the column step is judged on its own result. tmpstr still
                            // carries the row step's change, so the two steps build on each other.
                            ret = 0;
                            if (xModifyCount > 0)
                            {
                                ret = FormulaCtrl.ChangeAddressRef(sx, 0, 0, 0, xModifyCount, 0, ref tmpstr);
                            }
                            if (xModifyCount < 0)
                            {
                                ret = FormulaCtrl.ChangeAddressRef(sx, 0, -xModifyCount, 0, 0, 0, ref tmpstr);
                            }
                            if (ret == 2)
                            {
                                deleteRelation = true;
                            }
                            if (ret == 1)
                            {
                                table.reference.value = tmpstr;
                                isModifyTable = true;
                                if (table.autoFilter != null && table.autoFilter.reference.value != null)
                                {
                                    if (xModifyCount > 0)
                                    {
                                        ret = FormulaCtrl.ChangeAddressRef(sx, 0, 0, 0, xModifyCount, 0, ref table.autoFilter.reference.value);
                                    }
                                    if (xModifyCount < 0)
                                    {
                                        ret = FormulaCtrl.ChangeAddressRef(sx, 0, -xModifyCount, 0, 0, 0, ref table.autoFilter.reference.value);
                                    }
                                }
                                // Deleting columns also removes the matching tableColumn entries.
                                // For a table whose five columns run from 2 to 6, deleting 2
                                // columns at sx 3 matches i = 1 and 2. Entries 1 and 2 are removed
                                // and count is rewritten to 3.
                                if (table.tableColumns != null && xModifyCount < 0)
                                {
                                    int indexDeleteFirst = -1;
                                    int deleteCount = 0;
                                    int columnCount = table.tableColumns.GetMainChildCount();
                                    int i;
                                    int tmpSxNoneAutoFilter = -xModifyCount;
                                    for (i = 0; i < columnCount; ++i)
                                    {
                                        // Uses sxTable from the reference as it was before the
                                        // change, so the positions match the columns as they
                                        // stood.
                                        if (sxTable + i >= sx)
                                        {
                                            CT_tableColumn column = (CT_tableColumn)table.tableColumns.mainNodeList[i];
                                            if (sxTable + i < sx + tmpSxNoneAutoFilter)
                                            {
                                                if (indexDeleteFirst < 0)
                                                {
                                                    indexDeleteFirst = i;
                                                }
                                                deleteCount++;
                                            }
                                        }
                                    }
                                    if (deleteCount != 0)
                                    {
                                        // The matching entries are contiguous, so one RemoveChild
                                        // call with the first index and the count removes them
                                        // all.
                                        table.tableColumns.RemoveChild(indexDeleteFirst, deleteCount);
                                        table.tableColumns.count.value = table.tableColumns.GetMainChildCount().ToString();
                                    }

                                }
                                // Inserting columns adds tableColumn entries only when sx lies
                                // after the table's first column and not past its last. Inserting
                                // at the first column, or outside the table, shifts the reference
                                // without adding entries.
                                if (table.tableColumns != null && xModifyCount > 0 && sxTable < sx && sx <= exTable)
                                {
                                    int columnCount = table.tableColumns.GetMainChildCount();
                                    int i;
                                    int tmpSxNoneAutoFilter = xModifyCount;
                                    int idMax = -1;
                                    // Finds the largest existing column id so new ids follow it.
                                    // An id that fails to parse counts as 0.
                                    for (i = 0; i < columnCount; ++i)
                                    {
                                        CT_tableColumn column = (CT_tableColumn)table.tableColumns.mainNodeList[i];
                                        int id = 0;
                                        int.TryParse(column.id.value, out id);
                                        if (id > idMax)
                                        {
                                            idMax = id;
                                        }
                                    }
                                    // Each new column gets the next id and a generated name, and
                                    // is placed at its offset from the table start: inserting at
                                    // sx 4 into a table starting at 2 puts it at position 2. The
                                    // generated name is also written into the table's first row at
                                    // the new column, so the header cell holds the same text.
                                    for (i = 0; i < tmpSxNoneAutoFilter; ++i)
                                    {
                                        CT_tableColumn column = new CT_tableColumn();
                                        column.SetParent(table.tableColumns, "tableColumn");
                                        idMax++;
                                        column.id.value = string.Format("{0}", idMax);
                                        column.name.value = string.Format("列{0}", idMax);
                                        // Registers the new id and name attributes with the
                                        // element, as is done elsewhere in this file whenever an
                                        // attribute value is newly created.
                                        column.LearnAttribute("id", null, column.id, false, -1);
                                        column.LearnAttribute("name", null, column.name, false, -1);
                                        table.tableColumns.AddChild(column, sx - sxTable + i, null);
                                        this.WriteValue(sx + i, syTable, -1, column.name.value);
                                    }
                                    table.tableColumns.count.value = table.tableColumns.GetMainChildCount().ToString();
                                }
                            }
                        }
                        // The table part is written back only when a row or column step changed
                        // its reference.
                        if (isModifyTable)
                        {
                            table.SetElementData(entry, entry.xlsxXml, entry.xlsxXml.namespaceURI);
                        }
                        table = null;
                        // A table whose range vanished is removed as a content type override, from
                        // the book's relation data, from the zip, and from the sheet's
                        // relationship list, which is then marked modified.
                        if (deleteRelation)
                        {
                            book.RemoveOverride(entry.fullName);
                            InternalFileName internalFileName = new InternalFileName(entry.fullName);
                            string oldRelationName = internalFileName.GetRelationsipsFileName();
                            this.xlsxBookData.DeleteRelation(internalFileName);
                            entry.fileData = null;
                            this.xlsxBookData.baseXlsxZip.Remove(entry);
                            // Removing at index does not disturb the rest of the walk, because the
                            // loop runs backward.
                            relationships.mainNodeList[index] = null;
                            relationships.mainNodeList.RemoveAt(index);
                            relationships.SetModify();
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// テーブル内の行を挿入する
        /// </summary>
        /// <param name="sy">挿入先位置のY座標</param>
        /// <param name="count">行数</param>
        /// <returns>true正常終了,false異常終了</returns>
        internal bool TableRowInsert(int sy, int count)
        {
            // Row insert: no column change and a positive row count.
            return this.TableModify(0, 0, sy, count);
        }
        /// <summary>
        /// テーブル内の行を削除する
        /// </summary>
        /// <param name="sy">削除先位置のY座標</param>
        /// <param name="count">行数</param>
        /// <returns>true正常終了,false異常終了</returns>
        internal bool TableRowDelete(int sy, int count)
        {
            // Row delete: the count is negated, which TableModify reads as deletion.
            return this.TableModify(0, 0, sy, -count);
        }
        /// <summary>
        /// テーブル内の列を挿入する
        /// </summary>
        /// <param name="sx">挿入先位置のX座標</param>
        /// <param name="count">列数</param>
        /// <returns>true正常終了,false異常終了</returns>
        internal bool TableColumnInsert(int sx, int count)
        {
            // Column insert: no row change and a positive column count.
            return this.TableModify(sx, count, 0, 0);
        }
        /// <summary>
        /// テーブル内の列を削除する
        /// </summary>
        /// <param name="sx">削除先位置のX座標</param>
        /// <param name="count">列数</param>
        /// <returns>true正常終了,false異常終了</returns>
        internal bool TableColumnDelete(int sx, int count)
        {
            // Column delete: the count is negated, which TableModify reads as deletion.
            return this.TableModify(sx, -count, 0, 0);
        }
        /// <summary>
        /// 指定矩形のクリップを行う
        /// </summary>
        /// <param name="sx">移動元X座標</param>
        /// <param name="sy">移動元Y座標</param>
        /// <param name="xCount">横列の個数</param>
        /// <param name="yCount">縦行の個数</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool BlockClip(int sx, int sy, int xCount, int yCount)
        {
            // Rejects negative starts and sizes below 1 before the shared clip data is cleared, so
            // a failed call leaves the previous clip in place.
            if (sx < 0 || sy < 0 || xCount < 1 || yCount < 1)
            {
                return false;
            }
            // Inclusive last column and row: sx 2 with xCount 4 gives columns 2 to 5.
            int ex = sx + xCount - 1;
            int ey = sy + yCount - 1;

            if (ex > XlsxShared.XLSX_MAX_COLUMN || ey > XlsxShared.XLSX_MAX_ROW)
            {
                return false;
            }

            // The clip data belongs to the book, so a clip taken on one sheet can be pasted on
            // another. sheetId records the source sheet.
            XlsxClipData cd = this.xlsxBookData.clipData;
            // Clears the previous clip before recording the origin and size. RowClip and
            // ColumnClip rely on this and add their extra lists afterwards.
            cd.Clear();
            cd.sheetId = this.worksheet.ownSheetIndex;
            cd.sx = sx;
            cd.sy = sy;
            cd.xcnt = xCount;
            cd.ycnt = yCount;

            // start positions the sheetData walk at the clip origin. next then writes each visited
            // cell's position into sx and sy, which is why the loop reads the origin back from
            // cd.sx.
            bool isNext = (start(cd.sx, cd.sy));
            int sharedMax = this.worksheet.sheetData.maxSharedIndex;
            // One flag per shared index, all starting as the null character. A slot becomes '1'
            // once a cell of that group carrying its own range (rsx 0 or more) is visited inside
            // the clip.
            char[] endFlags = new char[sharedMax + 1];
            while (isNext)
            {
                CT_row row = null;
                CT_c cell = null;
                isNext = next(ref sx, ref sy, ref row, ref cell); ;
                // The walk is treated as row-ordered, so the first cell past row ey ends it. Cells
                // outside the column span of the in-range rows are skipped below.
                if (!isNext || sy > ey)
                {
                    break;
                }
                if (sx >= cd.sx && sx <= ex)
                {
                    // The copy is added to blockList before any expansion. ExpandSharedFormula
                    // later changes this same object, so the list holds the expanded version.
                    CT_c c = new CT_c();
                    c.Copy(cell);
                    cd.blockList.Add(c);
                    // Shared-group cells whose range-carrying cell has not yet been met inside the
                    // clip get their text expanded from the group's base, which the book looks up
                    // by sheet and shared index.
                    if (cell.f != null && cell.f.internalsi >= 0 && cell.f.internalsi <= sharedMax)
                    {
                        if (cell.f.rsx >= 0)
                        {
                            endFlags[cell.f.internalsi] = '1';
                        }
                        if (endFlags[cell.f.internalsi] != '1')
                        {
                            CT_c baseCell = this.xlsxBookData.GetSharedFomulaBase(this.worksheet.ownSheetIndex, cell.f.internalsi);
                            // If the base's control data reports a change, FlashString and
                            // LoadCtrlString run on it before ExpandSharedFormula copies its text.
                            if (baseCell != null && baseCell.f.formulaCtrl.isModify)
                            {
                                baseCell.f.FlashString();
                                baseCell.f.LoadCtrlString();
                            }
                            this.ExpandSharedFormula(c, baseCell, false);
                        }
                    }
                }
            }

            //マージセルのクリップ
            int countMerge = this.GetMergeCellCount();
            // Merge areas that overlap the clip are stored cut to the clip and relative to its
            // origin. With a clip at (2,3) of 4 by 2, the bounds are x 2 to 5 and y 3 to 4. A
            // merge (0,4)-(3,7) overlaps, is cut to (2,4)-(3,4) and is stored as (0,1)-(1,1).
            if (countMerge > 0)
            {
                // xMax and yMax are exclusive bounds, one past the last clipped column and row,
                // which is why the clamps below use xMax - 1 and yMax - 1.
                int xMin = cd.sx;
                int xMax = xMin + cd.xcnt;
                int yMin = cd.sy;
                int yMax = yMin + cd.ycnt;
                for (int index = 0; index < countMerge; ++index)
                {
                    int cellSx, cellSy, cellEx, cellEy;
                    cellSx = cellSy = cellEx = cellEy = -1;
                    this.GetMergeCell(index, ref cellSx, ref cellSy, ref cellEx, ref cellEy);
                    if (cellEx >= xMin && cellSx < xMax && cellEy >= yMin && cellSy < yMax)
                    {
                        if (cellSx < xMin)
                        {
                            cellSx = xMin;
                        }
                        if (cellSy < yMin)
                        {
                            cellSy = yMin;
                        }
                        if (cellEx >= xMax)
                        {
                            cellEx = xMax - 1;
                        }
                        if (cellEy >= yMax)
                        {
                            cellEy = yMax - 1;
                        }
                        RectArea rectArea = new RectArea();
                        rectArea.sx = cellSx - xMin;
                        rectArea.ex = cellEx - xMin;
                        rectArea.sy = cellSy - yMin;
                        rectArea.ey = cellEy - yMin;
                        cd.mergeList.Add(rectArea);
                    }
                }
            }

            // Block mode lets BlockPaste and CellPaste accept this clip. RowClip and ColumnClip
            // replace the mode after calling here.
            cd.clipMode = ClipMode.Block;
            return true;
        }
        /// <summary>
        /// 指定矩形の値をクリアを行う
        /// </summary>
        /// <param name="sx">移動元X座標</param>
        /// <param name="sy">移動元Y座標</param>
        /// <param name="xCount">横列の個数</param>
        /// <param name="yCount">縦行の個数</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool BlockClear(int sx, int sy, int xCount, int yCount)
        {
            // Same validation as BlockClip. Nothing is cleared when it fails.
            if (sx < 0 || sy < 0 || xCount < 1 || yCount < 1)
            {
                return false;
            }
            int ex = sx + xCount - 1;
            int ey = sy + yCount - 1;

            if (ex > XlsxShared.XLSX_MAX_COLUMN || ey > XlsxShared.XLSX_MAX_ROW)
            {
                return false;
            }

            // x and y are separate from sx and sy, so the rectangle bounds stay fixed while next
            // writes positions.
            int x = -1, y = -1;
            bool hasNext = (start(sx, sy));

            List<CT_c> cells = new List<CT_c>();

            // Calculation-chain entries for the rectangle are cleared through the book before the
            // cells themselves are removed.
            this.xlsxBookData.CalcChainClear(this.worksheet, sx, sy, ex, ey);

            CT_row row = null;
            // Cells are only collected during the walk. They are removed afterwards in a separate
            // loop, so the walk runs over an unchanged set of rows.
            while (hasNext)
            {
                CT_c cell = null;
                hasNext = next(ref x, ref y, ref row, ref cell);
                if (!hasNext || y > ey)
                {
                    break;
                }
                if (x >= sx && x <= ex)
                {
                    cells.Add(cell);
                }
            }

            row = null;
            // Cells are removed in reverse order of visit. The row is looked up again only when
            // the row number changes, and cells whose row cannot be found are skipped.
            for (int index = cells.Count - 1; index >= 0; --index)
            {
                x = cells[index].rx;
                y = cells[index].ry;
                if (row == null || row.ry != y)
                {
                    row = this.SelectRow(y, false);
                }
                if (row != null)
                {
                    row.RemoveCell(x);
                }
            }
            cells.Clear();

            return true;
        }
        /// <summary>
        /// 指定矩形にクリップされた値や書式設定を貼り付ける
        /// </summary>
        /// <param name="sx">移動先X座標</param>
        /// <param name="sy">移動先Y座標</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool BlockPaste(int sx, int sy)
        {
            // Only a block clip is pasted here. RowPaste and ColumnPaste switch the mode to Block
            // for the duration of their call to reuse this method.
            XlsxClipData cd = this.xlsxBookData.clipData;
            if (cd.clipMode != ClipMode.Block)
            {
                return false;
            }
            // The pasted rectangle must fit on the sheet: a clip 5 columns wide pasted at sx needs
            // sx + 4 to be within XLSX_MAX_COLUMN.
            if (sx + cd.xcnt - 1 > XlsxShared.XLSX_MAX_COLUMN)
            {
                return false;
            }
            if (sy + cd.ycnt - 1 > XlsxShared.XLSX_MAX_ROW)
            {
                return false;
            }

            int x = -1, y = -1;
            // The target rectangle is cleared first, so positions that had no cell in the clip end
            // up empty instead of keeping old content.
            this.BlockClear(sx, sy, cd.xcnt, cd.ycnt);

            CT_row cellRow = null;

            int cellCount = cd.blockList.Count;
            for (int index = 0; index < cellCount; ++index)
            {
                CT_c c = cd.blockList[index];
                // Each clipped cell keeps its offset from the clip origin. A cell at (4,3) in a
                // clip starting at (2,3), pasted at (10,0), lands at (12,0).
                x = cd.blockList[index].rx - cd.sx + sx;
                y = cd.blockList[index].ry - cd.sy + sy;
                // The row is fetched, and created when missing, only when y changes. blockList is
                // in walk order, row by row, so this mostly happens once per row.
                if (cellRow == null || cellRow.ry != y)
                {
                    cellRow = this.SelectRow(y, true);
                }
                cellRow.CreateCell(x, cd.blockList[index], true);
            }

            //共有計算式の属性の再設定
            int sxLast = sx + cd.xcnt - 1;
            // Inclusive last column and row of the pasted area.
            int syLast = sy + cd.ycnt - 1;

            // A second walk over the pasted area adjusts the formulas in the new cells.
            bool hasNext = (start(sx, sy));
            while (hasNext)
            {
                CT_row row = null;
                CT_c cell = null;
                hasNext = next(ref x, ref y, ref row, ref cell);
                if (!hasNext || y > syLast)
                {
                    break;
                }
                if (x >= sx && x <= sxLast && cell != null && cell.f != null)
                {
                    // References move by the distance from the clip origin to the paste origin.
                    // For a clip at (2,3) pasted at (10,0), that is 8 columns and -3 rows.
                    int changeCol = sx - cd.sx;
                    int changeRow = sy - cd.sy;
                    if (cell.f != null)
                    {
                        cell.f.LoadCtrlString();
                        cell.f.ChangeCtrlAddress(this.worksheet.ownSheetIndex, 0, 0, 0, 0, changeCol, changeRow, false, this.isChangeRefSheet);
                    }
                    // A cell whose t is "array" and that has a reference also has its own range
                    // moved by the same offset. The reference text is rewritten when the move
                    // reports a change.
                    if (XlsxBaseAttr.IsValid(cell.f.t) && string.Compare(cell.f.t.value, "array") == 0 && XlsxBaseAttr.IsValid(cell.f.reference))
                    {
                        CT_f f = cell.f;
                        int ret = FormulaCtrl.ChangeAddressXYW(0, 0, 0, 0,
                            changeCol, changeRow, ref f.rsx, ref f.rsy, 3, ref f.rex, ref f.rey, 3, false);
                        if (ret != 0)
                        {
                            f.reference.value = XlsxShared.SetRefAddress(f.rsx, f.rsy, f.rex, f.rey);
                        }
                    }
                    else if (XlsxBaseAttr.IsValid(cell.f.si) && XlsxBaseAttr.IsValid(cell.f.reference))
                    {
                        // A shared group's range-carrying cell gets a fresh index from the sheet's
                        // maxSharedIndex, so the pasted group is kept apart from the group it came
                        // from, which may be on the same sheet. The old index is kept in tmpsi to
                        // find the other members.
                        int tmpsi = cell.f.internalsi;
                        ((CT_sheetData)cell.parent.parent).maxSharedIndex++;
                        cell.f.internalsi = ((CT_sheetData)cell.parent.parent).maxSharedIndex;
                        cell.f.si.value = cell.f.internalsi.ToString();
                        CT_f f = cell.f;
                        // The group's range is moved by the paste offset. The reference text is
                        // rewritten and SetSharedRef called only when the move reports a change.
                        int ret = FormulaCtrl.ChangeAddressXYW(0, 0, 0, 0,
                            changeCol, changeRow, ref f.rsx, ref f.rsy, 3, ref f.rex, ref f.rey, 3, false);
                        if (ret != 0)
                        {
                            f.reference.value = XlsxShared.SetRefAddress(f.rsx, f.rsy, f.rex, f.rey);
                            f.SetSharedRef();
                        }
                        // Members that lie inside both the moved range and the pasted rectangle
                        // and still carry the old index are switched to the new si. Cells outside
                        // the pasted area are not touched.
                        for (int tmpy = cell.f.rsy; tmpy <= cell.f.rey; ++tmpy)
                        {
                            if (tmpy < sy)
                            {
                                continue;
                            }
                            if (tmpy > syLast)
                            {
                                break;
                            }
                            for (int tmpx = cell.f.rsx; tmpx <= cell.f.rex; ++tmpx)
                            {
                                if (tmpx < sx)
                                {
                                    continue;
                                }
                                if (tmpx > sxLast)
                                {
                                    break;
                                }
                                CT_c tmpc = this.worksheet.sheetData.SelectCell(tmpx, tmpy);
                                if (tmpc != null && tmpc.f != null && tmpc.f.si != null && tmpc.f.internalsi == tmpsi)
                                {
                                    tmpc.f.internalsi = cell.f.internalsi;
                                    tmpc.f.si = cell.f.si;
                                    tmpc.f.LearnAttribute("si", null, cell.f.si, true, -1);
                                }
                            }
                        }
                    }
                }
            }

            // With the check mode on, SetMergeCell is first called over the whole pasted rectangle
            // with deleteThisData true. Each clipped merge area is then applied at the paste
            // position with false.
            if (this.mergeCellAreaCheckMode)
            {
                this.SetMergeCell(sx, sy, sxLast, syLast, true);
            }
            cellCount = cd.mergeList.Count;
            if (cellCount > 0)
            {
                // Stored merge areas are relative to the clip origin, so adding sx and sy places
                // them: (0,1)-(1,1) pasted at (10,0) becomes (10,1)-(11,1).
                for (int index = 0; index < cellCount; ++index)
                {
                    RectArea rectArea = cd.mergeList[index];
                    this.SetMergeCell(rectArea.sx + sx, rectArea.sy + sy, rectArea.ex + sx, rectArea.ey + sy, false);
                }
            }

            return true;
        }
        /// <summary>
        /// セルの枠線を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="borderDefine">枠線</param>
        /// <param name="borderPosition">枠線位置</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool BorderLine(int sx, int sy, int ex, int ey, BorderDefine borderDefine, int borderPosition)
        {
            // A null border is refused here. BorderClear is the path that passes a null key, to
            // remove borders.
            if (borderDefine == null)
            {
                return false;
            }

            BorderKey borderKey = new BorderKey();
            // Positions 0 to 6 are accepted. The callers in this file use 0 left, 1 right, 2 top,
            // 3 bottom and 4 diagonal.
            if (borderPosition < 0 || borderPosition >= 7)
            {
                return false;
            }
            // Only the chosen side is set, so MixBorderKey keeps the cells' other sides as they
            // were.
            borderKey.pos[borderPosition] = borderDefine;

            return this.ChangeXfno(sx, sy, ex, ey, ChangeXfnoMode.ChangeBorder, borderKey);
        }
        /// <summary>
        /// セルの上の枠線を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="borderDefine">枠線</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool OverLine(int sx, int sy, int ex, int ey, BorderDefine borderDefine)
        {
            // Applied to every cell in the range, not only to its top row. BoxLine passes a
            // one-row range to draw just an outer edge.
            return this.BorderLine(sx, sy, ex, ey, borderDefine, 2);// top
        }
        /// <summary>
        /// セルの下の枠線を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="borderDefine">枠線</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool UnderLine(int sx, int sy, int ex, int ey, BorderDefine borderDefine)
        {
            // Same as OverLine for the bottom side. BoxLine passes only row ey.
            return this.BorderLine(sx, sy, ex, ey, borderDefine, 3);// bottom
        }
        /// <summary>
        /// セルの右の枠線を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="borderDefine">枠線</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool RightLine(int sx, int sy, int ex, int ey, BorderDefine borderDefine)
        {
            return this.BorderLine(sx, sy, ex, ey, borderDefine, 1);// right
        }
        /// <summary>
        /// セルの左の枠線を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="borderDefine">枠線</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool LeftLine(int sx, int sy, int ex, int ey, BorderDefine borderDefine)
        {
            return this.BorderLine(sx, sy, ex, ey, borderDefine, 0);// left
        }
        /// <summary>
        /// 斜線を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="borderDefine">枠線</param>
        /// <param name="ud">フラグ</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool DiagLine(int sx, int sy, int ex, int ey, BorderDefine borderDefine, int ud)
        {
            // Only the low two bits of ud are kept: 1, 2 or 3 survive as given, and 7 becomes 3.
            // MixBorderKey ORs them into a cell's existing diagonal bits only when borderDefine's
            // styleNo is above 0.
            BorderKey borderKey = new BorderKey();
            borderKey.pos[4] = borderDefine; // diagonal
            ud &= 0x03;
            borderKey.diagonal = (uint)ud;
            return this.ChangeXfno(sx, sy, ex, ey, ChangeXfnoMode.ChangeBorder, borderKey);
        }
        /// <summary>
        /// セルの全ての枠線を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="borderDefine">枠線</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool LtcLine(int sx, int sy, int ex, int ey, BorderDefine borderDefine)
        {
            // All four sides go into one key, so each cell is changed in a single ChangeXfno pass.
            // The diagonal and positions 5 and 6 are not set, so the merge in MixBorderKey keeps
            // their old values.
            BorderKey borderKey = new BorderKey();
            borderKey.pos[3] = borderDefine;	// bottom
            borderKey.pos[2] = borderDefine;	// top
            borderKey.pos[1] = borderDefine;	// right
            borderKey.pos[0] = borderDefine;	// left
            return this.ChangeXfno(sx, sy, ex, ey, ChangeXfnoMode.ChangeBorder, borderKey);
        }
        /// <summary>
        /// 田線を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="borderDefine">枠線</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool BoxLine(int sx, int sy, int ex, int ey, BorderDefine borderDefine)
        {
            // A single cell, where ex and ey are -1 or equal to the start, gets all four sides in
            // one call.
            if (ex == -1 || sx == ex)
            {
                if (ey == -1 || sy == ey)
                {
                    return this.LtcLine(sx, sy, ex, ey, borderDefine);
                }
            }
            bool fRet;

            // Otherwise the four outer edges are drawn separately: top row, left column, right
            // column, bottom row. The first failure returns at once, and sides already drawn stay
            // in place. An ex or ey of -1 reaches ChangeXfno, which reads it as the start.
            if (!(fRet = this.OverLine(sx, sy, ex, sy, borderDefine)))
            {
                return fRet;
            }
            if (!(fRet = this.LeftLine(sx, sy, sx, ey, borderDefine)))
            {
                return fRet;
            }
            if (!(fRet = this.RightLine(ex, sy, ex, ey, borderDefine)))
            {
                return fRet;
            }
            if (!(fRet = this.UnderLine(sx, ey, ex, ey, borderDefine)))
            {
                return fRet;
            }
            return true;
        }
        /// <summary>
        /// セルの枠線をクリアする
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool BorderClear(int sx, int sy, int ex, int ey)
        {
            // A null key makes MixBorderKey set borderId 0 and clear bit 0x02, so every side is
            // removed at once.
            return this.ChangeXfno(sx, sy, ex, ey, ChangeXfnoMode.ChangeBorder, null);
        }
        /// <summary>
        /// ページの余白を設定する
        /// </summary>
        /// <param name="left">左余白</param>
        /// <param name="right">右余白</param>
        /// <param name="top">上余白</param>
        /// <param name="bottom">下余白</param>
        /// <param name="header">ヘッダ余白</param>
        /// <param name="footer">フッタ余白</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetPageMargins(double left, double right, double top, double bottom, double header, double footer)
        {
            // Margins are passed to the worksheet tree unchanged. No range check happens at this
            // level.
            return this.worksheet.SetPageMargins(left, right, top, bottom, header, footer);
        }
        /// <summary>
        /// ページの余白を取得する
        /// </summary>
        /// <param name="left">左余白</param>
        /// <param name="right">右余白</param>
        /// <param name="top">上余白</param>
        /// <param name="bottom">下余白</param>
        /// <param name="header">ヘッダ余白</param>
        /// <param name="footer">フッタ余白</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool GetPageMargins(ref double left, ref double right, ref double top, ref double bottom, ref double header, ref double footer)
        {
            return this.worksheet.GetPageMargins(ref left, ref right, ref top, ref bottom, ref header, ref footer);
        }
        /// <summary>
        /// ページの設定を設定する
        /// </summary>
        /// <param name="paperSize">用紙サイズ</param>
        /// <param name="scale">倍率</param>
        /// <param name="orientation">印刷向き</param>
        /// <param name="pageOrder">改ページ優先順</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetPageSetup(int paperSize, int scale, int orientation, int pageOrder)
        {
            // SetPrinterSettingsBin calls this with -1 for every value when the sheet has no
            // pageSetup element, and reads pageSetup right afterwards.
            return this.worksheet.SetPageSetup(paperSize, scale, orientation, pageOrder);
        }
        /// <summary>
        /// ページの設定を取得する
        /// </summary>
        /// <param name="paperSize">用紙サイズ</param>
        /// <param name="scale">倍率</param>
        /// <param name="orientation">印刷向き</param>
        /// <param name="pageOrder">改ページ優先順</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool GetPageSetup(ref int paperSize, ref int scale, ref int orientation, ref int pageOrder)
        {
            return this.worksheet.GetPageSetup(ref paperSize, ref scale, ref orientation, ref pageOrder);
        }
        /// <summary>
        /// 印刷オプションを設定する
        /// </summary>
        /// <param name="centerMode">印刷オプション</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetPrintOptions(int centerMode)
        {
            return this.worksheet.SetPrintOptions(centerMode);
        }
        /// <summary>
        /// 印刷オプションを取得する
        /// </summary>
        /// <param name="centerMode">印刷オプション</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool GetPrintOptions(ref int centerMode)
        {
            return this.worksheet.GetPrintOptions(ref centerMode);
        }
        /// <summary>
        /// 列の書式番号を取得する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <returns>列の書式番号</returns>
        internal int GetColXfNo(int sx)
        {
            // Column formats come from the worksheet's column definitions, while row formats come
            // from sheetData.
            return this.worksheet.GetColXfNo(sx);
        }
        /// <summary>
        /// 行の書式番号を取得する
        /// </summary>
        /// <param name="sy">開始Y座標</param>
        /// <returns>行の書式番号</returns>
        internal int GetRowXfNo(int sy)
        {
            return this.worksheet.sheetData.GetRowXfNo(sy);
        }
        /// <summary>
        /// セルのフォントを設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="fontKey">セルのフォント</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetFont(int sx, int sy, int ex, int ey, FontKey fontKey)
        {
            // This and the following setters build no key of their own. ChangeXfno merges the
            // given key into each cell's current format, and a null key resets that part of the
            // format.
            return this.ChangeXfno(sx, sy, ex, ey, ChangeXfnoMode.ChangeFont, fontKey);
        }
        /// <summary>
        /// セルに背景を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="fillKey">セルのパターン</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetFill(int sx, int sy, int ex, int ey, FillKey fillKey)
        {
            return this.ChangeXfno(sx, sy, ex, ey, ChangeXfnoMode.ChangeFill, fillKey);
        }
        /// <summary>
        /// 表示形式を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="numFmtKey">表示形式</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetNumFmt(int sx, int sy, int ex, int ey, NumFmtKey numFmtKey)
        {
            return this.ChangeXfno(sx, sy, ex, ey, ChangeXfnoMode.ChangeNumFmt, numFmtKey);
        }
        /// <summary>
        /// セルのスタイルを設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="cellStyleKey">セルのスタイル</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetCellStyle(int sx, int sy, int ex, int ey, CellStyleKey cellStyleKey)
        {
            // A null key makes MixCellStyleKey reset xfId to 0. An unknown style also ends as 0.
            return this.ChangeXfno(sx, sy, ex, ey, ChangeXfnoMode.ChangeCellStyle, cellStyleKey);
        }
        /// <summary>
        /// 文字の配置を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="alignmentKey">文字の配置</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetAlignment(int sx, int sy, int ex, int ey, AlignmentKey alignmentKey)
        {
            // For alignment, bit 0x01 is set or cleared by MixAlignmentKey alone. For the other
            // modes, ChangeXfno adds it itself on cells still at format 0.
            return this.ChangeXfno(sx, sy, ex, ey, ChangeXfnoMode.ChangeAlignment, alignmentKey);
        }
        /// <summary>
        /// 保護を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="protectionKey">保護</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetProtection(int sx, int sy, int ex, int ey, ProtectionKey protectionKey)
        {
            return this.ChangeXfno(sx, sy, ex, ey, ChangeXfnoMode.ChangeProtection, protectionKey);
        }
        /// <summary>
        /// 変数エリアをクリアする。
        /// </summary>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool ClearVarName()
        {
            // Scans every cell from the top-left corner. A cell whose shared string or "str" text
            // passes IsKeyword has a variable definition recorded with its position and format
            // index, and is then cleared, keeping its format when it had a valid s attribute. Bits
            // of the book's insert mode select what is scanned: a set 0x04 skips shared-string
            // cells, a set 0x01 skips "str" cells and a set 0x02 skips text boxes.
            int x = -1;
            int y = -1;
            bool hasNext = (start(0, 0));
            // One clear request is reused for every cell, and only its xfno is changed before each
            // use.
            XlsxCellValue psv = new XlsxCellValue();
            psv.valueType = XlsxCellValueType.Clear;

            while (hasNext)
            {
                CT_row row = null;
                CT_c cell = null;
                hasNext = next(ref x, ref y, ref row, ref cell);
                if (!hasNext)
                {
                    break;
                }
                // A cell with a non-zero vMode uses its stored vValue as the shared string index
                // instead of parsing the text of v.
                if (cell.vMode != 0 && cell.t != null && string.Compare(cell.t.value, "s") == 0 && ((this.xlsxBookData.GetInsertMode() & 0x04) == 0))
                {
                    int stringIndex = cell.vValue;
                    string workStr = this.xlsxBookData.GetSharedString(stringIndex);
                    if (this.xlsxBookData.IsKeyword(workStr))
                    {
                        XlsxVarNameDef varNameDef = new XlsxVarNameDef();
                        varNameDef.name = workStr;
                        varNameDef.sx = cell.rx;
                        varNameDef.sy = cell.ry;
                        varNameDef.xf = cell.internals;
                        this.varName.SearchVarNameNo(varNameDef, true);

                        // xfno is -1 when the cell had no valid s attribute.
                        psv.xfno = (XlsxBaseAttr.IsValid(cell.s)) ? cell.internals : -1;
                        cell.ClearCell(psv);
                    }
                }
                else if (cell.t != null && cell.v != null)
                {
                    // Otherwise the shared string index is parsed from v's text. An unparsable
                    // value gives index 0.
                    if (((this.xlsxBookData.GetInsertMode() & 0x04) == 0) && string.Compare(cell.t.value, "s") == 0)
                    {
                        int stringIndex = 0;
                        int.TryParse(cell.v.nodeValue, out stringIndex);
                        string workStr = this.xlsxBookData.GetSharedString(stringIndex);
                        if (this.xlsxBookData.IsKeyword(workStr))
                        {
                            XlsxVarNameDef varNameDef = new XlsxVarNameDef();
                            varNameDef.name = workStr;
                            varNameDef.sx = cell.rx;
                            varNameDef.sy = cell.ry;
                            varNameDef.xf = cell.internals;
                            this.varName.SearchVarNameNo(varNameDef, true);

                            psv.xfno = (XlsxBaseAttr.IsValid(cell.s)) ? cell.internals : -1;
                            cell.ClearCell(psv);
                        }
                    }
                    else if (((this.xlsxBookData.GetInsertMode() & 0x01) == 0) && string.Compare(cell.t.value, "str") == 0)
                    {
                        // For "str" cells, the text of v itself is tested as a keyword.
                        if (this.xlsxBookData.IsKeyword(cell.v.nodeValue))
                        {
                            XlsxVarNameDef varNameDef = new XlsxVarNameDef();
                            varNameDef.name = cell.v.nodeValue;
                            varNameDef.sx = cell.rx;
                            varNameDef.sy = cell.ry;
                            varNameDef.xf = cell.internals;
                            this.varName.SearchVarNameNo(varNameDef, true);

                            psv.xfno = (XlsxBaseAttr.IsValid(cell.s)) ? cell.internals : -1;
                            cell.ClearCell(psv);
                        }
                    }
                }
            }
            // Text boxes in the drawing are scanned next unless bit 0x02 of the insert mode is
            // set.
            if ((this.xlsxBookData.GetInsertMode() & 0x02) == 0)
            {
                int drawCount = this.GetDrawCount();
                for (int index = 0; index < drawCount; ++index)
                {
                    XlsxDrawValue drawValue = this.GetDrawValue(index);
                    if (drawValue != null)
                    {
                        // Only text boxes with exactly one paragraph are considered, and the first
                        // run must itself pass IsKeyword.
                        if (drawValue.isTextBox && drawValue.txBody.ps.Count == 1)
                        {
                            XlsxDrawTxBody_p pWork = drawValue.txBody.ps[0];
                            int runCount = pWork.rs.Count;
                            if (runCount >= 1)
                            {
                                XlsxDrawTxBody_r rWork = pWork.rs[0];
                                if (rWork != null && rWork.t != null && this.xlsxBookData.IsKeyword(rWork.t))
                                {
                                    CT_txBody txbody = drawValue.txBody_DontTouch;
                                    if (txbody != null)
                                    {
                                        XlsxVarNameDef varNameDef = new XlsxVarNameDef();
                                        varNameDef.name = rWork.t;
                                        // With several runs, the first run must equal GetKeyword()
                                        // exactly or the box is skipped. The variable name is then
                                        // all the runs joined, so runs "X", "a" and "b" give
                                        // "Xab".
                                        if (runCount >= 2)
                                        {
                                            if (string.Compare(rWork.t, this.xlsxBookData.GetKeyword()) != 0)
                                            {
                                                continue;
                                            }
                                            StringBuilder sb = new StringBuilder();
                                            for (int runIndex = 0; runIndex < runCount; ++runIndex)
                                            {
                                                XlsxDrawTxBody_r r = pWork.rs[runIndex];
                                                if (r != null && r.t != null)
                                                {
                                                    sb.Append(r.t);
                                                }
                                            }
                                            varNameDef.name = sb.ToString();
                                        }

                                        // ChangeString("") is applied to the text body. The
                                        // definition carries no cell position or format (-1 each),
                                        // txtBoxId 1 and a reference to that text body.
                                        txbody.ChangeString("");
                                        varNameDef.sx = -1;
                                        varNameDef.sy = -1;
                                        varNameDef.xf = -1;
                                        varNameDef.txtBoxId = 1;
                                        varNameDef.txBody = txbody;
                                        this.varName.SearchVarNameNo(varNameDef, true);

                                        // Runs after the first are removed from the draw value's
                                        // run list, from the end backward, leaving only the first
                                        // run.
                                        if (runCount >= 2)
                                        {
                                            for (int runIndex = runCount - 1; runIndex > 0; --runIndex)
                                            {
                                                pWork.rs[runIndex] = null;
                                                pWork.rs.RemoveAt(runIndex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 行の高さを取得する
        /// </summary>
        /// <param name="sy">開始Y座標</param>
        /// <param name="rowHeight">行の高さ</param>
        /// <returns>true取得できた、false取得できない</returns>
		internal bool GetRowHeight(int sy, ref double rowHeight)
        {
            // Same as the three-argument form with ignoreZeroHeight false, so a sheet whose
            // zeroHeight is "1" reports 0 as its default height.
            return this.GetRowHeight(sy, ref rowHeight, false);
        }
        /// <summary>
        /// 行の高さを取得する
        /// </summary>
        /// <param name="sy">開始Y座標</param>
        /// <param name="rowHeight">行の高さ</param>
        /// <param name="ignoreZeroHeight">0行の余白を無視するか</param>
        /// <returns>true取得できた、false取得できない</returns>
        internal bool GetRowHeight(int sy, ref double rowHeight, bool ignoreZeroHeight)
        {
            // Stays -1 on every path that returns false.
            rowHeight = -1;

            // sy -1 asks for the sheet's default row height.
            if (sy == -1)
            {
                if (this.worksheet != null && this.worksheet.sheetFormatPr != null && this.worksheet.sheetFormatPr.defaultRowHeight.value != null)
                {
                    // When zeroHeight is "1", the default reports 0 unless ignoreZeroHeight asks
                    // for the stored default instead.
                    if (XlsxBaseAttr.IsValid(this.worksheet.sheetFormatPr.zeroHeight)
                        && this.worksheet.sheetFormatPr.zeroHeight.value == "1")
                    {
                        if (!ignoreZeroHeight)
                        {
                            rowHeight = 0;
                        }
                        else
                        {
                            double.TryParse(this.worksheet.sheetFormatPr.defaultRowHeight.value, NumberStyles.Float, CultureInfo.InvariantCulture, out rowHeight);
                        }
                    }
                    else
                    {
                        double.TryParse(this.worksheet.sheetFormatPr.defaultRowHeight.value, NumberStyles.Float, CultureInfo.InvariantCulture, out rowHeight);
                    }
                    // Returns true once a default value exists, even one that fails to parse, in
                    // which case TryParse has set rowHeight to 0.
                    return true;
                }
                return false;
            }
            if (this.worksheet != null && this.worksheet.sheetData != null)
            {
                CT_row row = this.worksheet.sheetData.SelectRow(sy, false);
                // A row with no row element reports false.
                if (row == null)
                {
                    return false;
                }
                // A valid hidden attribute on the row gives height 0, whatever its ht says.
                if (XlsxBaseAttr.IsValid(row.hidden))
                {
                    rowHeight = 0;
                    return true;
                }
                // An explicit ht is parsed with the invariant culture, so "15.75" reads as 15.75.
                if (XlsxBaseAttr.IsValid(row.ht))
                {
                    double.TryParse(row.ht.value, NumberStyles.Float, CultureInfo.InvariantCulture, out rowHeight);
                    return true;
                }
                // A row with no ht of its own reports the default height when the sheet's
                // zeroHeight is "1". On other sheets such a row returns false.
                if (XlsxBaseAttr.IsValid(this.worksheet.sheetFormatPr.zeroHeight)
                    && this.worksheet.sheetFormatPr.zeroHeight.value == "1")
                {
                    double.TryParse(this.worksheet.sheetFormatPr.defaultRowHeight.value, NumberStyles.Float, CultureInfo.InvariantCulture, out rowHeight);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 行の高さを設定する
        /// </summary>
        /// <param name="sy">開始Y座標</param>
        /// <param name="rowHeight">行の高さ</param>
        /// <returns>true設定できた、false設定できない</returns>
        internal bool SetRowHeight(int sy, double rowHeight)
        {
            // sy -1 sets the sheet default. Any other row goes to sheetData, which receives
            // rowHeight without a check at this level.
            if (sy == -1)
            {
                if (rowHeight < 0)
                {
                    return false;
                }
                if (this.worksheet == null || this.worksheet.sheetFormatPr == null)
                {
                    return false;
                }
                // Remembers whether the attribute had a value, so LearnAttribute runs only when it
                // is first created. 13.5 is stored as "13.5" through the invariant culture.
                int isCreate = (this.worksheet.sheetFormatPr.defaultRowHeight.value != null) ? 0 : 1;
                this.worksheet.sheetFormatPr.defaultRowHeight.value = rowHeight.ToString(CultureInfo.InvariantCulture);
                if (isCreate != 0)
                {
                    this.worksheet.sheetFormatPr.LearnAttribute("defaultRowHeight", null, this.worksheet.sheetFormatPr.defaultRowHeight, false, -1);
                }
                return true;
            }
            // False when the worksheet or its sheetData is missing.
            return (this.worksheet != null && this.worksheet.sheetData != null) ? this.worksheet.sheetData.SetRowHeight(sy, rowHeight) : false;
        }
        /// <summary>
        /// 列の幅を取得する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="colWidth">列の幅</param>
        /// <returns>true取得できた、false取得できない</returns>
        internal bool GetColWidth(int sx, ref double colWidth)
        { // 0未満なら分からなかったとする
            // sx -1 reads the default column width. Other columns are read through the worksheet's
            // column definitions.
            if (sx == -1)
            {
                if (this.worksheet != null && this.worksheet.sheetFormatPr != null
                    && XlsxBaseAttr.IsValid(this.worksheet.sheetFormatPr.defaultColWidth)
                    && this.worksheet.sheetFormatPr.defaultColWidth.value != null)
                {
                    // An empty stored value counts as unknown: -1 and false.
                    if (string.IsNullOrEmpty(this.worksheet.sheetFormatPr.defaultColWidth.value))
                    {
                        colWidth = -1;
                        return false;
                    }
                    // A value that fails to parse leaves colWidth 0 with a true result.
                    double.TryParse(this.worksheet.sheetFormatPr.defaultColWidth.value, NumberStyles.Float, CultureInfo.InvariantCulture, out colWidth);
                    return true;
                }
                colWidth = -1;
                return false;
            }

            return (this.worksheet != null) ? this.worksheet.GetColWidth(sx, ref colWidth) : false;
        }
        /// <summary>
        /// 列の幅を設定する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="colWidth">列の幅</param>
        /// <returns>true設定できた、false設定できない</returns>
        internal bool SetColWidth(int sx, double colWidth)
        {
            // Negative widths are refused before either path is taken.
            if (colWidth < 0)
            {
                return false;
            }

            if (sx == -1)
            {
                if (this.worksheet == null || this.worksheet.sheetFormatPr == null)
                {
                    return false;
                }
                // As in SetRowHeight, LearnAttribute runs only when the attribute had no value
                // before, and the value is written with the invariant culture.
                int isCreate = (this.worksheet.sheetFormatPr.defaultColWidth.value != null) ? 0 : 1;
                this.worksheet.sheetFormatPr.defaultColWidth.value = colWidth.ToString(CultureInfo.InvariantCulture);
                if (isCreate != 0)
                {
                    this.worksheet.sheetFormatPr.LearnAttribute("defaultColWidth", null, this.worksheet.sheetFormatPr.defaultColWidth, false, -1);
                }
                return true;
            }
            return (this.worksheet != null) ? this.worksheet.SetColWidth(sx, colWidth) : true;
        }
        /// <summary>
        /// 図形情報数を取得する
        /// </summary>
        /// <returns>図形情報数</returns>
        internal int GetDrawDataCount()
        {
            // Counts the anchor elements in the drawing tree, whereas GetDrawCount counts the
            // loaded draw values. Both give 0 without a drawing.
            return (this.xlsxDrawing != null) ? ((this.xlsxDrawing.wsDr != null) ? this.xlsxDrawing.wsDr.GetMainChildCount() : 0) : 0;
        }
        /// <summary>
        /// 図形を新規で作成する
        /// </summary>
        /// <param name="drawValue">図形情報</param>
        /// <param name="replaceIndex">差し替え座標</param>
        /// <returns>true作成できた、false作成できない</returns>
        internal bool CreateDrawData(XlsxDrawValue drawValue, int replaceIndex)
        {
            // Only pictures and shapes can be created. Other draw types return false before
            // anything is changed.
            if (drawValue == null)
            {
                return false;
            }
            if (drawValue.DrawType != XlsxDrawType.Picture && drawValue.DrawType != XlsxDrawType.Shape)
            {
                return false;
            }

            string extension = "";
            string name = "";
            XmlsEntry drawImageEntry = null;
            int drawImageNameNo = -1;
            // A sheet without a drawing gets one. First a relationships part is made if it has
            // none, then a drawing part numbered by the next free serial, a relationship to it
            // whose namespace depends on strict mode, and a drawing reference in the worksheet if
            // it lacks one.
            if (this.xlsxDrawing == null)
            {
                if (this.sheetRelationships == null)
                {
                    this.sheetRelationships = this.CreateRelationFile();
                }
                int nextSerial = this.xlsxBookData.baseXlsxZip.GetNextSerial("xl/drawings/drawing");
                string drawingFileName = string.Format("../drawings/drawing{0}.xml", nextSerial);
                CT_Relationship newRelation = this.sheetRelationships.CreateRelationship("drawing", drawingFileName,
                    ( this.xlsxBookData.isStrict ) ? "http://purl.oclc.org/ooxml/officeDocument/relationships/" : "http://schemas.openxmlformats.org/officeDocument/2006/relationships/");

                this.CreateDrawing(nextSerial, null);
                if (this.worksheet != null && this.worksheet.drawing == null)
                {
                    this.worksheet.SetDrawing(newRelation.Id.value);
                }
            }
            // Fails if the drawing has no parsed wsDr tree.
            if (this.xlsxDrawing.wsDr == null)
            {
                return false;
            }

            // A picture with a file name is read from disk and stored as a media part. A picture
            // without a file name skips this block.
            if (drawValue.DrawType == XlsxDrawType.Picture && drawValue.fileName != null)
            {
                int targetIndex = 0;
                int lastExt = 0;
                string s = drawValue.fileName;
                // Finds the last path separator, slash or backslash, and the last dot. For a path
                // ending in "\img\logo.PNG", they fall on the final backslash and the dot before
                // PNG.
                for (int i = 0; i < s.Length; ++i)
                {
                    if (s[i] == '\\' || s[i] == '/')
                    {
                        targetIndex = i;
                    }
                    if (s[i] == '.')
                    {
                        lastExt = i;
                    }
                }

                // No dot after position 0 means there is no usable extension.
                if (lastExt == 0)
                {
                    return false;
                }
                // Lower-cased, so ".PNG" and ".png" map the same way.
                string thisExt = s.Substring(lastExt).ToLower();
                int thisExtFlags = 0;
                // Each accepted extension maps to a flag. Unknown extensions leave 0, which fails
                // at the next switch.
                switch (thisExt)
                {
                    case ".jpeg": thisExtFlags = 0x01; break;
                    case ".jpg": thisExtFlags = 0x01; break;
                    case ".jpe": thisExtFlags = 0x01; break;
                    case ".png": thisExtFlags = 0x04; break;
                    case ".gif": thisExtFlags = 0x02; break;
                    case ".bmp": thisExtFlags = 0x04; break;
                    case ".dib": thisExtFlags = 0x04; break;
                    case ".wmf": thisExtFlags = 0x08; break;
                    case ".pct": thisExtFlags = 0x10; break;
                    case ".emf": thisExtFlags = 0x10; break;
                    case ".tiff": thisExtFlags = 0x20; break;
                    case ".tif": thisExtFlags = 0x20; break;
                }
                // The flag picks the extension of the stored media part: ".jpg" and ".jpe" are
                // stored as ".jpeg", ".bmp" and ".dib" as ".png", ".pct" as ".emf", and ".tif" as
                // ".tiff". The file's bytes go to AppendEntry unchanged.
                switch (thisExtFlags)
                {
                    case 0x01: extension = ".jpeg"; break;
                    case 0x02: extension = ".gif"; break;
                    case 0x04: extension = ".png"; break;
                    case 0x08: extension = ".wmf"; break;
                    case 0x10: extension = ".emf"; break;
                    case 0x20: extension = ".tiff"; break;
                    default: return false;
                }
                // Each image flag registers its default content type in the book once, tracked by
                // that flag's bit in validContentTypeFlags.
                if (((this.xlsxBookData.validContentTypeFlags) & thisExtFlags) == 0)
                {
                    this.xlsxBookData.validContentTypeFlags |= (uint)thisExtFlags;
                    switch (thisExtFlags)
                    {
                        case 0x01: this.xlsxBookData.contentTypes.CreateDefault("jpeg", "image/jpeg", false); break;
                        case 0x02: this.xlsxBookData.contentTypes.CreateDefault("gif", "image/gif", false); break;
                        case 0x04: this.xlsxBookData.contentTypes.CreateDefault("png", "image/png", false); break;
                        case 0x08: this.xlsxBookData.contentTypes.CreateDefault("wmf", "image/x-wmf", false); break;
                        case 0x10: this.xlsxBookData.contentTypes.CreateDefault("emf", "image/x-emf", false); break;
                        case 0x20: this.xlsxBookData.contentTypes.CreateDefault("tiff", "image/tiff", false); break;
                        default: return false;
                    }
                }

                // The text after the last separator becomes the picture's description.
                name = s.Substring(targetIndex + 1);

                byte[] theBytes = null;
                // An empty file returns false. Otherwise the file is read into an array of its
                // length with one Read call.
                using (FileStream file = new FileStream(drawValue.fileName, FileMode.Open, FileAccess.Read))
                {
                    if (file.Length == 0)
                    {
                        return false;
                    }

                    theBytes = new byte[file.Length];
                    file.Read(theBytes, 0, (int)file.Length);
                }

                // The media part number is the zip's next free serial for the image prefix, so a
                // png given serial 3 is stored as xl/media/image3.png.
                int imageId = this.xlsxBookData.baseXlsxZip.GetNextSerial("xl/media/image");
                // 図形保存用フォルダへの絶対パス
                string drawImagePath = string.Format("{0}{1}{2}", "xl/media/image", imageId, extension);
                //　コンテンツ情報の作成
                drawImageEntry = this.xlsxBookData.AppendEntry(drawImagePath, theBytes, (uint)((theBytes != null) ? theBytes.Length : 0));
                drawImageNameNo = (int)imageId;
            }

            // Creates the anchor element from drawValue in the drawing tree. A null result ends
            // with false.
            CT_twoCellAnchor cell = this.xlsxDrawing.wsDr.CreateTwoCellAnchor("xdr:twoCellAnchor", "oneCell", drawValue);
            if (cell == null)
            {
                return false;
            }
            DrawParam drawParam = new DrawParam((XlsxBaseDrw)cell.GetFirstChild());

            // Ids start at 2: a maxId of 0 becomes 1 and is raised to 2, so the first object gets
            // id 2 and a default name numbered maxId - 1, which is 1.
            this.xlsxDrawing.maxId++;
            if (this.xlsxDrawing.maxId < 2)
            {
                this.xlsxDrawing.maxId = 2;
            }

            if (drawValue.DrawType == XlsxDrawType.Picture)
            {
                drawParam.pic.nvPicPr.cNvPr.id.value = this.xlsxDrawing.maxId.ToString();
                // A non-empty name from drawValue is kept. Otherwise a numbered default name is
                // generated.
                drawParam.pic.nvPicPr.cNvPr.name.value = (drawValue.name != null && drawValue.name.Length > 0) ?
                    drawValue.name : string.Format("図 {0}", this.xlsxDrawing.maxId - 1);

                drawParam.pic.nvPicPr.cNvPr.descr.value = name;

                // The drawing's relationships part is created on first use.
                if (this.xlsxDrawing.drawingRelationships == null)
                {
                    this.xlsxDrawing.drawingRelationships = this.xlsxDrawing.CreateRelationFile();
                }
                // The target names the media part created above, relative to the drawing folder.
                string strRTarget = string.Format("../media/image{0}{1}", drawImageNameNo, extension);
                CT_Relationship drawNewRelation = this.xlsxDrawing.drawingRelationships.CreateRelationship("image", strRTarget);
                drawNewRelation.xmlsEntry = drawImageEntry;
                drawParam.pic.blipFill.blip.r_embed.value = drawNewRelation.Id.value;
                // Strict books use the strict relationship namespace for both the relationship
                // type and the blip's r namespace.
                if (this.xlsxBookData.isStrict)
                {
                    drawNewRelation.Type.value = "http://purl.oclc.org/ooxml/officeDocument/relationships/" + "image";
                    drawParam.pic.blipFill.blip.m_xmlns_r.value = "http://purl.oclc.org/ooxml/officeDocument/relationships";
                }
                // Marks the anchor modified and passes it to LoadDrawTableSingle before returning
                // true.
                cell.SetModify();
                this.xlsxDrawing.LoadDrawTableSingle(cell);
                return true;
            }
            // Shapes get the same id numbering and a numbered default name. No media part or
            // relationship is made for them.
            drawParam.sp.nvSpPr.cNvPr.id.value = this.xlsxDrawing.maxId.ToString();
            drawParam.sp.nvSpPr.cNvPr.name.value = string.Format("図形 {0}", this.xlsxDrawing.maxId - 1);
            cell.SetModify();
            this.xlsxDrawing.LoadDrawTableSingle(cell);
            return true;
        }
        /// <summary>
        /// プリンタの設定を取得する
        /// </summary>
        /// <param name="printerSettingsBin">プリンタの設定</param>
        /// <returns>true取得できた、false取得できない</returns>
        internal bool GetPrinterSettingsBin(ref XlsxPrinterSettingsBin printerSettingsBin)
        {
            // A null argument or a missing pageSetup returns false with the argument untouched.
            // After those checks, data and size are reset, so every later false leaves them empty.
            if (printerSettingsBin == null)
            {
                return false;
            }
            if (this.worksheet.pageSetup == null)
            {
                return false;
            }

            printerSettingsBin.size = 0;
            printerSettingsBin.data = null;

            if (!XlsxBaseAttr.IsValid(this.worksheet.pageSetup.r_id))
            {
                return false;
            }

            int pageSetupXid = -1;
            // The pageSetup's r:id is resolved through the sheet's relationships. pageSetupXid
            // receives a value from SelectId and is not used afterwards.
            CT_Relationship printerSetting = this.sheetRelationships.SelectId(this.worksheet.pageSetup.r_id.value, ref pageSetupXid);
            if (printerSetting == null)
            {
                return false;
            }

            XmlsEntry entry = this.xlsxBookData.SearchEntry(null, XlsxShared.RootPathConvert(printerSetting.Target.value, false));
            if (entry == null)
            {
                return false;
            }
            // Hands back the entry's own byte array, so writing into data changes the stored part.
            printerSettingsBin.data = entry.fileData;
            printerSettingsBin.size = entry.fileDataSize;

            return true;
        }
        /// <summary>
        /// プリンタの設定を設定する
        /// </summary>
        /// <param name="printerSettingsBin">プリンタの設定情報</param>
        /// <returns>true設定できた、false設定できない</returns>
        internal bool SetPrinterSettingsBin(XlsxPrinterSettingsBin printerSettingsBin)
        {
            if (printerSettingsBin == null)
            {
                return false;
            }
            // A missing pageSetup is created with -1 for every setting before its r:id is read.
            if (this.worksheet.pageSetup == null)
            {
                this.worksheet.SetPageSetup(-1, -1, -1, -1);
            }

            // An existing printer settings relationship has its part's bytes replaced, keeping the
            // same part and relationship.
            if (this.worksheet.pageSetup.r_id.value.Length > 0)
            {
                int pageSetupXid = -1;
                CT_Relationship printerSetting = this.sheetRelationships.SelectId(this.worksheet.pageSetup.r_id.value, ref pageSetupXid);
                if (printerSetting == null)
                {
                    return false;
                }
                XmlsEntry entry = this.xlsxBookData.SearchEntry(null, XlsxShared.RootPathConvert(printerSetting.Target.value, false));
                if (entry == null)
                {
                    return false;
                }
                entry.fileData = null;
                entry.fileDataSize = printerSettingsBin.size;
                entry.fileData = new byte[entry.fileDataSize];
                // data must hold at least size bytes, or Array.Copy throws.
                Array.Copy(printerSettingsBin.data, entry.fileData, (int)entry.fileDataSize);
            }
            else
            {
                // Otherwise a new part numbered by the next serial is added, linked from the
                // sheet's relationships, which are created if needed, and referenced from
                // pageSetup.
                int nextNo = this.xlsxBookData.baseXlsxZip.GetNextSerial("xl/printerSettings/printerSettings");

                if (this.sheetRelationships == null)
                {
                    this.sheetRelationships = this.CreateRelationFile();
                }
                string strPrintSettingsRelativeFilePath = string.Format("../printerSettings/printerSettings{0}.bin", nextNo);
                CT_Relationship newRelation = this.sheetRelationships.CreateRelationship("printerSettings", strPrintSettingsRelativeFilePath);
                this.worksheet.pageSetup.r_id.value = newRelation.Id.value;
                this.xlsxBookData.AppendEntry(XlsxShared.RootPathConvert(strPrintSettingsRelativeFilePath, false), printerSettingsBin.data, printerSettingsBin.size);
                // Bit 0x4000 of validContentTypeFlags records that the bin default content type
                // was registered, so CreateDefault for it runs once.
                if ((this.xlsxBookData.validContentTypeFlags & 0x4000) == 0)
                {
                    this.xlsxBookData.validContentTypeFlags |= 0x4000;
                    this.xlsxBookData.contentTypes.CreateDefault("bin", XlsxInitial.printerSettings, false);
                }
                // If bit 0x8000 is also set, it is cleared and CreateDefault is called again for
                // bin with true as its last argument.
                if ((this.xlsxBookData.validContentTypeFlags & 0x4000) != 0 && (this.xlsxBookData.validContentTypeFlags & 0x8000) != 0)
                {
                    this.xlsxBookData.validContentTypeFlags &= 0xffff7fff;
                    this.xlsxBookData.contentTypes.CreateDefault("bin", XlsxInitial.printerSettings, true);
                }
            }
            return true;
        }
        /// <summary>
        /// 参照データファイルを作成する
        /// </summary>
        /// <returns>参照情報</returns>
        internal CT_Relationships CreateRelationFile()
        {
            // The relationships part name is derived from the sheet part's name. A new entry is
            // made from the initial relationships template and parsed.
            InternalFileName internalFileName = new InternalFileName(this.xmlsEntry.fullName);
            string oldRelationsipsFileName = internalFileName.GetRelationsipsFileName();
            this.relsXmlsEntry = this.xlsxBookData.AppendEntry(oldRelationsipsFileName, null, XlsxInitial.Relationships);
            CT_Relationships relationships = new CT_Relationships(this.relsXmlsEntry.xlsxXml.reader, null);
            // Also sets relsXmlsEntry as a side effect. Callers store the returned list in
            // sheetRelationships, as CreateDrawData, SetPrinterSettingsBin and CopyRelationFile
            // do.
            relationships.SetModify();
            return relationships;
        }
        /// <summary>
        /// シェアされた計算式の計算式を取得する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <returns>計算式の文字列</returns>
        internal string GetSharedFormulaString(int sx, int sy)
        {
            // Negative coordinates return an empty string.
            if (sx < 0 || sy < 0)
            {
                return "";
            }

            // Walks forward from (sx, sy) with the same per-group flags as BlockClip. It returns
            // the expanded text of the first cell belonging to a shared group whose range-carrying
            // cell has not been passed in this walk. A cell carrying its own range only marks its
            // group, and reaching the end gives an empty string.
            bool hasNext = (start(sx, sy));
            int sharedMax = this.worksheet.sheetData.maxSharedIndex;
            char[] endFlags = new char[sharedMax + 1];
            while (hasNext)
            {
                CT_row row = null;
                CT_c cell = null;
                hasNext = next(ref sx, ref sy, ref row, ref cell);
                if (!hasNext)
                {
                    break;
                }
                // Each visited cell is copied first, so the expansion changes only the copy and
                // not the sheet.
                CT_c c = new CT_c();
                c.Copy(cell);
                if (cell.f != null && cell.f.internalsi >= 0 && cell.f.internalsi <= sharedMax)
                {
                    if (cell.f.rsx >= 0)
                    {
                        endFlags[cell.f.internalsi] = '1';
                    }
                    if (endFlags[cell.f.internalsi] != '1')
                    {
                        CT_c baseCell = this.xlsxBookData.GetSharedFomulaBase(this.worksheet.ownSheetIndex, cell.f.internalsi);
                        this.ExpandSharedFormula(c, baseCell, false);
                        // Returns after the first expansion attempt. If ExpandSharedFormula
                        // refuses the base, the copy's unchanged text comes back.
                        return c.f.nodeValue;
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// シェアされた計算式を拡張する
        /// </summary>
        /// <param name="expandCell">拡張先セル</param>
        /// <param name="baseCell">拡張元セル</param>
        /// <param name="absoluteChange">絶対参照が変わるかどうか</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool ExpandSharedFormula(CT_c expandCell, CT_c baseCell, bool absoluteChange)
        {
            // Needs a base cell whose f carries a range (rsx 0 or more). Otherwise nothing changes
            // and false is returned. expandCell.f must be non-null, because it is used without a
            // check.
            if (baseCell == null || baseCell.f == null || baseCell.f.rsx < 0)
            {
                return false;
            }
            // The si, t and reference attributes are created if needed and emptied, and
            // SetSharedRef is called after the reference is emptied.
            if (!XlsxBaseAttr.IsValid(expandCell.f.si))
            {
                expandCell.f.si = new XlsxBaseAttr();
            }
            expandCell.f.si.value = "";
            if (!XlsxBaseAttr.IsValid(expandCell.f.t))
            {
                expandCell.f.t = new XlsxBaseAttr();
            }
            expandCell.f.t.value = "";

            if (!XlsxBaseAttr.IsValid(expandCell.f.reference))
            {
                expandCell.f.reference = new XlsxBaseAttr();
            }
            expandCell.f.reference.value = "";
            expandCell.f.SetSharedRef();

            // Offset from the base to this cell: a base at (2,5) and a cell at (2,9) give 0
            // columns and 4 rows. The base text is copied and shifted by that much.
            int changeCol = expandCell.rx - baseCell.rx;
            int changeRow = expandCell.ry - baseCell.ry;
            expandCell.f.nodeValue = baseCell.f.nodeValue;
            // Loading the control string, shifting it, flushing it back to text and loading again
            // keeps the text and its parsed form matching.
            expandCell.f.LoadCtrlString();
            expandCell.f.ChangeCtrlAddress(this.worksheet.ownSheetIndex, 0, 0, 0, 0, changeCol, changeRow, absoluteChange, false);
            expandCell.f.FlashString();
            expandCell.f.LoadCtrlString(); // ExpandSharedFormula

            return true;
        }
        /// <summary>
        /// 参照情報を複製元から複製先へコピーする
        /// </summary>
        /// <param name="sourceSheetData">複製元のシートデータ</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool CopyRelationFile(XlsxSheetData sourceSheetData)
        {
            // Starts a new relationships part for this sheet, then copies each relationship of the
            // source. The source must have a non-null sheetRelationships.
            this.sheetRelationships = this.CreateRelationFile();

            XlsxBookData xlsxBookData = this.xlsxBookData;
            CT_Relationships sourceRelations = sourceSheetData.sheetRelationships;
            int relationCount = sourceRelations.GetMainChildCount();
            for (int index = 0; index < relationCount; ++index)
            {
                CT_Relationship sourceRelation = (CT_Relationship)sourceRelations.mainNodeList[index];
                uint validEntryFlags = 0;
                XlsxRelationType relationType = xlsxBookData.GetRelationType(sourceRelation.Type.value, ref validEntryFlags);
                // A drawing gets a new serial, a copy of the source drawing's XML and maxId, and
                // copies of the drawing's own relationships when it has them. LoadDrawTableAll
                // then runs on the new drawing.
                if (relationType == XlsxRelationType.Drawing)
                {
                    if (sourceSheetData.xlsxDrawing != null)
                    {
                        int nextDrawingNo = xlsxBookData.baseXlsxZip.GetNextSerial("xl/drawings/drawing");
                        string drawingRelativeTarget = XlsxShared.ChangeTargetFileName(sourceRelation.Target.value, nextDrawingNo);
                        CT_Relationship newRelation = this.sheetRelationships.Import(sourceRelation, drawingRelativeTarget);
                        this.CreateDrawing(nextDrawingNo, sourceSheetData.xlsxDrawing.xmlsEntry);
                        this.worksheet.xlsxSheetData.xlsxDrawing.maxId = sourceSheetData.xlsxDrawing.maxId;
                        sourceSheetData.xlsxDrawing.xmlsEntry.xlsxXml.CopyTo(ref this.xlsxDrawing.xmlsEntry.xlsxXml);
                        this.xlsxDrawing.xmlsEntry.temporaryPath = sourceSheetData.xlsxDrawing.xmlsEntry.temporaryPath;
                        // The worksheet's drawing reference is pointed at the new relationship id
                        // only when it already holds a value.
                        if (this.worksheet.drawing.r_id.value != null)
                        {
                            this.worksheet.drawing.r_id.value = newRelation.Id.value;
                        }

                        if (sourceSheetData.xlsxDrawing.drawingRelationships != null)
                        {
                            this.xlsxDrawing.CopyRelationFile(sourceSheetData.xlsxDrawing, sourceSheetData.worksheet.ownSheetIndex, this.worksheet.ownSheetIndex);
                            sourceSheetData.xlsxDrawing.relsXmlsEntry.xlsxXml.CopyTo(ref this.xlsxDrawing.relsXmlsEntry.xlsxXml);
                            this.xlsxDrawing.relsXmlsEntry.temporaryPath = sourceSheetData.xlsxDrawing.relsXmlsEntry.temporaryPath;
                        }
                        this.xlsxDrawing.LoadDrawTableAll();
                    }
                }
                else if (relationType == XlsxRelationType.PivotTable) // ピボットテーブルは無視
                {
                }
                else
                {
                    // External targets have no part in the zip, so the relationship is imported
                    // with null as the new target and no part is copied.
                    if (XlsxBaseAttr.IsValid(sourceRelation.TargetMode)
                        && sourceRelation.TargetMode.value != null && string.Compare(sourceRelation.TargetMode.value, "External") == 0)
                    {
                        this.sheetRelationships.Import(sourceRelation, null);
                        continue;
                    }
                    // An internal target that exists is copied to a new part numbered by the next
                    // serial, with an imported relationship pointing at it. A target with no entry
                    // adds no relationship.
                    XmlsEntry oldEntry = xlsxBookData.SearchEntry(null, XlsxShared.RootPathConvert(sourceRelation.Target.value, false));
                    if (oldEntry != null)
                    {
                        int nextNo = xlsxBookData.baseXlsxZip.GetNextSerial(XlsxShared.RootPathConvert(XlsxShared.ChangeTargetFileName(sourceRelation.Target.value, -1), false));
                        string newRelativeTarget = XlsxShared.ChangeTargetFileName(sourceRelation.Target.value, nextNo);
                        CT_Relationship newRelation = this.sheetRelationships.Import(sourceRelation, newRelativeTarget);
                        XmlsEntry newEntry = xlsxBookData.CopyEntry(XlsxShared.RootPathConvert(newRelativeTarget, false), oldEntry);
                        newRelation.xmlsEntry = newEntry;

                        switch (relationType)
                        {
                            case XlsxRelationType.Table:
                                // A copied table needs a new id and name. With displayName "Sales"
                                // and new id 7, both name and displayName become "Sales_7_1". A
                                // content type override is also registered for the new part.
                                xlsxBookData.contentTypes.CreateOverrideOfficedocument(XlsxShared.RootPathConvert(newEntry.fullName, true), ".spreadsheetml.table+xml");
                                int newTableId = xlsxBookData.GetNextTableIdNo();
                                newEntry.xlsxXml.reader = System.Xml.XmlReader.Create(new MemoryStream(newEntry.fileData), new System.Xml.XmlReaderSettings() { IgnoreComments = true, IgnoreProcessingInstructions = true });
                                newEntry.xlsxXml.Attach();
                                newEntry.xlsxXml.namespaceURI = newEntry.xlsxXml.reader.NamespaceURI;
                                CT_table table = new CT_table(newEntry.xlsxXml.reader, null);
                                table.id.value = newTableId.ToString();
                                table.displayName.value = table.name.value = string.Format("{0}_{1}_1", table.displayName.value, newTableId);
                                table.SetElementData(newEntry, newEntry.xlsxXml, newEntry.xlsxXml.namespaceURI);
                                table = null;
                                break;
                            case XlsxRelationType.Comments:
                                xlsxBookData.contentTypes.CreateOverrideOfficedocument(XlsxShared.RootPathConvert(newEntry.fullName, true), ".spreadsheetml.comments+xml");
                                break;
                            case XlsxRelationType.CtrlProp:
                                xlsxBookData.contentTypes.CreateOverrideOfficedocument(XlsxShared.RootPathConvert(newEntry.fullName, true), ".controlproperties+xml");
                                break;
                            case XlsxRelationType.VmlDrawing:
                                // VML parts are renumbered when the book already has VML data
                                // numbers or shape ids, then written back. The VML part's own
                                // relationships part is copied alongside it when one exists.
                                CT_xml vmlDrawing = new CT_xml(newEntry.xlsxXml.reader, null);

                                if (xlsxBookData.maxVmlDataNo != 0 || xlsxBookData.maxVmlId != 0)
                                {
                                    this.SetNewVmlData(vmlDrawing, xlsxBookData.maxVmlDataNo, xlsxBookData.maxVmlId);
                                }

                                vmlDrawing.SetElementData(newEntry,newEntry.xlsxXml,newEntry.xlsxXml.namespaceURI);
                                vmlDrawing = null;

                                InternalFileName internalFileName = new InternalFileName();
                                internalFileName.SetFullName(oldEntry.fullName);
                                XmlsEntry oldrelEntry = xlsxBookData.SearchEntry(null, internalFileName.GetRelationsipsFileName());
                                if (oldrelEntry != null)
                                {
                                    internalFileName.SetFullName(newEntry.fullName);
                                    XmlsEntry newrelEntry = xlsxBookData.CopyEntry(XlsxShared.RootPathConvert(internalFileName.GetRelationsipsFileName(), false), oldrelEntry);
                                    newrelEntry.xlsxXml.reader = System.Xml.XmlReader.Create(new MemoryStream(newrelEntry.fileData), new System.Xml.XmlReaderSettings() { IgnoreComments = true, IgnoreProcessingInstructions = true });
                                    newrelEntry.xlsxXml.Attach();
                                    newrelEntry.xlsxXml.namespaceURI = newrelEntry.xlsxXml.reader.NamespaceURI;
                                }
                                break;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 図形用のファイルを作成する
        /// </summary>
        /// <param name="Id">番号</param>
        /// <param name="entry">ファイルエントリ</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool CreateDrawing(int Id, XmlsEntry entry)
        {
            // Replaces xlsxDrawing with a new drawing whose part is /xl/drawings/drawing{Id}.xml,
            // registered as a content type override; Id 4 gives drawing4.xml. The zip entry name
            // drops the leading slash.
            this.xlsxDrawing = new XlsxDrawing();
            this.xlsxDrawing.xlsxBookData = this.xlsxBookData;
            this.xlsxDrawing.relsXmlsEntry = null;
            string strDrawingFilePath = string.Format("/xl/drawings/drawing{0}.xml", Id);
            this.xlsxBookData.contentTypes.CreateOverrideOfficedocument(strDrawingFilePath , ".drawing+xml");
            this.xlsxDrawing.xmlsEntry = this.xlsxBookData.AppendEntry(strDrawingFilePath.Substring(1), null,
                (this.xlsxBookData.isStrict) ? XlsxInitial.drawing_S : XlsxInitial.drawing);
            this.xlsxDrawing.xmlsEntry.xlsxXml.isStrict = this.xlsxBookData.isStrict;
            // With a source entry, the tree is parsed from the source's reader, as
            // CopyRelationFile does. Otherwise it is parsed from the new template entry.
            if (entry != null)
            {
                this.xlsxDrawing.wsDr = new CT_wsDr(entry.xlsxXml.reader, null);
            }
            else
            {
                this.xlsxDrawing.wsDr = new CT_wsDr(this.xlsxDrawing.xmlsEntry.xlsxXml.reader, null);
            }

            // When the book already has shape ids, SetNewDrawingId renumbers the new drawing's ids
            // above them.
            if (this.xlsxBookData.maxShapeId != 0)
            {
                this.SetNewDrawingId(this.xlsxDrawing.wsDr, this.xlsxBookData.maxShapeId);
            }

            // The tree is marked modified.
            this.xlsxDrawing.wsDr.SetModify();

            return true;
        }
        /// <summary>
        /// 結合セルの数を取得する
        /// </summary>
        /// <returns>結合セルの数</returns>
        internal int GetMergeCellCount()
        {
            // This and the other count helpers below return 0 when the element is absent.
            return (this.worksheet != null && this.worksheet.mergeCells != null) ? this.worksheet.mergeCells.GetMainChildCount() : 0;
        }
        /// <summary>
        /// 行の改ページ数を取得する
        /// </summary>
        /// <returns>行の改ページ数</returns>
        internal int GetRowBreaksCount()
        {
            return (this.worksheet != null && this.worksheet.rowBreaks != null) ? this.worksheet.rowBreaks.GetMainChildCount() : 0;
        }
        /// <summary>
        /// 列の改ページ数を取得する
        /// </summary>
        /// <returns>列の改ページ数</returns>
        internal int GetColBreaksCount()
        {
            return (this.worksheet != null && this.worksheet.colBreaks != null) ? this.worksheet.colBreaks.GetMainChildCount() : 0;
        }
        /// <summary>
        /// 図形情報数を取得する
        /// </summary>
        /// <returns>図形情報数</returns>
        internal int GetDrawCount()
        {
            // Counts the loaded draw values, which GetDrawValue indexes.
            return (this.xlsxDrawing != null && this.xlsxDrawing.wsDr != null) ? this.xlsxDrawing.drawValueList.Count : 0;
        }
        /// <summary>
        /// 列数を取得する
        /// </summary>
        /// <returns>列数</returns>
        internal int GetColCount()
        {
            return (this.worksheet != null && this.worksheet.cols != null) ? this.worksheet.cols.GetMainChildCount() : 0;
        }
        /// <summary>
        /// 行数を取得する
        /// </summary>
        /// <returns>行数</returns>
        internal int GetRowCount()
        {
            return (this.worksheet != null && this.worksheet.sheetData != null) ? this.worksheet.sheetData.GetMainChildCount() : 0;
        }
        /// <summary>
        /// 指定インデックスの列を取得する
        /// </summary>
        /// <param name="index">列の添え字</param>
        /// <returns>列</returns>
        internal CT_col GetCol(int index)
        {
            // GetCol and GetRow do no range check. index must be below GetColCount or GetRowCount.
            return (CT_col)this.worksheet.cols.mainNodeList[index];
        }
        /// <summary>
        /// 指定インデックスの行を取得する
        /// </summary>
        /// <param name="index">行の添え字</param>
        /// <returns>行</returns>
        internal CT_row GetRow(int index)
        {
            return (CT_row)this.worksheet.sheetData.mainNodeList[index];
        }
        /// <summary>
        /// 指定インデックスの図形情報を取得する
        /// </summary>
        /// <param name="index">図形の添え字</param>
        /// <returns>図形</returns>
        internal XlsxDrawValue GetDrawValue(int index)
        {
            // Out-of-range indexes give null instead of throwing.
            return (index >= 0 && index < this.GetDrawCount()) ? this.xlsxDrawing.drawValueList[index] : null;
        }
        /// <summary>
        /// 結合セルを取得する
        /// </summary>
        /// <param name="index">添え字</param>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool GetMergeCell(int index, ref int sx, ref int sy, ref int ex, ref int ey)
        {
            int count = this.GetMergeCellCount();
            // Reads the cached bounds of the merge element. An out-of-range index, a null element
            // or one without a valid reference leaves the outputs untouched and returns false.
            if (index < 0 || index >= count)
            {
                return false;
            }
            CT_mergeCell mergeCell = (CT_mergeCell)this.worksheet.mergeCells.mainNodeList[index];
            if (mergeCell != null && XlsxBaseAttr.IsValid(mergeCell.reference))
            {
                sx = mergeCell.rsx;
                sy = mergeCell.rsy;
                ex = mergeCell.rex;
                ey = mergeCell.rey;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 列の改ページを取得する
        /// </summary>
        /// <param name="index">添え字</param>
        /// <param name="sx">X座標</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool GetColBreak(int index, ref int sx)
        {
            int count = this.GetColBreaksCount();
            if (index < 0 || index >= count)
            {
                return false;
            }
            CT_brk colBreak = (CT_brk)this.worksheet.colBreaks.mainNodeList[index];
            if (colBreak != null && XlsxBaseAttr.IsValid(colBreak.id))
            {
                // Returns the parsed internalId of the break rather than its attribute text. The
                // row variant below works the same way.
                sx = colBreak.internalId;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 行の改ページを取得する
        /// </summary>
        /// <param name="index">添え字</param>
        /// <param name="sy">Y座標</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool GetRowBreak(int index, ref int sy)
        {
            int count = this.GetRowBreaksCount();
            if (index < 0 || index >= count)
            {
                return false;
            }
            CT_brk crowBreak = (CT_brk)this.worksheet.rowBreaks.mainNodeList[index];
            if (crowBreak != null && XlsxBaseAttr.IsValid(crowBreak.id))
            {
                sy = crowBreak.internalId;
                return true;
            }
            return false;
        }
        /// <summary>
        /// ブックデータ内の自身のシート番号の取得
        /// </summary>
        /// <returns>true自身のシート番号</returns>
        internal int GetLocalSheetId()
        {
            // Position of this object in the book's sheet list, compared by reference. Returns -1
            // when it is not in the list.
            int sheetDataCount = this.xlsxBookData.sheetDataList.Count;
            for (int sheetDataIndex = 0; sheetDataIndex < sheetDataCount; ++sheetDataIndex)
            {
                if (object.ReferenceEquals(this, this.xlsxBookData.sheetDataList[sheetDataIndex]))
                {
                    return sheetDataIndex;
                }
            }
            return -1;
        }
        /// <summary>
        /// データバリデーションの数を取得する
        /// </summary>
        /// <returns>データバリデーションの数</returns>
        internal int GetDataValidationCount()
        {
            if (this.worksheet == null || this.worksheet.dataValidations == null)
            {
                return 0;
            }
            return this.worksheet.dataValidations.mainNodeList.Count;
        }
        /// <summary>
        /// データバリデーションを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>データバリデーション</returns>
        internal CT_dataValidation GetDataValidation(int index)
        {
            if (this.worksheet == null || this.worksheet.dataValidations == null)
            {
                return null;
            }
            int count = this.worksheet.dataValidations.mainNodeList.Count;
            if (index < 0 || index >= count)
            {
                return null;
            }
            return (CT_dataValidation)this.worksheet.dataValidations.mainNodeList[index];
        }
        /// <summary>
        /// 条件付き書式の数を取得する
        /// </summary>
        /// <returns>条件付き書式の数</returns>
        internal int GetConditionalFormattingCount()
        {
            if (this.worksheet == null)
            {
                return 0;
            }
            // Counts the worksheet's main node list directly. GetConditionalFormatting casts
            // entries of that same list.
            return this.worksheet.mainNodeList.Count;
        }
        /// <summary>
        /// 条件付き書式を取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>条件付き書式</returns>
        internal CT_conditionalFormatting GetConditionalFormatting(int index)
        {
            if (this.worksheet == null)
            {
                return null;
            }
            int count = this.worksheet.mainNodeList.Count;
            if (index < 0 || index >= count)
            {
                return null;
            }
            return (CT_conditionalFormatting)this.worksheet.mainNodeList[index];
        }
        /// <summary>
        /// ハイパーリンクの数を取得する
        /// </summary>
        /// <returns>ハイパーリンクの数</returns>
        internal int GetHyperlinkCount()
        {
            if (this.worksheet == null || this.worksheet.hyperlinks == null)
            {
                return 0;
            }
            return this.worksheet.hyperlinks.mainNodeList.Count;
        }
        /// <summary>
        /// ハイパーリンクを取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>ハイパーリンク</returns>
        internal CT_hyperlink GetHyperlink(int index)
        {
            if (this.worksheet == null || this.worksheet.hyperlinks == null)
            {
                return null;
            }
            int count = this.worksheet.hyperlinks.mainNodeList.Count;
            if (index < 0 || index >= count)
            {
                return null;
            }
            return (CT_hyperlink)this.worksheet.hyperlinks.mainNodeList[index];
        }
        /// <summary>
        /// ヘッダフッタのモードを設定する
        /// </summary>
        /// <param name="mode">ヘッダフッタのモード</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetHeaderFooterMode(int mode)
        {
            return this.worksheet.SetHeaderFooterMode(mode);
        }
        /// <summary>
        /// ヘッダ・フッタを変更する
        /// </summary>
        /// <param name="newSheetName">シート名</param>
        /// <param name="isFooterMode">フッタだったら1、ヘッダだったら0</param>
        /// <param name="mode">ヘッダフッタのモード</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetHeaderFooter(string newSheetName, bool isFooterMode, int mode)
        {
            return this.worksheet.SetHeaderFooter(newSheetName, isFooterMode, mode);
        }
        /// <summary>
        /// ヘッダを取得する
        /// </summary>
        /// <param name="mode">ヘッダフッタのモード</param>
        /// <returns>文字列</returns>
        internal string GetHeaderString(int mode)
        {
            if (this.worksheet.headerFooter == null)
            {
                return "";
            }
            CT_headerFooter headerFooter = this.worksheet.headerFooter;
            string rs = "";
            // Mode 0 reads the odd-page header, 1 the even-page header and 2 the first-page
            // header. Any other mode, or a missing element, gives an empty string.
            switch (mode)
            {
                case 0: rs = (headerFooter.oddHeader != null && headerFooter.oddHeader.nodeValue != null) ? headerFooter.oddHeader.nodeValue : ""; break;
                case 1: rs = (headerFooter.evenHeader != null && headerFooter.evenHeader.nodeValue != null) ? headerFooter.evenHeader.nodeValue : ""; break;
                case 2: rs = (headerFooter.firstHeader != null && headerFooter.firstHeader.nodeValue != null) ? headerFooter.firstHeader.nodeValue : ""; break;
            }
            return rs;
        }
        /// <summary>
        /// フッタを取得する
        /// </summary>
        /// <param name="mode">ヘッダフッタのモード</param>
        /// <returns>文字列</returns>
        internal string GetFooterString(int mode)
        {
            if (this.worksheet.headerFooter == null)
            {
                return "";
            }
            CT_headerFooter headerFooter = this.worksheet.headerFooter;
            string rs = "";
            switch (mode)
            {
                // Same mode mapping as GetHeaderString, applied to the footers.
                case 0: rs = (headerFooter.oddFooter != null && headerFooter.oddFooter.nodeValue != null) ? headerFooter.oddFooter.nodeValue : ""; break;
                case 1: rs = (headerFooter.evenFooter != null && headerFooter.evenFooter.nodeValue != null) ? headerFooter.evenFooter.nodeValue : ""; break;
                case 2: rs = (headerFooter.firstFooter != null && headerFooter.firstFooter.nodeValue != null) ? headerFooter.firstFooter.nodeValue : ""; break;
            }
            return rs;
        }
        /// <summary>
        /// シートの名称を設定する
        /// </summary>
        /// <param name="newSheetName">シート名</param>
        /// <returns>true正常終了、false異常終了</returns>
		internal bool SetSheetName(string newSheetName)
        {
            // The current name is used as the lookup key, and this method does not assign name
            // itself.
            return this.xlsxBookData.RenameSheet(this.name, newSheetName);
        }
        /// <summary>
        /// シートの名称を取得する
        /// </summary>
        /// <returns>シートの名称</returns>
        internal string GetSheetName()
        {
            return this.name;
        }
        /// <summary>
        /// シートの選択状態を取得する
        /// </summary>
        /// <returns>ture選択、false非選択</returns>
        internal bool GetTabSelected()
        {
            if (this.worksheet.sheetViews == null)
            {
                return false;
            }
            if (this.worksheet.sheetViews.GetMainChildCount() < 1)
            {
                return false;
            }
            // Only the first sheet view is consulted, here and in the view setters below.
            CT_sheetView sheetView = (CT_sheetView)this.worksheet.sheetViews.GetFirstChild();
            int tabSelected = 0;
            if (XlsxBaseAttr.IsValid(sheetView.tabSelected))
            {
                int.TryParse(sheetView.tabSelected.value, out tabSelected);
            }

            // Only a tabSelected value of 1 counts as selected. A missing or unparsable value
            // reads as 0.
            if (tabSelected == 1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// シートの選択状態を設定する
        /// </summary>
        /// <param name="isTabSelect">true選択、false非選択</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetTabSelected(bool isTabSelect)
        {
            if (this.worksheet.sheetViews == null)
            {
                return false;
            }
            if (this.worksheet.sheetViews.GetMainChildCount() < 1)
            {
                return false;
            }
            CT_sheetView sheetView = (CT_sheetView)this.worksheet.sheetViews.GetFirstChild();
            int tabSelected = 0;
            if (XlsxBaseAttr.IsValid(sheetView.tabSelected))
            {
                int.TryParse(sheetView.tabSelected.value, out tabSelected);
            }
            // Nothing changes when the state already matches. Otherwise "1" selects the sheet and
            // an empty value unselects it.
            if ((tabSelected == 0 && !isTabSelect) || (tabSelected == 1 && isTabSelect))
            {
                return true;
            }

            if (sheetView.tabSelected == null)
            {
                sheetView.tabSelected = new XlsxBaseAttr();
            }
            sheetView.tabSelected.value = isTabSelect ? "1" : "";
            sheetView.LearnAttribute("tabSelected", null, sheetView.tabSelected, true, -1);
            sheetView.SetModify();

            return true;
        }
        /// <summary>
        /// ゼロ値表示の情報を取得する
        /// </summary>
        /// <returns>true常にゼロ値を表示、false表示しない</returns>
        internal bool GetShowZeros()
        {
            // Defaults to true when there is no sheet view or no valid showZeros attribute.
            if (this.worksheet.sheetViews == null)
            {
                return true;
            }
            if (this.worksheet.sheetViews.GetMainChildCount() < 1)
            {
                return true;
            }
            CT_sheetView sheetView = (CT_sheetView)this.worksheet.sheetViews.GetFirstChild();
            if (!XlsxBaseAttr.IsValid(sheetView.showZeros))
            {
                return true;
            }
            int showZeros;
            int.TryParse(sheetView.showZeros.value, out showZeros);
            // A value that fails to parse becomes 0 through TryParse and also reports false.
            if (showZeros == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 倍率を設定する
        /// </summary>
        /// <param name="scale">パーセント</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetZoom(int scale)
        {
            // Accepts 10 to 400 percent. 100 is stored as an empty value, and zoomScaleNormal is
            // given the same value as zoomScale.
            if (scale < 10 || scale > 400)
            {
                return false;
            }
            if (this.worksheet.sheetViews == null)
            {
                return false;
            }
            if (this.worksheet.sheetViews.GetMainChildCount() < 1)
            {
                return false;
            }
            CT_sheetView sheetView = (CT_sheetView)this.worksheet.sheetViews.GetFirstChild();
            if (sheetView.zoomScale == null)
            {
                sheetView.zoomScale = new XlsxBaseAttr();
            }
            sheetView.zoomScale.value = (scale == 100) ? "" : scale.ToString();
            if (sheetView.zoomScaleNormal == null)
            {
                sheetView.zoomScaleNormal = new XlsxBaseAttr();
            }
            sheetView.zoomScaleNormal.value = sheetView.zoomScale.value;
            sheetView.LearnAttribute("zoomScale", null, sheetView.zoomScale, true, -1);
            sheetView.LearnAttribute("zoomScaleNormal", null, sheetView.zoomScaleNormal, true, -1);
            sheetView.SetModify();

            return true;
        }
        /// <summary>
        /// 枠線の表示を設定する
        /// </summary>
        /// <param name="isShow">true表示、false非表示</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetShowGridLines(bool isShow)
        {
            if (this.worksheet.sheetViews == null)
            {
                return false;
            }
            if (this.worksheet.sheetViews.GetMainChildCount() < 1)
            {
                return false;
            }
            CT_sheetView sheetView = (CT_sheetView)this.worksheet.sheetViews.GetFirstChild();
            if (sheetView.showGridLines == null)
            {
                sheetView.showGridLines = new XlsxBaseAttr();
            }
            // Shown is stored as an empty value and hidden as "0".
            sheetView.showGridLines.value = isShow ? "" : "0";
            sheetView.LearnAttribute("showGridLines", null, sheetView.showGridLines, true, -1);
            sheetView.SetModify();

            return true;
        }
        /// <summary>
        /// 初期位置を設定する
        /// </summary>
        /// <param name="cellArea">セル範囲</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetActivate(string cellArea)
        {
            // A sheet without views returns true having done nothing. Otherwise the first view's
            // SetActivate receives the cell area.
            if (this.worksheet.sheetViews == null)
            {
                return true;
            }
            if (this.worksheet.sheetViews.GetMainChildCount() < 1)
            {
                return true;
            }
            ((CT_sheetView)this.worksheet.sheetViews.GetFirstChild()).SetActivate(cellArea);
            return true;
        }
        /// <summary>
        /// 計算式の開始位置を変更する
        /// </summary>
        /// <param name="orgCell">対象セル</param>
        /// <param name="sx">変更先開始X座標</param>
        /// <param name="sy">変更先開始Y座標</param>
        /// <param name="ex">変更先終了X座標</param>
        /// <param name="ey">変更先終了Y座標</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool MoveSharedFormulaBase(CT_c orgCell, int sx, int sy, int ex, int ey)
        {
            // Hands the range of a shared group to another member when orgCell is the group's base
            // and its range reaches beyond (ex, ey). It returns false and changes nothing when
            // orgCell is not a base, lies left of sx or above sy, or its range ends within ex and
            // ey.
            if (!orgCell.IsSharedFormulaBase())
            {
                return false;
            }
            if (orgCell.rx < sx || orgCell.ry < sy)
            { // ここでは後続処理が出来ないので無視する
                return false;
            }
            if (orgCell.f.rex <= ex && orgCell.f.rey <= ey)
            {
                return false;
            }

            int movesx;
            int movesy;

            // The scan start depends on the area. A single cell starts at the range's first column
            // on orgCell's row. A range reaching past ex starts at column ex + 1 from the range's
            // first row. Otherwise the scan starts on row ey + 1 from the range's first column.
            if (sx == ex && sy == ey)
            {
                movesx = orgCell.f.rsx;
                movesy = orgCell.ry;
            }
            else if (orgCell.f.rex > ex)
            {
                movesx = ex + 1;
                movesy = orgCell.f.rsy;
            }
            else
            {
                movesx = orgCell.f.rsx;
                movesy = ey + 1;
            }

            // The old range end is saved as the scan limit.
            int countx = orgCell.f.rex; // 計算結果を記録
            int county = orgCell.f.rey; // 計算結果を記録

            int x;
            int y;
            // The row is looked up only when y differs from the last row found. Missing rows are
            // skipped.
            CT_row sheetRow = (CT_row)orgCell.parent;
            int oldY = sheetRow.ry;
            for (y = movesy; y <= county; ++y)
            {
                if (oldY != y)
                {
                    sheetRow = this.SelectRow(y, false);
                }
                if (sheetRow == null)
                {
                    continue;
                }
                oldY = sheetRow.ry;
                for (x = movesx; x <= countx; ++x)
                {
                    // orgCell itself is skipped.
                    if (x == orgCell.rx && y == orgCell.ry)
                    {
                        continue;
                    }
                    CT_c target = sheetRow.SelectCell(x, false);
                    // The first cell in the same group, with t "shared" and the same si text,
                    // becomes the new base, and the method returns true right after.
                    if (target != null && target.f != null && XlsxBaseAttr.IsValid(target.f.t) && XlsxBaseAttr.IsValid(target.f.si)
                        && string.Compare(target.f.t.value, "shared") == 0 && string.Compare(target.f.si.value, orgCell.f.si.value) == 0)
                    {
                        if (!XlsxBaseAttr.IsValid(target.f.reference))
                        {
                            target.f.reference = new XlsxBaseAttr();
                        }
                        // The new range runs from the new base to the old range end. It starts at
                        // column x on the range's last row and at the range's first column
                        // otherwise. Example: a base at (2,2) with range (2,2)-(2,6) and area
                        // (2,2)-(2,3) scans from row 4, finds (2,4), gives it range (2,4)-(2,6)
                        // and shifts the base text by 2 rows.
                        target.f.reference.value = XlsxShared.SetRefAddress((y == county) ? x : orgCell.f.rsx, y, orgCell.f.rex, orgCell.f.rey);
                        target.f.LearnAttribute("ref", null, target.f.reference, false, 1);
                        target.f.nodeValue = orgCell.f.nodeValue;
                        target.f.LoadCtrlString();
                        target.f.ChangeCtrlAddress(this.worksheet.ownSheetIndex, 0, 0, 0, 0, x - orgCell.rx, y - orgCell.ry, false, false);
                        target.f.FlashString();
                        target.f.LoadCtrlString(); // MoveSharedFormula
                        target.f.SetSharedRef();

                        // In write stream mode the cell is saved at once through the row's current
                        // cell info.
                        ExcelCreator.StreamMode wms = ((CT_sheetData)sheetRow.parent).streamMode;
                        if (wms == ExcelCreator.StreamMode.Write)
                        {
                            target.Save(ref sheetRow.currentCellInfo);
                        }
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 指定インデックスの行を取得する
        /// </summary>
        /// <param name="sy">行の添え字</param>
        /// <param name="create">行が存在しない場合に、trueで新規作成、falseで新規作成しない</param>
        /// <returns>行</returns>
        private CT_row SelectRow(int sy, bool create)
        {
            // Passing create true adds the row when it does not exist, as BlockPaste and
            // ChangeXfno do.
            return this.worksheet.sheetData.SelectRow(sy, create);
        }
        /// <summary>
        /// 指定インデックスの行を作成する
        /// </summary>
        /// <param name="sy">開始Y座標</param>
        /// <returns>行</returns>
        private CT_row CreateRow(int sy)
        {
            return this.worksheet.sheetData.CreateRow(sy, null);
        }
        /// <summary>
        /// 指定インデックスの列を取得する
        /// </summary>
        /// <param name="rx">列の添え字</param>
        /// <returns>列</returns>
        internal CT_col SelectColumn(int rx)
        {
            return this.worksheet.SelectColumn(rx);
        }
        /// <summary>
        /// 列を作成する
        /// </summary>
        /// <param name="columnKey">列情報</param>
        /// <returns>列</returns>
        internal CT_col CreateColumn(ColumnKey columnKey)
        {
            return this.worksheet.CreateColumn(columnKey);
        }
        /// <summary>
        /// 結合セルのチェックの有効性
        /// </summary>
        internal bool MergeCellAreaCheckMode
        {
            set
            {
                this.mergeCellAreaCheckMode = value;
            }
        }
        /// <summary>
        /// 結合セルをチェックする
        /// </summary>
        /// <param name="sx">結合範囲の先頭X座標</param>
        /// <param name="sy">結合範囲の先頭Y座標</param>
        /// <param name="ex">結合範囲の最終X座標</param>
        /// <param name="ey">結合範囲の最終Y座標</param>
        /// <param name="deleteThisData">trueの時はデータがあればエラー、falseの時は結合処理を行う</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool SetMergeCell(int sx, int sy, int ex, int ey, bool deleteThisData)
        {
            // Passes mergeCellAreaCheckMode along, so that flag affects every call of this method,
            // not only those from BlockPaste.
            return this.worksheet.SetMergeCell(sx, sy, ex, ey, deleteThisData, this.mergeCellAreaCheckMode);
        }
        /// <summary>
        /// 列の改ページをチェックする
        /// </summary>
        /// <param name="sx">X座標</param>
        /// <param name="deleteThisData">trueの時はデータがあればエラー、falseの時は結合処理を行う </param>
        /// <returns>改ページの数
        /// 追加された時：0
        /// 見つけた時：見つけた個数(>=1)
        /// データが存在した時：-1
        /// 条件が今一つで元々見つからなかった時（追加されなかった時）：-2
        /// 行列境界に当たってしまった時：-99
        /// </returns>
        internal int SetColBreak(int sx, bool deleteThisData)
        {
            return this.worksheet.SetColBreak(sx, deleteThisData);
        }
        /// <summary>
        /// 行の改ページをチェックする
        /// </summary>
        /// <param name="sy">Y座標</param>
        /// <param name="deleteThisData">trueの時はデータがあればエラー、falseの時は結合処理を行う</param>
        /// <returns>改ページの数
        /// 追加された時：0
        /// 見つけた時：見つけた個数(>=1)
        /// データが存在した時：-1
        /// 条件が今一つで元々見つからなかった時（追加されなかった時）：-2
        /// 行列境界に当たってしまった時：-99
        /// </returns>
        internal int SetRowBreak(int sy, bool deleteThisData)
        {
            return this.worksheet.SetRowBreak(sy, deleteThisData);
        }
        /// <summary>
        /// 指定セルに値を入力する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="cellValue">セルの値</param>
        /// <returns>true正常終了、false異常終了</returns>
		internal bool WriteValue(int sx, int sy, XlsxCellValue cellValue)
        {
            // Writes directly through sheetData. Table and merge data are not checked here.
            return this.worksheet.sheetData.WriteValue(sx, sy, cellValue);
        }
        /// <summary>
        /// 指定セルに値を入力する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="value">値</param>
        /// <param name="s">文字列</param>
        /// <returns>true正常終了、false異常終了</returns>
		internal bool WriteValue(int sx, int sy, int value, string s)
        {
            // A non-null string takes precedence over the number: s "abc" writes text, while s
            // null writes value as a Long.
            XlsxCellValue cellValue = new XlsxCellValue();
            if (s != null)
            {
                cellValue.valueType = XlsxCellValueType.String;
                cellValue.s = s;
            }
            else
            {
                cellValue.valueType = XlsxCellValueType.Long;
                cellValue.lVal = value;
            }
            return this.worksheet.sheetData.WriteValue(sx, sy, cellValue);
        }
        /// <summary>
        /// 指定インデックスの行を削除する
        /// </summary>
        /// <param name="sy">開始Y座標</param>
        /// <returns>true正常終了、false異常終了</returns>
		internal bool RemoveRow(int sy)
        {
            return this.worksheet.sheetData.RemoveRow(sy);
        }
        /// <summary>
        /// 指定位置のセルを削除する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <returns>true正常終了、false異常終了</returns>
		internal bool RemoveCell(int sx, int sy)
        {
            return this.worksheet.sheetData.RemoveCell(sx, sy);
        }
        /// <summary>
        /// 指定位置からセルの走査を開始する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <returns>true取得できた、false取得できない</returns>
        internal bool start(int sx, int sy)
        {
            // start and next form the cell walk used throughout this file. start positions the
            // walk, and next returns each existing cell with its row and position until it returns
            // false. Callers treat the walk as row-ordered: they filter columns themselves and
            // stop once the row passes their last row.
            return this.worksheet.sheetData.start(sx, sy);
        }
        /// <summary>
        /// シートの左上端の位置から取得する
        /// </summary>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool top()
        {
            // Same as start(0, 0).
            return this.worksheet.sheetData.start(0, 0);
        }
        /// <summary>
        /// 次のセルを取得する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="row">行</param>
        /// <param name="cell">列</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool next(ref int sx, ref int sy, ref CT_row row, ref CT_c cell)
        {
            return this.worksheet.sheetData.next(ref sx, ref sy, ref row, ref cell);
        }
        /// <summary>
        /// シートの最終（右下）の位置から取得する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="dataOnly">trueなら実際にデータがあるセルのみ対象</param>
        /// <param name="xOnly">はtrueならＸ方向のみ、falseならＹ方向のみの位置を取得</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool GetLastPos(ref int sx, ref int sy, bool dataOnly, bool xOnly)
        {
            return this.worksheet.sheetData.GetLastPos(ref sx, ref sy, dataOnly, xOnly);
        }

		/// <summary>
        /// 指定したストリングからの位置を取得する
        /// </summary>
        /// <param name="str">文字列</param>
        /// <param name="startPos">開始位置</param>
        /// <param name="varCount">変数の位置</param>
        /// <returns>true正常終了、false異常終了</returns>
        internal bool GetVarIndexPosition(string str, ref int startPos, ref int varCount)
        {
            return this.varName.GetVarIndexPosition(str, ref startPos, ref varCount);
        }
        /// <summary>
        /// 変数情報を取得する
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <returns>変数情報</returns>
        internal XlsxVarNameDef GetVarNameDef(int index)
        {
            return this.varName.GetVarNameDef(index);
        }
        /// <summary>
        /// シートの状態を取得する
        /// </summary>
        /// <returns>シートの状態</returns>
        internal string GetSheetState()
        {
            // sheet must be non-null. A state attribute that is not valid gives null.
            if (!XlsxBaseAttr.IsValid(this.sheet.state))
            {
                return null;
            }
            return this.sheet.state.value;
        }
        /// <summary>
        /// シート参照状態を取得する
        /// </summary>
        /// <returns>シート参照状態</returns>
        internal bool GetChangeRefSheetFlg()
        {
            return this.isChangeRefSheet;
        }
        /// <summary>
        /// シート参照状態を設定する
        /// </summary>
        /// <param name="flg">シート参照状態</param>
        internal void SetChangeRefSheetFlg(bool flg)
        {
            this.isChangeRefSheet = flg;
        }
        /// <summary>
        /// シート保護の状態を取得する
        /// </summary>
        /// <returns>シート保護の状態</returns>
        internal bool GetProtectedSheet()
        {
            // Only a sheet attribute equal to "1" counts as protected. A missing element or
            // attribute gives false.
            if (this.worksheet.sheetProtection != null)
            {
                if (XlsxBaseAttr.IsValid(this.worksheet.sheetProtection.sheet))
                {
                    if (this.worksheet.sheetProtection.sheet.value != "1")	// 若干リスク
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// セルの書式番号を変更する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="changeMode">修正モード</param>
        /// <param name="key">枠線や背景色、文字などの情報</param>
        /// <returns>true正常終了、false異常終了</returns>
        protected bool ChangeXfno(int sx, int sy, int ex, int ey, ChangeXfnoMode changeMode, object key)
        {
            // An ex or ey of -1 means a single column or row at sx or sy.
            if (ex == -1)
            {
                ex = sx;
            }
            if (ey == -1)
            {
                ey = sy;
            }
            // Every cell in the range is created if missing, so formatting an empty area adds
            // cells to it.
            for (int y = sy; y <= ey; ++y)
            {
                CT_row row = this.SelectRow(y, true);
                for (int x = sx; x <= ex; ++x)
                {
                    CT_c c = row.SelectCell(x, true);
                    // A cell with no format index is treated as format 0.
                    if (c.internals == -1)
                    {
                        c.internals = 0;
                    }
                    // The cell's current format is copied into a new key, including locked and
                    // hidden flags read from the format's protection element. The requested change
                    // is then merged into that key.
                    CT_xf xf = this.xlsxBookData.GetXf(c.internals);
                    XFKey xfKey = new XFKey();
                    if (xf != null)
                    {
                        xf.xfKey.CopyTo(ref xfKey);
                    }
                    if (xf != null && xf.protection != null)
                    {
                        xfKey.protectionKey.valid = 1;
                        if (XlsxBaseAttr.IsValid(xf.protection.locked))
                        {
                            xfKey.protectionKey.locked = XlsxBaseAttr.IsTrue(xf.protection.locked) ? 1 : 0;
                        }
                        if (XlsxBaseAttr.IsValid(xf.protection.hidden))
                        {
                            xfKey.protectionKey.hidden = XlsxBaseAttr.IsTrue(xf.protection.hidden) ? 1 : 0;
                        }
                    }

                    // Each mode casts key to its own type, so a key of the wrong type throws
                    // InvalidCastException. A null key reaches the Mix method, which treats it as
                    // a reset of that part.
                    switch (changeMode)
                    {
                        case ChangeXfnoMode.ChangeBorder:
                            this.MixBorderKey(ref xfKey, (BorderKey)key, 1);
                            break;
                        case ChangeXfnoMode.ChangeFont:
                            this.MixFontKey(ref xfKey, (FontKey)key, 1);
                            break;
                        case ChangeXfnoMode.ChangeFill:
                            this.MixFillKey(ref xfKey, (FillKey)key, 1);
                            break;
                        case ChangeXfnoMode.ChangeNumFmt:
                            this.MixNumFmtKey(ref xfKey, (NumFmtKey)key, 1);
                            break;
                        case ChangeXfnoMode.ChangeCellStyle:
                            this.MixCellStyleKey(ref xfKey, (CellStyleKey)key, 1);
                            break;
                        case ChangeXfnoMode.ChangeAlignment:
                            this.MixAlignmentKey(ref xfKey, (AlignmentKey)key, 1);
                            break;
                        case ChangeXfnoMode.ChangeProtection:
                            this.MixProtectionKey(ref xfKey, (ProtectionKey)key, 1);
                            break;
                    }
                    // A cell still at format 0 gets ApplyFlags bit 0x01 for every change except
                    // alignment, where MixAlignmentKey decides that bit.
                    if (c.internals == 0 && changeMode != ChangeXfnoMode.ChangeAlignment)
                    {
                        xfKey.ApplyFlags |= 0x01;
                    }
                    // The merged key is looked up among the book's formats. The returned index is
                    // stored both in internals and in the s attribute.
                    int searched = this.xlsxBookData.SearchXfNo(xfKey);
                    c.internals = searched;
                    if (!XlsxBaseAttr.IsValid(c.s))
                    {
                        c.s = new XlsxBaseAttr();
                    }
                    // LearnAttribute runs only when s had no value before, as with other newly
                    // created attributes in this file.
                    int valueLen = (!string.IsNullOrEmpty(c.s.value)) ? c.s.value.Length : 0;
                    c.s.value = c.internals.ToString();
                    if (valueLen == 0)
                    {
                        c.LearnAttribute("s", null, c.s, false, -1);
                    }
                    c.SetModify();

                    // In write stream mode each changed cell is saved at once through the row's
                    // current cell info.
                    if (((CT_sheetData)c.parent.parent).streamMode == ExcelCreator.StreamMode.Write)
                    {
                        c.Save(ref row.currentCellInfo);
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 枠線の情報を取得する
        /// </summary>
        /// <param name="xfKey">書式Key</param>
        /// <param name="borderKey">枠線の情報</param>
        /// <param name="mixMode">混合モード</param>
        /// <returns>bool</returns>
        protected bool MixBorderKey(ref XFKey xfKey, BorderKey borderKey, int mixMode)
        {
            // A null key removes the border: borderId becomes 0 and bit 0x02 is cleared.
            if (borderKey == null)
            {
                xfKey.borderId = 0;
                xfKey.ApplyFlags &= ~0x02;
                return true;
            }
            int searched = -1;
            // Replace mode, or a cell with no border yet, stores the key as the whole border.
            if (mixMode == 0 || xfKey.borderId == 0 || (xfKey.ApplyFlags & 0x02) == 0)
            {
                searched = this.xlsxBookData.SearchBorderNo(borderKey);
                xfKey.borderId = searched;
                xfKey.ApplyFlags |= 0x02;
                return true;
            }
            // Otherwise the existing border is the starting point, and each side of the key with a
            // styleNo above 0 overrides it. A cell with a top line that receives a right line ends
            // with both.
            CT_border border = this.xlsxBookData.GetBorder(xfKey.borderId);
            BorderKey nbk = new BorderKey();
            if (border != null)
            {
                border.borderKey.CopyTo(ref nbk);
            }
            for (int index = 0; index < 7; ++index)
            {
                if (borderKey.pos[index].styleNo > 0)
                {
                    nbk.pos[index] = borderKey.pos[index];
                    // Diagonal direction bits are ORed, so a second diagonal is added to the first
                    // instead of replacing it.
                    if (index == 4)
                    {
                        nbk.diagonal |= borderKey.diagonal;
                    }
                }
            }
            searched = this.xlsxBookData.SearchBorderNo(nbk);
            xfKey.borderId = searched;
            xfKey.ApplyFlags |= 0x02;

            return true;
        }
        /// <summary>
        /// フォント情報を取得する
        /// </summary>
        /// <param name="xfKey">書式Key</param>
        /// <param name="fontKey">フォント情報</param>
        /// <param name="mixMode">混合モード</param>
        /// <returns>bool</returns>
        protected bool MixFontKey(ref XFKey xfKey, FontKey fontKey, int mixMode)
        {
            // A null key resets the font to 0 and clears bit 0x08.
            if (fontKey == null)
            {
                xfKey.fontId = 0;
                xfKey.ApplyFlags &= ~0x08;
                return true;
            }
            // An empty font name returns false and leaves the font as it was. ChangeXfno goes on
            // to store the cell's format after the call either way.
            if (fontKey.name.Length == 0)
            {
                return false;
            }
            int searched = this.xlsxBookData.SearchFontNo(fontKey);
            xfKey.fontId = searched;
            xfKey.ApplyFlags |= 0x08;

            return true;
        }
        /// <summary>
        /// 入力された背景パターン情報の取得
        /// </summary>
        /// <param name="xfKey">書式Key</param>
        /// <param name="fillKey">入力された背景パターン情報</param>
        /// <param name="mixMode">MixMode</param>
        /// <returns>bool</returns>
        protected bool MixFillKey(ref XFKey xfKey, FillKey fillKey, int mixMode)
        {
            if (fillKey == null)
            {
                xfKey.fillId = 0;
                xfKey.ApplyFlags &= ~0x04;
                return true;
            }
            // The fill key is looked up among the book's fills. The found index replaces the old
            // one and bit 0x04 is set.
            int searched = this.xlsxBookData.SearchFillNo(fillKey);
            xfKey.fillId = searched;
            xfKey.ApplyFlags |= 0x04;

            return true;
        }
        /// <summary>
        /// 表示形式の情報取得
        /// </summary>
        /// <param name="xfKey">書式Key　</param>
        /// <param name="numFmtKey">表示形式情報</param>
        /// <param name="mixMode">MixMode</param>
        /// <returns>bool</returns>
        protected bool MixNumFmtKey(ref XFKey xfKey, NumFmtKey numFmtKey, int mixMode)
        {
            if (numFmtKey == null)
            {
                xfKey.numFmtId = 0;
                xfKey.ApplyFlags &= ~0x10;
                return true;
            }
            int internalKind = 0;
            // A positive numFmtId is used as given. Otherwise the key is looked up, and the found
            // format's internal id is used, falling back to 0.
            if (numFmtKey.numFmtId > 0)
            {
                internalKind = numFmtKey.numFmtId;
            }
            else
            {
                int searched = this.xlsxBookData.SearchNumFmtNo(numFmtKey);
                if (searched >= 0)
                {
                    CT_numFmt numFmt = this.xlsxBookData.GetNumFmt(searched);
                    if (numFmt != null)
                    {
                        internalKind = numFmt.internalNumFmtId;
                    }
                }
            }

            xfKey.numFmtId = internalKind;
            xfKey.ApplyFlags |= 0x10;

            return true;
        }
        /// <summary>
        /// スタイル情報取得
        /// </summary>
        /// <param name="xfKey">書式Key</param>
        /// <param name="cellStyleKey">スタイル情報</param>
        /// <param name="mixMode">MixMode</param>
        /// <returns>bool</returns>
        protected bool MixCellStyleKey(ref XFKey xfKey, CellStyleKey cellStyleKey, int mixMode)
        {
            // A null key resets xfId to 0. No ApplyFlags bit is changed for styles.
            if (cellStyleKey == null)
            {
                xfKey.xfId = 0;
                return true;
            }

            int internalKind = 0;
            // An unknown style leaves xfId at 0.
            int searched = this.xlsxBookData.SearchCellStyleNo(cellStyleKey);
            if (searched >= 0)
            {
                CT_cellStyle cellStyle = this.xlsxBookData.GetCellStyle(searched);
                if (cellStyle != null)
                {
                    internalKind = cellStyle.internalxfId;
                }
            }
            xfKey.xfId = internalKind;
            return true;
        }
        /// <summary>
        /// 配置情報取得
        /// </summary>
        /// <param name="xfKey">書式Key</param>
        /// <param name="alignmentKey">配置情報</param>
        /// <param name="mixMode">MixMode</param>
        /// <returns>bool</returns>
        protected bool MixAlignmentKey(ref XFKey xfKey, AlignmentKey alignmentKey, int mixMode)
        {
            // A null key only clears bit 0x01. The old alignment values stay in the key.
            if (alignmentKey == null)
            {
                xfKey.ApplyFlags &= ~0x01;
                return true;
            }
            xfKey.ApplyFlags |= 0x01;
            // The given key replaces the existing alignment key.
            xfKey.alignmentKey = alignmentKey;

            return true;
        }
        /// <summary>
        /// 保護情報取得
        /// </summary>
        /// <param name="xfKey">書式Key</param>
        /// <param name="protectionKey">保護情報</param>
        /// <param name="mixMode">MixMode</param>
        /// <returns>bool</returns>
        protected bool MixProtectionKey(ref XFKey xfKey, ProtectionKey protectionKey, int mixMode)
        {
            if (protectionKey == null)
            {
                xfKey.ApplyFlags &= ~0x20;
                return true;
            }

            xfKey.ApplyFlags |= 0x20;
            // mixMode 0 stores the given key in place of the existing one. Otherwise its locked,
            // hidden and valid values are copied into the existing protection key, which
            // ChangeXfno filled from the cell's format.
            if (mixMode == 0)
            {
                xfKey.protectionKey = protectionKey;
            }
            else
            {
                xfKey.protectionKey.locked = protectionKey.locked;
                xfKey.protectionKey.hidden = protectionKey.hidden;
                xfKey.protectionKey.valid = protectionKey.valid;
            }
            return true;
        }
        /// <summary>
        /// DrawingIdの重複を回避するためにIDをずらす
        /// </summary>
        /// <param name="wsDr">wsDr</param>
        /// <param name="id">ID</param>
        internal void SetNewDrawingId(CT_wsDr wsDr, int id)
        {
            //1024単位で切り上げる
            int newId = (id / 1024 + 1) * 1024;

            // The start number is rounded up to the next block of 1024: id 1500 gives 2048, and id
            // 2048 gives 3072 because an exact multiple still moves to the next block. Each mc:
            // alternate-content node found then takes the next number, starting at 2049 in the
            // first case.
            int mcCount = 0;
            while (true)
            {
                CT_AlternateContent contents = (CT_AlternateContent)wsDr.GetMainNode("mc:", ref mcCount);
                if (contents == null)
                {
                    break;
                }
                ++newId;

                CT_Choice choice = contents.choice;
                // Starts from an empty cNvPr. When both anchors are present, the one-cell anchor's
                // cNvPr is the one used.
                CT_cNvPr cnttype = new CT_cNvPr();
                if (choice.twoCellAnchor != null)
                {
                    cnttype = choice.twoCellAnchor.sp.nvSpPr.cNvPr;
                }
                if (choice.oneCellAnchor != null)
                {
                    cnttype = choice.oneCellAnchor.sp.nvSpPr.cNvPr;
                }
                cnttype.id.value = newId.ToString();
                int extCount = cnttype.extLst.childNodeList.Count;

                for (int k = 0; k < extCount; k++)
                {
                    // Each compat extension's spid keeps its text up to and including its first
                    // 's' and gets the new number: "_x0000_s1025" with new id 2049 becomes
                    // "_x0000_s2049". Without an 's', IndexOf gives -1 and only the number
                    // remains. The book's shape and drawing id maxima are set to the new id.
                    CT_compatExt confat = ((CT_SHEET_ext)(cnttype.extLst.childNodeList[k]).customClass).conpatExt;
                    if (confat != null)
                    {
                        string spname = confat.spid.value;
                        string spidName = spname.Substring(0, spname.IndexOf("s", 0) + 1) + newId.ToString();

                        confat.spid.value = spidName;
                        this.xlsxBookData.maxShapeId = newId;
                        this.xlsxBookData.maxDrawingId = newId;
                        ++mcCount;
                    }
                }
            }
        }
        /// <summary>
        /// VmlDrawingのDataとDrawingIdを書き換えをする
        /// </summary>
        /// <param name="vmlDrawing">VmlDrawing</param>
        /// <param name="dataNo">データ番号</param>
        /// <param name="id">ID</param>
        internal void SetNewVmlData(CT_xml vmlDrawing, int dataNo, int id)
        {
            int count = 0;
            string strTotal = "";
            string strAdd = "";
            string strResult = "";
            int indexTotal;
            int indexResult;
            int newId = 0;

            // Same block rounding as SetNewDrawingId: id 1500 gives 2048.
            newId = (id / 1024 + 1) * 1024;	// 切り上げ
            CT_idmap idmap = vmlDrawing.shapelayout.idmap;
            strTotal = idmap.data.value;
            // A comma-separated idmap data list is replaced by the same count of new numbers after
            // dataNo: "3,4" with dataNo 5 becomes "6,7", and maxVmlDataNo becomes 7. A single
            // value becomes dataNo + 1.
            if (strTotal.IndexOf(",") >= 0)
            {
                indexTotal = strTotal.Length - strTotal.Replace(",", "").Length;
                for (int i = 0; i <= indexTotal; i++)
                {
                    dataNo = ++dataNo;
                    strAdd = dataNo.ToString();
                    if (i != indexTotal)
                    {
                        strResult = strResult + strAdd + ",";
                    }
                    else
                    {
                        strResult = strResult + strAdd;
                    }
                }
                idmap.data.value = strResult;
                //最後のIndexを得るためにString.LastIndexOfをする
                indexResult = strResult.LastIndexOf(",");
                this.xlsxBookData.maxVmlDataNo = int.Parse(strResult.Substring(indexResult + 1));
            }
            else
            {
                dataNo = ++dataNo;
                strResult = dataNo.ToString();
                idmap.data.value = strResult;
                this.xlsxBookData.maxVmlDataNo = int.Parse(strResult);
            }

            //vmlDrawingの子ノードの数
            count = vmlDrawing.childNodeList.Count;
            for (int i = 0; i < count; i++)
            {
                // Each v:shape child gets the next id. The spid is rewritten when present,
                // otherwise the id, keeping the text through "_s": "_x0000_s1025" with new id 2049
                // becomes "_x0000_s2049". maxVmlId follows the last id given.
                if (vmlDrawing.childNodeList[i].nodeName == "v:shape")
                {
                    ++newId;
                    CT_shape shape = (CT_shape)vmlDrawing.childNodeList[i].customClass;
                    string id_s = (shape.spid == null ? shape.id.value : shape.spid.value);
                    string str = id_s.Substring(0, id_s.IndexOf("_s", 0) + 2) + newId.ToString();
                    if (shape.spid == null)
                    {
                        shape.id.value = str;
                    }
                    else
                    {
                        shape.spid.value = str;
                    }
                    this.xlsxBookData.maxVmlId = newId;
                }
            }
        }
        /// <summary>
        /// 写真重複チェック
        /// </summary>
        /// <param name="name">ファイル名</param>
        /// <returns>true重複、false重複なし</returns>
        internal bool CheckImageName(string name)
        {
            // The image helpers delegate to the drawing and return false or null when the sheet
            // has none.
            return (this.xlsxDrawing != null) ? this.xlsxDrawing.CheckImageName(name) : false;
        }
        /// <summary>
        /// 名前を配列に入れて返す
        /// </summary>
        /// <returns>保存先</returns>
        internal string[] ImageNames()
        {
            return (this.xlsxDrawing != null) ? this.xlsxDrawing.ImageNames() : null;
        }
        /// <summary>
        /// ファイル削除
        /// </summary>
        /// <param name="name">ファイル名</param>
        internal bool DeleteImage(string name)
        {
            return (this.xlsxDrawing != null) ? this.xlsxDrawing.DeleteImage(name) : false;
        }
    }
}
