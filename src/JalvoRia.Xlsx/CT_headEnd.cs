/*
 * Reads a line head or end decoration from attributes only. type, w and len are stored in fields,
 * and any other attribute is passed to LearnAttribute. No child elements are read.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;

    /// <summary>
    /// Line head/end style
    /// </summary>
    internal class CT_headEnd : XlsxBase
    {
        /// <summary>
        /// Reference fields default to null and are assigned only when the matching attribute is
        /// present. A missing w, for example, leaves w null.
        /// </summary>
        internal XlsxBaseAttr type;
        internal XlsxBaseAttr w;
        internal XlsxBaseAttr len;

        public CT_headEnd ()
        {
        }

        public CT_headEnd (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Has no empty-element check and no child loop. After MoveToElement it returns with the
        /// reader on the element node, and the caller's next Read continues from there.
        /// </summary>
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
                    switch (reader.Name)
                    {
                        case "type":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref type, reader);
                            break;

                        case "w":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref w, reader);
                            break;

                        case "len":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref len, reader);
                            break;

                        default:
                            this.LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            return true;
        }
    }
}
