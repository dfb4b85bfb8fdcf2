/*
 * Reads one comment element from a sheet's comments part. It keeps the ref attribute and the text
 * children, then turns the A1 reference into column and row numbers in rx and ry. ChangeAddress is
 * called by the comment list when cells are inserted or deleted. It passes the reference through
 * the shared formula address shifter and rewrites the attribute when the cell has moved. Unknown
 * attributes and children are kept through LearnAttribute and AppendDefaultNodeList.
 */
using System.Xml;
using static JalvoRia.Xlsx.XlsxShared;
#pragma warning disable 1587

namespace JalvoRia.Xlsx
{
    /// <summary> CT_comment </summary>
    internal class CT_comment : XlsxBase
    {
        /// <summary>
        /// Cell address of the comment in A1 form, taken from the ref attribute.
        /// </summary>
        internal XlsxBaseAttr reference;
        internal CT_text text;
        internal int ry;
        /// <summary>
        /// Coordinates resolved by SetRef; rx is -1 when the reference could not be parsed, and
        /// both stay 0 for an empty element since SetRef is not reached then.
        /// </summary>
        internal int rx;

        /// <summary> Constructor </summary>
        public CT_comment()
        {
        }

        /// <summary> Constructor </summary>
        public CT_comment(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }

        /// <summary> Releasing resources </summary>
        /// <param name="disposing">true:Called by the Dispose method. false:Called by the Finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    text = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> CT_comment loads the data from xml.</summary>
        /// <param name="reader">Xml input stream</param>
        /// <returns>result</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int count = reader.AttributeCount;
                for (int i = 0; i < count; i++)
                {
                    reader.MoveToAttribute(i);
                    if (reader.Name == "ref") { GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref reference, reader); }
                    else { LearnAttribute(reader.Name, reader.Value, null); }
                }
                reader.MoveToElement();
            }
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement) break;
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "text") this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_text>(reader);
                        else { AppendDefaultNodeList(reader); }
                    }
                }
                // SetRef runs only for a non-empty element, after all children are read.
                SetRef();
            }
            return true;
        }

        /// <summary> Set the rx and ry variables</summary>
        internal void SetRef()
        {
            // Both start at -1, and a failed A1toXY forces rx back to -1, so a -1 rx marks an
            // unreadable reference.
            rx = ry = -1;
            int sheetNo = 0;
            if (!XlsxShared.A1toXY(reference.value, ref rx, ref ry, ref sheetNo))
                rx = -1;
        }

        /// <summary> Change the reference attribute</summary>
        /// <returns>Address change result</returns>
        internal int ChangeAddress(int baseX, int baseY, int deleteXCount, int deleteYCount, int moveXCount, int moveYCount)
        {
            // Adjusting the object coordinate values
            if (!XlsxBaseAttr.IsValid(reference)) return 0;
            int x = -1; int y = -1; int x2 = -1; int y2 = -1;
            int sheetNo = 0;
            if (!XlsxShared.A1toXY(reference.value, ref x, ref y, ref sheetNo))
                return 0;
            // The single cell is passed as both corners of a range, so the shifter treats it as a
            // one-cell area.
            x2 = x; y2 = y;
            int resultType = FormulaCtrl.ChangeAddressXYW(baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount,
                ref x, ref y, 3, ref x2, ref y2, 3, false);
            // Results 0 and 2 leave the attribute alone; 2 tells the caller to drop the comment,
            // as CT_commentList does. Any other result rewrites the reference from the shifted x
            // and y and marks the node modified.
            if (resultType != 0 && resultType != 2)
            {
                Cells cell = new Cells();
                cell.SetXY(x, y);
                reference.value = cell.GetName();
                SetModify();
            }
            return resultType;
        }
    }
}
