/*
 * These tests parse a fixed styles document into CT_styleSheet, check the decoded font, border and
 * number-format values, and write it back for a structural comparison. The second test searches
 * for keys the sheet lacks. It expects each one appended at the next index, found again at that
 * same index on a repeat search, and still found there after a write-and-reread round trip. Both
 * tests build their sheet through the shared Read and Write helpers and share no state.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using JalvoRia.Xlsx;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>The styles part (xl/styles.xml) read and written through CT_styleSheet.</summary>
    public class StyleSheetTests
    {
        /// <summary>
        /// The same namespace is used for the fixture and passed to SetDefaultElementData, so the
        /// written root element matches the parsed one.
        /// </summary>
        const string Ns = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

        /// <summary>
        /// The fixture holds one custom number format, two fonts and two borders. The second font
        /// and second border carry the non-default values asserted below; format ID 164 sets the
        /// base for the 165 expected later.
        /// </summary>
        const string Styles = "<styleSheet xmlns=\"" + Ns + "\">"
            + "<numFmts count=\"1\"><numFmt numFmtId=\"164\" formatCode=\"#,##0.000\"/></numFmts>"
            + "<fonts count=\"2\">"
            + "<font><sz val=\"11\"/><color theme=\"1\"/><name val=\"Calibri\"/><family val=\"2\"/><scheme val=\"minor\"/></font>"
            + "<font><b/><i val=\"0\"/><u val=\"double\"/><sz val=\"14\"/><color rgb=\"FFFF0000\"/><name val=\"Arial\"/></font>"
            + "</fonts>"
            + "<borders count=\"2\">"
            + "<border><left/><right/><top/><bottom/><diagonal/></border>"
            + "<border diagonalUp=\"1\"><left style=\"thin\"><color indexed=\"64\"/></left><right/><top/><bottom style=\"double\"/><diagonal style=\"hair\"/></border>"
            + "</borders>"
            + "</styleSheet>";

        static CT_styleSheet Read(string xml)
        {
            XmlReader reader = XmlReader.Create(new StringReader(xml));
            // A new XmlReader starts before any node; MoveToContent puts it on the styleSheet
            // element before the constructor reads.
            reader.MoveToContent();
            return new CT_styleSheet(reader, null, false);
        }

        static string Write(CT_styleSheet styleSheet)
        {
            XlsxXml xml = new XlsxXml();
            StringBuilder sb = new StringBuilder();
            using (xml.writer = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                styleSheet.SetDefaultElementData(xml, Ns);
            }
            return sb.ToString();
        }

        [Fact]
        public void ReadsFontsBordersAndFormatsAndWritesThemBack()
        {
            CT_styleSheet styleSheet = Read(Styles);

            FontKey font = ((CT_font)styleSheet.fonts.mainNodeList[1]).fontKey;
            Assert.Equal("Arial", font.name);
            Assert.Equal(14.0, font.attr.sz);
            Assert.Equal(1, font.attr.b);
            Assert.Equal(0, font.attr.i);     // <i val="0"/> is not italic
            Assert.Equal(2, font.attr.u);     // double
            Assert.Equal(0xFFFF0000u, font.attr.col.rgb);
            Assert.Equal(3, ((CT_font)styleSheet.fonts.mainNodeList[0]).fontKey.attr.scheme);   // minor

            BorderKey border = ((CT_border)styleSheet.borders.mainNodeList[1]).borderKey;
            Assert.Equal(2u, border.diagonal);  // diagonalUp
            Assert.Equal(ST_BorderStyle.GetIndex("thin"), border.pos[BorderKey.DEF_BorderIndex_left].styleNo);
            Assert.Equal(ST_BorderStyle.GetIndex("double"), border.pos[BorderKey.DEF_BorderIndex_bottom].styleNo);

            CT_numFmt numFmt = (CT_numFmt)styleSheet.numFmts.mainNodeList[0];
            Assert.Equal(164, numFmt.internalNumFmtId);
            Assert.Equal("#,##0.000", numFmt.numFmtKey.formatCode);

            // The written XML must reproduce every element and attribute of the fixture, not only
            // the values checked above.
            Assert.True(XNode.DeepEquals(XElement.Parse(Styles), XElement.Parse(Write(styleSheet))));
        }

        [Fact]
        public void SearchAddsAMissingStyleOnceAndItReadsBackAsTheSame()
        {
            CT_styleSheet styleSheet = Read(Styles);

            FontKey fontKey = new FontKey();
            ((CT_font)styleSheet.fonts.mainNodeList[0]).fontKey.CopyTo(ref fontKey);
            fontKey.attr.b = 3;                 // a FontStyle value: bold and italic bits
            fontKey.attr.scheme = -1;
            BorderKey borderKey = new BorderKey();
            borderKey.pos[BorderKey.DEF_BorderIndex_top] = BorderDefine.ConvertOldLineStyle(2);
            NumFmtKey numFmtKey = new NumFmtKey();
            numFmtKey.formatCode = "0.0%";

            // The fixture has two fonts and two borders, so a new key lands at index 2; with one
            // number format, the new one is index 1 and gets ID 164 + 1 = 165.
            Assert.Equal(2, styleSheet.fonts.SearchFontNo(fontKey));
            Assert.Equal(2, styleSheet.borders.SearchBorderNo(borderKey));
            Assert.Equal(1, styleSheet.numFmts.SearchNumFmtNo(numFmtKey));
            Assert.Equal(165, ((CT_numFmt)styleSheet.numFmts.mainNodeList[1]).internalNumFmtId);
            // the same keys again find what was added
            Assert.Equal(2, styleSheet.fonts.SearchFontNo(fontKey));
            // A count of 3 shows the repeated search matched the added font instead of appending
            // another.
            Assert.Equal(3, styleSheet.fonts.GetMainChildCount());

            // Added entries must survive writing and parsing: searches return the same indexes and
            // counts are fonts 3, borders 3, formats 2.
            CT_styleSheet reread = Read(Write(styleSheet));
            Assert.Equal(2, reread.fonts.SearchFontNo(fontKey));
            Assert.Equal(2, reread.borders.SearchBorderNo(borderKey));
            Assert.Equal(1, reread.numFmts.SearchNumFmtNo(numFmtKey));
            Assert.Equal(3, reread.fonts.GetMainChildCount());
            Assert.Equal(3, reread.borders.GetMainChildCount());
            Assert.Equal(2, reread.numFmts.GetMainChildCount());
        }
    }
}
