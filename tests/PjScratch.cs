using System;
using System.Reflection;
using Xunit;
using Xunit.Abstractions;
using JalvoRia.Xlsx;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    public class PjScratch
    {
        readonly ITestOutputHelper o;
        public PjScratch(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Dbg()
        {
            string path = Books.NewPath();
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                x.CreateBook(path, 1, xlsxVersion.ExcelOffice2016Transitional);
                x.Cell("A1").Double = 1;
                x.Cell("A3").Func2("=A1*2", 0.6);
                object info = typeof(XlsxCore).GetField("xlsxBookInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(x);
                XlsxBookData bd = (XlsxBookData)info.GetType().GetField("xlsxBookData", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(info);
                var cc = bd.xlsxCalcChain.calcChain;
                o.WriteLine($"sorted={cc.sorted} search={cc.searchTable.Count} main={cc.mainNodeList.Count}");
                foreach (var n in cc.mainNodeList) { var c2 = (CT_c2)n; o.WriteLine($"{c2.rx},{c2.ry},{c2.internali} org={c2.orgTblNo} cell={(c2.formulaCell==null?"null":"set")} f={(c2.formulaCell?.f==null?"null":"f")} v={(c2.formulaCell?.v==null?"null":"v")}"); }
                x.InitFormulaAnswer = true;
                x.CloseBook(true);
            }
            using (var z = System.IO.Compression.ZipFile.OpenRead(path)) using (var r = new System.IO.StreamReader(z.GetEntry("xl/worksheets/sheet1.xml").Open())) o.WriteLine(r.ReadToEnd());
        }
    }
}
