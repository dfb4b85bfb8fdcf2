using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>J12 (page setup, printing settings) and J17 (book-wide settings, ErrorNo).</summary>
    public class PageJobsTests
    {
        [Fact]
        public void J12_PageSetupIsSavedAndReadBack()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional));
                x.Cell("A1").Str = "page";
                x.PageMode(8, 80, 0, 10, 12);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.SetPageMode2(0, 75, 9, 1);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.SetMargin(15, 16, 20, 21);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.SetMargin2(15, 16, 20, 21, 8, 9);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.HeaderFooterMode = HeaderFooterMode.DifferentOddEven;
                x.Header("L", "Page &P", "R");
                x.Footer(null, "F", null);
                x.Header2("", "Even", "", HeaderFooterType.EvenPage);
                x.Footer2("EF", "", "", HeaderFooterType.EvenPage);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.SetPrintCenter(3);
                x.SetSheetMode(true, false, false, false, 0, 1);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.PrintArea(0, 0, 3, 9);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.PrintTitle(0, 1, -1, -1);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.Cell("C5").Break = true;
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                Assert.Equal(0, x.ReadBook(path));
                int paper = 0, scale = 0, orientation = 0, resolution = 0;
                x.GetPageMode2(ref paper, ref scale, ref orientation, ref resolution);
                Assert.Equal(new[] { 9, 75, 0 }, new[] { paper, scale, orientation });
                Rectangle margin = new Rectangle();
                short header = 0, footer = 0;
                x.GetMargin(ref margin, ref header, ref footer);
                Assert.Equal(new Rectangle(15, 20, 16, 21), margin);
                Assert.Equal(new short[] { 8, 9 }, new[] { header, footer });
                string h = null, f = null;
                x.GetHeaderFooter2(ref h, ref f);
                Assert.Equal("&LL&CPage &P&RR", h);
                Assert.Equal("&CF", f);
                int order = 0, center = 0;
                x.GetSheetMode(ref order, ref center);
                Assert.Equal(new[] { 1, 3 }, new[] { order, center });
                Rectangle[] area = x.GetPrintArea();
                Assert.Equal(new[] { new Rectangle(0, 0, 4, 10) }, area);
                Rectangle title = x.GetPrintTitle();
                Assert.Equal(new Rectangle(-1, 0, -1, 2), title);
                int v = 0, hb = 0;
                x.GetBreakCount(ref v, ref hb);
                Assert.Equal(new[] { 1, 1 }, new[] { v, hb });
                int[] vb = new int[1], hbs = new int[1];
                x.GetVBreak(vb, 1);
                x.GetHBreak(hbs, 1);
                Assert.Equal(new[] { 2, 4 }, new[] { vb[0], hbs[0] });
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(false);
                System.IO.File.Copy(path, "/tmp/pj/j12.xlsx", true);
            }
        }
            [Fact]
        public void J17_BookWideSettings()
        {
            string path = Books.NewPath();
            string temp = Path.Combine(Path.GetDirectoryName(path), "temp");
            Directory.CreateDirectory(temp);
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.TemporaryPath = temp;
                x.WaitTimeout = 1000;
                x.StreamMode = StreamMode.Stream;
                Assert.Equal(0, x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional));
                x.DefaultFontName = "Arial";
                x.DefaultFontPoint = 14;
                Assert.Equal("Arial", x.DefaultFontName);
                Assert.Equal(14, x.DefaultFontPoint);
                x.Cell("A1").Double = 0.1 + 0.2;
                x.DoubleCellValueMode = DoubleCellValueMode.NoRounding;
                x.Cell("A2").Double = 0.1 + 0.2;
                x.Cell("A3").Func2("=A1*2", 0.6);
                x.Cell("A4").Func2("=A2*2", 0.6);
                x.FullCalcOnload = true;
                x.InitFormulaAnswer = true;
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.RowDelete(0, 1);
                Assert.Equal(ErrorNo.Err_6, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                x.StreamMode = StreamMode.Normal;
                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal("Arial", x.DefaultFontName);
                Assert.Equal(14, x.DefaultFontPoint);
                Assert.Equal(0.3, x.Cell("A1").Double);
                Assert.Equal(0.1 + 0.2, x.Cell("A2").Double);
                x.CloseBook(false);
            }
            System.IO.File.Copy(path, "/tmp/pj/j17.xlsx", true);
        }
    }
}
