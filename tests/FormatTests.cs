/*
 * Tests FormatCellData, which turns a value and a number format into the text shown, a colour and
 * a flag telling whether the format is a date or time. The first test writes cells with formats,
 * reads the book back and formats each cell with its stored format string and format number. It
 * also checks a text cell and how an empty format falls back to a built-in number or General. The
 * theory checks single format rules, each on a new empty book.
 */
using System;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>FormatCellData shows a cell's value as its number format does (JalvoRia.ExcelCreator.Format).</summary>
    public class FormatTests
    {
        /// <summary>
        /// color and isDateTime are ref arguments, so they are reset before each call. Mode 2 with
        /// an empty string passes the double, while text is passed as mode 1 with the string, as
        /// for A6.
        /// </summary>
        static string Show(XlsxCore x, double value, string format, int formatNo, bool formatMode, out int color, out bool isDateTime)
        {
            color = -1;
            isDateTime = false;
            return x.FormatCellData(2, "", value, format, formatNo, formatMode, ref color, ref isDateTime);
        }

        [Fact]
        public void CellsOfAWrittenBookShowAsTheirFormats()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional));
                x.Cell("A1").Double = 1234567.891; x.Cell("A1").Format = "#,##0.00";
                x.Cell("A2").Double = -1234.5;     x.Cell("A2").Format = "#,##0.00;[Red]-#,##0.00";
                x.Cell("A3").Double = 0.1234;      x.Cell("A3").Format = "0.0%";
                // 44927 is 2023-01-01, a Sunday, so "yyyy/mm/dd ddd" shows "2023/01/01 Sun".
                x.Cell("A4").Double = 44927;       x.Cell("A4").Format = "yyyy/mm/dd ddd";
                // 0.75 of a day is 18:00, shown as "6:00 PM".
                x.Cell("A5").Double = 0.75;        x.Cell("A5").Format = "h:mm AM/PM";
                x.Cell("A6").Str = "abc";          x.Cell("A6").Format = "[Blue]\"Item: \"@";
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                Assert.Equal(0, x.ReadBook(path));
                string[] shown = { "1,234,567.89", "-1,234.50", "12.3%", "2023/01/01 Sun", "6:00 PM" };
                // [Red] gives 0x0000FF because COLORREF keeps red in the low byte, while [Blue]
                // gives 0xFF0000 for the text cell below.
                int[] colors = { -1, 0x0000FF, -1, -1, -1 };    // COLORREF, as GetFont gives
                for (int y = 0; y < shown.Length; y++)
                {
                    int color = -1;
                    bool isDateTime = false;
                    string cell = "A" + (y + 1);
                    Assert.Equal(shown[y], x.FormatCellData(2, "", x.Cell(cell).Double, x.GetFormat(0, y), x.GetFormatNo(0, y), true, ref color, ref isDateTime));
                    Assert.Equal(colors[y], color);
                    // Only the date cell (y = 3) and the time cell (y = 4) set isDateTime.
                    Assert.Equal(y == 3 || y == 4, isDateTime);
                }
                int textColor = -1;
                bool textDate = false;
                // In text mode the number 0 is not used: @ is replaced by the cell's string, and
                // the quoted "Item: " is kept as literal text.
                Assert.Equal("Item: abc", x.FormatCellData(1, x.Cell("A6").Str, 0, x.GetFormat(0, 5), x.GetFormatNo(0, 5), true, ref textColor, ref textDate));
                Assert.Equal(0xFF0000, textColor);

                // formatNo of a built-in format, and an empty format, which shows the value as General does
                Assert.Equal("50.00%", Show(x, 0.5, "", 10, false, out int c1, out bool d1));
                // An empty format string with number 0 must give exactly what "General" gives.
                Assert.Equal(Show(x, 1.0 / 3, "General", 0, true, out int c2, out bool d2), Show(x, 1.0 / 3, "", 0, true, out int c3, out bool d3));
                // Under General, 1/3 shows as nine decimal places.
                Assert.Equal("0.333333333", Show(x, 1.0 / 3, "", 0, true, out c3, out d3));
                x.CloseBook(false);
            }
        }

        /// <summary>
        /// Worked cases: 1234567 with two trailing commas is divided by 1,000,000 to 1.234567 and
        /// shown as "1.2 M". 3.14159 with "???" takes the closest fraction with up to three digits,
        /// 16/113. -1 is before the first date, so a date format fills the cell with '#'.
        /// </summary>
        [Theory]
        [InlineData(-5, "[>=100]0;[<0](0);\"small\"", "(5)")]         // conditions
        [InlineData(5, "[>=100]0;[<0](0);\"small\"", "small")]
        [InlineData(0, "0;-0;\"zero\"", "zero")]                        // third section
        [InlineData(1234567, "0.0,,\" M\"", "1.2 M")]                   // scaling by commas
        [InlineData(2.675, "0.00", "2.68")]                              // 15 digits, half away from zero
        [InlineData(1.5, "0.0#", "1.5")]
        [InlineData(5, "??0", "  5")]
        [InlineData(12345, "0.00E+00", "1.23E+04")]
        [InlineData(12345, "##0.0E+0", "12.3E+3")]
        [InlineData(3.14159, "# ??/???", "3 16/113")]                   // fractions
        [InlineData(1.75, "# ?/4", "1 3/4")]
        [InlineData(3, "# ?/?", "3    ")]
        [InlineData(123456789012, "General", "1.23457E+11")]
        [InlineData(5551234, "000\\-0000", "555-1234")]
        [InlineData(5, "_(\"$\"* #,##0_)", " $5 ")]                    // _x spacing, *x fill dropped
        [InlineData(60, "yyyy-mm-dd", "1900-02-29")]                     // Excel's 1900 leap day
        [InlineData(61, "d mmmm yyyy dddd", "1 March 1900 Thursday")]
        [InlineData(1.5, "[h]:mm:ss", "36:00:00")]
        [InlineData(0.5000173611, "m:ss.00", "0:01.50")]
        [InlineData(45000, "[$-411]ggge\"年\"m\"月\"d\"日\"", "令和5年3月15日")]
        [InlineData(-1, "yyyy", "########")]
        public void NumberFormatRules(double value, string format, string shown)
        {
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional));
                // formatNo 0 with formatMode true makes the format string decide the result.
                Assert.Equal(shown, Show(x, value, format, 0, true, out int color, out bool isDateTime));
                x.CloseBook(false);
            }
        }
    }
}
