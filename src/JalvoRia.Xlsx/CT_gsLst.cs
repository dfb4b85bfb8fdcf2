/*
 * Parses a gradient stop list that has no typed fields. Every attribute goes to LearnAttribute.
 * Each a:gs child is parsed into a CT_gs through GET_ELEMNTDATA_MACRO_CHILD_ARRAY, so the list may
 * hold any number of stops. Other children go to AppendDefaultNodeList.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;
using System.Collections.Generic;

    /// <summary>
    /// Gradient Stop List
    /// </summary>
    internal class CT_gsLst : XlsxBase
    {
        public CT_gsLst ()
        {
        }

        public CT_gsLst (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// No fields of its own to release; only the base cleanup runs.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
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
                    // Every attribute reaches LearnAttribute because this class matches none by
                    // name.
                    reader.MoveToAttribute(i);
                    this.LearnAttribute(reader.Name, reader.Value);
                }
                reader.MoveToElement();
            }

            // exit after processing attributes if node is an empty element
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // Runs until the first EndElement. Each a:gs and each unknown child must be read
            // completely, so that this end tag is the list's own. A list with no stops simply ends
            // here.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Each repeated a:gs produces one CT_gs through the array helper. For example,
                    // a list with three stops makes three calls.
                    if (reader.Name == "a:gs")
                    {
                        this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_gs>(reader);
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
