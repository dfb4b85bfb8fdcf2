/*
 * xUnit tests that drive XlsxCore through creating, opening from a template, reading back and
 * saving workbooks, and then check the results by reopening the saved files or reading their zip
 * parts. The shared helpers Template and Read write a one-sheet book with "template" in A1, and
 * reopen a path to return one cell's string. Some tests use Patch to edit package parts directly,
 * giving files the library did not write, and then confirm it still opens and saves them. Every
 * XlsxCore is built with Books.Key and disposed by using. A book must be created, opened or read
 * before any cell access, and CloseBook or CloseBookEx ends it.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>Templates, reading back, several books at once, addressing, and the error paths they rest on.</summary>
    public class BookJobsTests
    {
        /// <summary>
        /// Each call gets a fresh path, so tests never share a template file; CloseBook(true) saves
        /// before the path is returned.
        /// </summary>
        static string Template()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional);
                x.Cell("A1").Str = "template";
                x.CloseBook(true);
            }
            return path;
        }

        /// <summary>
        /// Closes without saving before returning the value; an unset cell comes back as "", which
        /// several asserts rely on.
        /// </summary>
        static string Read(string path, string cell)
        {
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.ReadBook(path));
                string s = x.Cell(cell).Str;
                x.CloseBook(false);
                return s;
            }
        }

        /// <summary>
        /// The same template is opened eight ways: the output goes to the path o or to the stream
        /// ms, and the template is given as a file path, a byte array or a MemoryStream.
        /// </summary>
        [Fact]
        public void OpenTemplateFromFileBytesAndStreamSavesUnderAnotherName()
        {
            string tpl = Template();
            byte[] bytes = File.ReadAllBytes(tpl);
            object info = null;
            // The last entry passes a stream that has just been written to and is left positioned
            // at its end, not rewound.
            Func<XlsxCore, string, Stream, int>[] opens =
            {
                (x, o, ms) => x.OpenBook(o, tpl),
                (x, o, ms) => x.OpenBook(ms, tpl),
                (x, o, ms) => x.OpenBookEx(ms, tpl, out info),
                (x, o, ms) => x.OpenBookEmbed(o, bytes),
                (x, o, ms) => x.OpenBookEmbed(ms, new MemoryStream(bytes)),
                (x, o, ms) => x.OpenBookEmbedEx(o, new MemoryStream(bytes), out info),
                (x, o, ms) => x.OpenBookEmbedEx(ms, bytes, out info),
                (x, o, ms) => { MemoryStream written = new MemoryStream(); written.Write(bytes, 0, bytes.Length); return x.OpenBookEmbed(o, written); },
            };
            foreach (var open in opens)
            {
                string outPath = Books.NewPath();
                using (MemoryStream ms = new MemoryStream())
                using (XlsxCore x = new XlsxCore(Books.Key))
                {
                    // info is captured by the Ex lambdas, so it is reset for each variant; it
                    // stays null unless that variant filled it.
                    info = null;
                    Assert.Equal(0, open(x, outPath, ms));
                    x.Cell("B1").Str = "filled";
                    // A book opened through an Ex overload must be closed with CloseBookEx and the
                    // same info.
                    if (info == null) x.CloseBook(true); else x.CloseBookEx(true, info);
                    Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                    // ms holds bytes only for the variants that saved to the stream; the path
                    // variants wrote outPath themselves and leave ms empty.
                    if (ms.Length > 0)
                        File.WriteAllBytes(outPath, ms.ToArray());
                }
                Assert.Equal("template", Read(outPath, "A1"));
                Assert.Equal("filled", Read(outPath, "B1"));
            }
            // B1 in the template is still empty, so saving under another name never writes back to
            // the template.
            Assert.Equal("", Read(tpl, "B1"));
        }

        /// <summary>
        /// Asserts the pattern matches first, so a changed part layout fails the test instead of
        /// quietly patching nothing. It then deletes the entry and recreates it under the same name
        /// with every match replaced. The zip must be open in Update mode.
        /// </summary>
        static void Patch(ZipArchive zip, string name, string pattern, string replacement)
        {
            ZipArchiveEntry entry = zip.GetEntry(name);
            string xml;
            using (StreamReader r = new StreamReader(entry.Open()))
                xml = r.ReadToEnd();
            Assert.Matches(pattern, xml);
            entry.Delete();
            using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open()))
                w.Write(Regex.Replace(xml, pattern, replacement));
        }

        /// <summary>
        /// The output styles.xml must contain this exact text, attribute order and spacing
        /// included, for the round-trip assert below to pass.
        /// </summary>
        const string TableStyles = "<tableStyle name=\"Mine\" pivot=\"0\" count=\"1\"><tableStyleElement type=\"wholeTable\" /></tableStyle>"
            + "<tableStyle name=\"Other\" pivot=\"0\" count=\"0\" />";

        [Fact]
        public void TemplateFromAnotherProgramOpensAndTakesNewRows()
        {
            // LibreOffice writes xsd:boolean as "true"/"false"; sheetFormatPr is optional (ECMA-376 18.3.1.81)
            string tpl = Template(), outPath = Books.NewPath();
            using (ZipArchive zip = ZipFile.Open(tpl, ZipArchiveMode.Update))
            {
                // Turns the first xf that directly follows cellXfs from self-closing into an
                // element, with "true" booleans plus alignment and protection children.
                Patch(zip, "xl/styles.xml", "(<cellXfs[^>]*><xf )([^>]*?)\\s*/>",
                    "$1applyAlignment=\"true\" applyProtection=\"true\" $2><alignment wrapText=\"false\"/><protection locked=\"true\"/></xf>");
                Patch(zip, "xl/worksheets/sheet1.xml", "<sheetFormatPr[^>]*>", "");
                // a table style with its elements; conditional formats on a sheet without the optional pageMargins
                Patch(zip, "xl/styles.xml", "<tableStyles count=\"0\" ([^/]*)/>", "<tableStyles count=\"2\" $1>" + TableStyles + "</tableStyles>");
                // Replaces pageMargins with the conditional format, so the sheet ends up with one
                // and without the other.
                Patch(zip, "xl/worksheets/sheet1.xml", "<pageMargins[^>]*>",
                    "<conditionalFormatting sqref=\"A1\"><cfRule type=\"cellIs\" priority=\"1\" operator=\"greaterThan\"><formula>0</formula></cfRule></conditionalFormatting>");
            }
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.OpenBook(outPath, tpl));
                x.Cell("A2").Str = "new row";
                // A1 takes a font change while its style still carries the patched alignment and
                // protection; the checks below expect wrapText not to come out as "1" and Locked
                // to stay true.
                x.Cell("A1").FontName = "Arial";
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
            }
            Assert.Equal("new row", Read(outPath, "A2"));
            using (ZipArchive zip = ZipFile.OpenRead(outPath))
            using (StreamReader r = new StreamReader(zip.GetEntry("xl/styles.xml").Open()))
            {
                string styles = r.ReadToEnd();
                Assert.DoesNotContain("wrapText=\"1\"", styles);
                Assert.Contains(TableStyles, styles);
            }
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                // The return value is not checked here; the asserts on A1 and the format count
                // cover the read.
                x.ReadBook(outPath);
                Assert.True(x.Cell("A1").Locked);
                Assert.Equal(1, x.GetConditionalFormattingCount());
            }
        }

        /// <summary>
        /// Rewrites the relationship targets to absolute ones starting with "/xl/", then checks
        /// that the sheet, the cell and the image are still found.
        /// </summary>
        [Fact]
        public void BookWithRelationshipTargetsFromThePackageRootOpens()
        {
            // openpyxl は Target="/xl/worksheets/sheet1.xml" のようにパッケージルートから書く
            string tpl = Books.NewPath(), png = Books.NewPath(".png"), outPath = Books.NewPath();
            File.WriteAllBytes(png, DrawingJobsTests.Png);
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.CreateBook(tpl, 1, xlsxVersion.ExcelOffice2016Transitional);
                x.Cell("A1").Str = "template";
                // The image gives the sheet a drawing relationship, so sheet1.xml.rels exists for
                // the second patch.
                x.Cell("C3:D4").AddImage(png, 0, 0, 0, 0, -1, -1, new DrawValue(), 0, 0, "pic");
                x.CloseBook(true);
            }
            using (ZipArchive zip = ZipFile.Open(tpl, ZipArchiveMode.Update))
            {
                // The (?!/) lookahead skips targets that are already absolute. For example,
                // Target="worksheets/sheet1.xml" becomes Target="/xl/worksheets/sheet1.xml".
                Patch(zip, "xl/_rels/workbook.xml.rels", "Target=\"(?!/)", "Target=\"/xl/");
                // Sheet relationships are relative to xl/worksheets, so "../x" becomes "/xl/x",
                // which names the same part.
                Patch(zip, "xl/worksheets/_rels/sheet1.xml.rels", "Target=\"\\.\\./", "Target=\"/xl/");
            }
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.OpenBook(outPath, tpl));
                // Selecting sheet 0 must leave ErrorNo at NONE, showing the absolute worksheet
                // target was resolved.
                x.SheetNo = 0;
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal("template", x.Cell("A1").Str);
                int count = 0, pos = 0;
                // count is filled by ref; 1 means the drawing was reached through its rewritten
                // target.
                x.GetShapeCount(ref count, ref pos);
                Assert.Equal(1, count);
                x.Cell("B1").Str = "filled";
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
            }
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.ReadBook(outPath));
                Assert.Equal("template", x.Cell("A1").Str);
                Assert.Equal("filled", x.Cell("B1").Str);
                int count = 0, pos = 0;
                x.GetShapeCount(ref count, ref pos);
                Assert.Equal(1, count);
            }
        }

        [Fact]
        public void ReadBookReadsBackEachKindOfValue()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional);
                x.Cell("A1").Str = "text";
                x.Cell("A2").Long = 42;
                x.Cell("A3").Double = 2.5;
                x.Cell("A3").Format = "0.00";
                x.Cell("A4").Int64 = 5000000000L;
                // Stores the formula together with the cached result 84, which Long reads back
                // below.
                x.Cell("A5").Func2("=A2*2", 84);
                x.CloseBook(true);
            }
            object info;
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                // ReadBookEx hands back info, which must be passed to CloseBookEx at the end.
                Assert.Equal(0, x.ReadBookEx(path, out info));
                Assert.Equal("text", x.Cell("A1").Value);
                // DataType reports on the cell read just before: per these asserts, 1 for text, 3
                // for the long and 2 for the double.
                Assert.Equal(1, x.DataType);
                Assert.Equal(42, x.Cell("A2").Long);
                Assert.Equal(3, x.DataType);
                Assert.Equal(2.5, x.Cell("A3").Double);
                Assert.Equal(2, x.DataType);
                Assert.Equal(5000000000L, x.Cell("A4").Int64);
                // TrimStart lets the check pass whether Formula comes back with the leading "=" or
                // without it.
                Assert.Equal("A2*2", x.Cell("A5").Formula.TrimStart('='));
                Assert.Equal(84, x.Cell("A5").Long);
                // The indexes are zero-based column then row, so (0, 2) is A3. GetFormatNo gives a
                // number that the one-argument GetFormat maps back to the same string.
                Assert.Equal("0.00", x.GetFormat(0, 2));
                Assert.Equal("0.00", x.GetFormat(x.GetFormatNo(0, 2)));
                // Only A1 holds text, so the shared string table has one entry; the numbers and
                // the formula add none.
                Assert.Equal(1, x.SharedStringCount);
                Assert.Equal("text", x.GetSharedString(0));

                int cx = 0, cy = 0, xf = 0, type = 0, n = 0, next = 0;
                string s = null, f = null;
                double d = 0;
                // Walks the read cells one at a time: position 0 starts the walk, and next
                // receives the position to pass on the following call. The first call yields A1
                // and the second yields A2.
                x.GetReadBin(ref cx, ref cy, ref xf, ref s, ref type, ref d, ref n, ref f, 0, ref next);
                Assert.Equal("text", s);
                Assert.Equal(1, type);
                x.GetReadBin(ref cx, ref cy, ref xf, ref s, ref type, ref d, ref n, ref f, next, ref next);
                Assert.Equal(42, n);
                Assert.Equal(3, type);
                x.CloseBookEx(false, info);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
            }
        }

        [Fact]
        public void TwoBooksOpenAtOnceEachSavedWithItsOwnContent()
        {
            string a = Books.NewPath(), b = Books.NewPath();
            object infoA, infoB;
            using (MemoryStream ms = new MemoryStream())
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBookEx(a, 1, xlsxVersion.ExcelOffice2016Transitional, out infoA));
                // The second book becomes the current one, so the A1 write on the next line goes
                // to B.
                Assert.Equal(0, x.CreateBookEx(ms, 1, xlsxVersion.ExcelOffice2016Transitional, out infoB));
                x.Cell("A1").Str = "book B";
                x.SelectBook(infoA);
                x.Cell("A1").Str = "book A";
                x.CloseBookEx(true, infoA);
                // After A is closed, B must be selected again before writing A2 to it.
                x.SelectBook(infoB);
                x.Cell("A2").Str = "still B";
                x.CloseBookEx(true, infoB);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                // B was saved into ms, so its bytes are copied to file before Read can check them.
                File.WriteAllBytes(b, ms.ToArray());
            }
            Assert.Equal("book A", Read(a, "A1"));
            // A2 empty in book A shows that B's write did not reach A.
            Assert.Equal("", Read(a, "A2"));
            Assert.Equal("book B", Read(b, "A1"));
            Assert.Equal("still B", Read(b, "A2"));
        }

        [Fact]
        public void CellsAndRangesAreAddressedByPosNameAndOffset()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional);
                // Pos takes zero-based column and row, so (1, 1) is B2.
                x.Pos(1, 1).Str = "pos";
                Assert.Equal("pos", x.Cell("B2").Str);
                // Assigning to a range writes every cell in it; Pos(3, 3) is D4, a cell inside the
                // range.
                x.Cell("B3:D4").Long = 7;
                Assert.Equal(7, x.Pos(3, 3).Long);
                // The offsets add 2 columns and 1 row to B2, which gives D3.
                x.Cell("B2", 2, 1).Str = "offset";
                Assert.Equal("offset", x.Cell("D3").Str);
                int cx = 0, cy = 0;
                // C5 is (2, 4); adding 1 and 2 gives (3, 6), which is D7.
                x.Cell("C5", 1, 2).GetCurrentPos(ref cx, ref cy);
                Assert.Equal(new Point(3, 6), new Point(cx, cy));
                x.Cell("A5").Str = "last";
                x.Cell("F9").Format = "0";
                // F9 carries only a format, so MaxData leaves it out while MaxArea(LAST) includes
                // it as (5, 8). By these asserts, LAST gives A5's (0, 4) and CURRENT gives (3, 4),
                // pairing column D with row 5.
                Assert.Equal(new Point(0, 4), x.MaxData(MaxEndPoint.LAST));
                Assert.Equal(new Point(3, 4), x.MaxData(MaxEndPoint.CURRENT));
                Assert.Equal(new Point(5, 8), x.MaxArea(MaxEndPoint.LAST));
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
            }
            Assert.Equal("offset", Read(path, "D3"));
            // The Long 7 written to the range reads back through Str as "7".
            Assert.Equal("7", Read(path, "D4"));
        }

        [Fact]
        public void OutOfRangeEmptyNameMissingTemplateAndClosedBookSetErrorNo()
        {
            string tpl = Template();
            object info;
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                // An empty output name fails with -1 before the template is used.
                Assert.Equal(-1, x.OpenBook("", tpl));
                Assert.Equal(ErrorNo.ERROR_ERROR_FILENAME, x.ErrorNo);
                Assert.Equal(-1, x.OpenBook(Books.NewPath(), tpl + ".missing"));
                Assert.Equal(ErrorNo.FILEOPEN_ERROR_OBJECT, x.ErrorNo);
                // The cast selects the byte[] overload.
                Assert.Equal(-1, x.OpenBookEmbed(Books.NewPath(), (byte[])null));
                Assert.Equal(ErrorNo.NULL_TEMPLATE_STREAM, x.ErrorNo);

                Assert.Equal(0, x.OpenBook(Books.NewPath(), tpl));
                // A second open while one book is still open fails and leaves the first book in
                // place.
                Assert.Equal(-1, x.OpenBook(Books.NewPath(), tpl));
                Assert.Equal(ErrorNo.ALREADY_BOOK_OPEN, x.ErrorNo);
                // The template has a single sheet, so index 5 does not exist.
                x.SheetNo = 5;
                Assert.Equal(ErrorNo.SHIET_NOT_EXIST, x.ErrorNo);
                // Column 16384 is one past XFD, the last zero-based column (16383) of the xlsx
                // grid.
                x.Pos(16384, 0).Str = "beyond";
                Assert.Equal(ErrorNo.NO_REFERRING_AREA, x.ErrorNo);
                // Closed without saving, so the next OpenBookEx is not refused as
                // ALREADY_BOOK_OPEN.
                x.CloseBook(false);

                Assert.Equal(0, x.OpenBookEx(Books.NewPath(), tpl, out info));
                x.CloseBookEx(false, info);
                // After CloseBookEx no book is current, so a cell write sets NOT_EXISTS_BOOK.
                x.Cell("A1").Str = "closed";
                Assert.Equal(ErrorNo.NOT_EXISTS_BOOK, x.ErrorNo);
            }
        }
    }
}
