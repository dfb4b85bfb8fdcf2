/*
 * Reads a latin font element from attributes only. typeface, pitchFamily and charset are stored in
 * fields, and other attributes go to LearnAttribute. No child elements are read.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;
    internal class CT_latin : XlsxBase
    {
        /// <summary>
        /// Each field stays null unless its attribute appears. The values are kept as attribute
        /// objects, and nothing here converts pitchFamily or charset to numbers.
        /// </summary>
        internal XlsxBaseAttr typeface;
        internal XlsxBaseAttr pitchFamily;
        internal XlsxBaseAttr charset;

        public CT_latin ()
        {
        }

        public CT_latin (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Leaves the reader on the latin element after processing attributes. Whatever reads next
        /// advances from that element.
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
                    // Names are compared by qualified name, so a prefixed typeface attribute goes
                    // to LearnAttribute instead of the field.
                    switch (reader.Name)
                    {
                        case "typeface":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref typeface, reader);
                            break;

                        case "pitchFamily":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref pitchFamily, reader);
                            break;

                        case "charset":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref charset, reader);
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
