/*
 * Reads group shape properties from an XmlReader. bwMode is stored in a field, and every other
 * attribute is passed to LearnAttribute. The child loop accepts each of the solid, no-fill and
 * picture fills under both the xdr: and the a: prefix, so both spellings land in the same field.
 * Any other child, whatever its name, goes to AppendDefaultNodeList.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;
    internal class CT_grpSpPr : XlsxBase
    {
        internal XlsxBaseAttr bwMode;     //optional
        /// <summary>
        /// Typed as plain XlsxBase, so this fill gets no specialised parser of its own type.
        /// </summary>
        internal XlsxBase noFill;      //optional
        internal CT_gradFill gradFill;     //optional
        internal CT_solidFill solidFill;    //optional
        internal CT_xfrm xfrm;        //optional
        internal CT_blipFill blipFill;    //optional

        public CT_grpSpPr ()
        {
        }

        public CT_grpSpPr (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Clears the five child references on the first explicit dispose only. base.Dispose runs
        /// on every call.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.noFill = null;
                    this.gradFill = null;
                    this.solidFill = null;
                    this.xfrm = null;
                    this.blipFill = null;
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
                    // Only the exact name bwMode goes to a field. Every other attribute reaches
                    // LearnAttribute with its raw name and value.
                    if (reader.Name == "bwMode")
                    {
                        GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref bwMode, reader);
                    }
                    else
                    {
                        this.LearnAttribute(reader.Name, reader.Value);
                    }
                }
                // Moves back from the attributes to the element so that IsEmptyElement reports on
                // the element itself.
                reader.MoveToElement();
            }

            // exit after processing attributes if node is an empty element
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // Stops at the first EndElement. This relies on each branch reading its child's full
            // subtree, so that the next end tag seen is this element's own.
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
                        // Two case labels share one branch. A document that uses xdr:solidFill and
                        // one that uses a:solidFill both fill the solidFill field.
                        case "xdr:solidFill":
                        case "a:solidFill":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.solidFill, reader);
                            break;
                        case "xdr:noFill":
                        case "a:noFill":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.noFill, reader);
                            break;
                        // CT_blipFill then reads its own blip, stretch, srcRect and tile children.
                        case "xdr:blipFill":
                        case "a:blipFill":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.blipFill, reader);
                            break;

                        // Unmatched children are handed to AppendDefaultNodeList together with the
                        // reader.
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
