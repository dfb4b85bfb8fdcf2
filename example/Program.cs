/*
 * Builds a workbook, saves it and reads it back. It creates a two-sheet book at the path given as
 * the first argument, or at example.xlsx, names the sheets, then writes, formats and sizes cells
 * on them. It saves with CloseBook(true), and only when ErrorNo shows no error does it reopen the
 * same file with ReadBook. It then prints the first four rows of sheet 0 and the formula in B4.
 */
using System;
using System.Drawing;
using JalvoRia.ExcelCreator;
using JalvoRia.ExcelCreator.Xlsx;

// Creates a book with two named sheets, writes and formats some cells, saves it,
// then reads the saved book back and prints what the cells hold.
class Program
{
    // The component key the ExcelCreator front end hands to XlsxCore.
    const int ComponentKey = 800912677;

    static int Main(string[] args)
    {
        string path = args.Length > 0 ? args[0] : "example.xlsx";

        using (XlsxCore book = new XlsxCore(ComponentKey))
        {
            book.CreateBook(path, 2, xlsxVersion.ExcelOffice2016Transitional);
            // SheetNo selects the sheet that SheetName and the following Cell calls act on, so
            // each name is set right after its sheet is chosen.
            book.SheetNo = 0;
            book.SheetName = "Sales";
            book.SheetNo = 1;
            book.SheetName = "Notes";
            book.SheetNo = 0;

            book.Cell("A1").Str = "Item";
            book.Cell("B1").Str = "Amount";
            book.Cell("A1:B1").FontStyle = FontStyle.Bold;
            book.Cell("A1:B1").BackColor = Color.LightGray;
            book.Cell("A2").Str = "Apples";
            book.Cell("B2").Long = 120;
            book.Cell("A3").Str = "Pears";
            book.Cell("B3").Double = 80.5;
            book.Cell("A4").Str = "Total";
            book.Cell("B4").Func = "=SUM(B2:B3)";
            book.Cell("B2:B4").Format = "#,##0.00";
            book.Cell("A4:B4").LineTop(BorderStyle.Thin, xlColor.Black);
            book.Cell("A1").ColWidth = 20;
            book.SheetNo = 1;
            book.Cell("A1").Str = "Written by the ExcelCreator xlsx engine";
            book.CloseBook(true);
            // The save reports failure through ErrorNo, so it is checked before the file is read
            // back, and the program then returns 1.
            if (book.ErrorNo != ErrorNo.NONE)
            {
                Console.Error.WriteLine("save failed: " + book.ErrorNo);
                return 1;
            }

            book.ReadBook(path);
            book.SheetNo = 0;
            Console.WriteLine("Sheet: " + book.SheetName);
            for (int row = 1; row <= 4; row++)
            {
                Console.WriteLine(book.Cell("A" + row).Str + "\t" + book.Cell("B" + row).Str);
            }
            Console.WriteLine("Formula in B4: " + book.Cell("B4").Formula);
            book.CloseBook(false);
        }
        return 0;
    }
}
