using System.Text;
using System.Xml;
using JalvoRia.Xlsx;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    // FormulaCtrl's reference rules (and the chart / theme parts that use them), on a book of three sheets:
    // Sheet1 (sheetId 1), Sheet2 (2), 'My sheet' (3). Coordinates are 0-based: row 2 is y = 1.
    public class FormulaCtrlTests
    {
        private readonly XlsxBookData book = new XlsxBookData();
        private readonly XlsxSheetData sheet1;

        public FormulaCtrlTests()
        {
            sheet1 = AddSheet("Sheet1", 1);
            AddSheet("Sheet2", 2);
            AddSheet("My sheet", 3);
        }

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

        // Change a Sheet1 cell formula as a row/column insert or delete on sheet targetSheetId would.
        private string Edit(string formula, int targetSheetId, int baseX, int baseY, int deleteX, int deleteY, int moveX, int moveY)
        {
            FormulaCtrl ctrl = new FormulaCtrl();
            ctrl.AnalysString(formula, sheet1, null);
            Assert.True(ctrl.ChangeCtrlAddress(targetSheetId, baseX, baseY, deleteX, deleteY, moveX, moveY, true, false));
            ctrl.FlashString(ref formula);
            return formula;
        }

        [Fact]
        public void RowInsert_ShiftsBelowIncludingAbsolute_GrowsSpanningRange()
        {
            Assert.Equal("SUM(A1:A5)+$B$7+A$1", Edit("SUM(A1:A3)+$B$5+A$1", 1, 0, 1, 0, 0, 0, 2));
        }

        [Fact]
        public void ColumnDelete_ShiftsRight_ShrinksRange_DeletedCellBecomesRef()
        {
            Assert.Equal("SUM(A1:B1)+#REF!+C4+1:3", Edit("SUM(A1:C1)+B2+D4+1:3", 1, 1, 0, 1, 0, 0, 0));
        }

        [Fact]
        public void SheetQualifiedReferences_ChangeOnlyOnTheirSheet_StringLiteralsUntouched()
        {
            Assert.Equal("A1+Sheet2!A2+'My sheet'!A1:B3&\"A1 Sheet2!A1\"+MyName+LOG10(B1)",
                Edit("A1+Sheet2!A1+'My sheet'!A1:B3&\"A1 Sheet2!A1\"+MyName+LOG10(B1)", 2, 0, 0, 0, 0, 0, 1));
            Assert.Equal("A1+'My sheet'!A1:B4", Edit("A1+'My sheet'!A1:B3", 3, 0, 2, 0, 0, 0, 1));
        }

        [Fact]
        public void Copy_MovesOnlyRelativeParts_OffSheetBecomesRef()
        {
            FormulaCtrl ctrl = new FormulaCtrl();
            ctrl.AnalysString("A1+$A$1+Sheet2!B2", sheet1, null);
            ctrl.ChangeCtrlAddress(1, 0, 0, 0, 0, 1, -1, false, false);
            string formula = null;
            ctrl.FlashString(ref formula);
            Assert.Equal("#REF!+$A$1+Sheet2!C1", formula);
        }

        [Fact]
        public void SheetRename_RewritesQualifiedReferencesToTheNewName()
        {
            FormulaCtrl ctrl = new FormulaCtrl();
            ctrl.AnalysString("SUM('My sheet'!A1:B3)+A1", sheet1, null);
            Assert.True(ctrl.ChangeSheetName(3));
            Assert.True(ctrl.isModify);
            book.sheetDataList[2].name = "Data";
            string formula = null;
            ctrl.FlashString(ref formula);
            Assert.Equal("SUM(Data!A1:B3)+A1", formula);
        }

        [Fact]
        public void DefinedNameAreas_GetAppendDelete()
        {
            FormulaCtrl ctrl = new FormulaCtrl();
            ctrl.AnalysString("Sheet2!$A$1:$B$3", null, book);
            int count = 0, sheetId = 0, x = 0, y = 0, w = 0, h = 0;
            Assert.True(ctrl.GetAreaAddress(0, ref count, ref sheetId, ref x, ref y, ref w, ref h));
            Assert.Equal(new[] { 1, 2, 0, 0, 2, 3 }, new[] { count, sheetId, x, y, w, h });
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
            Assert.True(ctrl.error);
            Assert.False(ctrl.ChangeCtrlAddress(1, 0, 0, 0, 0, 0, 1, true, false));
        }

        [Fact]
        public void ChangeAddressRef_ReturnsChangedOrDeleted()
        {
            string reference = "A1:D10";
            Assert.Equal(1, FormulaCtrl.ChangeAddressRef(0, 3, 0, 0, 0, 2, ref reference));
            Assert.Equal("A1:D12", reference);
            Assert.Equal(2, FormulaCtrl.ChangeAddressRef(0, 0, 0, 20, 0, 0, ref reference));
            Assert.Equal("A1:D12", reference);
        }

        [Fact]
        public void Chart_SheetRenameAndRowInsert_RewriteCf()
        {
            XmlsEntry entry = new XmlsEntry();
            entry.fileData = Encoding.UTF8.GetBytes("<c:chartSpace xmlns:c=\"http://schemas.openxmlformats.org/drawingml/2006/chart\">"
                + "<c:f>Sheet2!$B$2:$B$5</c:f><c:f>'My sheet'!$A$1</c:f></c:chartSpace>");
            entry.fileDataSize = (uint)entry.fileData.Length;
            Assert.True(new DirectChangeChart().ChangeSheetName(entry, book, "Data", "'My sheet'"));
            book.sheetDataList[2].name = "Data";
            Assert.True(new DirectChangeChart().ChangeCtrlAddress(entry, book, 2, 0, 0, 0, 0, 0, 1, true));
            string xml = Encoding.UTF8.GetString(entry.fileData, 0, (int)entry.fileDataSize);
            Assert.Contains("<c:f>Sheet2!$B$3:$B$6</c:f><c:f>Data!$A$1</c:f>", xml);
        }

        [Fact]
        public void ImportTheme_ReadsColourScheme()
        {
            book.themeSchemeColorVal = new int[ST_SchemeColorVal.GetCount()];
            XmlReader reader = XmlReader.Create(new System.IO.StringReader("<a:theme xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\">"
                + "<a:themeElements><a:clrScheme name=\"x\"><a:dk1><a:sysClr val=\"windowText\" lastClr=\"000000\"/></a:dk1>"
                + "<a:lt2><a:srgbClr val=\"EEECE1\"/></a:lt2><a:accent1><a:srgbClr val=\"4472C4\"/></a:accent1></a:clrScheme></a:themeElements></a:theme>"));
            reader.MoveToContent();
            new DirectImportTheme().ImportTheme(reader, book);
            Assert.Equal(0x4472C4, book.GetThemeSchemeColor("accent1"));
            Assert.Equal(0xEEECE1, book.GetThemeSchemeColor("bg2"));
        }
    }
}
