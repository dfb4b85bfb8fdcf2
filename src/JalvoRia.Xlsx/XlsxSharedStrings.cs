/*
 * Wraps the shared strings part around a CT_sst table. The reader constructor parses the table,
 * and SetElementData lets the table refresh its count attributes and write itself, but only when
 * it was modified.
 */
using System.Xml;
#pragma warning disable 1587

namespace JalvoRia.Xlsx
{
    /// <summary> Xlsx SharedStrings </summary>
    internal class XlsxSharedStrings : XlsxDisposable
    {
        internal CT_sst sst;
        internal XmlsEntry xmlsEntry;
        internal CT_Relationship myOwnRelationship;

        /// <summary> Constructor </summary>
        public XlsxSharedStrings()
            : base()
        {
        }

        /// <summary> Constructor </summary>
        public XlsxSharedStrings(XmlReader reader)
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
                    sst?.Dispose();
                    sst = null;
                }
                disposed = true;
            }
        }
        internal bool GetElementData(XmlReader reader)
        {
            // CT_sst closes the reader after parsing a non-empty table, so the caller cannot read
            // from it afterward.
            sst = new CT_sst(reader, null);
            return true;
        }
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            // Returns false when no table was loaded.
            if (sst == null) return false;
            return sst.SetElementData(entry, xml, namespaceURI);
        }
    }
}
