/*
 * Parses a single gradient stop. The pos and corresponds attributes are stored in fields, and
 * other attributes go to LearnAttribute. The child loop stores a colour element under any of six
 * a: names in the field of the same name, and unknown children go to AppendDefaultNodeList.
 * CT_gsLst creates one instance of this type for each a:gs element it reads.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;

    internal class CT_gs : XlsxBase
    {
        /// <summary>
        /// Stays null when the stop has no pos attribute. The value is not converted or
        /// range-checked in this class.
        /// </summary>
        internal XlsxBaseAttr pos;
        internal XlsxBaseAttr corresponds;
        /// <summary>
        /// Five of the six colour fields use CT_schemeClr. Only scrgbClr has its own type,
        /// CT_scrgbClr.
        /// </summary>
        internal CT_schemeClr hslClr;        //optional
        internal CT_schemeClr prstClr;        //optional
        internal CT_schemeClr schemeClr;        //optional
        internal CT_scrgbClr scrgbClr;        //optional
        internal CT_schemeClr srgbClr;        //optional
        internal CT_schemeClr sysClr;        //optional

        public CT_gs ()
        {
        }

        public CT_gs (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Drops the six colour references on the first explicit dispose. The pos and corresponds
        /// attribute fields are not cleared.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.hslClr = null;
                    this.prstClr = null;
                    this.schemeClr = null;
                    this.scrgbClr = null;
                    this.srgbClr = null;
                    this.sysClr = null;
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
                    // Matching is by qualified name, so only unprefixed pos and corresponds reach
                    // their fields.
                    switch (reader.Name)
                    {
                        case "pos":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref pos, reader);
                            break;

                        case "corresponds":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref corresponds, reader);
                            break;

                        default:
                            this.LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                // Returns the reader to the element so that the empty-element test below is
                // correct for a self-closing stop.
                reader.MoveToElement();
            }

            // exit after processing attributes if node is an empty element
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // Reads children until the first EndElement. Every branch must leave the reader after
            // its child's subtree, or the child's end tag would close the stop early.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Each colour name has its own branch. A stop that lists two different
                        // colour elements fills two fields, because nothing here limits a stop to
                        // one colour.
                        case "a:hslClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.hslClr, reader);
                            break;
                        case "a:prstClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.prstClr, reader);
                            break;
                        case "a:schemeClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.schemeClr, reader);
                            break;
                        case "a:scrgbClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.scrgbClr, reader);
                            break;
                        case "a:srgbClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.srgbClr, reader);
                            break;
                        case "a:sysClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.sysClr, reader);
                            break;

                        // Elements other than the six colour names are sent to
                        // AppendDefaultNodeList with the reader.
                        default:
                            this.AppendDefaultNodeList(reader, null);
                            break;
                    }
                }
            }
            return true;
        }

    }
}
