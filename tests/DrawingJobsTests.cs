/*
 * Tests pictures and shapes through XlsxCore. Calling Cell with a range before AddImage, AddLine,
 * AddShape or AddTextBox gives the area the drawing is placed in. Image names, shape counts and
 * shape data are read before saving and again after reading the book back. The theory checks that
 * ImageFileNonDeleteMode decides whether the picture's xl/media file survives DeleteSheet, while
 * the drawing part is dropped in both modes. The last test drives each drawing error case and
 * checks it ends in ErrorNo, not in an exception.
 */
using System;
using System.IO;
using System.IO.Compression;
using JalvoRia.Xlsx;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>Pictures and shapes.</summary>
    public class DrawingJobsTests
    {
        // 1x1 の赤い PNG
        internal static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");

        [Fact]
        public void PicturesAndShapes()
        {
            string path = Books.NewPath();
            string png = Books.NewPath(".png");
            File.WriteAllBytes(png, Png);
            // fillColor 0x123456 has three different bytes, so the byte swap seen when it is read
            // back as 0x563412 cannot be mistaken for the same value.
            DrawValue dv = new DrawValue { lineColor = 0xFF0000, fillColor = 0x123456, lineStyle = 1, fontPoint = 1100, textAlign = 1 };
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                Assert.Equal(0, x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional));
                // Without a cell chosen first, AddShape sets ErrorNo.IndexRange, as the error test
                // below shows.
                x.Cell("B2:C4");
                x.AddImage(png, 0, 0, 0, 0, -1, -1, dv, 0, 0, "pic1");
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.Cell("E2:F4");
                x.AddImage(png, 0, 0, 0, 0, -1, -1, dv, 0, 0, "pic2");
                // ImageNames lists the pictures in the order they were added.
                Assert.Equal(new[] { "pic1", "pic2" }, x.ImageNames());
                x.DeleteImage("pic1");
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                Assert.Equal(new[] { "pic2" }, x.ImageNames());
                int count = 0, pos = 0, type = 0;
                // The count is 1 because pic1 was deleted and pic2 is the only drawing so far.
                x.GetShapeCount(ref count, ref pos);
                Assert.Equal(1, count);
                SHAPEDATA sd = new SHAPEDATA();
                SHAPEPOSITION sp = new SHAPEPOSITION();
                x.GetShapeData(0, ref sd, ref sp);
                Assert.Equal("pic2", sd.name);
                x.Cell("B6:D8");
                x.AddLine(1, 0, 0, 0, 0, -1, -1, dv, 0);
                x.Cell("E6:F8");
                x.AddShape(5, 0, 0, 0, 0, -1, -1, dv, 0);
                x.Cell("B10:D12");
                x.AddTextBox(5, "hello", 0, 0, 0, 0, -1, -1, dv, 0);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);

                Assert.Equal(0, x.ReadBook(path));
                x.GetShapeCount(ref count, ref pos);
                // After reopening, the four drawings are pic2, the line, the shape and the text
                // box, and GetShapeData indexes follow that order.
                Assert.Equal(4, count);
                x.GetShapeType(ref type, ref pos);
                Assert.Equal(1, pos);
                x.GetShapeData(0, ref sd, ref sp);
                Assert.True(sd.isImage);
                // The picture's bytes come back equal to the file that was added.
                Assert.Equal(Png, sd.image);
                Assert.Equal("pic2", sd.name);
                // pic2 was anchored at E2, so its start is column E = 4 and row 2 = 1, counted
                // from 0.
                Assert.Equal(new[] { 4, 1 }, new[] { sp.sx, sp.sy });
                // Index 2 is the AddShape drawing, so its type is the 5 passed in.
                x.GetShapeData(2, ref sd, ref sp);
                Assert.Equal(5, sd.shapeType);
                Assert.Equal(0x563412, sd.fillColor);    // 0xRRGGBB で書き、COLORREF で読む
                Assert.False(sd.isTextBox);
                x.GetShapeData(3, ref sd, ref sp);
                Assert.True(sd.isTextBox);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.CloseBook(false);
            }
        }

        // ImageFileNonDeleteMode: シートを削除しても画像ファイル (xl/media) は残す / 消す
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DeleteSheetKeepsImageFileOnlyInNonDeleteMode(bool mode)
        {
            string template = Books.NewPath();
            string png = Books.NewPath(".png");
            File.WriteAllBytes(png, Png);
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                // The book has two sheets, and SheetNo = 1 puts the picture on the second.
                x.CreateBook(template, 2, xlsxVersion.ExcelOffice2016Transitional);
                x.SheetNo = 1;
                x.Cell("B2:C4");
                x.AddImage(png, 0, 0, 0, 0, -1, -1, new DrawValue(), 0, 0, "pic");
                x.CloseBook(true);

                string path = Books.NewPath();
                // OpenBook reads the template and saves the result to path on CloseBook(true).
                Assert.Equal(0, x.OpenBook(path, template));
                // The mode is set before DeleteSheet so that it applies to that deletion.
                x.ImageFileNonDeleteMode = mode;
                x.DeleteSheet(1, 1);
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                using (ZipArchive zip = ZipFile.OpenRead(path))
                {
                    // The image file is kept only when the mode is true.
                    Assert.Equal(mode, zip.GetEntry("xl/media/image1.png") != null);
                    // The drawing part is gone in both modes.
                    Assert.Null(zip.GetEntry("xl/drawings/drawing1.xml"));
                }
            }
        }

        [Fact]
        public void DrawingErrorsEndInErrorNo()
        {
            string png = Books.NewPath(".png");
            File.WriteAllBytes(png, Png);
            DrawValue dv = new DrawValue();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                // No book is open yet, so AddShape only sets NOT_EXISTS_BOOK.
                x.AddShape(5, 0, 0, 0, 0, -1, -1, dv, 0);
                Assert.Equal(ErrorNo.NOT_EXISTS_BOOK, x.ErrorNo);
                x.CreateBook(Books.NewPath(), 1, xlsxVersion.ExcelOffice2016Transitional);
                // 図形のないシート、範囲外の番号
                Assert.Null(x.ImageNames());
                // count starts at -1, so the 0 read back shows GetShapeCount wrote it.
                int count = -1, pos = -1;
                x.GetShapeCount(ref count, ref pos);
                Assert.Equal(0, count);
                SHAPEDATA sd = new SHAPEDATA();
                SHAPEPOSITION sp = new SHAPEPOSITION();
                // An index past the last shape leaves sd.name null and sets no error.
                x.GetShapeData(3, ref sd, ref sp);
                Assert.Null(sd.name);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
                x.AddShape(5, 0, 0, 0, 0, -1, -1, dv, 0);     // セル未指定
                Assert.Equal(ErrorNo.IndexRange, x.ErrorNo);
                x.Cell("B2");
                x.AddImage(png + ".none", 0, 0, 0, 0, -1, -1, dv, 0, 0, "pic");
                // A path that does not exist gives FileNotFound.
                Assert.Equal(ErrorNo.FileNotFound, x.ErrorNo);
                x.AddImage(png, 0, 0, 0, 0, -1, -1, dv, 0, 0, "pic");
                x.AddImage(png, 0, 0, 0, 0, -1, -1, dv, 0, 0, "pic");
                // A second picture with the same name gives ExpDefInvalid.
                Assert.Equal(ErrorNo.ExpDefInvalid, x.ErrorNo);
                x.DeleteImage("none");
                // Deleting a name that no picture has gives ExpNameNot.
                Assert.Equal(ErrorNo.ExpNameNot, x.ErrorNo);
                x.CloseBook(false);
            }
        }
    }
}
