/*
 * Parses one shared-string item. When the item is only plain text with a single phonetic font
 * setting, it collapses it into three scalar fields so the child nodes can be dropped. Rich runs
 * (r) and phonetic runs (rPh) are parsed, kept in the default node list with their node value
 * emptied, and recorded in a delete table. CreateValue and CreatePhoneticPr build the t and
 * phoneticPr children for a new item; CT_sst uses both when it appends a string.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary> CT_si </summary>
    internal class CT_si : XlsxBase
    {
        internal CT_t t;
        internal CT_phoneticPr phoneticPr;
        /// <summary>
        /// Created on the first r or rPh child; null when the item has neither.
        /// </summary>
        internal XlsxDeleteTable deleteTable;
        /// <summary>
        /// 0 means not collapsed, 1 means collapsed from a t with no attributes, and 2 means
        /// collapsed from a t carrying xml:space="preserve".
        /// </summary>
        internal byte vMode;
        /// <summary>
        /// Text of the collapsed t element; only meaningful when vMode is above 0.
        /// </summary>
        internal string vValue;
        /// <summary>
        /// fontId of the collapsed phoneticPr parsed as an integer; 0 if the value is not a number.
        /// </summary>
        internal int vParam;
        /// <summary>
        /// Index in the shared string table; -1 until CT_sst assigns it to an item it adds.
        /// </summary>
        internal int orgTblNo = -1;

        /// <summary> Constructor </summary>
        public CT_si()
        {
        }

        /// <summary> Constructor </summary>
        public CT_si(XmlReader reader, XlsxBase parent)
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
                    phoneticPr = null;
                    t = null;
                    if (deleteTable != null) deleteTable.Dispose();
                    deleteTable = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> CT_si loads the data from xml.</summary>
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
                    LearnAttribute(reader.Name, reader.Value, null);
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
                        switch (reader.Name)
                        {
                            case "t": this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_t>(ref t, reader); break;
                            case "phoneticPr": this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_phoneticPr>(ref phoneticPr, reader); break;
                            default:
                                if (string.Compare(reader.Name, "r") == 0)
                                {
                                    if (deleteTable == null) deleteTable = new XlsxDeleteTable();
                                    CT_r run = new CT_r(reader, this);
                                    AppendDefaultNodeList(reader, run);
                                    // The run's node value is emptied only after the run is placed
                                    // in the default list.
                                    run.nodeValue = "";
                                    deleteTable.Add(run);
                                }
                                else if (string.Compare(reader.Name, "rPh") == 0)
                                {
                                    if (deleteTable == null) deleteTable = new XlsxDeleteTable();
                                    CT_rPh phoneticRun = new CT_rPh(reader, this);
                                    AppendDefaultNodeList(reader, phoneticRun);
                                    phoneticRun.nodeValue = "";
                                    deleteTable.Add(phoneticRun);
                                }
                                else { AppendDefaultNodeList(reader); }
                                break;
                        }
                    }
                }
            }
            // Keep a plain text entry as a simple value
            if (childNodeList.Count != 2) return true;
            if (t == null || phoneticPr == null) return true;
            if (phoneticPr.childNodeList.Count != 0) return true;
            if (phoneticPr.attributeList.Count != 1) return true;
            if (!XlsxBaseAttr.IsValid(phoneticPr.fontId)) return true;
            if (phoneticPr.fontId.value.Length < 1) return true;
            int attributeCount = t.attributeList.Count;
            if (attributeCount > 1) return true;
            if (attributeCount == 1)
            {
                XlsxBaseAttr attr = t.attributeList[0];
                if (attr.name == null || attr.value == null) return true;
                if (string.Compare(attr.name, "xml:space") != 0) return true;
                if (string.Compare(attr.value, "preserve") != 0) return true;
                vMode = 2;
            }
            else
            {
                vMode = 1;
            }
            vValue = t.nodeValue;
            int.TryParse(phoneticPr.fontId.value, out vParam);
            // Once collapsed, t and phoneticPr are gone, so readers must check vMode and use
            // vValue. Example: <si><t>abc</t><phoneticPr fontId="1"/></si> becomes vMode 1, vValue
            // "abc", vParam 1.
            childNodeList.Clear();
            t = null;
            phoneticPr = null;
            return true;
        }
        /// <summary>
        /// Creates an empty t and makes it the item's t. Only with appendDefaultList is it also put
        /// in the default node list and the item marked modified.
        /// </summary>
        internal CT_t CreateValue(bool appendDefaultList)
        {
            CT_t child = new CT_t();
            child.SetParent(this, "t");
            t = child;
            if (appendDefaultList)
            {
                AppendDefaultNodeList(null, child);
                SetModify();
            }
            return child;
        }
        /// <summary>
        /// Always adds the phoneticPr to the default node list and binds its fontId attribute to a
        /// new XlsxBaseAttr whose value starts null; the caller must set that value.
        /// </summary>
        internal CT_phoneticPr CreatePhoneticPr()
        {
            CT_phoneticPr child = new CT_phoneticPr();
            child.fontId = new XlsxBaseAttr();
            child.SetParent(this, "phoneticPr");
            phoneticPr = child;
            AppendDefaultNodeList(null, child);
            child.LearnAttribute("fontId", null, child.fontId);
            SetModify();
            return child;
        }
    }
}
