/*
 * Tests for XlsxCore's sheet, row, column, block, template-variable and defined-name operations,
 * checked both through the API and in the saved package. Most tests build a template with
 * Template, open a new book from it with OpenBook, change it, save with CloseBook(true), then
 * reopen the result with ReadBook or read raw XML with Part to see what was written. The error
 * tests work on a fresh book instead. They read ErrorNo straight after each bad call, because a
 * later call can set a different code.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>Sheets, rows/columns/blocks, template variable names, defined names, and their error paths.</summary>
    public class SheetJobsTests
    {
        /// <summary>A template book written through XlsxCore; parts XlsxCore has no writer for are then patched in.</summary>
        static string Template(int sheets, Action<XlsxCore> write, params string[] patches)
        {
            // Books.NewPath supplies the output file; the template is written there and later
            // opened as a source.
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                // CreateBook reports success as 0; the sheet count here decides how many
                // sheetN.xml parts the patches below can target.
                Assert.Equal(0, x.CreateBook(path, sheets, xlsxVersion.ExcelOffice2016Transitional));
                write(x);
                // Saving, and leaving the using block, must finish before the archive is reopened
                // for patching.
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
            }
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Update))
            {
                // patches: part name, text to find, replacement (a part not in the book is written whole)
                for (int i = 0; i < patches.Length; i += 3)
                {
                    ZipArchiveEntry entry = zip.GetEntry(patches[i]);
                    // For a part that is not in the book, the find text is ignored and the
                    // replacement becomes the whole part, which is why new parts pass "" as the
                    // find text.
                    string text = patches[i + 2];
                    if (entry != null)
                    {
                        using (StreamReader r = new StreamReader(entry.Open()))
                        {
                            // Replace changes every match; if the find text is absent, the part is
                            // written back unchanged and the test has no sign of it.
                            text = r.ReadToEnd().Replace(patches[i + 1], patches[i + 2]);
                        }
                        // The reader's entry stream is closed before Delete, because ZipArchive
                        // refuses to delete an entry that is still open.
                        entry.Delete();
                    }
                    using (StreamWriter w = new StreamWriter(zip.CreateEntry(patches[i]).Open()))
                    {
                        w.Write(text);
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Reads one part of a saved book as text; a missing part name makes GetEntry return null
        /// and the Open call throw.
        /// </summary>
        static string Part(string path, string name)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path))
            using (StreamReader r = new StreamReader(zip.GetEntry(name).Open()))
            {
                return r.ReadToEnd();
            }
        }

        [Fact]
        public void ManageSheets()
        {
            // Sheet2 is hidden, protected and hides zeros
            string template = Template(2, x => x.Cell("A1").Str = "first",
                "xl/workbook.xml", "name=\"Sheet2\"", "name=\"Sheet2\" state=\"hidden\"",
                "xl/worksheets/sheet2.xml", "<sheetView workbookViewId=\"0\" /></sheetViews><sheetFormatPr defaultRowHeight=\"15\" /><sheetData />",
                "<sheetView showZeros=\"0\" workbookViewId=\"0\" /></sheetViews><sheetFormatPr defaultRowHeight=\"15\" /><sheetData /><sheetProtection sheet=\"1\" />");
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                // OpenBook takes the template as its source and writes the new book to path, so
                // the template file is never changed.
                Assert.Equal(0, x.OpenBook(path, template));
                x.SheetNo = 1;
                // SheetNo is zero-based, so index 1 is the patched Sheet2: hidden gives not
                // visible, sheetProtection gives protected, showZeros="0" gives no zero display.
                Assert.Equal(new[] { false, true, false }, new[] { x.IsVisibleSheet, x.IsProtectedSheet, x.IsDspZeros });
                x.SheetNo = 0;
                Assert.Equal(new[] { true, false, true }, new[] { x.IsVisibleSheet, x.IsProtectedSheet, x.IsDspZeros });
                x.SheetName = "One";
                // The count goes from 2 to 4 here and to 5 after the copy, then back to 3 after
                // deleting two sheets; Copy moves from index 4 to index 2.
                x.AddSheet(2, 1);
                Assert.Equal(4, x.SheetCount);
                x.CopySheet(0, 4, "Copy");
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                // SheetNo2 finds "Copy" when given "copy", so the lookup ignores case.
                Assert.Equal(4, x.SheetNo2("copy"));
                Assert.Equal("Copy", x.SheetName2(4));
                x.DeleteSheet(1, 2);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal(3, x.SheetCount);
                x.SheetNo = 2;
                Assert.Equal("Copy", x.SheetName);
                // The copy keeps sheet 0's A1 text, which was written into the template.
                Assert.Equal("first", x.Cell("A1").Str);
                x.Zoom = 150;
                x.ModeGrid = false;
                x.TabSelected = true;
                x.ActiveSheet = 2;
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                // ReadBook reopens the saved file for reading; CloseBook(false) then closes it
                // without writing.
                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal(2, x.ActiveSheet);
                Assert.Equal(new[] { "One", "Sheet2", "Copy" }, new[] { x.SheetName2(0), x.SheetName2(1), x.SheetName2(2) });
                x.SheetNo = 2;
                Assert.Equal("first", x.Cell("A1").Str);
                x.CloseBook(false);
            }
            // The view settings made on sheet index 2 (Copy) are expected in sheet5.xml, so the
            // part number does not follow the sheet's final position.
            string sheet = Part(path, "xl/worksheets/sheet5.xml");
            Assert.Contains("zoomScale=\"150\"", sheet);
            Assert.Contains("showGridLines=\"0\"", sheet);
            Assert.Contains("tabSelected=\"1\"", sheet);
        }

        [Fact]
        public void RowsColumnsAndBlocksFollow()
        {
            // Sheet2 holds a table T over A1:A3
            string template = Template(2, x => { x.SheetNo = 1; x.Cell("A1").Str = "Head"; },
                "xl/tables/table1.xml", "", "<table xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" id=\"1\" name=\"T\" displayName=\"T\" ref=\"A1:A3\"><tableColumns count=\"1\"><tableColumn id=\"1\" name=\"Head\"/></tableColumns></table>",
                "xl/worksheets/_rels/sheet2.xml.rels", "", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/table\" Target=\"../tables/table1.xml\"/></Relationships>",
                "[Content_Types].xml", "</Types>", "<Override PartName=\"/xl/tables/table1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.table+xml\"/></Types>",
                "xl/worksheets/sheet2.xml", "</worksheet>", "<tableParts count=\"1\"><tablePart r:id=\"rId1\"/></tableParts></worksheet>");
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.OpenBook(path, template));
                x.Cell("A1").Long = 1;
                x.Cell("A2").Long = 2;
                x.Cell("A2").FontPoint = 14;
                // The attribute number is captured after the font change so that later copies can
                // be checked for carrying the same style.
                int attr = x.Cell("A2").AttrNo;
                x.Cell("A3").Func = "=A1+A2";
                x.Cell("B1:C1").MergeCells = true;

                // Inserting two rows at index 1 moves A2 to A4 and A3 to A5, and the formula A1+A2
                // becomes A1+A4.
                x.RowInsert(1, 2);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal(2, x.Cell("A4").Long);
                Assert.Equal(attr, x.Cell("A4").AttrNo);
                Assert.Equal("A1+A4", x.Cell("A5").Formula);
                x.RowDelete(1, 2);
                Assert.Equal("A1+A2", x.Cell("A3").Formula);
                // Inserting one column at index 0 shifts everything right: the formula becomes
                // B1+B2 and merge B1:C1 becomes C1:D1.
                x.ColumnInsert(0, 1);
                Assert.Equal("B1+B2", x.Cell("B3").Formula);
                // GetMergeCellScope gives (first column, first row, last column, last row) as
                // zero-based indices, so C1:D1 is (2, 0, 3, 0).
                Assert.Equal(new Rectangle(2, 0, 3, 0), x.GetMergeCellScope()[0]);
                x.ColumnDelete(0, 1);
                Assert.Equal("A1+A2", x.Cell("A3").Formula);

                // After the paste at index 6, row 0's value 1 shows up in A7.
                x.RowCopy(0, 5);
                x.RowPaste(6);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal(1, x.Cell("A7").Long);
                Assert.Equal(3, x.GetMergeCellCount());
                // Clearing from index 5 leaves A6 empty.
                x.RowClear(5, 2);
                Assert.Equal("", x.Cell("A6").Str);
                // Pasting column A at index 5 rewrites its formula relative to F and keeps A2's
                // style on F2.
                x.ColumnCopy(0, 4);
                x.ColumnPaste(5);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal("F1+F2", x.Cell("F3").Formula);
                Assert.Equal(attr, x.Cell("F2").AttrNo);
                x.ColumnClear(4, 2);
                Assert.Equal("", x.Cell("E2").Str);
                // Copy with a target fills H1:H3 and still leaves the block for the following
                // Paste at I1, which is why the clear below spans H1:I3.
                x.Cell("A1:A3").Copy("H1");
                x.Cell("I1").Paste();
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal("I1+I2", x.Cell("I3").Formula);
                // Clear removes formulas as well as values.
                x.Cell("H1:I3").Clear();
                Assert.Equal("", x.Cell("H3").Formula);

                x.TableRowInsert(1, 1);      // a sheet without tables: nothing to do
                x.RowCopyEx(1, 0, 4, 3);
                x.SheetNo = 1;
                x.TableRowInsert(1, 2);
                x.TableRowDelete(1, 1);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal("A1+A2", x.Cell("A3").Formula);
                x.SheetNo = 1;
                Assert.Equal("A5+A6", x.Cell("A7").Formula);
                x.CloseBook(false);
            }
            // The table grows from A1:A3 to A1:A4: two rows inserted, one deleted, one row net.
            Assert.Contains("ref=\"A1:A4\"", Part(path, "xl/tables/table1.xml"));
        }

        [Fact]
        public void TemplateVariableNames()
        {
            // Three cells use the default "**" prefix and one uses "##", which the default
            // settings do not count.
            string template = Template(1, x =>
            {
                x.Cell("B2").Str = "**name";
                x.Cell("C3").Str = "**name";
                x.Cell("D4").Str = "**total";
                x.Cell("A6").Str = "##other";
            });
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.OpenBook(path, template));
                Assert.Equal(3, x.VarNameCount());
                Assert.True(x.VarCheck("**name"));
                // Occurrences are counted from 0, so occurrence 1 of **name is C3; Point is
                // (column, row), giving (2, 2).
                Assert.Equal(new Point(2, 2), x.VarNamePos("**name", 1));
                CellPosition[] vars = x.GetVarNames();
                // GetVarNames lists each occurrence separately, in cell order.
                Assert.Equal(new[] { "**name:B2", "**name:C3", "**total:D4" }, Array.ConvertAll(vars, v => v.VarName + ":" + v.CellString));
                // Writing through a variable name fills every cell that holds it, so B2 and C3
                // both read "Alice" after saving.
                x.Cell("**name").Str = "Alice";
                // The offsets move one column right of D4, so 5 lands in E4; D4 itself reads ""
                // after saving because the variable text is removed.
                x.Cell("**total", 1, 0).Long = 5;
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);

                Assert.Equal(0, x.ReadBook(path));
                Assert.Equal(new[] { "Alice", "Alice", "" }, new[] { x.Cell("B2").Str, x.Cell("C3").Str, x.Cell("D4").Str });
                Assert.Equal(5, x.Cell("E4").Long);
                x.CloseBook(false);
            }
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.VarNameMode = VarNameMode.XLAT;       // this instance's own keyword and mode
                x.Keyword = "##";
                // With "##" as the keyword only A6 counts, and B2's "**name" stays plain text.
                Assert.Equal(0, x.OpenBook(path, template));
                Assert.Equal(1, x.VarNameCount());
                Assert.Equal("**name", x.Cell("B2").Str);
                x.CloseBook(false);

                x.VarInsertMode = VarInsertMode.InvalidCellText;
                // Each OpenBook here starts again from the unchanged template, because
                // CloseBook(false) writes nothing.
                Assert.Equal(0, x.OpenBook(path, template));
                Assert.Equal(0, x.VarNameCount());
                x.CloseBook(false);

                x.VarInsertMode = VarInsertMode.All;
                x.ClearVarNameFlg = false;
                // With All insert mode and ClearVarNameFlg off, no variables are counted and A6
                // keeps its "##other" text.
                Assert.Equal(0, x.OpenBook(path, template));
                Assert.Equal(0, x.VarNameCount());
                Assert.Equal("##other", x.Cell("A6").Str);
                x.CloseBook(false);
            }
        }

        [Fact]
        public void DefinedNames()
        {
            // Data and Multi are book-wide; Local has localSheetId="0", which ties it to the first
            // sheet.
            string template = Template(2, x => x.Cell("A1").Long = 1, "xl/workbook.xml", "</sheets>",
                "</sheets><definedNames><definedName name=\"Data\">Sheet1!$A$1:$B$2</definedName><definedName name=\"Multi\">Sheet1!$A$1,Sheet1!$C$3:$D$4</definedName>"
                + "<definedName name=\"Local\" localSheetId=\"0\">Sheet1!$E$5</definedName></definedNames>");
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.OpenBook(path, template));
                Assert.Equal(new[] { "Data", "Multi", "Local" }, x.RangeNames());
                // NamePos returns E5 as zero-based (4, 4).
                Assert.Equal(new Point(4, 4), x.NamePos("Local"));
                // NameRangePos gives (column, row, width, height), unlike GetMergeCellScope: A1 is
                // (0, 0, 1, 1) and C3:D4 is (2, 2, 2, 2).
                Assert.Equal(new[] { new Rectangle(0, 0, 1, 1), new Rectangle(2, 2, 2, 2) }, x.NameRangePos("Multi"));
                // Data's A1:B2 area (0, 0, 2, 2) becomes (1, 1, 3, 3), which is B2:D4.
                x.ModifyRange("Data", new Rectangle(0, 0, 2, 2), new Rectangle(1, 1, 3, 3));
                x.AppendRange("Data", new Rectangle(5, 5, 1, 1));
                // Removing A1 from Multi leaves only C3:D4.
                x.DeleteRange("Multi", new Rectangle(0, 0, 1, 1));
                // Local is deleted by name and sheet index 0 together, because it is scoped to
                // that sheet.
                x.DeleteName("Local", 0);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal(new[] { "Data", "Multi" }, x.RangeNames());

                x.ChangeNameAddressMode = true;
                // With ChangeNameAddressMode on, the one inserted row moves B2:D4 to B3:D5 (1, 2,
                // 3, 3), F6 to F7, and C3:D4 to C4:D5, as the workbook XML below expects.
                x.RowInsert(0, 1);
                Assert.Equal(new Rectangle(1, 2, 3, 3), x.NameRangePos("Data")[0]);
                x.Cell("A1").Func = "=Sheet2!B2";
                // With ChangeRefSheetAddress on, copying A1 two columns right gives D2 and points
                // the reference at Sheet1 instead of Sheet2.
                x.ChangeRefSheetAddress = true;
                x.Cell("A1").Copy("C1");
                Assert.Equal("Sheet1!D2", x.Cell("C1").Formula);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
            }
            string workbook = Part(path, "xl/workbook.xml");
            Assert.Contains("<definedName name=\"Data\">Sheet1!$B$3:$D$5,Sheet1!$F$7</definedName>", workbook);
            Assert.Contains("<definedName name=\"Multi\">Sheet1!$C$4:$D$5</definedName>", workbook);
            // Local must be gone from the XML completely, not just left empty.
            Assert.DoesNotContain("Local", workbook);
        }

        [Fact]
        public void SheetNumberPastTheEnd_SetsErrorNo()
        {
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(Books.NewPath(), 2, xlsxVersion.ExcelOffice2016Transitional));
                // Indices run 0 to 1 in a two-sheet book, so 2 is one past the end.
                x.SheetNo = 2;
                Assert.Equal(ErrorNo.SHIET_NOT_EXIST, x.ErrorNo);
                // Each member reports its own code for the same bad index: SHIET_NOT_EXIST,
                // NULL_SHEET_DATA, ILLEGAL_FUNCTION_CALL and others below.
                Assert.Equal("", x.SheetName2(2));
                Assert.Equal(ErrorNo.NULL_SHEET_DATA, x.ErrorNo);
                x.ActiveSheet = 2;
                Assert.Equal(ErrorNo.ILLEGAL_FUNCTION_CALL, x.ErrorNo);
                x.CopySheet(2, 0, "c");
                Assert.Equal(ErrorNo.NULL_SHEET_DATA, x.ErrorNo);
                x.DeleteSheet(0, 2);        // every sheet
                Assert.Equal(ErrorNo.SHEETSET_BAD_STYLE, x.ErrorNo);
                x.RowCopyEx(2, 0, 1, 1);
                Assert.Equal(ErrorNo.NO_BLOCK_SELECTED, x.ErrorNo);
                Assert.Null(x.GetVarNames(2));
                Assert.Equal(ErrorNo.NULL_SHEET_DATA, x.ErrorNo);
                // None of the failed calls above added or removed a sheet.
                Assert.Equal(2, x.SheetCount);
                // This deletion succeeds and leaves one sheet, so the next call has only one left
                // to remove.
                x.DeleteSheet(1, 1);
                x.DeleteSheet(0, 0);        // the only sheet left
                Assert.Equal(ErrorNo.SHEETSET_BAD_STYLE, x.ErrorNo);
                Assert.Equal(1, x.SheetCount);
                x.CloseBook(false);
            }
        }

        [Fact]
        public void EmptyOrTooLongSheetName_SetsErrorNo()
        {
            // Excel allows sheet names of at most 31 characters, so 32 is one too many.
            string tooLong = new string('x', 32);
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional));
                x.SheetName = "";
                // Assigning an empty name leaves the existing name in place.
                Assert.Equal("Sheet1", x.SheetName);
                x.SheetName = tooLong;
                Assert.Equal(ErrorNo.ILLEGAL_FUNCTION_CALL, x.ErrorNo);
                x.CopySheet(0, 1, tooLong);
                Assert.Equal(ErrorNo.SHEETSET_BAD_STYLE, x.ErrorNo);
                Assert.Equal(-1, x.SheetNo2(""));
                Assert.Equal(-1, x.SheetNo2(tooLong));
                // This call is rejected and the sheet count stays at 1.
                x.AddSheet(0, 0);
                Assert.Equal(ErrorNo.SHEETSET_BAD_STYLE, x.ErrorNo);
                Assert.Equal(1, x.SheetCount);
                x.CloseBook(false);
            }
        }

        [Fact]
        public void NameThatDoesNotExist_SetsErrorNo()
        {
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional));
                // A missing name gives (-1, -1) rather than an error value; a book without defined
                // names returns null from RangeNames.
                Assert.Equal(new Point(-1, -1), x.NamePos("nope"));
                Assert.Null(x.NameRangePos("nope"));
                Assert.Null(x.RangeNames());
                x.ModifyRange("nope", new Rectangle(0, 0, 1, 1), new Rectangle(1, 1, 1, 1));
                Assert.Equal(ErrorNo.Err_32, x.ErrorNo);
                Assert.Equal(new Point(-1, -1), x.VarNamePos("**nope", 0));
                Assert.Equal(ErrorNo.NULL_VARIABLE_NAME, x.ErrorNo);
                // Writing to a variable that is not in the sheet sets NO_INSERT_VARIABLE and
                // writes nothing.
                x.Cell("**nope").Str = "v";
                Assert.Equal(ErrorNo.NO_INSERT_VARIABLE, x.ErrorNo);
                Assert.False(x.VarCheck("**nope"));
                Assert.Equal(-1, x.SheetNo2("nope"));
                x.CloseBook(false);
            }
        }

        [Fact]
        public void RowOrColumnPastTheEnd_SetsErrorNo()
        {
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional));
                // Rows are zero-based, so 1048576 is one past the last of Excel's 1,048,576 rows.
                x.RowInsert(1048576, 1);
                Assert.Equal(ErrorNo.Err_32, x.ErrorNo);
                // A count of zero is rejected with its own code.
                x.RowDelete(0, 0);
                Assert.Equal(ErrorNo.Err_34, x.ErrorNo);
                // Column indices run 0 to 16383, so 16384 is past the end; deleting 16385 columns
                // asks for more than the sheet has.
                x.ColumnInsert(16384, 1);
                Assert.Equal(ErrorNo.PARAMETER_ERROR, x.ErrorNo);
                x.ColumnDelete(0, 16385);
                Assert.Equal(ErrorNo.ILLEGAL_LENGTH, x.ErrorNo);
                x.ColumnPaste(3);           // nothing cut
                Assert.Equal(ErrorNo.PASTE_ERROR, x.ErrorNo);
                // ZZZZ lies beyond the last column, so the copy target is rejected.
                x.Cell("A1").Copy("ZZZZ1");
                Assert.Equal(ErrorNo.CLIP_ERROR, x.ErrorNo);
                x.CloseBook(false);
            }
        }
    }
}
