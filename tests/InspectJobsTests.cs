/*
 * Builds a two-sheet book through XlsxCore and saves it. It then opens the saved zip and splices
 * in XML for a conditional format, four data validations, two hyperlinks, a defined name and a
 * 56-colour indexed palette. Finally it reads all of this back through the inspection calls.
 * Writing and patching must both finish before ReadBook opens the file, because AddParts rewrites
 * parts of the package in place. A second test checks that inspection calls with no book, or on a
 * bare new book, return zero, null or defaults and leave their ref arguments as they were passed.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>Inspect a book's formats and rules.</summary>
    public class InspectJobsTests
    {
        // XlsxCore に書き込み機能のない部品 (入力規則、条件付き書式、ハイパーリンク、パレット) をブックに書き足す
        static void AddParts(string path)
        {
            // Each palette entry is written as ARGB with an FF alpha. Only index 2 gets 123456 and
            // the rest are black, so reading index 2 back can be told apart from any other entry.
            StringBuilder palette = new StringBuilder("<colors><indexedColors>");
            for (int i = 0; i < 56; i++)        // LibreOffice は 56 色で書く
            {
                palette.Append("<rgbColor rgb=\"FF" + (i == 2 ? "123456" : "000000") + "\"/>");
            }
            palette.Append("</indexedColors></colors>");
            // Update mode lets Replace delete and re-create entries in the same archive; disposing
            // the archive writes the changed zip back to path.
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Update))
            {
                // The empty dxfs element is replaced by one differential format with a bold red
                // font, which the cfRule below reaches through dxfId 0.
                Replace(zip, "xl/styles.xml", "<dxfs count=\"0\" />",
                    "<dxfs count=\"1\"><dxf><font><b/><color rgb=\"FFFF0000\"/></font></dxf></dxfs>");
                // The palette is appended just before the closing styleSheet tag, after every
                // element already in the part.
                Replace(zip, "xl/styles.xml", "</styleSheet>", palette + "</styleSheet>");
                // The name Items covers Sheet2 A1:A2, which the test fills with u and v, so the
                // fourth validation can be resolved through it.
                Replace(zip, "xl/workbook.xml", "</sheets>",
                    "</sheets><definedNames><definedName name=\"Items\">Sheet2!$A$1:$A$2</definedName></definedNames>");
                // The new elements are anchored on the closing mergeCells tag, so the B2:C3 merge
                // must have been written. The validations are a literal list, a whole-number
                // range, a list over F1:F2 and a list by name. The first hyperlink is external
                // through rId1 and the second points inside the book.
                Replace(zip, "xl/worksheets/sheet1.xml", "</mergeCells>", "</mergeCells>"
                    + "<conditionalFormatting sqref=\"A1:A5 C1\"><cfRule type=\"cellIs\" dxfId=\"0\" priority=\"1\" operator=\"greaterThan\"><formula>10</formula></cfRule></conditionalFormatting>"
                    + "<dataValidations count=\"4\">"
                    + "<dataValidation type=\"list\" allowBlank=\"1\" showErrorMessage=\"1\" sqref=\"D1\"><formula1>\"a,b,c\"</formula1></dataValidation>"
                    + "<dataValidation type=\"whole\" operator=\"between\" allowBlank=\"true\" promptTitle=\"t\" prompt=\"p\" sqref=\"D2:D4\"><formula1>1</formula1><formula2>9</formula2></dataValidation>"
                    + "<dataValidation type=\"list\" sqref=\"D5\"><formula1>$F$1:$F$2</formula1></dataValidation>"
                    + "<dataValidation type=\"list\" sqref=\"D6\"><formula1>Items</formula1></dataValidation>"
                    + "</dataValidations>"
                    + "<hyperlinks><hyperlink ref=\"E1\" r:id=\"rId1\"/><hyperlink ref=\"E2\" location=\"Sheet2!A1\"/></hyperlinks>");
                // The sheet has no relationships part yet, so one is created to give rId1 its
                // external target.
                ZipArchiveEntry rels = zip.CreateEntry("xl/worksheets/_rels/sheet1.xml.rels");
                using (StreamWriter w = new StreamWriter(rels.Open()))
                {
                    w.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                        + "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink\" Target=\"https://example.com/\" TargetMode=\"External\"/></Relationships>");
                }
            }
        }

        /// <summary>
        /// Reads an entry whole, deletes it and writes a new entry of the same name with every
        /// occurrence of from replaced by to.
        /// </summary>
        static void Replace(ZipArchive zip, string name, string from, string to)
        {
            ZipArchiveEntry entry = zip.GetEntry(name);
            string xml;
            using (StreamReader r = new StreamReader(entry.Open()))
            {
                xml = r.ReadToEnd();
            }
            // Asserting before any change stops the test rather than saving a part where nothing
            // was replaced.
            Assert.Contains(from, xml);
            // The old entry is deleted first, because CreateEntry would otherwise leave two
            // entries with the same name in the archive.
            entry.Delete();
            using (StreamWriter w = new StreamWriter(zip.CreateEntry(name).Open()))
            {
                w.Write(xml.Replace(from, to));
            }
        }

        [Fact]
        public void InspectFormatsAndRules()
        {
            string path = Books.NewPath();
            int xfno;
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(path, 2, xlsxVersion.ExcelOffice2016Transitional));
                // Sheet2 A1:A2 gets u and v, the values the fourth validation should resolve to
                // through the name Items.
                x.SheetNo = 1;
                x.Cell("A1").Str = "u";
                x.Cell("A2").Str = "v";
                x.SheetNo = 0;
                x.Cell("A1").Str = "x";
                // The font and colour properties below land on A1, the cell selected last; they
                // are checked through A1's AttrNo and GetFont after reading.
                x.FontName = "Arial";
                x.FontPoint = 14;
                x.FontStyle = FontStyle.Bold | FontStyle.Italic;
                x.FontULine = FontULine.Single;
                // The colour 0x12, 0x34, 0x56 comes back from GetFont as 0x563412, with blue in
                // the high byte and red in the low, the COLORREF order.
                x.FontColor = Color.FromArgb(0x12, 0x34, 0x56);
                x.BackColor = Color.FromArgb(0x65, 0x43, 0x21);
                // F1 and F2 feed the third validation's range $F$1:$F$2, which reads back as p and
                // 7.
                x.Cell("F1").Str = "p";
                x.Cell("F2").Long = 7;
                // This merge produces the mergeCells element that AddParts anchors on.
                x.Cell("B2:C3").MergeCells = true;
                // Puts a thin red frame on B2; the cell's attribute number is kept so the borders
                // can be checked after reading.
                x.Cell("B2").Box(BorderStyle.Thin, BoxType.BOX_FRAME, xlColor.Red);
                xfno = x.Cell("B2").AttrNo;
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
            }
            // Patching runs only after CloseBook has saved and let go of the file.
            AddParts(path);

            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.ReadBook(path));
                int attrCount = 0, formatCount = 0, fontCount = 0;
                // attrCount must be above xfno, so the border attribute survived the round trip;
                // more than one font must be present.
                x.GetAttrCount(ref attrCount, ref formatCount, ref fontCount);
                Assert.True(attrCount > xfno);
                Assert.True(fontCount > 1);
                CellAttrInfo attr = new CellAttrInfo();
                x.GetAttr(x.Cell("A1").AttrNo, ref attr);
                string fontName = null;
                double fontPoint = 0;
                int fontColor = 0, fontStyle = 0, fontULine = 0;
                x.GetFont(attr.ifnt, ref fontName, ref fontPoint, ref fontColor, ref fontStyle, ref fontULine);
                // The style 3 matches FontStyle.Bold | FontStyle.Italic, that is 1 | 2.
                Assert.Equal(new object[] { "Arial", 14.0, 0x563412, 3, 1 }, new object[] { fontName, fontPoint, fontColor, fontStyle, fontULine });
                // The back colour 0x654321 reads back as 0x214365, the same byte swap as the font
                // colour.
                Assert.Equal(new[] { 1, 0x214365 }, new[] { attr.fls, attr.icvBack });   // 塗りつぶしの色は icvBack (COLORREF)

                Color[] palette = x.GetColorPalette();
                // 64 entries are expected even though the patched palette wrote 56.
                Assert.Equal(64, palette.Length);
                Assert.Equal(Color.FromArgb(0x12, 0x34, 0x56).ToArgb(), palette[2].ToArgb());
                // GetPalette returns the same entry as a uint in COLORREF order.
                Assert.Equal(0x563412u, x.GetPalette(2));
                // 罫線の色 indexed="2" はブックのパレットで引く
                x.GetAttr(xfno, ref attr);
                // All four sides of B2 report style 1, from the thin frame.
                Assert.Equal(new short[] { 1, 1, 1, 1 }, new[] { attr.dgLeft, attr.dgTop, attr.dgRight, attr.dgBottom });
                // The red border is expected as 0x563412, the colour the patched palette placed at
                // index 2.
                Assert.Equal(0x563412, attr.icvTop);
                // When 0x70000000 is or-ed into xlColor.Red, IsIndex reports true, and GetColorPal
                // maps the value to palette index 2.
                Assert.True(x.IsIndex((int)xlColor.Red | 0x70000000));
                Assert.Equal(2u, x.GetColorPal((int)xlColor.Red | 0x70000000));

                Assert.Equal(1, x.GetMergeCellCount());
                // (1, 1, 2, 2) is the zero-based first column, first row, last column and last row
                // of B2:C3.
                Assert.Equal(new Rectangle(1, 1, 2, 2), x.GetMergeCellScope()[0]);

                Assert.Equal(1, x.GetConditionalFormattingCount());
                ConditionalFormatting cf = x.GetConditionalFormatting(0);
                // The sqref A1:A5 C1 is split at the space into two cell positions.
                Assert.Equal(new[] { "A1:A5", "C1" }, new[] { cf.cellPositions[0].CellString, cf.cellPositions[1].CellString });
                ConditionalFormattingRule rule = cf.cfRules[0];
                // cellIs, greaterThan and priority 1 read back as the numbers 1, 6 and 1.
                Assert.Equal(new[] { 1, 6, 1 }, new[] { rule.type, rule._operator, rule.priority });
                Assert.Equal(new[] { "10" }, rule.formula);
                // The bold flag comes from dxf 0, the format AddParts inserted.
                Assert.Equal(1, rule.dxf.b);

                Assert.Equal(4, x.GetDataValidationCount());
                DataValidation list = x.GetDataValidation(0);
                Assert.Equal(DataValidationType.List, list.type);
                // The quoted literal list a,b,c is split at the commas.
                Assert.Equal(new[] { "a", "b", "c" }, list.data);
                Assert.Equal("D1", list.cellPositions[0].CellString);
                DataValidation whole = x.GetDataValidation(1);
                Assert.Equal(DataValidationOperator.Between, whole._operator);   // LibreOffice の書き方 (operator="between", "true")
                // allowBlank written as true reads as 1, and formula1 and formula2 become min 1
                // and max 9.
                Assert.Equal(new object[] { 1, 1.0, 9.0, "p" }, new object[] { whole.allowBlank, whole.min, whole.max, whole.prompt });
                // The range $F$1:$F$2 is resolved to the cells' texts, with the number 7 given as
                // "7".
                Assert.Equal(new[] { "p", "7" }, x.GetDataValidation(2).data);
                // Items is resolved through the defined name to Sheet2 A1:A2.
                Assert.Equal(new[] { "u", "v" }, x.GetDataValidation(3).data);

                Assert.Equal(2, x.GetHyperlinkCount());
                Hyperlink link = x.GetHyperlink(0);
                Assert.Equal("E1", link.cellPosition.CellString);
                Assert.Equal("https://example.com/", link.hyperlink);
                Assert.Null(x.GetHyperlink(1));     // ブック内へのリンク (r:id なし) は返さない
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(false);
            }
        }

        /// <summary>
        /// Before any book exists the call returns 0 and sets NOT_EXISTS_BOOK. On a new one-sheet
        /// book, every out-of-range index returns null or leaves ref arguments as they were, and
        /// ErrorNo ends as NONE.
        /// </summary>
        [Fact]
        public void InspectErrorsEndInErrorNo()
        {
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.GetHyperlinkCount());
                Assert.Equal(ErrorNo.NOT_EXISTS_BOOK, x.ErrorNo);

                x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional);
                Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { x.GetDataValidationCount(), x.GetConditionalFormattingCount(), x.GetHyperlinkCount(), x.GetMergeCellCount() });
                Assert.Null(x.GetColorPalette());
                Assert.Null(x.GetMergeCellScope());
                Assert.Null(x.GetDataValidation(0));
                Assert.Null(x.GetConditionalFormatting(-1));
                Assert.Null(x.GetHyperlink(5));
                // ifnt is preset to 7 so the assert can see that GetAttr with the unknown number
                // 999 leaves the struct as it was.
                CellAttrInfo attr = new CellAttrInfo { ifnt = 7 };
                x.GetAttr(999, ref attr);
                Assert.Equal(7, attr.ifnt);
                string fontName = "none";
                double fontPoint = 0;
                int fontColor = 0, fontStyle = 0, fontULine = 0;
                x.GetFont(999, ref fontName, ref fontPoint, ref fontColor, ref fontStyle, ref fontULine);
                Assert.Equal("none", fontName);
                // Index 99 gives 0 while index 65 gives 0xFFFFFF, so the two out-of-range indexes
                // fall back differently.
                Assert.Equal(new uint[] { 0, 0xFFFFFF }, new[] { x.GetPalette(99), x.GetPalette(65) });
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(false);
            }
        }
    }
}
