/*
 * Holds a rectangle given by four edge attributes, b, l, r and t, each read into a field, with
 * other attributes going to LearnAttribute. It reads no children. CT_gradFill uses it for
 * a:tileRect and CT_path uses it for a:fillToRect.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;
    internal class CT_tileRect : XlsxBase
    {
        /// <summary>
        /// Each edge stays null when its attribute is absent. An element with only l and r, for
        /// example, leaves b and t null.
        /// </summary>
        internal XlsxBaseAttr b;
        internal XlsxBaseAttr l;
        internal XlsxBaseAttr r;
        internal XlsxBaseAttr t;

        public CT_tileRect ()
        {
        }

        public CT_tileRect (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Processes attributes only and leaves the reader on the element, from which the caller's
        /// loop continues.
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
                        case "b":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref b, reader);
                            break;
                        case "l":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref l, reader);
                            break;
                        case "r":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r, reader);
                            break;
                        case "t":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref t, reader);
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
