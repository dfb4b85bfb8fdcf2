/*
 * Reads tiling settings for an image fill from attributes only. algn, flip, sx, sy, tx and ty each
 * go to a field of the same name, and any other attribute goes to LearnAttribute. No child
 * elements are read, and the method returns with the reader on the tile element. CT_blipFill
 * creates this node when it meets a:tile.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;
    /// <summary>
    /// Tile Information
    /// </summary>
    /// <remarks>This element represents the tiling attributes for a tiled image fill.</remarks>
    internal class CT_tile : XlsxBase
    {
        /// <summary>
        /// Each of the six fields stays null unless its attribute is present. Scale and offset
        /// values such as sx or tx are kept as attribute objects, not converted here.
        /// </summary>
        internal XlsxBaseAttr algn;       //optional
        internal XlsxBaseAttr flip;       //optional
        internal XlsxBaseAttr sx;       //optional
        internal XlsxBaseAttr sy;       //optional
        internal XlsxBaseAttr tx;       //optional
        internal XlsxBaseAttr ty;       //optional

        public CT_tile ()
        {
        }

        public CT_tile (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Has no empty-element check and no child loop. After the attributes it returns with the
        /// reader on the element.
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
                    // Matching uses the qualified name, so a prefixed attribute goes to
                    // LearnAttribute even if its local name is one of the six.
                    switch (reader.Name)
                    {
                        case "algn":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref algn, reader);
                            break;
                        case "flip":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref flip, reader);
                            break;
                        case "sx":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref sx, reader);
                            break;
                        case "sy":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref sy, reader);
                            break;
                        case "tx":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref tx, reader);
                            break;
                        case "ty":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref ty, reader);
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
