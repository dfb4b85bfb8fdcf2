/*
 * Tests cell writing in XlsxCore: every value and formula setter, cell formatting as saved in
 * styles.xml, column widths and row heights, culture-independent numbers, and the ErrorNo each
 * setter leaves on bad input. Most tests write through NewBook, save, then read back through
 * ReadBook on the same instance, or open the saved zip and look at its XML with Saved. Sets runs a
 * good write first so that each checked ErrorNo can only come from the call under test.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>Writing values and formulas, formatting cells, column widths and row heights.</summary>
    public class CellJobsTests
    {
        /// <summary>
        /// Creates a one-sheet book and asserts success; the caller owns the instance and must
        /// dispose it.
        /// </summary>
        static XlsxCore NewBook(string path)
        {
            XlsxCore x = new XlsxCore(Books.Key);
            Assert.Equal(0, x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional));
            return x;
        }

        [Fact]
        public void WritesEveryValueAndFormula()
        {
            string path = Books.NewPath();
            using (XlsxCore x = NewBook(path))
            {
                x.Cell("A1").Str = "text";
                x.Cell("A2").Long = 42;
                x.Cell("A3").Double = 2.5;
                x.Cell("A4").Int64 = 5000000000L;
                // Value takes any object: 7 is read back as a Long, and a string starting with "="
                // is stored as a formula, read back without the "=".
                x.Cell("A5").Value = 7;
                x.Cell("A6").Value = "=A2+1";
                x.Cell("B1").FontStyle = FontStyle.Bold;
                // B1's style number after setting bold is passed to the setters ending in 2, which
                // write a value and a style together; all of B2:B6 must end with B1's number.
                int attr = x.Cell("B1").AttrNo;
                x.Cell("B2").Str2("s2", attr);
                x.Cell("B3").Long2(3, attr);
                x.Cell("B4").Double2(4.5, attr);
                x.Cell("B5").Int642(6000000000L, attr);
                x.Cell("B6").Value2(8.25, attr);
                x.Cell("C1").Func = "=A2*2";
                // Func2 writes the formula with 5.0 as its cached result, which Double reads back.
                x.Cell("C2").Func2("=A3*2", 5.0);
                x.Cell("C3").Formula = "=SUM(A2:A3)";
                DataTable t = new DataTable();
                t.Columns.Add("n", typeof(int));
                t.Columns.Add("s", typeof(string));
                t.Rows.Add(1, "one");
                t.Rows.Add(2, "two");
                DataSet ds = new DataSet();
                ds.Tables.Add(t);
                // The table fills D and E from D2 down, with no header row at D2: D2 gets the
                // first row's 1 and E3 gets the second row's "two".
                x.Cell("D2").SetDataSource(ds);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                // After CloseBook the same instance can read the saved file back.
                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal("text", x.Cell("A1").Str);
                Assert.Equal(42, x.Cell("A2").Long);
                Assert.Equal(2.5, x.Cell("A3").Double);
                Assert.Equal(5000000000L, x.Cell("A4").Int64);
                Assert.Equal(7, x.Cell("A5").Long);
                Assert.Equal("A2+1", x.Cell("A6").Formula);
                Assert.Equal("s2", x.Cell("B2").Str);
                Assert.Equal(3, x.Cell("B3").Long);
                Assert.Equal(4.5, x.Cell("B4").Double);
                Assert.Equal(6000000000L, x.Cell("B5").Int64);
                Assert.Equal(8.25, x.Cell("B6").Double);
                foreach (string c in new[] { "B2", "B3", "B4", "B5", "B6" })
                    Assert.Equal(x.Cell("B1").AttrNo, x.Cell(c).AttrNo);
                Assert.Equal("A2*2", x.Cell("C1").Formula);
                Assert.Equal("A3*2", x.Cell("C2").Formula);
                Assert.Equal(5.0, x.Cell("C2").Double);
                Assert.Equal("SUM(A2:A3)", x.Cell("C3").Formula);
                Assert.Equal(1, x.Cell("D2").Long);
                Assert.Equal("two", x.Cell("E3").Str);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(false);
            }
        }

        static readonly XNamespace N = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

        /// <summary>An attribute in the saved styles of a cell: of its xf (list null) or of the font, fill or border it points to, or of their child down a path; attr null gives the child's name.</summary>
        static string Saved(string path, string cell, string list, string child, string attr)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                XDocument sheet = XDocument.Load(zip.GetEntry("xl/worksheets/sheet1.xml").Open());
                XDocument styles = XDocument.Load(zip.GetEntry("xl/styles.xml").Open());
                XElement c = sheet.Descendants(N + "c").Single(e => (string)e.Attribute("r") == cell);
                // A cell without an s attribute uses xf 0.
                XElement e = styles.Root.Element(N + "cellXfs").Elements(N + "xf").ElementAt((int?)c.Attribute("s") ?? 0);
                // The number format is matched by numFmtId, because the xf refers to it by id, not
                // by position.
                if (list == "numFmt")
                    return (string)styles.Descendants(N + "numFmt").Single(f => (string)f.Attribute("numFmtId") == (string)e.Attribute("numFmtId")).Attribute(attr);
                if (list != null)
                    e = styles.Root.Element(N + list + "s").Elements(N + list).ElementAt((int)e.Attribute(list + "Id"));
                // Each path step takes the first descendant with that name, so "top/color" finds
                // the border's top and then its color.
                foreach (string name in (child ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
                    e = e.Descendants(N + name).First();
                return (attr == null) ? e.Name.LocalName : (string)e.Attribute(attr);
            }
        }

        [Fact]
        public void FormatsCellsInTheSavedStyles()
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
            // EndsWith ignores any alpha prefix on the saved rgb, so 0x12, 0x34, 0x56 only needs
            // to end in "123456".
            Assert.EndsWith("123456", Saved(path, "A1", "font", "color", "rgb"));
            Assert.Equal("b", Saved(path, "A1", "font", "b", null));
            Assert.Equal("i", Saved(path, "A1", "font", "i", null));
            Assert.Equal("double", Saved(path, "A1", "font", "u", "val"));
            // Named xlColor values are saved as indexed palette entries rather than rgb.
            Assert.Equal("2", Saved(path, "A2", "font", "color", "indexed"));
            Assert.Equal("darkGrid", Saved(path, "B1", "fill", "patternFill", "patternType"));
            Assert.EndsWith("AABBCC", Saved(path, "B1", "fill", "fgColor", "rgb"));
            // A BackColor without a pattern is saved as a solid fill, with the color in fgColor.
            Assert.Equal("solid", Saved(path, "B2", "fill", "patternFill", "patternType"));
            Assert.EndsWith("112233", Saved(path, "B2", "fill", "fgColor", "rgb"));
            Assert.Equal("5", Saved(path, "B3", "fill", "fgColor", "indexed"));
            Assert.Equal("lightUp", Saved(path, "B4", "fill", "patternFill", "patternType"));
            Assert.Equal("4", Saved(path, "B4", "fill", "fgColor", "indexed"));
            Assert.Equal("center", Saved(path, "C1", null, "alignment", "horizontal"));
            Assert.Equal("top", Saved(path, "C1", null, "alignment", "vertical"));
            // EXCEL_ORI_UP is saved as a textRotation of 90.
            Assert.Equal("90", Saved(path, "C2", null, "alignment", "textRotation"));
            Assert.Equal("1", Saved(path, "C3", null, "alignment", "wrapText"));
            Assert.Equal("1", Saved(path, "C4", null, "alignment", "shrinkToFit"));
            Assert.Equal("0.00%", Saved(path, "D1", "numFmt", null, "formatCode"));
            Assert.Equal("0", Saved(path, "D2", null, "protection", "locked"));
            Assert.Equal("thin", Saved(path, "H1", "border", "top", "style"));
            Assert.Equal("2", Saved(path, "H1", "border", "top/color", "indexed"));
            Assert.Equal("double", Saved(path, "H1", "border", "bottom", "style"));
            Assert.Equal("dashed", Saved(path, "H1", "border", "left", "style"));
            Assert.Equal("thick", Saved(path, "H1", "border", "right", "style"));
            // LineRightUp sets diagonalUp; LineLeftUp sets diagonalDown and keeps its style in the
            // diagonal element.
            Assert.Equal("1", Saved(path, "H2", "border", null, "diagonalUp"));
            Assert.Equal("hair", Saved(path, "H3", "border", "diagonal", "style"));
            Assert.Equal("1", Saved(path, "H3", "border", null, "diagonalDown"));
            // BOX_FRAME draws only the outer edges of J2:K3: J2 gets top and left but no right,
            // and K3 gets bottom and right.
            Assert.Equal("medium", Saved(path, "J2", "border", "top", "style"));
            Assert.Equal("medium", Saved(path, "J2", "border", "left", "style"));
            Assert.Null(Saved(path, "J2", "border", "right", "style"));
            Assert.Equal("medium", Saved(path, "K3", "border", "bottom", "style"));
            Assert.Equal("medium", Saved(path, "K3", "border", "right", "style"));
        }

        [Fact]
        public void ColumnWidthsAndRowHeightsAreSavedAndReadBack()
        {
            string path = Books.NewPath();
            using (XlsxCore x = NewBook(path))
            {
                x.Cell("B1").ColWidth = 20;
                // A range sets every column in it, and the list "F1,H1" sets F and H but not G.
                x.Cell("C1:D1").ColWidth = 5.5;
                x.Cell("A2").RowHeight = 30;
                x.Cell("A3:A4").RowHeight = 12.75;
                x.Cell("F1,H1").ColWidth = 8;
                x.Cell("E1").FontStyle = FontStyle.Bold;
                int attr = x.Cell("E1").AttrNo;
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                // a template's column style: column B gets E1's style
                using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Update))
                using (Stream sheet = zip.GetEntry("xl/worksheets/sheet1.xml").Open())
                {
                    string xml = new StreamReader(sheet).ReadToEnd();
                    sheet.SetLength(0);
                    StreamWriter w = new StreamWriter(sheet);
                    w.Write(xml.Replace("<col min=\"2\" max=\"2\"", "<col min=\"2\" max=\"2\" style=\"" + attr + "\""));
                    w.Flush();
                }

                Assert.Equal(0, x.ReadBook(path));
                // A column width can be read through any cell of the column, here B5.
                Assert.Equal(20, x.Cell("B5").ColWidth);
                Assert.Equal(20, x.GetColWidth(1));
                Assert.Equal(5.5, x.GetColWidth(3));
                Assert.Equal(8, x.GetColWidth(7));
                Assert.Equal(30, x.Cell("C2").RowHeight);
                Assert.Equal(30, x.GetRowHeight(1));
                Assert.Equal(12.75, x.GetRowHeight(3));
                // Row 6 was never set and reads the default height of 15.
                Assert.Equal(15, x.GetRowHeight(5));
                int[] widths = new int[5];
                x.GetColWidthEx(ref widths, 5);
                // GetColWidthEx gives widths in 1/256 units, and the stored values differ from the
                // ones set: unset columns are 9*256 = 2304, 20 becomes 20.625*256 = 5280 and 5.5
                // becomes 6.125*256 = 1568.
                Assert.Equal(new[] { 9 * 256, (int)(20.625 * 256), (int)(6.125 * 256), (int)(6.125 * 256), 9 * 256 }, widths);
                int[] heights = new int[5];
                x.GetRowHeightEx(heights, 5);
                // Heights come in hundredths of a point: 15 is 1500, 30 is 3000 and 12.75 is 1275.
                Assert.Equal(new[] { 1500, 3000, 1275, 1275, 1500 }, heights);
                Assert.Equal(attr, x.GetColXfNo(1));
                // Column C has no style attribute, which GetColXfNo reports as -1.
                Assert.Equal(-1, x.GetColXfNo(2));
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(false);

                // a cell written in a styled column takes the column's style
                Assert.Equal(0, x.OpenBook(Books.NewPath(), path));
                // A cell first written in column B takes the column's style number.
                x.Cell("B7").Long = 1;
                Assert.Equal(attr, x.Cell("B7").AttrNo);
                x.CloseBook(false);
            }
        }

        [Fact]
        public void BookWrittenUnderACommaDecimalCultureReadsBackTheSameNumbers()
        {
            // the file holds numbers with a dot, whatever the caller's culture
            CultureInfo callers = CultureInfo.CurrentCulture;
            // InvariantCulture is read-only, so a clone is changed to use a comma for decimals and
            // a dot for grouping.
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            string path = Books.NewPath();
            try
            {
                CultureInfo.CurrentCulture = comma;
                using (XlsxCore x = NewBook(path))
                {
                    x.Cell("A1").Double = 1.5;
                    x.Cell("B1").ColWidth = 10.5;
                    x.Cell("A2").RowHeight = 20.25;
                    x.CloseBook(true);
                }
            }
            finally
            {
                // The caller's culture is restored even when a write throws, so later tests run
                // under it.
                CultureInfo.CurrentCulture = callers;
            }
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal(1.5, x.Cell("A1").Double);
                Assert.Equal(10.5, x.GetColWidth(1));
                Assert.Equal(20.25, x.GetRowHeight(1));
                x.CloseBook(false);
            }
        }

        /// <summary>Runs a call after one that succeeds (which clears ErrorNo) and checks the ErrorNo it leaves.</summary>
        static void Sets(ErrorNo expected, XlsxCore x, Action<XlsxCore> call)
        {
            // A1 exists in every book, so this write succeeds and clears ErrorNo before the call
            // under test.
            x.Cell("A1").Long = 1;
            Assert.Equal(ErrorNo.NONE, x.ErrorNo);
            call(x);
            Assert.Equal(expected, x.ErrorNo);
        }

        [Fact]
        public void CellOutOfRangeSetsTheErrorNoOfEachWriter()
        {
            using (XlsxCore x = NewBook(Books.NewPath()))
            {
                // XFE1 is one column past XFD and A1048577 one row past row 1048576. Each setter
                // reports an out-of-range cell with its own code, and each code is pinned here.
                Sets(ErrorNo.NO_REFERRING_AREA, x, b => b.Cell("XFE1").Str = "a");
                Sets(ErrorNo.CELL_OUTOFRANGE, x, b => b.Cell("A1048577").Double = 1);
                Sets(ErrorNo.PARAMETER_ERROR, x, b => b.Cell("XFE1").Str2("a", 0));
                Sets(ErrorNo.IndexRange, x, b => b.Cell("XFE1").Int642(1, 0));
                Sets(ErrorNo.IndexRange, x, b => b.Cell("XFE1").Func2("=1", 1.0));
                Sets(ErrorNo.E_CELL_POSITION_OUT, x, b => b.Cell("XFE1").FontStyle = FontStyle.Bold);
                Sets(ErrorNo.E_CELL_POSITION_OUT, x, b => b.Cell("XFE1").LineTop(BorderStyle.Thin, xlColor.Black));
                Sets(ErrorNo.E_CELL_POSITION_OUT, x, b => b.Cell("XFE1").Box(BorderStyle.Thin, BoxType.BOX_FRAME, xlColor.Black));
                Sets(ErrorNo.NO_REFERRING_AREA, x, b => b.Cell("XFE1").ColWidth = 3);
                Sets(ErrorNo.CELL_OUTOFRANGE, x, b => b.Cell("XFE1").AttrNo = 0);
                x.CloseBook(false);
            }
        }

        [Fact]
        public void BadValueForACheckingSetterSetsErrorNo()
        {
            using (XlsxCore x = NewBook(Books.NewPath()))
            {
                // NaN, infinity, a bare "=", a 410-point font, a 33-character font name, a
                // 256-character format and negative sizes are each refused with the code shown.
                Sets(ErrorNo.CELL_DATA_IS_NOT_NUMERIC, x, b => b.Cell("A2").Double = double.NaN);
                Sets(ErrorNo.ILLEGAL_DOUBLE_ERROR, x, b => b.Cell("A2").Double2(double.PositiveInfinity, 0));
                Sets(ErrorNo.ValueInvalid, x, b => b.Cell("A2").Func = "=");
                Sets(ErrorNo.PARAM_LENGTH_OVER, x, b => b.Cell("A2").FontPoint = 410);
                Sets(ErrorNo.PARAM_LENGTH_OVER, x, b => b.Cell("A2").FontName = new string('a', 33));
                Sets(ErrorNo.PARAM_LENGTH_OVER, x, b => b.Cell("A2").Format = new string('0', 256));
                Sets(ErrorNo.ILLEGAL_FUNCTION_CALL, x, b => b.Cell("A2").RowHeight = -1);
                Sets(ErrorNo.FILE_WRITE_ERROR, x, b => b.Cell("A2").ColWidth = -1);
                x.CloseBook(false);
            }
        }

        [Fact]
        public void WritingBeforeABookIsOpenSetsNotExistsBook()
        {
            // GetColWidthEx takes its array by ref, so the array is declared outside the lambda.
            int[] widths = new int[1];
            foreach (Action<XlsxCore> call in new Action<XlsxCore>[] {
                b => b.Cell("A1").Int64 = 1, b => b.Cell("A1").Value2(1, 0), b => b.SetDataSource(new DataSet()),
                b => b.Cell("A1").Box(BorderStyle.Thin, BoxType.BOX_FRAME, xlColor.Black), b => b.Cell("A1").FontName = "Arial",
                b => b.Cell("A1").RowHeight = 20, b => b.GetColWidthEx(ref widths, 1) })
            {
                // Each call runs on a fresh instance with no book open.
                using (XlsxCore x = new XlsxCore(Books.Key))
                {
                    call(x);
                    Assert.Equal(ErrorNo.NOT_EXISTS_BOOK, x.ErrorNo);
                }
            }
        }
    }
}
