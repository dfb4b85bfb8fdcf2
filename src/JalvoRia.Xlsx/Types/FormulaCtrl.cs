/*
 * Splits a formula or reference string into parts, either verbatim text or parsed references, lets
 * callers shift, retarget, add or remove references, and writes the parts back as text. Call
 * AnalysString first, then any change methods, and call FlashString when isModify is set. The
 * parts list and bookData are shared state, and each AnalysString call resets them. References are
 * numbered in order of appearance for GetAreaAddress, SetAreaAddress and DelAreaAddress, and
 * deleted ones keep their number. The static ChangeAddressRef, ChangeAddressXYW and ChangeLine do
 * the coordinate arithmetic and can be used without parsing a formula.
 */
using System.Collections.Generic;
using System.Text;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 計算式・参照文字列の解析と参照アドレスの変更
    /// (A1 形式、$ 絶対指定、範囲、列全体/行全体、Sheet!/'Sheet name'! 修飾)
    /// </summary>
    /// <remarks>
    /// AnalysString で文字列を「そのまま出力する部分」と「参照」に分け、参照はシートID(sheetId 属性)と座標で持つ。
    /// 変更系メソッドは参照を書き換えて isModify を立て、FlashString で文字列に戻す(シート名はその時点の名前)。
    /// 文字列リテラル、関数名、定義名、外部/3D 参照、ブックに無いシート名の参照は変更しない。
    /// </remarks>
    internal class FormulaCtrl
    {
        internal bool isModify;     // 参照を変更した(FlashString で文字列に戻す必要がある)
        internal bool error;        // 文字列を解析できなかった(閉じていない " ' [)。この時 FlashString は文字列を変えない

        /// <summary>解析結果の1要素: text != null はそのまま出力する文字列、null は参照</summary>
        private class FormulaPart
        {
            internal string text;
            internal bool isSheet;          // シート名で修飾されている
            internal int sheetId = -1;      // 参照先シートの sheetId (修飾なしは式の属するシート)
            internal bool isArea;           // ':' で範囲指定されている
            internal bool isDeleted;        // 参照先が削除された (#REF!)
            internal int sx, sy, ex, ey;    // 0 始まり。-1 は列全体/行全体のその軸
            /// <summary>
            /// The default 3 marks both axes as relative; SetAreaAddress uses 0 for a fully
            /// absolute reference.
            /// </summary>
            internal int sFlg = 3, eFlg = 3;    // 相対フラグ 2:列 1:行
        }

        /// <summary>
        /// Verbatim text and references in source order; runs of non-reference characters are
        /// merged into one text part.
        /// </summary>
        private List<FormulaPart> parts = new List<FormulaPart>();
        /// <summary>
        /// Book used to resolve sheet names while parsing and sheet ids on output.
        /// </summary>
        private XlsxBookData bookData;

        /// <summary>
        /// 計算式を解析する
        /// </summary>
        /// <param name="formula">計算式(先頭の = なし)または参照文字列</param>
        /// <param name="sheetData">式が属するシート(セルの計算式)。修飾なしの参照はこのシートを指す</param>
        /// <param name="bookData">ブック(定義名・グラフ)。sheetData があればそのブックを使う</param>
        internal void AnalysString(string formula, XlsxSheetData sheetData, XlsxBookData bookData)
        {
            // Resets all state so that one instance can parse formulas in turn.
            parts.Clear();
            isModify = false;
            error = false;
            this.bookData = (sheetData != null) ? sheetData.xlsxBookData : bookData;
            // Unqualified references are tagged with the formula's own sheet; without sheetData
            // they get -1.
            int ownSheetId = (sheetData != null && sheetData.worksheet != null) ? sheetData.worksheet.ownSheetIndex : -1;
            if (formula == null)
            {
                return;
            }
            int n = formula.Length;
            int p = 0;
            StringBuilder literal = new StringBuilder();
            // Example, with the own sheet as 1 and Sheet2 as 2: SUM(Sheet2!A1:B3,C5) gives text
            // SUM(, a qualified area on sheet 2, text ',', cell C5 on sheet 1, then text ')'.
            while (p < n)
            {
                char c = formula[p];
                int q = p + 1;
                if (c == '"')
                {
                    // A string literal is copied whole, so text inside quotes that looks like a
                    // cell is never taken as a reference.
                    q = SkipQuoted(formula, p, '"');
                }
                else if (c == '[')
                {
                    // 構造化参照・外部ブック番号
                    int depth = 0;
                    // Brackets nest by depth and a ' skips the next character; the whole bracketed
                    // run, such as [1] before an external sheet name, stays literal.
                    for (q = p; q < n; q++)
                    {
                        if (formula[q] == '\'') q++;
                        else if (formula[q] == '[') depth++;
                        else if (formula[q] == ']' && --depth == 0) break;
                    }
                    // -1 when the closing bracket is missing, which makes the whole parse fail
                    // below.
                    q = (q < n) ? q + 1 : -1;
                }
                else if (c == '#')
                {
                    // エラー値 (#REF! #N/A #DIV/0! #NAME? …)
                    while (q < n && (char.IsLetterOrDigit(formula[q]) || formula[q] == '/' || formula[q] == '_')) q++;
                    // Consuming the error value here stops the '!' of #REF! from being read as a
                    // sheet qualifier.
                    if (q < n && (formula[q] == '!' || formula[q] == '?')) q++;
                }
                else if (c == '\'' || IsNameChar(c))
                {
                    // A quoted name ends after its closing quote and an unquoted one after its
                    // last name character, so end points at the character after the name.
                    int end = (c == '\'') ? SkipQuoted(formula, p, '\'') : p;
                    if (end < 0)
                    {
                        q = -1;
                    }
                    else
                    {
                        if (c != '\'')
                        {
                            while (end < n && IsNameChar(formula[end])) end++;
                        }
                        FormulaPart item = new FormulaPart();
                        if (end < n && formula[end] == '!')
                        {
                            // シート修飾付き参照
                            int refEnd = ParseRef(formula, end + 1, item);
                            // Strips the quotes and undoes doubled quotes: 'It''s'!A1 gives the
                            // sheet name It's.
                            string sheetName = (c == '\'') ? formula.Substring(p + 1, end - p - 2).Replace("''", "'") : formula.Substring(p, end - p);
                            // 外部ブック([1]Sheet1!) と 3D 参照(Sheet1:Sheet3!) は変更しない
                            bool isLocal = (refEnd > 0 && this.bookData != null && !(p > 0 && (formula[p - 1] == ']' || formula[p - 1] == ':')));
                            // The sheet is looked up only when a reference followed the '!' and a
                            // book is known.
                            XlsxSheetData sheet = isLocal ? this.bookData.SelectSheet(sheetName) : null;
                            if (sheet != null && sheet.worksheet != null)
                            {
                                item.isSheet = true;
                                item.sheetId = sheet.worksheet.ownSheetIndex;
                                q = refEnd;
                            }
                            else
                            {
                                // An unknown sheet or an unparsed tail keeps the whole text,
                                // qualifier included, as literal, so it is never shifted or
                                // renamed.
                                item = null;
                                q = (refEnd > 0) ? refEnd : end + 1;
                            }
                        }
                        else if ((q = ParseRef(formula, p, item)) > 0)
                        {
                            // An unqualified reference such as C5 or $A:$B belongs to the
                            // formula's own sheet.
                            item.sheetId = ownSheetId;
                        }
                        else
                        {
                            item = null;
                            q = end;    // 関数名・定義名・数値・TRUE など
                        }
                        if (item != null)
                        {
                            // Pending literal text is flushed first so that the parts stay in
                            // source order.
                            if (literal.Length > 0)
                            {
                                parts.Add(new FormulaPart() { text = literal.ToString() });
                                literal.Length = 0;
                            }
                            parts.Add(item);
                            p = q;
                            continue;
                        }
                    }
                }
                if (q < 0)
                {
                    // 閉じていない " ' [ : 解析できない
                    parts.Clear();
                    // On failure the parts list is left empty; FlashString then leaves the string
                    // alone and ChangeCtrlAddress returns false.
                    error = true;
                    return;
                }
                literal.Append(formula, p, q - p);
                p = q;
            }
            if (literal.Length > 0)
            {
                parts.Add(new FormulaPart() { text = literal.ToString() });
            }
        }

        /// <summary>
        /// 解析結果を文字列に戻す (シート名は sheetId から現在の名前を引く。シートが無ければ #REF!)
        /// </summary>
        internal void FlashString(ref string formula)
        {
            // With a null formula and nothing parsed there is nothing to write; a null formula
            // that gained parts through SetAreaAddress is still built.
            if (error || (formula == null && parts.Count == 0))
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (FormulaPart item in parts)
            {
                if (item.text != null)
                {
                    sb.Append(item.text);
                    continue;
                }
                // Only qualified references get a sheet name. The name is looked up by id, so
                // after a rename the current name is written.
                if (item.isSheet)
                {
                    XlsxSheetData sheet = (bookData != null) ? bookData.SelectSheetBySheetId(item.sheetId) : null;
                    sb.Append((sheet != null) ? XlsxShared.GetSheetNameString(sheet.name) : "#REF");
                    sb.Append('!');
                }
                // A deleted reference is written as #REF!, after its sheet name if it had one:
                // Sheet2!#REF!.
                if (item.isDeleted)
                {
                    sb.Append("#REF!");
                    continue;
                }
                sb.Append(new XlsxShared.Cells().SetXY(item.sx, item.sy, item.sFlg));
                if (item.isArea)
                {
                    sb.Append(':');
                    sb.Append(new XlsxShared.Cells().SetXY(item.ex, item.ey, item.eFlg));
                }
            }
            formula = sb.ToString();
        }

        /// <summary>
        /// 行・列の挿入/削除、式の複写による参照の変更
        /// </summary>
        /// <param name="targetSheetId">挿入/削除したシート(複写では式を置くシート)</param>
        /// <param name="baseX">挿入/削除する先頭列</param>
        /// <param name="baseY">挿入/削除する先頭行</param>
        /// <param name="deleteXCount">削除する列数</param>
        /// <param name="deleteYCount">削除する行数</param>
        /// <param name="moveXCount">base 以降の列を動かす数(挿入数、複写の移動量)</param>
        /// <param name="moveYCount">base 以降の行を動かす数</param>
        /// <param name="absoluteChange">true: 行列の挿入/削除(targetSheetId を指す参照の $ 付きも変更)、false: 複写(全シートへの相対参照だけ移動)</param>
        /// <param name="isChangeRefSheet">複写で、他シートを修飾した参照を targetSheetId に付け替える</param>
        /// <returns>false: 式を解析できていない</returns>
        internal bool ChangeCtrlAddress(int targetSheetId, int baseX, int baseY, int deleteXCount, int deleteYCount,
                                        int moveXCount, int moveYCount, bool absoluteChange, bool isChangeRefSheet)
        {
            if (error)
            {
                return false;
            }
            foreach (FormulaPart item in parts)
            {
                if (item.text != null || item.isDeleted)
                {
                    continue;
                }
                // In insert/delete mode, references to other sheets are skipped before any
                // arithmetic.
                if (absoluteChange && item.sheetId != targetSheetId)
                {
                    continue;
                }
                // The sheet is retargeted before the shift, so a copied reference both points at
                // targetSheetId and moves by the copy offset.
                if (!absoluteChange && isChangeRefSheet && item.isSheet && item.sheetId != targetSheetId)
                {
                    item.sheetId = targetSheetId;
                    isModify = true;
                }
                int result = ChangeAddressXYW(baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount,
                                              ref item.sx, ref item.sy, item.sFlg, ref item.ex, ref item.ey, item.eFlg, absoluteChange);
                // Result 2 leaves the coordinates untouched and marks the reference deleted, so it
                // prints as #REF! and later change calls skip it.
                if (result == 2)
                {
                    item.isDeleted = true;
                }
                if (result != 0)
                {
                    isModify = true;
                }
            }
            return true;
        }

        /// <summary>
        /// シート名変更: targetSheetId をシート名で指す参照があれば isModify を立てる(FlashString で新しい名前になる)
        /// </summary>
        internal bool ChangeSheetName(int targetSheetId)
        {
            // Unqualified references are not counted, since their text carries no sheet name.
            bool found = false;
            foreach (FormulaPart item in parts)
            {
                if (item.text == null && item.isSheet && item.sheetId == targetSheetId)
                {
                    found = true;
                }
            }
            if (found)
            {
                isModify = true;
            }
            return found;
        }

        /// <summary>
        /// シート複写: sourceSheetId を指す参照を newSheetId に付け替える
        /// </summary>
        internal void ChangeSheetId(int sourceSheetId, int newSheetId)
        {
            foreach (FormulaPart item in parts)
            {
                // Unqualified references match too; their sheetId changes, but their text does
                // not, because no name is printed for them.
                if (item.text == null && item.sheetId == sourceSheetId)
                {
                    item.sheetId = newSheetId;
                    isModify = true;
                }
            }
        }

        /// <summary>
        /// index 番目の参照(領域)を取得する
        /// </summary>
        /// <param name="index">領域番号 (0 始まり)</param>
        /// <param name="count">領域の数</param>
        /// <param name="sheetNo">参照先の sheetId (修飾なしの定義名は -1)</param>
        /// <param name="x">先頭列 (行全体は -1)</param>
        /// <param name="y">先頭行 (列全体は -1)</param>
        /// <param name="w">列数 (行全体は -1)</param>
        /// <param name="h">行数 (列全体は -1)</param>
        /// <returns>false: index の領域が無い、または削除されている</returns>
        internal bool GetAreaAddress(int index, ref int count, ref int sheetNo, ref int x, ref int y, ref int w, ref int h)
        {
            // count receives the number of references even when false is returned, and deleted
            // references still take up an index.
            int i = FindArea(index, ref count);
            if (i < 0 || parts[i].isDeleted)
            {
                return false;
            }
            FormulaPart item = parts[i];
            sheetNo = item.sheetId;
            x = item.sx;
            y = item.sy;
            // Width and height come from inclusive ends: B2:D5 gives x 1, y 1, w 3, h 4. A
            // whole-row or whole-column axis gives -1.
            w = (item.sx < 0) ? -1 : item.ex - item.sx + 1;
            h = (item.sy < 0) ? -1 : item.ey - item.sy + 1;
            return true;
        }

        /// <summary>
        /// index 番目の領域を変更する。index が範囲外(-1)なら ',' で区切って絶対参照の領域を追加する
        /// </summary>
        /// <param name="w">列数 (負: 行全体)</param>
        /// <param name="h">行数 (負: 列全体)</param>
        internal void SetAreaAddress(int index, int sheetNo, int x, int y, int w, int h)
        {
            int count = 0;
            int i = FindArea(index, ref count);
            FormulaPart item;
            if (i < 0)
            {
                // The appended part is always sheet-qualified, so FlashString writes the name for
                // sheetNo, or #REF if no sheet has that id.
                item = new FormulaPart() { isSheet = true, sFlg = 0, eFlg = 0 };
                if (parts.Count > 0)
                {
                    parts.Add(new FormulaPart() { text = "," });
                }
                parts.Add(item);
            }
            else
            {
                // An existing part keeps its own isSheet and $ flags; only its sheet and
                // coordinates change.
                item = parts[i];
            }
            item.sheetId = sheetNo;
            // Setting an area also revives a reference that was marked deleted.
            item.isDeleted = false;
            item.sx = (w < 0) ? -1 : x;
            item.ex = (w < 0) ? -1 : x + w - 1;
            item.sy = (h < 0) ? -1 : y;
            item.ey = (h < 0) ? -1 : y + h - 1;
            // A one-cell area prints as a single address: x 2, y 3, w 1, h 1 gives sx = ex = 2 and
            // isArea false.
            item.isArea = (item.sx != item.ex || item.sy != item.ey || w < 0 || h < 0);
            isModify = true;
        }

        /// <summary>
        /// index 番目の領域を ',' 区切りと共に削除する
        /// </summary>
        internal void DelAreaAddress(int index)
        {
            int count = 0;
            int i = FindArea(index, ref count);
            if (i < 0)
            {
                return;
            }
            // Removes one neighbouring comma, preferring the one after. In A1,B2,C3, removing B2
            // empties the following ',' text and gives A1,C3; removing C3 trims the comma before
            // it and gives A1,B2.
            if (i + 1 < parts.Count && parts[i + 1].text != null && parts[i + 1].text.StartsWith(","))
            {
                parts[i + 1].text = parts[i + 1].text.Substring(1);
            }
            else if (i > 0 && parts[i - 1].text != null && parts[i - 1].text.EndsWith(","))
            {
                parts[i - 1].text = parts[i - 1].text.Substring(0, parts[i - 1].text.Length - 1);
            }
            parts.RemoveAt(i);
            isModify = true;
        }

        /// <summary>
        /// 最初の参照を取得する
        /// </summary>
        /// <returns>false: 参照が無い</returns>
        internal bool GetFirstAddress(ref int sheetId, ref int sx, ref int sy, ref int ex, ref int ey)
        {
            // Skips deleted references; a whole-row or whole-column axis comes back as -1.
            foreach (FormulaPart item in parts)
            {
                if (item.text == null && !item.isDeleted)
                {
                    sheetId = item.sheetId;
                    sx = item.sx;
                    sy = item.sy;
                    ex = item.ex;
                    ey = item.ey;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 単一の範囲文字列("A1:D10" など、シート修飾なし)の変更。$ 付きも変更する
        /// </summary>
        /// <returns>0:変更なし 1:変更した 2:範囲がすべて削除された(文字列は変えない)</returns>
        internal static int ChangeAddressRef(int baseX, int baseY, int deleteXCount, int deleteYCount, int moveXCount, int moveYCount, ref string reference)
        {
            int sx = -1, sy = -1, ex = -1, ey = -1, sFlg = 3, eFlg = 3;
            // A string that A1toXYW does not accept is reported as unchanged.
            if (!XlsxShared.A1toXYW(reference, ref sx, ref sy, ref ex, ref ey, ref sFlg, ref eFlg))
            {
                return 0;
            }
            int result = ChangeAddressXYW(baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount, ref sx, ref sy, sFlg, ref ex, ref ey, eFlg, true);
            // The text is rebuilt only on result 1; a single cell stays single and a range keeps
            // both ends.
            if (result == 1)
            {
                string first = new XlsxShared.Cells().SetXY(sx, sy, sFlg);
                reference = (reference.IndexOf(':') < 0) ? first : first + ":" + new XlsxShared.Cells().SetXY(ex, ey, eFlg);
            }
            return result;
        }

        /// <summary>
        /// 矩形 (sx,sy)-(ex,ey) の変更。
        /// 削除: [base, base+deleteCount) の行/列を詰める(範囲は縮む)。移動: base 以降を moveCount だけずらす(範囲をまたぐ挿入は広がる)。
        /// 座標 -1 (列全体/行全体) の軸は変えない。
        /// </summary>
        /// <param name="sFlg">始点の相対フラグ (2:列 1:行)。absoluteChange が false なら相対の部分だけ変える</param>
        /// <param name="eFlg">終点の相対フラグ</param>
        /// <param name="absoluteChange">true: $ 付き(絶対)も変更する</param>
        /// <returns>0:変更なし 1:変更した 2:削除された、またはシートの外に出た(座標は変えない)</returns>
        internal static int ChangeAddressXYW(int baseX, int baseY, int deleteXCount, int deleteYCount, int moveXCount, int moveYCount,
                                             ref int sx, ref int sy, int sFlg, ref int ex, ref int ey, int eFlg, bool absoluteChange)
        {
            // Works on copies, so a result of 2 leaves the caller's coordinates as they were.
            int nsx = sx, nsy = sy, nex = ex, ney = ey;
            // Columns use flag bit 2 and rows bit 1; an end whose bit is clear keeps its position
            // unless absoluteChange is set.
            if (!ChangeLine(baseX, deleteXCount, moveXCount, ref nsx, absoluteChange || (sFlg & 2) != 0, ref nex, absoluteChange || (eFlg & 2) != 0, XlsxShared.XLSX_MAX_COLUMN)
             || !ChangeLine(baseY, deleteYCount, moveYCount, ref nsy, absoluteChange || (sFlg & 1) != 0, ref ney, absoluteChange || (eFlg & 1) != 0, XlsxShared.XLSX_MAX_ROW))
            {
                return 2;
            }
            if (nsx == sx && nsy == sy && nex == ex && ney == ey)
            {
                return 0;
            }
            sx = nsx;
            sy = nsy;
            ex = nex;
            ey = ney;
            return 1;
        }

        /// <summary>1軸分の変更。false: 削除された、または範囲外</summary>
        private static bool ChangeLine(int basePos, int deleteCount, int moveCount, ref int s, bool sMove, ref int e, bool eMove, int max)
        {
            // A whole-row or whole-column axis (-1) is never shifted.
            if (s < 0)
            {
                return true;
            }
            if (deleteCount > 0)
            {
                // Deletion example: base 2 with count 3 removes 2..4. Range 1..6 becomes 1..3,
                // range 3..8 becomes 2..5, and range 2..4 is deleted.
                int last = basePos + deleteCount - 1;
                if (s >= basePos && e <= last)
                {
                    return false;
                }
                // A start inside the deleted band snaps to base and an end inside it to base-1, so
                // the range shrinks to what survives.
                if (sMove && s >= basePos)
                {
                    s = (s > last) ? s - deleteCount : basePos;
                }
                if (eMove && e >= basePos)
                {
                    e = (e > last) ? e - deleteCount : basePos - 1;
                }
            }
            else if (moveCount != 0)    // 削除と同時に渡る moveCount (= -deleteCount) は詰めた分なので重ねない
            {
                // Insertion example: base 2 with move 3 turns 1..4 into 1..7, so the range grows,
                // and leaves 0..1 as it was.
                if (sMove && s >= basePos)
                {
                    s += moveCount;
                }
                if (eMove && e >= basePos)
                {
                    e += moveCount;
                }
            }
            // A negative copy offset can push a coordinate below 0, and any move can push it past
            // the sheet limit; both count as deleted.
            return (s >= 0 && e >= 0 && s <= max && e <= max);
        }

        /// <summary>index 番目の参照の parts 上の位置 (無ければ -1)。count に参照の数</summary>
        private int FindArea(int index, ref int count)
        {
            int found = -1;
            count = 0;
            // Counts every reference part, deleted ones included, so indexes stay the same after a
            // reference becomes #REF!.
            for (int i = 0; i < parts.Count; i++)
            {
                if (parts[i].text == null)
                {
                    if (count == index)
                    {
                        found = i;
                    }
                    count++;
                }
            }
            return found;
        }

        /// <summary>
        /// start から A1 形式の参照(セル、範囲、列範囲、行範囲)を読む
        /// </summary>
        /// <returns>参照の次の位置。参照でなければ -1</returns>
        private static int ParseRef(string formula, int start, FormulaPart item)
        {
            int end = ScanCell(formula, start);
            if (end < 0)
            {
                return -1;
            }
            // A colon after the first cell makes the range form be tried first; if the range is
            // rejected, the first cell is tried on its own.
            int areaEnd = (end < formula.Length && formula[end] == ':') ? ScanCell(formula, end + 1) : -1;
            item.isArea = false;
            if (areaEnd > 0 && IsRefEnd(formula, areaEnd)
             && XlsxShared.A1toXYW(formula.Substring(start, areaEnd - start), ref item.sx, ref item.sy, ref item.ex, ref item.ey, ref item.sFlg, ref item.eFlg)
             && (item.sx < 0) == (item.ex < 0) && (item.sy < 0) == (item.ey < 0))
            {
                // Both ends must agree on which axes are whole, as in A:C or 1:3.
                item.isArea = true;
                return areaEnd;
            }
            // 単独は列と行の両方があるセルだけ
            if (!IsRefEnd(formula, end)
             || !XlsxShared.A1toXY(formula.Substring(start, end - start), ref item.sx, ref item.sy, ref item.sFlg)
             || item.sx < 0 || item.sy < 0)
            {
                // A lone column or row, such as A or 12, is not a reference.
                return -1;
            }
            // A single cell is stored as a one-cell area so that callers can use ex and ey the
            // same way for both.
            item.ex = item.sx;
            item.ey = item.sy;
            item.eFlg = item.sFlg;
            return end;
        }

        /// <summary>[$]英字[$]数字 の終わり (どちらも無ければ -1)</summary>
        private static int ScanCell(string formula, int p)
        {
            int n = formula.Length;
            int first = p;
            // Example: $B$2 ends at 4, while $B$ gives -1 because it ends on a $.
            if (p < n && formula[p] == '$') p++;
            while (p < n && ((formula[p] >= 'A' && formula[p] <= 'Z') || (formula[p] >= 'a' && formula[p] <= 'z'))) p++;
            if (p < n && formula[p] == '$' && p > first) p++;
            while (p < n && formula[p] >= '0' && formula[p] <= '9') p++;
            return (p > first && formula[p - 1] != '$') ? p : -1;
        }

        /// <summary>参照の直後が名前・関数呼び出し・シート修飾の続きでない</summary>
        private static bool IsRefEnd(string formula, int p)
        {
            // Rejects endings like A1B or LOG10(, so names and function calls are not read as cell
            // addresses.
            return p >= formula.Length || (!IsNameChar(formula[p]) && formula[p] != '(' && formula[p] != '!' && formula[p] != '[');
        }

        private static bool IsNameChar(char c)
        {
            // Characters allowed in unquoted names and numbers; $ and . are included so that 1.5,
            // or a name containing them, is read as one token.
            return char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '\\' || c == '$' || c == '?';
        }

        /// <summary>quote で始まる文字列 (quote 2つは quote 1文字) の次の位置。閉じていなければ -1</summary>
        private static int SkipQuoted(string formula, int p, char quote)
        {
            // Example: 'It''s'!A1 starting at 0 returns 7, the position of the '!'.
            for (p++; p < formula.Length; p++)
            {
                if (formula[p] == quote)
                {
                    if (p + 1 < formula.Length && formula[p + 1] == quote)
                    {
                        p++;
                        continue;
                    }
                    return p + 1;
                }
            }
            return -1;
        }
    }
}
