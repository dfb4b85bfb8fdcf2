/*
 * Holds one worksheet cell, reads it from an XmlReader, reports its value, writes new values and
 * packs it into a small binary record. GetElementData reads the r, s and t attributes and the v
 * and f children. When a cell holds a short integer, the integer moves into vMode/vValue and the v
 * node is dropped, so every reader must check vMode before v. GetCellValue and WriteValue convert
 * between this state and XlsxCellValue; they reach the row, sheet data and worksheet through
 * parent, parent.parent and parent.parent.parent. Save appends a fixed-order record to the sheet
 * data's searchStream and notes where it went in a CellIndexInfo, and Load reads it back through
 * GetCell in the same order.
 */
using System;
using System.Globalization;
using System.Xml ;
using System.Xml.Schema ;
using ExcelRef = JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
    #region CT_worksheetセル情報関連のクラス群
    /// <summary>
    /// ExceloweのCell処理
    /// </summary>
    internal class CT_c : XlsxBase
    {
        /// <summary>
        /// Cell reference attribute; when present, GetElementData turns it into rx/ry, and Copy
        /// always gives the copy a new object, left empty if the source had none.
        /// </summary>
        internal XlsxBaseAttr r;
        /// <summary>
        /// Style attribute; its numeric value is mirrored in the internals field, and WriteValue
        /// may create or rewrite it.
        /// </summary>
        internal XlsxBaseAttr s;
        /// <summary>
        /// Type attribute; GetCellValue branches on its value ("s", "str", "e", "b", "inlineStr",
        /// "d"), and an absent or invalid t means a plain number.
        /// </summary>
        internal XlsxBaseAttr t;
        /// <summary>
        /// Value and formula children; both also sit in childNodeList when parsed or created with
        /// appendDefaultList, and ClearCell and Dispose set these fields back to null.
        /// </summary>
        internal CT_v v;
        internal CT_f f;


        #region 同期断片
        /// <summary>
        /// Row and column position of the cell, taken from r or from the parent row; Save,
        /// ClearCell and the shared-formula lookups all use this position.
        /// </summary>
        internal int ry, rx;
        /// <summary>
        /// Style index parsed from s, or -1 when the cell has no valid s attribute; GetCellValue
        /// passes it out as xfno.
        /// </summary>
        internal int internals;
        /// <summary>
        /// When 1, the cell's value lives in vValue instead of a v node: it is a shared-string
        /// index if t is "s", otherwise a plain integer. CreateValue sets it back to 0.
        /// </summary>
        internal byte vMode;
        internal int vValue;
        #endregion

        public CT_c() : base() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_c
        (
            System.Xml.XmlReader reader, // 入力
            XlsxBase parent // 親データ 

        ) : base()
        {
            // The parent must be set before parsing, because GetElementData casts parent to CT_row
            // to read and update its row number and default column.
            SetParent(parent, null);
            GetElementData(reader);
        }

        // IDisposable
        protected override void Dispose(bool disposing)
        {
            // Releases the child references only on the first managed dispose; base.Dispose still
            // runs on every call.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Free other state (managed objects).
                    v = null;
                    f = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 入力されたXMLファイルから要素データを解析・取り込み
        /// </summary>
        internal override bool GetElementData(
            System.Xml.XmlReader reader // 入力
        )
        {
            // Attributes are read by index; r, s and t go into their own fields, and any other
            // attribute is kept through LearnAttribute so it is not lost.
            SetOriginalNodeName(reader);

            // ATTRIBUTE を読み込み
            if (reader.HasAttributes)
            {
                for (int i = reader.AttributeCount, n = 0; n < i; n++)
                {
                    reader.MoveToAttribute(n);
                    switch (reader.Name)
                    {
                        case "r":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r, reader); break;
                        case "s":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref s, reader); break;
                        case "t":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref t, reader); break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false); break;
                    }
                }
                // Moves the reader back to the element, so that IsEmptyElement and Read below act
                // on the cell element and not on its last attribute.
                reader.MoveToElement();
            }

            // Cell type class used only for the integer shortcut below: 0 when there is no t, 1
            // when t starts with 's' but is not "str", 2 for every other type. For example, t="s"
            // gives 1 and t="b" gives 2.
            int nCellType = 0; // 数値
            if (XlsxBaseAttr.IsValid(t))
            {
                if (t.value == "str") { nCellType = 2; }
                else if (t.value[0] == 's') { nCellType = 1; }	// shared or str or strs
                else { nCellType = 2; }
            }

            // ＸＹ情報抽出
            if (XlsxBaseAttr.IsValid(r))
            {
                // A cell with an explicit reference stores its column on the row as defrx, so a
                // following cell without r continues from here.
                int fi = 0;
                XlsxShared.A1toXY(r.value, ref rx, ref ry, ref fi);
                ((CT_row)parent).defrx = rx;
            }
            else  // 計算でセット
            {
                // A cell without r takes the row's row number and the column after the previous
                // cell. For example, if the previous cell was parsed at column 3, defrx is 3 and
                // the pre-increment gives this cell column 4 and stores 4 back on the row.
                ry = ((CT_row)parent).ry;
                rx = ++((CT_row)parent).defrx;
            }
            // -1 marks a cell without a style attribute; WriteValue treats a missing s separately
            // from this number.
            internals = (XlsxBaseAttr.IsValid(s)) ? int.Parse(s.value) : -1;

            // 空タグか閉じタグが来るまで読む
            if (reader.IsEmptyElement) { return true; }
            while (reader.Read())
            {
                // The first end element ends the loop. Each child element is read by its own
                // handler, so this end element belongs to the cell itself.
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement) { break; }
                else if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "v":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_v>(ref v, reader); break;
                        case "f":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_f>(ref f, reader); break;
                        default:
                            AppendDefaultNodeList(reader); break;
                    }
                }
            }

            // Shortcut for a plain number or a shared-string index whose only child is v: the text
            // must be under 9 characters, with no '.' and no 'E'. For example, <v>12345</v>
            // becomes vMode 1 and vValue 12345, while "123456789" (9 characters) or "1.5" stays in
            // the v node.
            if (nCellType <= 1 &&
                this.childNodeList.Count == 1 &&
                v != null &&
                v.nodeValue != null &&
                v.nodeValue.Length < 9 &&
                !v.nodeValue.Contains(".") && !v.nodeValue.Contains("E"))
            {
                vMode = 1;
                int.TryParse(v.nodeValue, out vValue);
                // The v child is removed from the list and the field together, so that Save,
                // GetCellValue and Copy see only the integer form. If TryParse fails, vValue is
                // left at 0.
                childNodeList.Clear();
                v = null;
            }
            return true;
        }

        internal void Copy(CT_c cell)
        {
            // After the base copy, each child that wraps a v or f node gets a new node of its own
            // in its customClass slot. The nodes are built with appendDefaultList false, because
            // the child entry already exists.
            base.Copy(cell);
            for (int i = 0; i < childNodeList.Count; i++)
            {
                XlsxBase item = childNodeList[i];
                XlsxBase customClass = item.customClass;
                if (customClass == null) { continue; }
                if (customClass.nodeName != null && string.Compare(customClass.nodeName, "v") == 0)
                {
                    // CreateValue resets vMode and vValue here, which is harmless: both are copied
                    // from the source cell after this loop.
                    XlsxBase val = CreateValue(false);
                    val.nodeValue = customClass.nodeValue;
                    item.customClass = val;
                }
                else if (customClass.nodeName != null && string.Compare(customClass.nodeName, "f") == 0)
                {
                    CT_f func = CreateFunc(false);
                    CT_f funcOriginal = (CT_f)customClass;
                    // The formula's t, ref and si attributes go into typed fields and are
                    // registered by object, so that SetSharedRef can find them. All other formula
                    // attributes are kept by name and value.
                    for (int n = 0; n < funcOriginal.attributeList.Count; n++)
                    {
                        XlsxBaseAttr attrOriginal = funcOriginal.attributeList[n];
                        if (string.Compare(attrOriginal.name, "t") == 0)
                        {
                            func.t = new XlsxBaseAttr();
                            func.t.name = attrOriginal.name;
                            func.t.value = attrOriginal.value;
                            func.LearnAttribute(attrOriginal.name, null, func.t, true);
                        }
                        else if (string.Compare(attrOriginal.name, "ref") == 0)
                        {
                            func.reference = new XlsxBaseAttr();
                            func.reference.name = attrOriginal.name;
                            func.reference.value = attrOriginal.value;
                            func.LearnAttribute(attrOriginal.name, null, func.reference, true);
                        }
                        else if (string.Compare(attrOriginal.name, "si") == 0)
                        {
                            func.si = new XlsxBaseAttr();
                            func.si.name = attrOriginal.name;
                            func.si.value = attrOriginal.value;
                            func.LearnAttribute(attrOriginal.name, null, func.si, true);
                        }
                        else
                        {
                            func.LearnAttribute(attrOriginal.name, attrOriginal.value, null, false);
                        }
                    }

                    // Pending edits held in the source formula's control object are written into
                    // its nodeValue first, so the copy gets the current formula text rather than
                    // the text as loaded.
                    if (funcOriginal.formulaCtrl.isModify)
                    {
                        funcOriginal.formulaCtrl.FlashString(ref funcOriginal.nodeValue);
                        funcOriginal.LoadCtrlString();
                    }
                    // The copied text is loaded into the new formula's control object, and its
                    // shared-formula reference is then set up from the copied attributes.
                    func.nodeValue = funcOriginal.nodeValue;
                    func.LoadCtrlString();
                    func.SetSharedRef();
                    item.customClass = func;
                }
            }

            // Position, style index and the integer shortcut are copied directly, since the child
            // loop above does not cover them.
            rx = cell.rx;
            ry = cell.ry;
            internals = cell.internals;
            // r always gets a new object, so the copy never shares its reference attribute with
            // the source. If the source had no r, it stays empty.
            r = new XlsxBaseAttr();
            if (cell.r != null)
            {
                r.name = cell.r.name;
                r.value = cell.r.value;
            }
            vMode = cell.vMode;
            vValue = cell.vValue;
            if (XlsxBaseAttr.IsValid(cell.t))
            {
                t = new XlsxBaseAttr();
                t.name = cell.t.name;
                t.value = cell.t.value;
                this.LearnAttribute("t", null, t, true);
            }
            if (XlsxBaseAttr.IsValid(cell.s))
            {
                s = new XlsxBaseAttr();
                s.name = cell.s.name;
                s.value = cell.s.value;
                this.LearnAttribute("s", null, s, true);
            }
        }

        /// <summary>
        /// Creating a v node moves the cell out of the integer shortcut, so vMode and vValue are
        /// cleared first. With appendDefaultList true, the node is also added to childNodeList and
        /// the cell is marked modified.
        /// </summary>
        internal CT_v CreateValue(bool appendDefaultList)
        {
            vMode = 0;
            vValue = 0;
            CT_v child = new CT_v();
            child.SetParent(this, "v");
            this.v = child;
            if (appendDefaultList)
            {
                this.AppendDefaultNodeList(null, child, -1, false);
                this.SetModify();
            }
            return child;
        }

        /// <summary>
        /// Same pattern as CreateValue for a formula child; vMode and vValue are left as they are.
        /// </summary>
        internal CT_f CreateFunc(bool appendDefaultList)
        {
            CT_f child = new CT_f();
            child.SetParent(this, "f");
            this.f = child;
            if (appendDefaultList)
            {
                this.AppendDefaultNodeList(null, child, -1, false);
                this.SetModify();
            }
            return child;
        }

        /// <summary>
        /// True only for the cell that holds a shared formula's text and range: f must have valid
        /// t, ref and si, and t must equal "shared". A cell that only refers to a shared formula
        /// carries si without ref and returns false.
        /// </summary>
        internal bool IsSharedFormulaBase()
        {
            if (this.f == null) { return false; }
            if (!XlsxBaseAttr.IsValid(this.f.t) ||
                !XlsxBaseAttr.IsValid(this.f.reference) ||
                !XlsxBaseAttr.IsValid(this.f.si)) { return false; }
            if (string.Compare(this.f.t.value, "shared") != 0) { return false; }
            return true;
        }

        /// <summary>
        /// Fills cellValue from the cell and returns false only when cellValue is null. The paths
        /// are tried in order: integer shortcut, empty cell, typed cell, formula, and finally a
        /// plain number.
        /// </summary>
        internal bool GetCellValue(
            ref XlsxCellValue cellValue // 出力
        )
        {
            if (cellValue == null) { return false; }
            cellValue.xfno = this.internals;
            // Integer shortcut: with t="s", vValue is a shared-string index and a missing string
            // becomes "". With no valid t, vValue is returned as a Long. With any other valid t,
            // the code falls through and reads the (usually absent) v node.
            if (this.vMode != 0)
            {
                if (XlsxBaseAttr.IsValid(this.t))
                {
                    if (string.Compare(this.t.value, "s") == 0)
                    {
                        cellValue.valueType = XlsxCellValueType.String;
                        // The cast chain is cell -> row -> sheet data -> worksheet; the workbook
                        // data on the worksheet owns the shared string table.
                        cellValue.s = ((CT_worksheet)parent.parent.parent).xlsxBookData.GetSharedString(this.vValue);
                        if (cellValue.s == null) { cellValue.s = ""; }
                        cellValue.strVal = "";
                        return true;
                    }
                }
                else
                {
                    cellValue.valueType = XlsxCellValueType.Long;
                    cellValue.lVal = this.vValue;
                    return true;
                }
            }

            // A missing v node or missing text reads as "", so later Contains and Length calls
            // never see null.
            string val = "";
            if (this.v != null && this.v.nodeValue != null) { val = this.v.nodeValue; }
            int straVal = val.Length;
            // An empty value reports style only (XFNO), except for inline strings, whose text is
            // in an "is" child and not in v. If a formula exists, processing continues so the
            // formula text is reported.
            if (straVal <= 0 &&
                (!XlsxBaseAttr.IsValid(this.t) || string.Compare(this.t.value, "inlineStr") != 0))
            {
                cellValue.valueType = XlsxCellValueType.XFNO;
                cellValue.s = "";
                cellValue.strVal = "";
                if (this.f == null) { return true; }
            }

            if (XlsxBaseAttr.IsValid(this.t))
            {
                switch (this.t.value)
                {
                    case "s":
                        cellValue.valueType = XlsxCellValueType.String;
                        int ui = 0;
                        int.TryParse(val, out ui);
                        cellValue.s = ((CT_worksheet)parent.parent.parent).xlsxBookData.GetSharedString(ui);
                        cellValue.strVal = "";
                        return true;
                    // Formula that produced a string: cellValue.s gets the formula text and strVal
                    // the cached result. If f exists but has no text and is a shared formula, the
                    // text is rebuilt for this cell's position.
                    case "str":
                        cellValue.valueType = XlsxCellValueType.FormulaS;
                        cellValue.s = ((this.f != null) ? this.f.nodeValue : "");
                        if (cellValue.s == null && this.f.t != null && string.Compare(this.f.t.value, "shared") == 0) { cellValue.s = ((CT_worksheet)this.parent.parent.parent).xlsxSheetData.GetSharedFormulaString(rx, ry); }
                        cellValue.strVal = val;
                        return true;
                    case "e":
                        cellValue.valueType = XlsxCellValueType.FormulaS;
                        cellValue.s = ((this.f != null) ? this.f.nodeValue : "");
                        if (cellValue.s == null && this.f.t != null && string.Compare(this.f.t.value, "shared") == 0) { cellValue.s = ((CT_worksheet)this.parent.parent.parent).xlsxSheetData.GetSharedFormulaString(rx, ry); }
                        cellValue.strVal = val; // エラー文字列出力
                        return true;
                    // Boolean result: returned as a Long parsed from the cached value, with any
                    // formula text in s.
                    case "b":
                        cellValue.valueType = XlsxCellValueType.Long;
                        cellValue.s = ((this.f != null) ? this.f.nodeValue : "");
                        if (cellValue.s == null && this.f.t != null && string.Compare(this.f.t.value, "shared") == 0) { cellValue.s = ((CT_worksheet)this.parent.parent.parent).xlsxSheetData.GetSharedFormulaString(rx, ry); }
                        int.TryParse(val, out cellValue.lVal);
                        cellValue.strVal = "";
                        return true;
                    // The inline string text is at cell/is/t. customClass is used when present
                    // because that is where parsed child nodes keep their typed object.
                    case "inlineStr":
                        string su = null;
                        // inlineStrの型にだけ存在
                        int isi = SearchDefaultNodeList("is");
                        if (isi >= 0)
                        {
                            XlsxBase isn = childNodeList[isi];
                            if (isn.customClass != null) { isn = isn.customClass; }
                            int ti = isn.SearchDefaultNodeList("t");
                            if (ti >= 0)
                            {
                                XlsxBase tn = isn.childNodeList[ti];
                                if (tn.customClass != null) { tn = tn.customClass; }
                                su = tn.nodeValue;
                            }
                        }
                        if (su != null)
                        {
                            cellValue.valueType = XlsxCellValueType.String;
                            cellValue.s = su;
                            cellValue.strVal = "";
                        }
                        else
                        {
                            cellValue.valueType = XlsxCellValueType.XFNO;
                            cellValue.s = "";
                            cellValue.strVal = "";
                        }
                        return true;
                    // Date cell: the stored text is passed through unchanged as a DateString and
                    // is not parsed.
                    case "d":
                        cellValue.valueType = XlsxCellValueType.DateString;
                        cellValue.s = val;
                        cellValue.strVal = "";
                        return true;
                }
            }

            // A formula with no type has a numeric result: the formula text goes to s and the
            // cached value is parsed as a double with the invariant culture. If the parse fails,
            // dblVal is left at 0.
            if (this.f != null && this.f.nodeValue != null)
            {
                cellValue.s = this.f.nodeValue;
                cellValue.valueType = XlsxCellValueType.Double;
                double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out cellValue.dblVal);
                return true;
            }
            else if (this.f != null && this.f.t != null && string.Compare(this.f.t.value, "shared") == 0)
            {
                // A shared formula without its own text gets text built by the sheet data from
                // this cell's position.
                cellValue.s = ((CT_worksheet)this.parent.parent.parent).xlsxSheetData.GetSharedFormulaString(rx, ry);
                cellValue.valueType = XlsxCellValueType.Double;
                double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out cellValue.dblVal);
                return true;
            }

            // 残りは数字
            cellValue.s = "";
            // The remaining cells are plain numbers. Ten or more characters, a '.' or an 'E' gives
            // a Double, anything else a Long. For example, "123456789" gives a Long and
            // "1234567890" gives a Double.
            cellValue.strVal = val;
            if (straVal > 9 || val.Contains(".") || val.Contains("E"))
            {
                cellValue.valueType = XlsxCellValueType.Double;
                double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out cellValue.dblVal);
            }
            else
            {
                cellValue.valueType = XlsxCellValueType.Long;
                int.TryParse(val, out cellValue.lVal);
            }

            return true;
        }

        /// <summary>
        /// Empties the cell before WriteValue stores a new value; a style-only write (XFNO) leaves
        /// the contents as they are.
        /// </summary>
        internal void ClearCell(XlsxCellValue cellValue)
        {
            if (cellValue.valueType == XlsxCellValueType.XFNO) { return; }

            // Bit 2 records that the old content had a formula; bit 1 is added below when the new
            // value is a formula.
            uint binaryFlag = (uint)((f != null) ? 0x2 : 0x0); // binaryFlag

            // While f still exists, the sheet's shared-formula handling is called with this cell's
            // position as both old and new coordinates.
            if (this.f != null)
            {
                // common
                ((CT_worksheet)this.parent.parent.parent).xlsxSheetData.MoveSharedFormulaBase(this, rx, ry, rx, ry);
            }

            #region リストクリア
            // customClass is cleared on every child before the list is emptied, so the old v, f or
            // other wrapped nodes are no longer reachable from this cell.
            int n = this.childNodeList.Count;
            for (int i = 0; i < n; i++)
            {
                XlsxBase item = this.childNodeList[i];
                if (item.customClass != null) { item.customClass = null; }
                item = null;
            }
            if (n > 0) { this.childNodeList.Clear(); }
            #endregion
            this.v = null;
            this.f = null;
            this.vMode = 0;
            this.vValue = 0;
            // The type attribute is blanked and removed, so a cell that was a string or boolean
            // does not keep its old t when it is written as a number.
            if (XlsxBaseAttr.IsValid(t))
            {
                t.value = "";
                this.RemoveAttribute("t");
            }
            // The calc chain is searched only when exactly one flag is set, meaning formula added
            // or formula removed. The bool argument is true when the old cell had a formula and
            // the new value has none. If both flags are set, giving 3, no search is made.
            if (cellValue.valueType == XlsxCellValueType.FormulaV || cellValue.valueType == XlsxCellValueType.FormulaS) { binaryFlag |= 0x1; }
            if (binaryFlag == 0x1 || binaryFlag == 0x2)
            {
                int sheetId = ((CT_worksheet)parent.parent.parent).ownSheetIndex;
                ((CT_worksheet)parent.parent.parent).xlsxBookData.SearchCalcChain(rx, ry, sheetId, (binaryFlag == 0x2), this);
                // In this stream mode the cell is selected again in the sheet data after the
                // calc-chain step.
                if (((CT_sheetData)this.parent.parent).streamMode == ExcelRef.StreamMode.AllowRandomAccessOnlyLoaded)
                { ((CT_sheetData)this.parent.parent).SelectCell(rx, ry); }
            }
        }

        /// <summary>
        /// Removes the v node from both the field and the child list through the shared helper.
        /// </summary>
        internal void DeleteV()
        {
            this.DELETE_DEFAULT_NODE_TAG<CT_v>(ref v, "v");
        }

        // セルにいろいろセット
        internal bool WriteValue(XlsxCellValue cellValue)
        {
            // Clearing comes first, so CreateValue and CreateFunc below add new children to an
            // empty list instead of next to old ones.
            ClearCell(cellValue);

            // A cell without a style attribute takes its style from, in order, cellValue.xfno,
            // then the row's s, then the column's style from the sheet data. The first value of 0
            // or more wins, and s is then created.
            if (!XlsxBaseAttr.IsValid(s))
            {
                int styleNo = cellValue.xfno;

                // 行スタイルのセット
                if (styleNo < 0)
                {
                    // The row style is used only when the caller passed a negative xfno; an
                    // unparsable row s leaves styleNo at 0.
                    CT_row rowXml = (CT_row)parent;
                    if (XlsxBaseAttr.IsValid(rowXml.s))
                    {
                        int.TryParse(rowXml.s.value, out styleNo);
                    }
                }
                // シートのスタイルのセット
                if (styleNo < 0)
                {
                    CT_worksheet sheetXml = (CT_worksheet)parent.parent.parent;
                    if (sheetXml != null)
                    {
                        XlsxSheetData xlsxSheet = sheetXml.xlsxSheetData;
                        if (xlsxSheet != null)
                        {
                            // 列スタイルのセット
                            styleNo = xlsxSheet.GetColXfNo(rx);
                        }
                    }
                }

                // If no source gave a style, the cell stays without s and internals keeps its
                // previous value.
                if (styleNo >= 0)
                {
                    internals = styleNo;
                    s = new XlsxBaseAttr();
                    s.value = internals.ToString();
                    LearnAttribute("s", null, s, true);
                }
            }
            else if (cellValue.xfno >= 0)
            {
                // An existing s is overwritten only when the caller gives an explicit style.
                internals = cellValue.xfno;
                s.value = internals.ToString();
                LearnAttribute("s", null, s, true);
            }
            else if (cellValue.valueType == XlsxCellValueType.XFNO && cellValue.xfno == -1)
            {
                // A style-only write with xfno -1 blanks s and sets internals to 0.
                s.value = "";
                internals = 0;
                LearnAttribute("s", null, s, true);
            }

            // The value is stored by valueType. Long and String use the integer shortcut with no v
            // node; the other types create v and/or f nodes.
            switch (cellValue.valueType)
            {
                case XlsxCellValueType.Long:
                    // 他に必ず入る
                    vMode = 1;
                    vValue = cellValue.lVal;
                    break;
                // InitValue removes any value node and leaves the cell empty.
                case XlsxCellValueType.InitValue:
                    // 他に必ず入る
                    vMode = 0;
                    vValue = 0;
                    DeleteV();
                    break;
                case XlsxCellValueType.Int64:
                    // 他に必ず入る
                    v = CreateValue(true);
                    v.nodeValue = cellValue.i64Val.ToString();
                    break;
                // NoRounding writes 17 significant digits so the double reads back exactly;
                // otherwise 15 are written. For example, 0.1+0.2 becomes "0.30000000000000004"
                // with G17 and "0.3" with G15.
                case XlsxCellValueType.Double:
                    v = CreateValue(true);
                    if (cellValue.doubleCellValueMode == ExcelRef.DoubleCellValueMode.NoRounding)
                    {
                        v.nodeValue = cellValue.dblVal.ToString("G17", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        v.nodeValue = cellValue.dblVal.ToString("G15", CultureInfo.InvariantCulture);
                    }
                    break;
                // A string is stored as an index into the workbook's shared string table, with t
                // set to "s". SearchStringNo supplies the index for cellValue.s.
                case XlsxCellValueType.String:
                    // 他に必ず入る
                    if (t == null) { t = new XlsxBaseAttr(); }
                    t.value = "s";
                    this.LearnAttribute("t", null, t);
                    vMode = 1;
                    vValue = ((CT_worksheet)parent.parent.parent).xlsxBookData.SearchStringNo(cellValue.s);
                    break;
                // Numeric formula: f is filled first and its text loaded into the control object.
                // A cached result v is written only when isNonValueTag is false.
                case XlsxCellValueType.FormulaV:
                    f = CreateFunc(true);
                    f.nodeValue = cellValue.s;
                    f.LoadCtrlString();
                    if (!cellValue.isNonValueTag)
                    {
                        v = CreateValue(true);
                        if (cellValue.doubleCellValueMode == ExcelRef.DoubleCellValueMode.NoRounding)
                        {
                            v.nodeValue = cellValue.dblVal.ToString("G17", CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            v.nodeValue = cellValue.dblVal.ToString("G15", CultureInfo.InvariantCulture);
                        }
                    }
                    break;
                // String formula: the cached text comes from strVal, and t="str" marks the result
                // as a string for GetCellValue.
                case XlsxCellValueType.FormulaS:
                    f = CreateFunc(true);
                    f.nodeValue = cellValue.s;
                    f.LoadCtrlString();
                    if (!cellValue.isNonValueTag)
                    {
                        v = CreateValue(true);
                        v.nodeValue = cellValue.strVal;
                    }
                    if (t == null) { t = new XlsxBaseAttr(); }
                    t.value = "str";
                    this.LearnAttribute("t", null, t);
                    break;
                // Date text is stored as given, with t="d".
                case XlsxCellValueType.DateString:
                    if (t == null) { t = new XlsxBaseAttr(); }
                    t.value = "d";
                    this.LearnAttribute("t", null, t);
                    v = CreateValue(true);
                    v.nodeValue = cellValue.s;
                    break;
            }
            // The cell is marked modified even when valueType matched none of the cases and only
            // the clear and style steps ran.
            SetModify();
            return true;
        }
        /// <summary>
        /// Shortcut writer: a non-null stringValue writes a shared string and ignores value; null
        /// writes value as a Long. The style is left at the XlsxCellValue default.
        /// </summary>
        internal bool WriteValue(int value, string stringValue)
        {
            XlsxCellValue cellValue = new XlsxCellValue();
            if (stringValue != null)
            {
                cellValue.valueType = XlsxCellValueType.String;
                cellValue.s = stringValue;
            }
            else
            {
                cellValue.valueType = XlsxCellValueType.Long;
                cellValue.lVal = value;
            }
            return WriteValue(cellValue);
        }

        /// <summary>
        /// Reads back a record written by Save. The stream position is saved and restored around
        /// the seek, because Save appends at the current position and must not be moved by a read.
        /// </summary>
        internal CT_c Load(CellIndexInfo cellIndexInfo)
        {
            long position = ((CT_sheetData)parent.parent).searchStream.Position;
            ((CT_sheetData)parent.parent).searchStream.Seek(cellIndexInfo.pos, System.IO.SeekOrigin.Begin);
            // The buffer is exactly len bytes, the length Save recorded for this cell.
            byte[] bytes = new byte[cellIndexInfo.len];
            ((CT_sheetData)parent.parent).searchStream.Read(bytes, cellIndexInfo.len);
            ((CT_sheetData)parent.parent).searchStream.Seek(position, System.IO.SeekOrigin.Begin);
            return GetCell(bytes);
        }
        /// <summary>
        /// Record layout: ry, rx, r, s, t, vMode byte, vValue, formula flag (0/1), [11 formula
        /// attributes and formula text], value flag (0/1), [value text]. GetCell reads the same
        /// sequence, so the two methods must change together.
        /// </summary>
        internal bool Save(ref CellIndexInfo cellIndexInfo)
        {
            System.IO.MemoryStream memory = new System.IO.MemoryStream();
            // Integers are 4 bytes each in the byte order BitConverter uses, the same order
            // ReadIntData expects.
            this.WriteIntData(memory, this.ry);
            this.WriteIntData(memory, this.rx);
            this.WriteAttributeData(memory, this.r);
            this.WriteAttributeData(memory, this.s);
            this.WriteAttributeData(memory, this.t);
            this.WriteData(memory, this.vMode);
            this.WriteIntData(memory, this.vValue);
            // The presence flags let GetCell know whether the formula and value blocks follow at
            // all.
            this.WriteIntData(memory, (f != null) ? 1 : 0);
            if (f != null)
            {
                this.WriteAttributeData(memory, (f != null) ? f.ca : null);
                this.WriteAttributeData(memory, (f != null) ? f.ce : null);
                this.WriteAttributeData(memory, (f != null) ? f.d : null);
                this.WriteAttributeData(memory, (f != null) ? f.dt2D : null);
                this.WriteAttributeData(memory, (f != null) ? f.dtr : null);
                this.WriteAttributeData(memory, (f != null) ? f.fill : null);
                this.WriteAttributeData(memory, (f != null) ? f.r1 : null);
                this.WriteAttributeData(memory, (f != null) ? f.r2 : null);
                this.WriteAttributeData(memory, (f != null) ? f.reference : null);
                this.WriteAttributeData(memory, (f != null) ? f.si : null);
                this.WriteAttributeData(memory, (f != null) ? f.t : null);
                this.WriteStringData(memory, (f != null) ? f.nodeValue : null);
            }
            this.WriteIntData(memory, (v != null) ? 1 : 0);
            if (v != null)
            {
                this.WriteStringData(memory, (v != null) ? v.nodeValue : null);
            }
            // GetBuffer may return a buffer larger than the data, so only memory.Length bytes are
            // written, and that same count is recorded as len.
            byte[] bytes = memory.GetBuffer();
            // The record's start is the stream's current position, so each Save appends at
            // wherever the search stream currently stands.
            cellIndexInfo.pos = ((CT_sheetData)parent.parent).searchStream.Position;
            cellIndexInfo.len = (int)memory.Length;
            try
            {
                ((CT_sheetData)parent.parent).searchStream.Write(bytes, (int)memory.Length);
            }
            catch
            {
                // A failed write returns false; pos and len have already been filled in for the
                // unwritten record.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fills this cell from a Save record. Each valid attribute is also added to attributeList,
        /// as parsing would do, and f and v are rebuilt as children. The fields are read in exactly
        /// the order Save wrote them.
        /// </summary>
        internal CT_c GetCell(byte[] bytes)
        {
            System.IO.MemoryStream memory = new System.IO.MemoryStream(bytes);
            ry = ReadIntData(memory);
            rx = ReadIntData(memory);
            this.r = ReadAttributeData(memory);
            // Absent attributes come back as null and are not added.
            if (XlsxBaseAttr.IsValid(this.r)) { this.attributeList.Add(this.r); }
            this.s = ReadAttributeData(memory);
            if (XlsxBaseAttr.IsValid(this.s))
            {
                internals = int.Parse(s.value);
                this.attributeList.Add(this.s);
            }
            this.t = ReadAttributeData(memory);
            if (XlsxBaseAttr.IsValid(this.t)) { this.attributeList.Add(this.t); }
            // The integer shortcut is restored as saved, so a cell saved with vMode 1 has no v
            // block and reads its value from vValue.
            vMode = ReadData(memory);
            vValue = ReadIntData(memory);
            // The 11 formula attributes follow in the fixed order ca, ce, d, dt2D, dtr, fill, r1,
            // r2, ref, si, t, then the formula text.
            if (ReadIntData(memory) == 1)
            {
                f = new CT_f();
                f.SetParent(this, "f");
                f.nodeName = "f";
                f.ca = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.ca)) { f.attributeList.Add(f.ca); }
                f.ce = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.ce)) { f.attributeList.Add(f.ce); }
                f.d = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.d)) { f.attributeList.Add(f.d); }
                f.dt2D = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.dt2D)) { f.attributeList.Add(f.dt2D); }
                f.dtr = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.dtr)) { f.attributeList.Add(f.dtr); }
                f.fill = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.fill)) { f.attributeList.Add(f.fill); }
                f.r1 = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.r1)) { f.attributeList.Add(f.r1); }
                f.r2 = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.r2)) { f.attributeList.Add(f.r2); }
                f.reference = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.reference)) { f.attributeList.Add(f.reference); }
                f.si = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.si)) { f.attributeList.Add(f.si); }
                f.t = ReadAttributeData(memory);
                if (XlsxBaseAttr.IsValid(f.t)) { f.attributeList.Add(f.t); }
                f.nodeValue = ReadStringData(memory);
                f.SetSharedRef();
                // f is added to childNodeList before v, matching the order of the blocks in the
                // record.
                this.childNodeList.Add(f);
            }
            if (ReadIntData(memory) == 1)
            {
                v = new CT_v();
                v.SetParent(this, "v");
                v.nodeName = "v";
                v.nodeValue = ReadStringData(memory);
                this.childNodeList.Add(v);
            }
            return this;
        }
        /// <summary>
        /// Reads the single vMode byte written by WriteData.
        /// </summary>
        internal byte ReadData(System.IO.MemoryStream memory)
        {
            return (byte)memory.ReadByte();
        }
        /// <summary>
        /// Reads 4 bytes as an int in BitConverter's byte order, matching WriteIntData.
        /// </summary>
        internal int ReadIntData(System.IO.MemoryStream memory)
        {
            byte[] buf = new byte[4];
            memory.Read(buf, 0, 4);
            return BitConverter.ToInt32(buf, 0);
        }
        /// <summary>
        /// Strings are a 4-byte length followed by UTF-8 bytes.
        /// </summary>
        internal string ReadStringData(System.IO.MemoryStream memory)
        {
            byte[] buf = new byte[4];
            // length
            memory.Read(buf, 0, 4);
            int nl = BitConverter.ToInt32(buf, 0);
            // Length 0 gives null. WriteStringData writes 0 for both null and "", so an empty
            // string comes back as null.
            if (nl == 0) { return null; }
            // value
            buf = new byte[nl];
            memory.Read(buf, 0, nl);
            return System.Text.Encoding.UTF8.GetString(buf);
        }
        /// <summary>
        /// Attributes are stored as name length, name, value length, value. A name length of 0
        /// means no attribute and returns null.
        /// </summary>
        internal XlsxBaseAttr ReadAttributeData(System.IO.MemoryStream memory)
        {
            byte[] buf = new byte[4];
            // length
            memory.Read(buf, 0, 4);
            int nl = BitConverter.ToInt32(buf, 0);
            XlsxBaseAttr processAttr = null;
            // Names and values use Encoding.Default here, while strings use UTF-8; the writer must
            // use the same encoding for each field.
            if (nl != 0)
            {
                processAttr = new XlsxBaseAttr();
                // name
                buf = new byte[nl];
                memory.Read(buf, 0, nl);
                processAttr.name = System.Text.Encoding.Default.GetString(buf);
                // length
                buf = new byte[4];
                memory.Read(buf, 0, 4);
                nl = BitConverter.ToInt32(buf, 0);
                // A value length of 0 returns the attribute with its value left unset.
                if (nl == 0) { return processAttr; }
                // value
                buf = new byte[nl];
                memory.Read(buf, 0, nl);
                processAttr.value = System.Text.Encoding.Default.GetString(buf);
            }
            return processAttr;
        }
        /// <summary>
        /// Writes vMode as a single byte.
        /// </summary>
        internal void WriteData(System.IO.MemoryStream memory, byte value)
        {
            memory.WriteByte(value);
        }
        /// <summary>
        /// Always exactly 4 bytes, so readers can use fixed-size reads.
        /// </summary>
        internal void WriteIntData(System.IO.MemoryStream memory, int value)
        {
            memory.Write(BitConverter.GetBytes(value), 0, 4);
        }
        /// <summary>
        /// Null and "" are both written as a zero length with no data.
        /// </summary>
        internal void WriteStringData(System.IO.MemoryStream memory, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                memory.Write(BitConverter.GetBytes(0), 0, 4); return;
            }
            byte[] data = System.Text.Encoding.UTF8.GetBytes(value);
            // Length
            memory.Write(BitConverter.GetBytes(data.Length), 0, 4);
            // String
            memory.Write(data, 0, data.Length);
        }
        /// <summary>
        /// An invalid or null attribute is written as a single zero length, which ReadAttributeData
        /// turns back into null.
        /// </summary>
        internal void WriteAttributeData(System.IO.MemoryStream memory, XlsxBaseAttr attr)
        {
            if (!XlsxBaseAttr.IsValid(attr)) { memory.Write(BitConverter.GetBytes(0), 0, 4); return; }
            byte[] data = System.Text.Encoding.Default.GetBytes(attr.name);
            // Length
            memory.Write(BitConverter.GetBytes(data.Length), 0, 4);
            // String
            if (data.Length > 0) { memory.Write(data, 0, data.Length); }
            // The value is written with its own length prefix even when empty, so the reader's
            // second length read stays in step.
            data = System.Text.Encoding.Default.GetBytes(attr.value);
            // Length
            memory.Write(BitConverter.GetBytes(data.Length), 0, 4);
            // String
            if (data.Length > 0) { memory.Write(data, 0, data.Length); }
        }
    }
    #endregion

    /// <summary>
    /// メモリデータの定義
    /// </summary>
    internal class CellIndexInfo
    {
        internal int rx;
        /// <summary>
        /// Byte length and start position of one Save record in the sheet data's searchStream; Load
        /// needs both to read the record back.
        /// </summary>
        internal int len;
        internal long pos;
    }

}
