/*
 * Root of a comments part. It reads its attributes and its commentList child, keeping anything
 * else as default nodes, and passes address shifts down to that list. ChangeAddress returns false
 * only when no commentList was read; otherwise it returns the list's result.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary> CT_comments </summary>
    internal class CT_comments : XlsxBase
    {
        /// <summary>
        /// The only child held in a typed field; it stays null for an empty comments element or one
        /// without a commentList.
        /// </summary>
        internal CT_commentList commentList;

        /// <summary> Constructor </summary>
        public CT_comments()
        {
        }

        /// <summary> Constructor </summary>
        public CT_comments(XmlReader reader, XlsxBase parent)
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
                    commentList = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> CT_comments loads the data from xml.</summary>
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
            // A self-closing element has no children, so commentList is left null.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement) break;
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "commentList") this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_commentList>(ref commentList, reader);
                        else { AppendDefaultNodeList(reader); }
                    }
                }
            }
            return true;
        }

        /// <summary> Change the addresses of the comments </summary>
        /// <returns>Address change result</returns>
        internal bool ChangeAddress(int baseX, int baseY,
            int deleteXCount, int deleteYCount, int moveXCount, int moveYCount)
        {
            // Without a commentList there is nothing to move, and the caller sees false.
            if (commentList == null) return false;
            return commentList.ChangeAddress(baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount);
        }
    }
}
