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

        [Fact]
        public void AttrProbe()
        {
            string path = "/tmp/j1516/attr.xlsx";
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional);
                x.Cell("A1").Str = "a";
                x.HorizontalAlignment = HorizontalAlignment.Center;
                x.VerticalAlignment = VerticalAlignment.Top;
                x.WrapText = true;
                x.Orientation = Orientation.EXCEL_ORI_VERTICAL;
                x.Locked = false;
                x.FontStyle = FontStyle.Strike | FontStyle.Superscript;
                x.FontULine = FontULine.Double;
                x.Cell("A2").Str = "b";
                x.Pattern = Pattern.MediumGray;
                x.ForeColor = System.Drawing.Color.FromArgb(0x11, 0x22, 0x33);
                x.BackColor = System.Drawing.Color.FromArgb(0x44, 0x55, 0x66);
                x.Cell("A3").Str = "c";
                x.BackColor2 = xlColor.Red;
                x.CloseBook(true);
                o.WriteLine("save " + x.ErrorNo);
                x.ReadBook(path);
                foreach (string c in new[] { "A1", "A2", "A3", "B9" })
                {
                    CellAttrInfo a = new CellAttrInfo();
                    int no = x.Cell(c).AttrNo;
                    x.GetAttr(no, ref a);
                    o.WriteLine($"{c} xf={no} alc={a.alc} alcV={a.alcV} wrap={a.fWrap} alcO={a.alcO} trot={a.trot} locked={a.fLocked} hidden={a.fHidden} fls={a.fls} fore={a.icvFore:X} back={a.icvBack:X} ifnt={a.ifnt} err={x.ErrorNo}");
                    string fn = null; double fp = 0; int fc = 0, fs = 0, fu = 0;
                    x.GetFont(a.ifnt, ref fn, ref fp, ref fc, ref fs, ref fu);
                    o.WriteLine($"   font {fn} {fp} {fc:X} {fs} {fu}");
                }
                o.WriteLine("back A3 " + x.Cell("A3").BackColor + " " + x.Cell("A3").BackColor2 + " locked A1 " + x.Cell("A1").Locked);
                x.CloseBook(false);
            }
        }
    }
}
