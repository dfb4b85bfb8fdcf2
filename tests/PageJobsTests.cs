/*
 * Writes page setup, headers and footers, a print area, titles and breaks to a book, saves it, and
 * reads each setting back through the getters. A few results are also checked in the raw sheet
 * XML. Other tests cover negative arguments that fall back to defaults and calls that set ErrorNo
 * instead of throwing. They also cover book-wide options: a temporary path, the default font,
 * double rounding and stream mode. A last check shows CreateBook failing while another thread
 * holds a per-process named mutex beyond WaitTimeout.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>Page setup and printing settings, and book-wide settings and ErrorNo.</summary>
    public class PageJobsTests
    {
        /// <summary>
        /// Opens the saved zip read-only and returns one part as text, so it must run only after
        /// XlsxCore has closed the file.
        /// </summary>
        static string Part(string path, string name)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path))
            using (StreamReader reader = new StreamReader(zip.GetEntry(name).Open()))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void PageSetupIsSavedAndReadBack()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(path, 2, xlsxVersion.ExcelOffice2016Transitional));
                x.Cell("A1").Str = "page";
                x.PageMode(8, 80, 0, 10, 12);               // A3, landscape, header 10mm, footer 12mm
                // The 75 is what GetPageMode2 returns as the scale afterwards, while the paper 8
                // and orientation 0 stay.
                x.SetPageMode2(-1, 75, -1, 1);              // a negative value keeps what is set
                // GetMargin later reports left 15, top 20, right 16 and bottom 22, so the 21 given
                // here is replaced by the call below.
                x.SetMargin(15, 16, 20, 21);
                // Only the fourth and sixth values change: the bottom margin becomes 22 and the
                // footer 9 replaces the 12 from PageMode.
                x.SetMargin2(-1, -1, -1, 22, -1, 9);
                x.HeaderFooterMode = HeaderFooterMode.DifferentOddEven;
                // The three sections are joined with &L, &C and &R codes, so GetHeaderFooter2
                // reads this back as &LL&CPage &P&RR.
                x.Header("L", "Page &P", "R");
                // Null sections are left out, which gives just &CF.
                x.Footer(null, "F", null);
                // The even-page texts go to evenHeader and evenFooter, which are checked in the
                // raw XML at the end, where & appears as &amp;.
                x.Header2("", "Even", "", HeaderFooterType.EvenPage);
                x.Footer2("EF", "", "", HeaderFooterType.EvenPage);
                x.SetPrintCenter(3);
                // GetSheetMode later returns 1 and 3, the second being the print centre set just
                // above.
                x.SetSheetMode(true, false, false, false, 0, 1);
                x.PrintArea(0, 0, 3, 9);
                x.PrintTitle(0, 1, 0, 1);
                // One break at C5 is reported as a vertical break at 2 and a horizontal break at
                // 4, matching C5's zero-based column and row.
                x.Cell("C5").Break = true;
                x.SheetNo = 1;
                // The right section ends in a bare &; after the next call GetHeaderFooter2 returns
                // &LL& followed by this section unchanged.
                x.Header("", "", "Smith &");
                x.Header("L", null, null);                  // keeps the right section that ends in '&'
                x.SheetNo = 0;
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                // The same instance reads the saved file back after CloseBook(true).
                Assert.Equal(0, x.ReadBook(path));
                int paper = 0, scale = 0, orientation = 0, resolution = 0;
                x.GetPageMode2(ref paper, ref scale, ref orientation, ref resolution);
                Assert.Equal(new[] { 8, 75, 0 }, new[] { paper, scale, orientation });
                Rectangle margin = new Rectangle();
                short header = 0, footer = 0;
                x.GetMargin(ref margin, ref header, ref footer);
                Assert.Equal(new Rectangle(15, 20, 16, 22), margin);    // left, top, right, bottom
                Assert.Equal(new short[] { 10, 9 }, new[] { header, footer });
                string h = null, f = null;
                x.GetHeaderFooter2(ref h, ref f);
                Assert.Equal(new[] { "&LL&CPage &P&RR", "&CF" }, new[] { h, f });
                int order = 0, center = 0;
                x.GetSheetMode(ref order, ref center);
                Assert.Equal(new[] { 1, 3 }, new[] { order, center });
                Assert.Equal(new[] { new Rectangle(0, 0, 4, 10) }, x.GetPrintArea());
                Assert.Equal(new Rectangle(0, 0, 2, 2), x.GetPrintTitle());
                int vCount = 0, hCount = 0;
                x.GetBreakCount(ref vCount, ref hCount);
                Assert.Equal(new[] { 1, 1 }, new[] { vCount, hCount });
                int[] vBreak = new int[1], hBreak = new int[1];
                x.GetVBreak(vBreak, 1);
                x.GetHBreak(hBreak, 1);
                Assert.Equal(new[] { 2, 4 }, new[] { vBreak[0], hBreak[0] });
                x.SheetNo = 1;
                Assert.Null(x.GetPrintArea());                          // the print area is the first sheet's only
                x.GetHeaderFooter2(ref h, ref f);
                Assert.Equal("&LL&RSmith &", h);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(false);
            }
            string xml = Part(path, "xl/worksheets/sheet1.xml");
            // Each & in the header and footer text is escaped as &amp; in the raw part.
            Assert.Contains("<evenHeader>&amp;CEven</evenHeader><evenFooter>&amp;LEF</evenFooter>", xml);
        }

        /// <summary>
        /// Negative arguments give paper 9 and scale 100, margins of 20, 25, 20 and 25, and 13 for
        /// header and footer; the orientation 2 given explicitly is kept.
        /// </summary>
        [Fact]
        public void NegativePageValuesTakeTheDefaults()
        {
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional));
                x.PageMode(-1, -1, 2, -1, -1);
                x.SetMargin(-1, -1, -1, -1);
                int paper = 0, scale = 0, orientation = 0, resolution = 0;
                x.GetPageMode2(ref paper, ref scale, ref orientation, ref resolution);
                Assert.Equal(new[] { 9, 100, 2 }, new[] { paper, scale, orientation });
                Rectangle margin = new Rectangle();
                short header = 0, footer = 0;
                x.GetMargin(ref margin, ref header, ref footer);
                Assert.Equal(new Rectangle(20, 25, 20, 25), margin);
                Assert.Equal(new short[] { 13, 13 }, new[] { header, footer });
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(false);
            }
        }

        /// <summary>
        /// Each bad call sets ErrorNo and returns without throwing, so the same instance carries on
        /// to the next check.
        /// </summary>
        [Fact]
        public void PageSetupErrorsSetErrorNo()
        {
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.HeaderFooterMode = HeaderFooterMode.DifferentFirst;  // no book, so no sheet
                Assert.Equal(ErrorNo.SHIET_NOT_EXIST, x.ErrorNo);
                Assert.Equal(0, x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional));
                x.Break = true;                                         // no cell chosen
                Assert.Equal(ErrorNo.CELL_OUTOFRANGE, x.ErrorNo);
                // 16384 is one past the last column index, 16383, so ILLEGAL_LENGTH is set and
                // GetPrintArea finds nothing stored.
                x.PrintArea(0, 0, 16384, 0);
                Assert.Equal(ErrorNo.ILLEGAL_LENGTH, x.ErrorNo);
                Assert.Null(x.GetPrintArea());
                // 1048576 is one past the last row index, 1048575.
                x.PrintTitle(1048576, 0, -1, -1);
                Assert.Equal(ErrorNo.ILLEGAL_LENGTH, x.ErrorNo);
                // The cast value 3 for HeaderFooterType is answered with FILEOPEN_ERROR_SAVE.
                x.Header2("a", "b", "c", (HeaderFooterType)3);
                Assert.Equal(ErrorNo.FILEOPEN_ERROR_SAVE, x.ErrorNo);
                x.CloseBook(false);
            }
        }

        /// <summary>
        /// A book created into a MemoryStream uses a work file in TemporaryPath until CloseBook
        /// removes it. The stream's bytes are then written to disk so they can be read back and
        /// checked in the raw XML.
        /// </summary>
        [Fact]
        public void BookWideSettings()
        {
            string path = Books.NewPath();
            // A fresh directory means that counting its files sees only this book's work file.
            string temp = Path.Combine(Path.GetDirectoryName(path), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(temp);
            using (MemoryStream ms = new MemoryStream())
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.TemporaryPath = temp;
                x.WaitTimeout = 1000;
                Assert.Equal(0, x.CreateBook(ms, 1, xlsxVersion.ExcelOffice2016Transitional));
                Assert.Single(Directory.GetFiles(temp));               // the stream's work file
                x.DefaultFontName = "Arial";
                x.DefaultFontPoint = 14;
                Assert.Equal("Arial", x.DefaultFontName);
                Assert.Equal(14, x.DefaultFontPoint);
                // 0.1 + 0.2 is 0.30000000000000004 as a double; rounded to 15 significant digits
                // it is stored as 0.3, which the read-back compares exactly.
                x.Cell("A1").Double = 0.1 + 0.2;                        // Rounding: 15 digits
                // From here on, A2 keeps the full binary value.
                x.DoubleCellValueMode = DoubleCellValueMode.NoRounding;
                x.Cell("A2").Double = 0.1 + 0.2;
                // The saved cell holds only the formula element, with no value, as the final
                // assert shows.
                x.Cell("A3").Func2("=A2*2", 0.6);
                // This is written as calcPr fullCalcOnLoad="1" in workbook.xml.
                x.FullCalcOnload = true;
                x.InitFormulaAnswer = true;
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                // The work file is gone once the book is closed.
                Assert.Empty(Directory.GetFiles(temp));
                File.WriteAllBytes(path, ms.ToArray());

                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal("Arial", x.DefaultFontName);
                Assert.Equal(14, x.DefaultFontPoint);
                Assert.Equal(0.3, x.Cell("A1").Double);
                Assert.Equal(0.1 + 0.2, x.Cell("A2").Double);
                x.CloseBook(false);

                // In Stream mode, RowDelete sets Err_6.
                x.StreamMode = StreamMode.Stream;
                Assert.Equal(0, x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional));
                x.RowDelete(0, 1);
                Assert.Equal(ErrorNo.Err_6, x.ErrorNo);
                x.CloseBook(false);
            }
            // Part reads the file written from the MemoryStream, not a book saved by path.
            Assert.Contains("<calcPr fullCalcOnLoad=\"1\" />", Part(path, "xl/workbook.xml"));
            Assert.Contains("<c r=\"A3\"><f>A2*2</f></c>", Part(path, "xl/worksheets/sheet1.xml"));
        }

        /// <summary>
        /// Values that are too long or too large are rejected with ILLEGAL_FUNCTION_CALL, and the
        /// defaults Calibri and 11 stay in place.
        /// </summary>
        [Fact]
        public void BookSettingErrorsSetErrorNo()
        {
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                // 261 characters are rejected even before any book exists.
                x.TemporaryPath = new string('t', 261);
                Assert.Equal(ErrorNo.ILLEGAL_FUNCTION_CALL, x.ErrorNo);
                Assert.Equal(0, x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional));
                x.DefaultFontName = new string('f', 33);
                Assert.Equal(ErrorNo.ILLEGAL_FUNCTION_CALL, x.ErrorNo);
                Assert.Equal("Calibri", x.DefaultFontName);
                x.DefaultFontPoint = 410;
                Assert.Equal(ErrorNo.ILLEGAL_FUNCTION_CALL, x.ErrorNo);
                Assert.Equal(11, x.DefaultFontPoint);
                x.CloseBook(false);

                // another caller holds the process' book mutex longer than WaitTimeout
                using (ManualResetEvent held = new ManualResetEvent(false))
                using (ManualResetEvent done = new ManualResetEvent(false))
                {
                    Thread holder = new Thread(() =>
                    {
                        // The name must be XlsxCore8C followed by this process id for CreateBook
                        // to wait on the same mutex.
                        using (Mutex m = new Mutex(false, "XlsxCore8C" + Process.GetCurrentProcess().Id))
                        {
                            m.WaitOne();
                            held.Set();
                            done.WaitOne();
                            m.ReleaseMutex();
                        }
                    });
                    holder.Start();
                    // Waiting until the other thread owns the mutex means CreateBook cannot get it
                    // first.
                    held.WaitOne();
                    x.WaitTimeout = 10;
                    // CreateBook gives up after WaitTimeout 10, returns -1 and sets
                    // E_MUTEX_CREATE_WAIT.
                    Assert.Equal(-1, x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional));
                    Assert.Equal(ErrorNo.E_MUTEX_CREATE_WAIT, x.ErrorNo);
                    // A mutex must be released by the thread that owns it, so the holder releases
                    // it after done is set and Join waits for that.
                    done.Set();
                    holder.Join();
                }
            }
        }
    }
}
