using System;
using System.IO;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>What every test needs: the component key and a fresh file path.</summary>
    internal static class Books
    {
        /// <summary>The component key the ExcelCreator front end hands to XlsxCore.</summary>
        internal const int Key = 800912677;

        internal static string NewPath(string ext = ".xlsx")
        {
            string dir = Path.Combine(Path.GetTempPath(), "ExcelCreatorXlsxTests");
            Directory.CreateDirectory(dir);
            // A new GUID for each call keeps paths unique, so tests never share a file.
            return Path.Combine(dir, Guid.NewGuid().ToString("N") + ext);
        }
    }
}
