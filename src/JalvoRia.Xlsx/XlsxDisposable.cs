using System;
#pragma warning disable 1587

namespace JalvoRia.Xlsx
{
    /// <summary> IDisposable Pattern Implementation</summary>
    internal class XlsxDisposable : IDisposable
    {
        /// <summary> Public implementation of Dispose pattern callable by consumers.</summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is defined here; this stops any subclass finalizer from running after
            // an explicit dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary> Protected implementation of Dispose pattern.</summary>
        protected bool disposed = false;

        /// <summary> Releasing resources </summary>
        /// <param name="disposing">true:Called by the Dispose method. false:Called by the Finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Later calls find the flag set and do nothing.
            if (!disposed)
            {
                disposed = true;
            }
        }
    }
}
