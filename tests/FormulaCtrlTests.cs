/*
 * Checks that cell references follow edits to rows, columns and sheet names. The first test edits
 * a real book end to end. FormulaCtrl is then driven directly: AnalysString parses a formula,
 * ChangeCtrlAddress shifts its references and FlashString writes the text back. Further tests
 * cover the areas of a defined name, ChangeAddressRef on a plain range string, DirectChangeChart
 * rewriting c:f elements inside a chart entry's bytes, and DirectImportTheme reading a colour
 * scheme. xUnit rebuilds the three-sheet model in the constructor for every test, so edits never
 * leak between tests.
 */
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using JalvoRia.Xlsx;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    // Formulas and charts follow row/column/sheet edits: through XlsxCore on a book, then FormulaCtrl's rules directly
    // on a book model of three sheets: Sheet1 (sheetId 1), Sheet2 (2), 'My sheet' (3). Coordinates are 0-based: row 2 is y = 1.
    public class FormulaCtrlTests
    {
        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, so Data is found next
        /// to the source rather than next to the test build.
        /// </summary>
        private static string DataFile(string name, [CallerFilePath] string source = "")
        {
            return Path.Combine(Path.GetDirectoryName(source), "Data", name);
        }

        private readonly XlsxBookData book = new XlsxBookData();
        private readonly XlsxSheetData sheet1;

        public FormulaCtrlTests()
        {
            sheet1 = AddSheet("Sheet1", 1);
            AddSheet("Sheet2", 2);
            AddSheet("My sheet", 3);
        }

        /// <summary>
        /// Each sheet links back to the book and is added both to sheetDataList and, through
        /// SortedAddChild, to searchTable. Its ownSheetIndex is the id that the targetSheetId
        /// arguments below are compared with.
        /// </summary>
        private XlsxSheetData AddSheet(string name, int sheetId)
        {
            XlsxSheetData sheet = new XlsxSheetData();
            sheet.name = name;
            sheet.xlsxBookData = book;
            sheet.worksheet = new CT_worksheet();
            sheet.worksheet.ownSheetIndex = sheetId;
            book.sheetDataList.Add(sheet);
            book.SortedAddChild(sheet, book.searchTable);
            return sheet;
        }

        // Data/formulas_chart.xlsx, written once with Python's zipfile from hand-made parts: Sheet1!C5 = SUM(A1:A3)+Sheet2!B2,
        // Sheet1!D6 = B1 (both in calcChain), and a bar chart on Sheet1 plotting Sheet2!$B$1:$B$2.
        [Fact]
        public void Book_RowInsertColumnDeleteSheetRename_FormulasAndChartKeepTheirCells()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.OpenBook(path, DataFile("formulas_chart.xlsx")));
                x.SheetNo = 0;
                // The row inserted at the top moves SUM(A1:A3) to A2:A4 and C5 to C6. Deleting
                // column B then moves C6 to B6, and D6 = B1 becomes C7 with its target gone, so
                // its formula is #REF!.
                x.RowInsert(0, 1);
                x.ColumnDelete(1, 1);
                x.SheetNo = 1;
                x.SheetName = "My data";
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                Assert.Equal(0, x.ReadBook(path));
                // Renaming Sheet2 to a name with a space makes references to it quoted.
                Assert.Equal("SUM(A2:A4)+'My data'!B2", x.Cell("B6").Formula);
                Assert.Equal("#REF!", x.Cell("C7").Formula);
                x.CloseBook(false);
            }
            using (ZipArchive zip = ZipFile.OpenRead(path))
            using (StreamReader chart = new StreamReader(zip.GetEntry("xl/charts/chart1.xml").Open()))
            {
                // The chart keeps rows 1 to 2 because the row was inserted on Sheet1, and only the
                // sheet name changed.
                Assert.Contains("<c:f>'My data'!$B$1:$B$2</c:f>", chart.ReadToEnd());
            }
        }

        // Change a Sheet1 cell formula as a row/column insert or delete on sheet targetSheetId would.
        private string Edit(string formula, int targetSheetId, int baseX, int baseY, int deleteX, int deleteY, int moveX, int moveY)
        {
            FormulaCtrl ctrl = new FormulaCtrl();
            // Passing sheet1 makes unqualified references count as Sheet1's cells.
            ctrl.AnalysString(formula, sheet1, null);
            // The arguments after the sheet id are the base cell, the deleted width and height and
            // the inserted width and height. The eighth argument true makes this an insert or
            // delete; the copy test passes false.
            Assert.True(ctrl.ChangeCtrlAddress(targetSheetId, baseX, baseY, deleteX, deleteY, moveX, moveY, true, false));
            ctrl.FlashString(ref formula);
            return formula;
        }

        [Fact]
        public void RowInsert_ShiftsBelowIncludingAbsolute_GrowsSpanningRange()
        {
            // Two rows inserted at y = 1 grow A1:A3 to A1:A5 because the range spans row 2. $B$5
            // moves to $B$7 although absolute, and A$1 stays because it lies above.
            Assert.Equal("SUM(A1:A5)+$B$7+A$1", Edit("SUM(A1:A3)+$B$5+A$1", 1, 0, 1, 0, 0, 0, 2));
        }

        [Fact]
        public void ColumnDelete_ShiftsRight_ShrinksRange_DeletedCellBecomesRef()
        {
            // Deleting column B shrinks A1:C1 to A1:B1, turns B2 into #REF! and moves D4 to C4,
            // while the row range 1:3 stays.
            Assert.Equal("SUM(A1:B1)+#REF!+C4+1:3", Edit("SUM(A1:C1)+B2+D4+1:3", 1, 1, 0, 1, 0, 0, 0));
        }

        [Fact]
        public void SheetQualifiedReferences_ChangeOnlyOnTheirSheet_StringLiteralsUntouched()
        {
            // Only the Sheet2 reference moves. The plain A1 is Sheet1's, and the quoted text is a
            // string literal. MyName and LOG10(B1) look like cell names but are left alone as a
            // name and a function.
            Assert.Equal("A1+Sheet2!A2+'My sheet'!A1:B3&\"A1 Sheet2!A1\"+MyName+LOG10(B1)",
                Edit("A1+Sheet2!A1+'My sheet'!A1:B3&\"A1 Sheet2!A1\"+MyName+LOG10(B1)", 2, 0, 0, 0, 0, 0, 1));
            // The insert at y = 2 falls inside A1:B3 on sheet 3, so the range grows to B4.
            Assert.Equal("A1+'My sheet'!A1:B4", Edit("A1+'My sheet'!A1:B3", 3, 0, 2, 0, 0, 0, 1));
        }

        [Fact]
        public void Copy_MovesOnlyRelativeParts_OffSheetBecomesRef()
        {
            FormulaCtrl ctrl = new FormulaCtrl();
            ctrl.AnalysString("A1+$A$1+Sheet2!B2", sheet1, null);
            // Copying by one column right and one row up sends A1 off the sheet, so it becomes
            // #REF!. $A$1 stays, and Sheet2!B2 becomes C1.
            ctrl.ChangeCtrlAddress(1, 0, 0, 0, 0, 1, -1, false, false);
            string formula = null;
            ctrl.FlashString(ref formula);
            Assert.Equal("#REF!+$A$1+Sheet2!C1", formula);
        }

        [Fact]
        public void DefinedNameAreas_GetAppendDelete()
        {
            FormulaCtrl ctrl = new FormulaCtrl();
            // With no sheet and the book given, the text is read as a defined name's areas.
            ctrl.AnalysString("Sheet2!$A$1:$B$3", null, book);
            int count = 0, sheetId = 0, x = 0, y = 0, w = 0, h = 0;
            Assert.True(ctrl.GetAreaAddress(0, ref count, ref sheetId, ref x, ref y, ref w, ref h));
            // One area on sheet 2 starting at 0,0, two columns wide (A:B) and three rows high
            // (1:3).
            Assert.Equal(new[] { 1, 2, 0, 0, 2, 3 }, new[] { count, sheetId, x, y, w, h });
            // Index -1 appends a 1x1 area on sheet 3 at x 2, y 3, written as 'My sheet'!$C$4.
            ctrl.SetAreaAddress(-1, 3, 2, 3, 1, 1);
            string value = null;
            ctrl.FlashString(ref value);
            Assert.Equal("Sheet2!$A$1:$B$3,'My sheet'!$C$4", value);
            ctrl.DelAreaAddress(0);
            ctrl.FlashString(ref value);
            Assert.Equal("'My sheet'!$C$4", value);
        }

        [Fact]
        public void UnreadableFormula_IsErrorAndLeftAsIs()
        {
            FormulaCtrl ctrl = new FormulaCtrl();
            ctrl.AnalysString("\"A1", sheet1, null);
            // The unclosed quote marks the parse as an error, and ChangeCtrlAddress then refuses
            // to change it.
            Assert.True(ctrl.error);
            Assert.False(ctrl.ChangeCtrlAddress(1, 0, 0, 0, 0, 0, 1, true, false));
        }

        [Fact]
        public void ChangeAddressRef_ReturnsChangedOrDeleted()
        {
            string reference = "A1:D10";
            // Inserting two rows at y = 3 lies inside A1:D10, so the range grows to A1:D12 and 1
            // means changed.
            Assert.Equal(1, FormulaCtrl.ChangeAddressRef(0, 3, 0, 0, 0, 2, ref reference));
            Assert.Equal("A1:D12", reference);
            // Deleting 20 rows from the top covers the whole range, so 2 is returned and the
            // string is left unchanged.
            Assert.Equal(2, FormulaCtrl.ChangeAddressRef(0, 0, 0, 20, 0, 0, ref reference));
            Assert.Equal("A1:D12", reference);
        }

        [Fact]
        public void Chart_RowInsert_RewritesCfInTheEntryData()
        {
            XmlsEntry entry = new XmlsEntry();
            entry.fileData = Encoding.UTF8.GetBytes("<c:chartSpace xmlns:c=\"http://schemas.openxmlformats.org/drawingml/2006/chart\">"
                + "<c:f>Sheet2!$B$2:$B$5</c:f><c:f>'My sheet'!$A$1</c:f></c:chartSpace>");
            // fileDataSize is set to the new length of fileData.
            entry.fileDataSize = (uint)entry.fileData.Length;
            // The insert of one row at y = 0 on sheet 2 moves only the Sheet2 reference in the
            // chart; the 'My sheet' reference stays.
            Assert.True(new DirectChangeChart().ChangeCtrlAddress(entry, book, 2, 0, 0, 0, 0, 0, 1, true));
            Assert.Contains("<c:f>Sheet2!$B$3:$B$6</c:f><c:f>'My sheet'!$A$1</c:f>", Encoding.UTF8.GetString(entry.fileData));
        }

        [Fact]
        public void ImportTheme_ReadsColourScheme()
        {
            // The colour array is sized to the scheme colour count before the import fills it.
            book.themeSchemeColorVal = new int[ST_SchemeColorVal.GetCount()];
            XmlReader reader = XmlReader.Create(new StringReader("<a:theme xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\">"
                + "<a:themeElements><a:clrScheme name=\"x\"><a:dk1><a:sysClr val=\"windowText\" lastClr=\"000000\"/></a:dk1>"
                + "<a:lt2><a:srgbClr val=\"E7E6E6\"/></a:lt2><a:accent1><a:srgbClr val=\"4472C4\"/></a:accent1></a:clrScheme></a:themeElements></a:theme>"));
            reader.MoveToContent();
            new DirectImportTheme().ImportTheme(reader, book);
            Assert.Equal(0x4472C4, book.GetThemeSchemeColor("accent1"));
            // lt2 is read back under the name bg2, and colours keep their 0xRRGGBB order here
            // rather than COLORREF order.
            Assert.Equal(0xE7E6E6, book.GetThemeSchemeColor("bg2"));
        }
    }
}
