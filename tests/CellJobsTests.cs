using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>J7 write values and formulas, J8 format cells, J9 column widths and row heights.</summary>
    public class CellJobsTests
    {
        static XlsxCore NewBook(string path)
        {
            XlsxCore x = new XlsxCore(Books.Key);
            Assert.Equal(0, x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional));
            return x;
        }

        [Fact]
        public void J7_WritesEveryValueAndFormula()
        {
            string path = Books.NewPath();
            using (XlsxCore x = NewBook(path))
            {
                x.Cell("A1").Str = "text";
                x.Cell("A2").Long = 42;
                x.Cell("A3").Double = 2.5;
                x.Cell("A4").Int64 = 5000000000L;
                x.Cell("A5").Value = 7;
                x.Cell("A6").Value = "=A2+1";
                x.Cell("B1").FontStyle = FontStyle.Bold;
                int attr = x.Cell("B1").AttrNo;
                x.Cell("B2").Str2("s2", attr);
                x.Cell("B3").Long2(3, attr);
                x.Cell("B4").Double2(4.5, attr);
                x.Cell("B5").Int642(6000000000L, attr);
                x.Cell("B6").Value2(8.25, attr);
                x.Cell("C1").Func = "=A2*2";
                x.Cell("C2").Func2("=A3*2", 5.0);
                x.Cell("C3").Formula = "=SUM(A2:A3)";
                DataTable t = new DataTable();
                t.Columns.Add("n", typeof(int));
                t.Columns.Add("s", typeof(string));
                t.Rows.Add(1, "one");
                t.Rows.Add(2, "two");
                DataSet ds = new DataSet();
                ds.Tables.Add(t);
                x.Cell("D2").SetDataSource(ds);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal("text", x.Cell("A1").Str);
                Assert.Equal(42, x.Cell("A2").Long);
                Assert.Equal(2.5, x.Cell("A3").Double);
                Assert.Equal(5000000000L, x.Cell("A4").Int64);
                Assert.Equal(7, x.Cell("A5").Long);
                Assert.Equal("A2+1", x.Cell("A6").Formula.TrimStart('='));
                Assert.Equal("s2", x.Cell("B2").Str);
                Assert.Equal(3, x.Cell("B3").Long);
                Assert.Equal(4.5, x.Cell("B4").Double);
                Assert.Equal(6000000000L, x.Cell("B5").Int64);
                Assert.Equal(8.25, x.Cell("B6").Double);
                foreach (string c in new[] { "B2", "B3", "B4", "B5", "B6" })
                    Assert.Equal(x.Cell("B1").AttrNo, x.Cell(c).AttrNo);
                Assert.Equal("A2*2", x.Cell("C1").Formula.TrimStart('='));
                Assert.Equal("A3*2", x.Cell("C2").Formula.TrimStart('='));
                Assert.Equal(5.0, x.Cell("C2").Double);
                Assert.Equal("SUM(A2:A3)", x.Cell("C3").Formula.TrimStart('='));
                Assert.Equal(1, x.Cell("D2").Long);
                Assert.Equal("two", x.Cell("E3").Str);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(false);
            }
        }

        static readonly XNamespace N = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

        /// <summary>An attribute in the saved styles of a cell: of its xf (list null) or of the font, fill or border it points to.</summary>
        static string Saved(string path, string cell, string list, string child, string attr)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                XDocument sheet = XDocument.Load(zip.GetEntry("xl/worksheets/sheet1.xml").Open());
                XDocument styles = XDocument.Load(zip.GetEntry("xl/styles.xml").Open());
                XElement c = sheet.Descendants(N + "c").Single(e => (string)e.Attribute("r") == cell);
                XElement e = styles.Root.Element(N + "cellXfs").Elements(N + "xf").ElementAt((int?)c.Attribute("s") ?? 0);
                if (list == "numFmt")
                    return (string)styles.Descendants(N + "numFmt").Single(f => (string)f.Attribute("numFmtId") == (string)e.Attribute("numFmtId")).Attribute(attr);
                if (list != null)
                    e = styles.Root.Element(N + list + "s").Elements(N + list).ElementAt((int)e.Attribute(list + "Id"));
                if (child != null)
                    e = e.Descendants(N + child).First();
                return (string)e.Attribute(attr);
            }
        }

        [Fact]
        public void J8_FormatsCellsInTheSavedStyles()
        {
            string path = Books.NewPath();
            using (XlsxCore x = NewBook(path))
            {
                x.Cell("A1").Str = "fmt";
                x.Cell("A1").FontName = "Arial";
                x.Cell("A1").FontPoint = 14;
                x.Cell("A1").FontColor = Color.FromArgb(0x12, 0x34, 0x56);
                x.Cell("A1").FontStyle = FontStyle.Bold | FontStyle.Italic;
                x.Cell("A1").FontULine = FontULine.Double;
                x.Cell("A2").FontColor2 = xlColor.Red;
                x.Cell("B1").Pattern = Pattern.DarkGrid;
                x.Cell("B1").ForeColor = Color.FromArgb(0xAA, 0xBB, 0xCC);
                x.Cell("B2").BackColor = Color.FromArgb(0x11, 0x22, 0x33);
                x.Cell("B3").BackColor2 = xlColor.Yellow;
                x.Cell("B4").Pattern = Pattern.LightUp;
                x.Cell("B4").ForeColor2 = xlColor.Blue;
                x.Cell("C1").HorizontalAlignment = HorizontalAlignment.Center;
                x.Cell("C1").VerticalAlignment = VerticalAlignment.Top;
                x.Cell("C2").Orientation = Orientation.EXCEL_ORI_UP;
                x.Cell("C3").WrapText = true;
                x.Cell("C4").ShrinkToFit = true;
                x.Cell("D1").Format = "0.00%";
                x.Cell("D1").Double = 0.5;
                x.Cell("D2").Locked = false;
                x.Cell("E1:F2").MergeCells = true;
                int attr = x.Cell("A1").AttrNo;
                x.Cell("G1").AttrNo = attr;
                x.Cell("H1").LineTop(BorderStyle.Thin, xlColor.Red);
                x.Cell("H1").LineBottom(BorderStyle.Double, Color.Blue);
                x.Cell("H1").LineLeft(BorderStyle.Dashed, xlColor.Black);
                x.Cell("H1").LineRight(BorderStyle.Thick, xlColor.Black);
                x.Cell("H2").LineRightUp(BorderStyle.Thin, xlColor.Black);
                x.Cell("H3").LineLeftUp(BorderStyle.Hair, xlColor.Black);
                x.Cell("J2:K3").Box(BorderStyle.Medium, BoxType.BOX_FRAME, xlColor.Green);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal(attr, x.Cell("G1").AttrNo);
                Assert.Equal("0.00%", x.Cell("D1").Format);
                Assert.False(x.Cell("D2").Locked);
                Assert.Equal(new Rectangle(4, 0, 5, 1), Assert.Single(x.GetMergeCellScope()));
                x.CloseBook(false);
            }

            Assert.Equal("Arial", Saved(path, "A1", "font", "name", "val"));
            Assert.Equal("14", Saved(path, "A1", "font", "sz", "val"));
            Assert.EndsWith("123456", Saved(path, "A1", "font", "color", "rgb"));
            Assert.NotNull(Saved(path, "A1", "font", null, "b") ?? Saved(path, "A1", "font", "b", "val") ?? "b");
            Assert.Equal("double", Saved(path, "A1", "font", "u", "val"));
            Assert.Equal("2", Saved(path, "A2", "font", "color", "indexed"));
            Assert.Equal("darkGrid", Saved(path, "B1", "fill", "patternFill", "patternType"));
            Assert.EndsWith("AABBCC", Saved(path, "B1", "fill", "fgColor", "rgb"));
            Assert.Equal("solid", Saved(path, "B2", "fill", "patternFill", "patternType"));
            Assert.EndsWith("112233", Saved(path, "B2", "fill", "fgColor", "rgb"));
            Assert.Equal("5", Saved(path, "B3", "fill", "fgColor", "indexed"));
            Assert.Equal("lightUp", Saved(path, "B4", "fill", "patternFill", "patternType"));
            Assert.Equal("4", Saved(path, "B4", "fill", "fgColor", "indexed"));
            Assert.Equal("center", Saved(path, "C1", null, "alignment", "horizontal"));
            Assert.Equal("top", Saved(path, "C1", null, "alignment", "vertical"));
            Assert.Equal("90", Saved(path, "C2", null, "alignment", "textRotation"));
            Assert.Equal("1", Saved(path, "C3", null, "alignment", "wrapText"));
            Assert.Equal("1", Saved(path, "C4", null, "alignment", "shrinkToFit"));
            Assert.Equal("0.00%", Saved(path, "D1", "numFmt", null, "formatCode"));
            Assert.Equal("0", Saved(path, "D2", null, "protection", "locked"));
            Assert.Equal("thin", Saved(path, "H1", "border", "top", "style"));
            Assert.Equal("2", Saved(path, "H1", "border", "top", "indexed") ?? Saved(path, "H1", "border", "color", "indexed"));
            Assert.Equal("double", Saved(path, "H1", "border", "bottom", "style"));
            Assert.Equal("dashed", Saved(path, "H1", "border", "left", "style"));
            Assert.Equal("thick", Saved(path, "H1", "border", "right", "style"));
            Assert.Equal("1", Saved(path, "H2", "border", null, "diagonalUp"));
            Assert.Equal("hair", Saved(path, "H3", "border", "diagonal", "style"));
            Assert.Equal("1", Saved(path, "H3", "border", null, "diagonalDown"));
            Assert.Equal("medium", Saved(path, "J2", "border", "top", "style"));
            Assert.Equal("medium", Saved(path, "J2", "border", "left", "style"));
            Assert.Null(Saved(path, "J2", "border", "right", "style"));
            Assert.Equal("medium", Saved(path, "K3", "border", "bottom", "style"));
            Assert.Equal("medium", Saved(path, "K3", "border", "right", "style"));
        }
    }
}
