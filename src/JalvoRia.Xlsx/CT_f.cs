/*
 * Holds a cell's formula element. It binds the t, ref and si attributes to fields and the
 * element's text to nodeValue, and derives the shared index and range with SetSharedRef, raising
 * the sheet data's maxSharedIndex. LoadCtrlString parses the text into formulaCtrl. Edits made
 * through formulaCtrl, such as address or sheet-name changes, reach nodeValue only when
 * FlashString runs, which SetElementData does when formulaCtrl reports a change.
 */
using System.Xml ;
using System.Xml.Schema ;
using ExcelRef = JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// セル情報
    /// </summary>
    internal class CT_f : XlsxBase
    {
        internal XlsxBaseAttr t;
        internal XlsxBaseAttr si;
        internal XlsxBaseAttr reference;
        internal XlsxBaseAttr ca;
        internal XlsxBaseAttr ce;
        internal XlsxBaseAttr d;
        internal XlsxBaseAttr dt2D;
        internal XlsxBaseAttr dtr;
        internal XlsxBaseAttr fill;
        internal XlsxBaseAttr r1;
        internal XlsxBaseAttr r2;
        internal FormulaCtrl formulaCtrl = new FormulaCtrl();
        /// <summary>
        /// Shared index from si, and the corners parsed from ref by XlsxShared.A1toXYW. All are -1
        /// when absent; rsx -1 also covers a ref that failed to parse.
        /// </summary>
        internal int internalsi = -1;
        internal int rsx = -1, rsy = -1, rex = -1, rey = -1;


        public CT_f() : base() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_f
        (
            System.Xml.XmlReader reader, // 入力
            XlsxBase parent // 親データ 

        ) : base()
        {
            // GetElementData casts parent.parent.parent to CT_sheetData, so the parent must be set
            // first.
            SetParent(parent, null);
            GetElementData(reader);
        }

        /// <summary>
        /// 入力された XMLファイルから要素データを解析・取り込み
        /// </summary>
        internal override bool GetElementData(
            System.Xml.XmlReader reader // 入力
        )
        {
            SetOriginalNodeName(reader);

            // ATTRIBUTE を読み込み
            if (reader.HasAttributes)
            {
                for (int i = reader.AttributeCount, n = 0; n < i; n++)
                {
                    reader.MoveToAttribute(n);
                    switch (reader.Name)
                    {
                        case "t":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref t, reader); break;
                        case "ref":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref reference, reader); break;
                        case "si":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref si, reader); break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false); break;
                    }
                }
                reader.MoveToElement();
            }
            SetSharedRef();
            // Only a formula with a valid si and a parsed ref raises the maximum. For example, si
            // "3" with ref "A1:A10" lifts a maximum of 1 to 3.
            if (internalsi >= 0 && rsx >=0 && ((CT_sheetData)parent.parent.parent).maxSharedIndex < internalsi)
            {
                ((CT_sheetData)parent.parent.parent).maxSharedIndex = internalsi;
            }

            // 空タグか閉じタグが来るまで読む
            if (reader.IsEmptyElement) { return true; }
            while (reader.Read())
            {
                if (reader.NodeType == System.Xml.XmlNodeType.EndElement) { break; }
                else if (reader.NodeType == System.Xml.XmlNodeType.Text ||
                    reader.NodeType == System.Xml.XmlNodeType.Whitespace ||
                    reader.NodeType == System.Xml.XmlNodeType.SignificantWhitespace)
                {
                    // Every text or whitespace node overwrites nodeValue, so the last one read is
                    // kept.
                    nodeValue = (reader.Value);
                }
            }
            return true;
        }

        /// <summary>
        /// 出力するXLSX情報を XMLファイルに出力
        /// </summary>
        internal override bool SetElementData(
            XlsxXml xml, // 入力
            string namespaceURI // 入力
        )
        {
            // Writes nothing to xml; it only flushes a pending formulaCtrl edit into nodeValue and
            // reparses it.
            if (formulaCtrl.isModify)
            {
                FlashString();
                LoadCtrlString();
            }
            return true;
        }

        internal void SetSharedRef()
        {
            // Everything is reset first, so a missing si or ref leaves the matching values at -1.
            internalsi = rsx = rsy = rex = rey = -1;
            int ti = 0, fi = 0;
            if (XlsxBaseAttr.IsValid(si)) { int.TryParse(si.value, out internalsi); }
            if (!XlsxBaseAttr.IsValid(reference) || !XlsxShared.A1toXYW(reference.value, ref rsx, ref rsy, ref rex, ref rey, ref ti, ref fi)) { rsx = -1; }
        }


        internal void LoadCtrlString()
        {
            // The sheet data is reached through four parents: cell, row, sheet data and worksheet.
            formulaCtrl.AnalysString(nodeValue, ((CT_worksheet)parent.parent.parent.parent).xlsxSheetData, null);
        }

        internal void FlashString()
        {
            formulaCtrl.FlashString(ref nodeValue);
        }

        internal bool ChangeCtrlAddress(
            int targetSheetId,
            int baseX, int baseY, 
            int deleteXCount, int deleteYCount, 
            int moveXCount, int moveYCount,
            bool absoluteChange,
            bool isChangeRefSheet)
        {
            // Only formulaCtrl is changed; nodeValue follows after FlashString.
            return formulaCtrl.ChangeCtrlAddress(targetSheetId, baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount, absoluteChange, isChangeRefSheet);
        }


        internal bool ChangeSheetName(int targetSheetId)
        {
            return formulaCtrl.ChangeSheetName(targetSheetId);
        }

    }
}
