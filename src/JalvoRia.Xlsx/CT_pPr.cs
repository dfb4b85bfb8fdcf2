/*
 * Parses paragraph properties purely from attributes. Eleven names, algn through rtl, each go to a
 * field of the same name, and any other attribute goes to LearnAttribute. Child elements have no
 * typed fields; each one, whatever its name, is passed to AppendDefaultNodeList. The Dispose
 * override has nothing of its own to release and only forwards to the base.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;
    /// <summary>
    /// Paragraph Properties
    /// </summary>
    /// <remarks>
    /// This element contains all paragraph level non-visual properties that can be 
    /// defined.
    /// </remarks>
    internal class CT_pPr : XlsxBase
    {
        /// <summary>
        /// These fields hold attribute objects as read. No numeric value such as marL, indent or
        /// lvl is converted or range-checked in this class.
        /// </summary>
        internal XlsxBaseAttr algn;
        internal XlsxBaseAttr defTabSz;
        internal XlsxBaseAttr eaLnBrk;
        internal XlsxBaseAttr fontAlgn;
        internal XlsxBaseAttr hangingPunct;
        internal XlsxBaseAttr indent;
        internal XlsxBaseAttr latinLnBrk;
        internal XlsxBaseAttr lvl;
        internal XlsxBaseAttr marL;
        internal XlsxBaseAttr marR;
        internal XlsxBaseAttr rtl;

        public CT_pPr ()
        {
        }

        public CT_pPr (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// The guarded block is empty because every field is an attribute object; base.Dispose
        /// still runs.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                }
            }
            base.Dispose(disposing);
        }

        internal override bool GetElementData(XmlReader reader)
        {
            // preserve the nodename
            this.SetOriginalNodeName(reader);

            if (reader.HasAttributes)
            {
                int i;
                int nAttrCnt;

                nAttrCnt = reader.AttributeCount;
                for (i = 0; i < nAttrCnt; ++i)
                {
                    reader.MoveToAttribute(i);
                    // The switch uses reader.Name, the qualified name. An attribute written with a
                    // prefix therefore reaches LearnAttribute rather than the field of its local
                    // name.
                    switch (reader.Name)
                    {
                        case "algn":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref algn, reader);
                            break;
                        case "defTabSz":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref defTabSz, reader);
                            break;
                        case "eaLnBrk":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref eaLnBrk, reader);
                            break;
                        case "fontAlgn":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fontAlgn, reader);
                            break;
                        case "hangingPunct":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref hangingPunct, reader);
                            break;
                        case "indent":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref indent, reader);
                            break;
                        case "latinLnBrk":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref latinLnBrk, reader);
                            break;
                        case "lvl":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref lvl, reader);
                            break;
                        case "marL":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref marL, reader);
                            break;
                        case "marR":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref marR, reader);
                            break;
                        case "rtl":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rtl, reader);
                            break;

                        default:
                            this.LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                // Returns to the element node so that a self-closing pPr is detected below and the
                // child loop is skipped.
                reader.MoveToElement();
            }

            // exit after processing attributes if node is an empty element
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // Reads until the first EndElement. This is the pPr end tag only if every child is
            // read through to its own end.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Every child takes this path, because this class has no typed child fields.
                    this.AppendDefaultNodeList(reader, null);
                }
            }
            return true;
        }

    }
}
