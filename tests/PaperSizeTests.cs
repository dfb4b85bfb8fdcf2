/*
 * Sets a paper on a new book and saves it, then checks the printer-settings part by reading 16-bit
 * fields at fixed byte offsets. The size is read back through GetPaperSize. Sizes go in as
 * millimetres and come back in tenths of a millimetre, so 210 by 297 reads as 2100 by 2970.
 */
using System;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>Paper size, through the stand-in printer of stubs/ (Letter 1, A4 9, A3 8, B4 12, B5 13).</summary>
    public class PaperSizeTests
    {
        /// <summary>Sets a paper on a new book's first sheet and saves it; gives the saved file.</summary>
        static string SavePaper(double height, double width, string paperName, string printerName, out ErrorNo errorNo)
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional));
                x.SetPaperSize(height, width, paperName, printerName);
                // ErrorNo is taken before CloseBook, so it reflects SetPaperSize alone.
                errorNo = x.ErrorNo;
                x.CloseBook(true);
            }
            return path;
        }

        /// <summary>The saved printer settings part (the DEVMODE), or null.</summary>
        static byte[] PrinterSettingsPart(string path)
        {
            // Returns the first entry under xl/printerSettings/, or null when the book has none.
            using (ZipArchive archive = ZipFile.OpenRead(path))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    if (entry.FullName.StartsWith("xl/printerSettings/"))
                    {
                        using (MemoryStream data = new MemoryStream())
                        {
                            using (Stream s = entry.Open()) s.CopyTo(data);
                            return data.ToArray();
                        }
                    }
                }
            }
            return null;
        }

        [Fact]
        public void SetPaperSizeIsSavedAndReadBack()
        {
            string path = SavePaper(210, 297, "A4", "", out ErrorNo errorNo);
            Assert.Equal(ErrorNo.NONE, errorNo);
            Assert.Equal(9, BitConverter.ToInt16(PrinterSettingsPart(path), 78));    // dmPaperSize: A4

            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.ReadBook(path));
                int height = 0, width = 0;
                string paperName = null;
                x.GetPaperSize(ref height, ref width, ref paperName);
                Assert.Equal(2100, height);
                Assert.Equal(2970, width);
                Assert.Equal("A4", paperName);
                x.CloseBook(false);
            }
        }

        [Fact]
        public void PaperNameThePrinterLacksLeavesThePaperNumberUnset()
        {
            string path = SavePaper(432, 279, "Tabloid", "", out ErrorNo errorNo);
            Assert.Equal(ErrorNo.NONE, errorNo);
            byte[] devmode = PrinterSettingsPart(path);
            // The paper number reads 0x7fff, and offset 80 holds 4320, the 432 mm height in tenths
            // of a millimetre.
            Assert.Equal(0x7fff, BitConverter.ToInt16(devmode, 78));
            Assert.Equal(4320, BitConverter.ToInt16(devmode, 80));
        }

        [Fact]
        public void UnknownPrinterOnASheetWithoutPrinterSettingsSetsErrorNo()
        {
            string path = SavePaper(297, 210, "A4", "No such printer", out ErrorNo errorNo);
            // No printer-settings part is written when this error is set.
            Assert.Equal(ErrorNo.BUFFER_OVERFLOW_ERROR, errorNo);
            Assert.Null(PrinterSettingsPart(path));
        }
    }
}
