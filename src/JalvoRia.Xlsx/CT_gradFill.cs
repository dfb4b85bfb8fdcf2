/*
 * Parses a gradient fill element in one forward pass of an XmlReader. The flip and rotWithShape
 * attributes go to fields, and other attributes go to LearnAttribute. The child loop routes
 * a:gsLst, a:lin, a:path and a:tileRect into typed fields and sends anything else to
 * AppendDefaultNodeList. The gsLst child reads its own repeated a:gs stops, and the path child
 * reads its own a:fillToRect. The whole gradient subtree is thus filled while the reader moves
 * from this element's start tag to its end tag.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;

    /// <summary>
    /// Gradient Fill
    /// </summary>
    /// <remarks>
    /// This element defines a gradient fill. A gradient fill is specified with a gradient stop 
    /// list, which specifies the possible colors for any given point of a gradient applied to 
    /// an object.
    /// </remarks>
    internal class CT_gradFill : XlsxBase
    {
        internal XlsxBaseAttr flip;       //optional
        internal XlsxBaseAttr rotWithShape;       //optional
        internal CT_gsLst gsLst;        //optional
        internal CT_lin lin;        //optional
        internal CT_path path;        //optional
        internal CT_tileRect tileRect;        //optional

        public CT_gradFill ()
        {
        }

        /// <summary>
        /// Parsing runs inside the constructor after the parent is set, so the reader must already
        /// be on the gradFill start element.
        /// </summary>
        public CT_gradFill (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Releases the four child references only when disposing is true and the object has not
        /// been disposed yet. The attribute fields are kept, and base.Dispose always runs.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.gsLst = null;
                    this.lin = null;
                    this.path = null;
                    this.tileRect = null;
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
                    switch (reader.Name)
                    {
                        case "flip":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref flip, reader);
                            break;
                        case "rotWithShape":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rotWithShape, reader);
                            break;

                        default:
                            this.LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                // The reader must return to the element node before IsEmptyElement is checked. On
                // an attribute node that check reads false, and a self-closing gradFill would then
                // consume its siblings.
                reader.MoveToElement();
            }

            // exit after processing attributes if node is an empty element
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // Ends at the first EndElement, which is the gradFill end tag only if every child
            // branch reads its full subtree. Nodes that are neither elements nor end tags are
            // skipped.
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
                        // CT_gsLst collects any number of a:gs stops, each parsed into a CT_gs.
                        case "a:gsLst":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.gsLst, reader);
                            break;
                        case "a:lin":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.lin, reader);
                            break;
                        // CT_path reads the path attribute and an optional a:fillToRect, stored as
                        // a CT_tileRect.
                        case "a:path":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.path, reader);
                            break;
                        case "a:tileRect":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.tileRect, reader);
                            break;

                        // Children other than the four named ones go to AppendDefaultNodeList with
                        // the reader, which must consume their content.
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
