using System;
using System.IO;
using System.IO.Compression;
using JalvoRia.Xlsx;
using Xunit;
using Xunit.Abstractions;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    public class Scratch1516Tests
    {
        readonly ITestOutputHelper o;
        public Scratch1516Tests(ITestOutputHelper o) { this.o = o; }
        static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");

        [Fact]
        public void Scenarios()
        {
            string png = Books.NewPath(".png");
            File.WriteAllBytes(png, Png);
            DrawValue dv = new DrawValue { lineColor = 0xFF0000, fillColor = 0x00FF00 };
            string t = "/tmp/j1516/t.xlsx", o2 = "/tmp/j1516/o2.xlsx", s3 = "/tmp/j1516/s3.xlsx";
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.CreateBook(t, 2, xlsxVersion.ExcelOffice2016Transitional);
                x.Cell("B2");
                x.AddImage(png, 0, 0, 0, 0, 100, 50, dv, 0, 0, "p1");
                o.WriteLine("a " + x.ErrorNo);
                x.Cell("B8");
                x.AddImage(png, 0, 0, 0, 0, 100, 50, dv, 0, 1, "p2");   // other sheet
                o.WriteLine("b " + x.ErrorNo + " " + string.Join(",", x.ImageNames()));
                x.SheetNo = 1;
                o.WriteLine("b2 " + string.Join(",", x.ImageNames() ?? new string[0]));
                x.SheetNo = 0;
                x.CloseBook(true);
                o.WriteLine("c " + x.ErrorNo);

                x.OpenBook(o2, t);
                o.WriteLine("d " + x.ErrorNo + " " + string.Join(",", x.ImageNames()));
                x.Cell("D2");
                x.AddImage(png, 0, 0, 0, 0, 100, 50, dv, 0, 0, "p3");
                x.AddShape(35, 0, 0, 0, 0, 80, 40, dv, 0);
                x.DeleteImage("p1");
                o.WriteLine("e " + x.ErrorNo + " " + string.Join(",", x.ImageNames()));
                x.CloseBook(true);
                o.WriteLine("f " + x.ErrorNo);
                x.ReadBook(o2);
                int c = 0, p = 0; x.GetShapeCount(ref c, ref p);
                o.WriteLine("g " + c + " " + string.Join(",", x.ImageNames()));
                for (int i = 0; i < c; i++) { SHAPEDATA sd = new SHAPEDATA(); SHAPEPOSITION sp = new SHAPEPOSITION(); x.GetShapeData(i, ref sd, ref sp);
                  o.WriteLine($"  {i} {sd.name} type={sd.shapeType} img={sd.isImage} tb={sd.isTextBox} {sp.sx},{sp.sxh},{sp.sy},{sp.syv} - {sp.ex},{sp.exh},{sp.ey},{sp.eyv} fill={sd.fillColor:X} line={sd.lineColor:X}"); }
                x.CloseBook(false);
            }
            using (MemoryStream ms = new MemoryStream())
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.CreateBook(ms, 1, xlsxVersion.ExcelOffice2016Transitional);
                x.Cell("B2");
                x.AddTextBox(1, "tb", 0, 0, 0, 0, 100, 50, dv, 0);
                x.CloseBook(true);
                o.WriteLine("h " + x.ErrorNo);
                File.WriteAllBytes(s3, ms.ToArray());
            }
        }
    }
}
