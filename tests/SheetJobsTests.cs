using System;
using System.IO;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>J10, J11, J13, J14: sheets, rows/columns/blocks, template variable names, defined names.</summary>
    public class SheetJobsTests
    {
        [Fact]
        public void J10_ManageSheets()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(path, 2, xlsxVersion.ExcelOffice2016Transitional));
                x.Cell("A1").Str = "first";
                x.SheetName = "One";
                x.AddSheet(2, 1);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal(4, x.SheetCount);
                x.SheetNo = 0;
                x.CopySheet(0, 4, "Copy");
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal(5, x.SheetCount);
                Assert.Equal(4, x.SheetNo2("copy"));
                Assert.Equal("Copy", x.SheetName2(4));
                x.DeleteSheet(1, 2);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal(3, x.SheetCount);
                x.SheetNo = 2;
                Assert.Equal("Copy", x.SheetName);
                Assert.Equal("first", x.Cell("A1").Str);
                x.Zoom = 150;
                x.ModeGrid = false;
                x.TabSelected = true;
                x.ActiveSheet = 2;
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.True(x.IsVisibleSheet);
                Assert.False(x.IsProtectedSheet);
                Assert.True(x.IsDspZeros);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal(3, x.SheetCount);
                Assert.Equal(2, x.ActiveSheet);
                Assert.Equal(new[] { "One", "Copy" }, new[] { x.SheetName2(0), x.SheetName2(2) });
                x.SheetNo = 2;
                Assert.Equal("first", x.Cell("A1").Str);
                x.CloseBook(false);
            }
            string xml = Sheet(path, 3);
            Assert.Contains("zoomScale=\"150\"", xml);
            Assert.Contains("showGridLines=\"0\"", xml);
        }

        [Fact]
        public void J11_RowsColumnsAndBlocksFollow()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(path, 2, xlsxVersion.ExcelOffice2016Transitional));
                x.Cell("A1").Long = 1;
                x.Cell("A2").Long = 2;
                x.Cell("A2").FontPoint = 14;
                int attr = x.Cell("A2").AttrNo;
                x.Cell("A3").Func = "=A1+A2";
                x.Cell("B1:C1").MergeCells = true;

                x.RowInsert(1, 2);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal(2, x.Cell("A4").Long);
                Assert.Equal(attr, x.Cell("A4").AttrNo);
                Assert.Equal("A1+A4", x.Cell("A5").Formula.TrimStart('='));
                x.RowDelete(1, 2);
                Assert.Equal("A1+A2", x.Cell("A3").Formula.TrimStart('='));

                x.ColumnInsert(0, 1);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal("B1+B2", x.Cell("B3").Formula.TrimStart('='));
                Assert.Equal(new System.Drawing.Rectangle(2, 0, 3, 0), x.GetMergeCellScope()[0]);
                x.ColumnDelete(0, 1);
                Assert.Equal("A1+A2", x.Cell("A3").Formula.TrimStart('='));

                x.RowCopy(0, 5);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal(1, x.Cell("A6").Long);
                Assert.Equal(2, x.GetMergeCellCount());
                x.RowPaste(6);
                Assert.Equal(1, x.Cell("A7").Long);
                x.RowClear(5, 2);
                Assert.Equal("", x.Cell("A6").Str);

                x.ColumnCopy(0, 4);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal("E1+E2", x.Cell("E3").Formula.TrimStart('='));
                Assert.Equal(attr, x.Cell("E2").AttrNo);
                x.ColumnPaste(5);
                Assert.Equal(2, x.Cell("F2").Long);
                x.ColumnClear(4, 2);
                Assert.Equal("", x.Cell("E2").Str);

                x.Cell("A1:A3").Copy("H1");
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal("H1+H2", x.Cell("H3").Formula.TrimStart('='));
                x.Cell("I1").Paste();
                Assert.Equal("I1+I2", x.Cell("I3").Formula.TrimStart('='));
                x.Cell("H1:I3").Clear();
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal("", x.Cell("H3").Formula);

                x.RowCopyEx(1, 0, 2, 3);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.TableRowInsert(1, 1);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.TableRowDelete(1, 1);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal("A1+A2", x.Cell("A3").Formula.TrimStart('='));
                x.SheetNo = 1;
                Assert.Equal(2, x.Cell("A4").Long);
                Assert.Equal("A3+A4", x.Cell("A5").Formula.TrimStart('='));
                x.CloseBook(false);
            }
        }

        static string Sheet(string path, int n)
        {
            using (System.IO.Compression.ZipArchive z = System.IO.Compression.ZipFile.OpenRead(path))
            using (StreamReader r = new StreamReader(z.GetEntry("xl/worksheets/sheet" + n + ".xml").Open()))
            {
                return r.ReadToEnd();
            }
        }
    }
}
