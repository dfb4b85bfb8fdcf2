using System;
using System.IO;
using JalvoRia.Xlsx;

namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 一時ファイル (A temporary file in the work folder, deleted by Dispose)
    /// </summary>
    internal class TemporaryFile : IDisposable
    {
        /// <summary>
        /// Folder of the file; the system's temporary folder when null or empty
        /// </summary>
        private string folder;
        private string fileName;
        private FileStream stream;

        internal TemporaryFile(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Makes a new empty file with a unique name and opens it for reading and writing
        /// </summary>
        /// <param name="deleteOnClose">true: the file is deleted as soon as it is closed</param>
        internal void Create(bool deleteOnClose)
        {
            if (string.IsNullOrEmpty(folder))
            {
                fileName = Path.GetTempFileName();
            }
            else
            {
                Tools.GetRandomFileName(folder, "", "tmp", out fileName);
            }
            stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read, 4096,
                deleteOnClose ? FileOptions.DeleteOnClose : FileOptions.None);
        }

        /// <summary>
        /// Closes the file; it stays on disk (for use by name) until Dispose
        /// </summary>
        internal void Close()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }

        /// <summary>
        /// Closes and deletes the file
        /// </summary>
        public void Dispose()
        {
            Close();
            if (fileName != null)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (IOException)
                {
                    // still opened by a reader: left to the system's clean-up of the temporary folder
                }
                fileName = null;
            }
        }

        /// <summary>
        /// Full path of the file
        /// </summary>
        internal string GetFileName()
        {
            return fileName;
        }

        /// <summary>
        /// Current position in the open file
        /// </summary>
        internal long Position
        {
            get { return stream.Position; }
        }

        internal long Seek(long offset, SeekOrigin origin)
        {
            return stream.Seek(offset, origin);
        }

        /// <summary>
        /// Reads count bytes from the current position into buffer
        /// </summary>
        /// <returns>number of bytes read</returns>
        internal int Read(byte[] buffer, int count)
        {
            return stream.ReadAtLeast(new Span<byte>(buffer, 0, count), count, false);
        }

        /// <summary>
        /// Writes the first count bytes of buffer at the current position
        /// </summary>
        internal void Write(byte[] buffer, int count)
        {
            stream.Write(buffer, 0, count);
        }
    }
}
