/*
 * Parses a gradient path. The path attribute goes to a field and other attributes go to
 * LearnAttribute. An a:fillToRect child is read into a CT_tileRect, which stores l, t, r and b,
 * and other children go to AppendDefaultNodeList. CT_gradFill creates this node when it meets an
 * a:path child.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;

    internal class CT_path : XlsxBase
    {
        internal XlsxBaseAttr path;
        /// <summary>
        /// Uses the same CT_tileRect type as the gradient fill's tileRect, so both rectangles read
        /// the same four edge attributes.
        /// </summary>
        internal CT_tileRect fillToRect;

        public CT_path ()
        {
        }

        public CT_path (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Clears fillToRect on the first explicit dispose; the path attribute field is kept.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.fillToRect = null;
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
                    // Only the exact name path is stored; every other attribute goes to
                    // LearnAttribute.
                    if (reader.Name == "path")
                    {
                        GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref path, reader);
                    }
                    else
                    {
                        this.LearnAttribute(reader.Name, reader.Value);
                    }
                }
                // Moves back to the element before the empty-element check, so that a self-closing
                // a:path returns right away.
                reader.MoveToElement();
            }

            // exit after processing attributes if node is an empty element
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // Ends at the first EndElement. Children must be read completely so that this end tag
            // is the path's own.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // a:fillToRect is the only child matched by name; anything else goes to
                    // AppendDefaultNodeList.
                    if (reader.Name == "a:fillToRect")
                    {
                        this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.fillToRect, reader);
                    }
                    else
                    {
                        this.AppendDefaultNodeList(reader, null);
                    }
                }
            }
            return true;
        }

    }
}
