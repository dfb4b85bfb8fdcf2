/*
 * Holds a workbook's calculation chain part. The reader constructor parses it into a CT_calcChain,
 * and SetElementData hands writing back to that tree. The entry and relationship fields are held
 * for the caller; nothing in this class assigns them.
 */
using System.Xml;
#pragma warning disable 1587

namespace JalvoRia.Xlsx
{
    /// <summary> Xlsx CalcChain </summary>
    internal class XlsxCalcChain : XlsxDisposable
    {
        internal CT_calcChain calcChain;
        internal XmlsEntry xmlsEntry;
        internal CT_Relationship ownRelationship;

        /// <summary> Constructor </summary>
        public XlsxCalcChain()
            : base()
        {
        }

        /// <summary> Constructor </summary>
        public XlsxCalcChain(XmlReader reader)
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
                    calcChain?.Dispose();
                    calcChain = null;
                }
                // This override sets the disposed flag itself instead of calling the base Dispose.
                disposed = true;
            }
        }
        internal bool GetElementData(XmlReader reader)
        {
            calcChain = new CT_calcChain(reader, null);
            return true;
        }
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            // Returns false when no chain was loaded.
            if (calcChain == null) return false;
            return calcChain.SetElementData(entry, xml, namespaceURI);
        }
    }
}
