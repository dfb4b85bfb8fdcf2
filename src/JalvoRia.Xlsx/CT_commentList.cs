/*
 * Holds the list of comment elements and passes cell insert and delete shifts on to each one.
 * Parsing collects every comment child into the main child list. ChangeAddress walks that list,
 * lets each comment move its own reference, and removes the comments whose result says they were
 * deleted. Other attributes and children are kept as default nodes so they survive a rewrite.
 */
using System.Xml;
#pragma warning disable 1587

namespace JalvoRia.Xlsx
{
    /// <summary> CT_commentList </summary>
    internal class CT_commentList : XlsxBase
    {
        /// <summary> Constructor </summary>
        public CT_commentList()
        {
        }

        /// <summary> Constructor </summary>
        public CT_commentList(XmlReader reader, XlsxBase parent)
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
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> CT_commentList loads the data from xml.</summary>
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
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement) break;
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Each comment becomes an element of the main child list, in document
                        // order.
                        if (reader.Name == "comment") this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_comment>(reader);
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
            // The count is read once and lowered on each removal, so the loop stops at the
            // shortened end.
            int childCount = GetMainChildCount();
            for (int i = 0; i < childCount; i++)
            {
                CT_comment child = (CT_comment)mainNodeList[i];
                if (child == null) continue;
                int resultType = child.ChangeAddress(baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount);
                // [Address Change Result] 2:Delete the set
                if (resultType == 2)
                {
                    child = null;
                    // After removing index i, the next comment slides into slot i, so i is stepped
                    // back to check it. Example: removing at i = 2 of 5 leaves 4 items, and the
                    // loop next visits the new item 2.
                    mainNodeList.RemoveAt(i);
                    i--;
                    childCount--;
                }
            }
            // Returns true whatever the children report, including for an empty list.
            return true;
        }
    }
}
