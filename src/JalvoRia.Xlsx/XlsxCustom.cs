/*
 * Wraps the custom properties part. The reader constructor parses it into a CT_Properties tree
 * whose main children are the properties. GetCount and GetProperty give indexed access to those
 * children, and SetElementData passes writing on to the tree.
 */
using System.Xml;
#pragma warning disable 1587

namespace JalvoRia.Xlsx
{
    /// <summary> Xlsx Custom </summary>
    internal class XlsxCustom : XlsxDisposable
    {
        internal CT_Properties Properties;
        internal XmlsEntry xmlsEntry;

        /// <summary> Constructor </summary>
        public XlsxCustom()
            : base()
        {
        }

        /// <summary> Constructor </summary>
        public XlsxCustom(XmlReader reader)
            : base()
        {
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
                    Properties?.Dispose();
                    Properties = null;
                }
                disposed = true;
            }
        }

        internal int GetCount()
        {
            // Returns 0 when nothing was loaded.
            if (Properties == null) return 0;
            return Properties.GetMainChildCount();
        }
        internal CT_property GetProperty(int index)
        {
            // Returns null for an index outside 0 to count - 1. Unlike GetCount, it reads
            // Properties without a null check, so the part must be loaded first.
            if (index < 0 || index >= Properties.GetMainChildCount()) return null;
            return (CT_property)Properties.mainNodeList[index];
        }
        internal bool GetElementData(XmlReader reader)
        {
            Properties = new CT_Properties(reader, null);
            return true;
        }
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            if (Properties == null) return false;
            // Returns false when nothing was loaded.
            return Properties.SetElementData(entry, xml, namespaceURI);
        }
    }
}
