/*
 * Writes one cell value through each setter (string, long, double, Int64, object and formula) and
 * checks each one after saving and reading the book back. This is done once with the book saved to
 * a file path and once to a MemoryStream. A second test checks that a cell write before any book
 * is open sets ErrorNo to NOT_EXISTS_BOOK. It also checks that CreateBook with an empty file name
 * returns -1 and sets E_FILE_NAME_NAK.
 */
using System;
using System.IO;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>Create a book, write to it and save it, to a file or a Stream.</summary>
    public class CoreTests
    {
        static void WriteValues(XlsxCore x)
        {
            x.Cell("A1").Str = "text";
            x.Cell("A2").Long = 42;
            x.Cell("A3").Double = 2.5;
            // 5000000000 is above int's range, so it can only come back intact through the Int64
            // path.
            x.Cell("A4").Int64 = 5000000000L;
            x.Cell("A5").Value = "object";
            x.Cell("A6").Func = "=A2*2";
        }

        static void CheckValues(XlsxCore x)
        {
            Assert.Equal("text", x.Cell("A1").Str);
            Assert.Equal(42, x.Cell("A2").Long);
            Assert.Equal(2.5, x.Cell("A3").Double);
            Assert.Equal(5000000000L, x.Cell("A4").Int64);
            Assert.Equal("object", x.Cell("A5").Value);
            // The formula is written with a leading '=', and TrimStart lets the check pass whether
            // Formula returns it with or without one.
            Assert.Equal("A2*2", x.Cell("A6").Formula.TrimStart('='));
        }

        [Fact]
        public void CreateBookToFileAndToStreamReadsBack()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional));
                WriteValues(x);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                // The same XlsxCore is reused after CloseBook(true), so closing must leave it
                // ready for another ReadBook.
                Assert.Equal(0, x.ReadBook(path));
                CheckValues(x);
                x.CloseBook(false);
            }

            string copy = Books.NewPath();
            using (MemoryStream ms = new MemoryStream())
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(ms, 1, xlsxVersion.ExcelOffice2016Transitional));
                WriteValues(x);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                // ReadBook is called with a path here, so the stream's bytes are copied to a file
                // first.
                File.WriteAllBytes(copy, ms.ToArray());

                Assert.Equal(0, x.ReadBook(copy));
                CheckValues(x);
                x.CloseBook(false);
            }
        }

        [Fact]
        public void CallBeforeAnyBookIsOpenSetsErrorNo()
        {
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.Cell("A1").Str = "no book";
                Assert.Equal(ErrorNo.NOT_EXISTS_BOOK, x.ErrorNo);
                Assert.Equal(-1, x.CreateBook("", 1, xlsxVersion.ExcelOffice2016Transitional));
                Assert.Equal(ErrorNo.E_FILE_NAME_NAK, x.ErrorNo);
            }
        }
    }
}
