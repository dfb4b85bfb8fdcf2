/*
 * Builds the XML text for the parts a new workbook package starts with. Parts that are the same
 * for each version are fixed strings, and the caller picks the plain or the _S constant. Parts
 * that depend on the chosen xlsxVersion are methods. Each of these methods asks IsStrict for the
 * namespace set and Generation for an index from 0 to 4 into its small per-version tables.
 * Strictness decides namespaces, relationship type names and the workbook's conformance attribute.
 * The generation decides version numbers, theme colours, typefaces and line widths. Nothing is
 * cached, so every call builds a new string.
 */
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 新規ブックの初期パーツ (The parts of a new book, each in its plainest valid ECMA-376 form).
    /// A name ending in _S and a strict xlsxVersion (negative value) give the Strict namespaces.
    /// </summary>
    /// <remarks>
    /// [Content_Types].xml and the workbook's relationships start empty: XlsxBookData.GetElementData adds the
    /// defaults, overrides, styles and theme relationships to an empty part.
    /// </remarks>
    internal static class XlsxInitial
    {
        /// <summary>
        /// Put in front of each XML part built here; its CRLF puts the root element on a line of
        /// its own.
        /// </summary>
        private const string Declaration = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n";

        /// <summary>
        /// Namespaces come in pairs: the plain name is for transitional output and the _S name is
        /// for Strict output.
        /// </summary>
        private const string MainNS = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private const string MainNS_S = "http://purl.oclc.org/ooxml/spreadsheetml/main";
        private const string RelNS = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        private const string RelNS_S = "http://purl.oclc.org/ooxml/officeDocument/relationships";
        private const string DrawingNS = "http://schemas.openxmlformats.org/drawingml/2006/main";
        private const string DrawingNS_S = "http://purl.oclc.org/ooxml/drawingml/main";
        private const string SpreadsheetDrawingNS = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
        private const string SpreadsheetDrawingNS_S = "http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing";

        /// <summary>[Content_Types].xml</summary>
        internal const string Content_Types = Declaration
            + "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"/>";

        /// <summary>An empty relationships part (xl/_rels/workbook.xml.rels, a sheet's or a drawing's .rels)</summary>
        internal const string Relationships = Declaration
            + "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"/>";

        /// <summary>docProps/core.xml</summary>
        internal const string core = Declaration
            + "<cp:coreProperties xmlns:cp=\"http://schemas.openxmlformats.org/package/2006/metadata/core-properties\"/>";

        /// <summary>xl/sharedStrings.xml</summary>
        internal const string sharedString = Declaration + "<sst xmlns=\"" + MainNS + "\"/>";
        /// <summary>
        /// A constant cannot take the version, so the caller chooses between this Strict form and
        /// sharedString.
        /// </summary>
        internal const string sharedString_S = Declaration + "<sst xmlns=\"" + MainNS_S + "\"/>";

        /// <summary>the calculation chain</summary>
        internal const string calcChain = Declaration + "<calcChain xmlns=\"" + MainNS + "\"/>";
        /// <summary>
        /// Strict form of calcChain, chosen by the caller in the same way.
        /// </summary>
        internal const string calcChain_S = Declaration + "<calcChain xmlns=\"" + MainNS_S + "\"/>";

        /// <summary>xl/drawings/drawingN.xml</summary>
        internal const string drawing = Declaration
            + "<xdr:wsDr xmlns:xdr=\"" + SpreadsheetDrawingNS + "\" xmlns:a=\"" + DrawingNS + "\"/>";
        /// <summary>
        /// In the Strict drawing part, the xdr and a prefixes switch to their Strict namespaces
        /// together.
        /// </summary>
        internal const string drawing_S = Declaration
            + "<xdr:wsDr xmlns:xdr=\"" + SpreadsheetDrawingNS_S + "\" xmlns:a=\"" + DrawingNS_S + "\"/>";

        /// <summary>Content type of the printer settings parts (.bin)</summary>
        internal const string printerSettings = "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";

        /// <summary>_rels/.rels</summary>
        internal static string RootRelationships(xlsxVersion v)
        {
            // The relationship namespace is picked once and serves both the workbook and the
            // app-properties types. The core-properties type is the same for both kinds of output.
            string rel = IsStrict(v) ? RelNS_S : RelNS;
            // The ids rId1 to rId3 are fixed. A Strict book spells the app type
            // extendedProperties, and a transitional book spells it extended-properties.
            return Declaration
                + "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                + "<Relationship Id=\"rId1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/>"
                + "<Relationship Id=\"rId2\" Type=\"http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties\" Target=\"docProps/core.xml\"/>"
                + "<Relationship Id=\"rId3\" Type=\"" + rel + (IsStrict(v) ? "/extendedProperties" : "/extended-properties") + "\" Target=\"docProps/app.xml\"/>"
                + "</Relationships>";
        }

        /// <summary>docProps/app.xml: AppVersion tells the Excel version (read by XlsxBookData.GetAppVersion)</summary>
        internal static string app(xlsxVersion v)
        {
            // One entry per generation, indexed by Generation. For example, generation 2 gets
            // 15.0300, while generations 3 and 4 share 16.0300.
            string[] appVersion = { "12.0000", "14.0300", "15.0300", "16.0300", "16.0300" };
            return Declaration
                + "<Properties xmlns=\"" + (IsStrict(v) ? "http://purl.oclc.org/ooxml/officeDocument/extendedProperties"
                    : "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties") + "\">"
                + "<Application>Microsoft Excel</Application>"
                + "<AppVersion>" + appVersion[Generation(v)] + "</AppVersion>"
                + "</Properties>";
        }

        /// <summary>xl/workbook.xml: fileVersion/@lastEdited tells the Excel version; sheets are added by XlsxBookData.CreateNewSheet</summary>
        internal static string workbook(xlsxVersion v)
        {
            // There are five entries to match Generation's range. Generations 2 and 3 share 6 here
            // and differ in AppVersion, while 3 and 4 share AppVersion and differ here (6 against
            // 7).
            string[] lastEdited = { "4", "5", "6", "6", "7" };
            // The same value goes into both lastEdited and lowestEdited.
            string edited = lastEdited[Generation(v)];
            // conformance="strict" is written only when IsStrict holds; sheets and calcPr start
            // empty.
            return Declaration
                + "<workbook xmlns=\"" + (IsStrict(v) ? MainNS_S : MainNS) + "\" xmlns:r=\"" + (IsStrict(v) ? RelNS_S : RelNS) + "\""
                + (IsStrict(v) ? " conformance=\"strict\"" : "") + ">"
                + "<fileVersion appName=\"xl\" lastEdited=\"" + edited + "\" lowestEdited=\"" + edited + "\"/>"
                + "<bookViews><workbookView/></bookViews>"
                + "<sheets/><calcPr/>"
                + "</workbook>";
        }

        /// <summary>xl/worksheets/sheetN.xml</summary>
        internal static string worksheet(xlsxVersion v)
        {
            // The children keep the worksheet schema's sequence: sheetViews, sheetFormatPr,
            // sheetData, pageMargins. workbookViewId 0 points at the single workbookView that
            // workbook() writes.
            return Declaration
                + "<worksheet xmlns=\"" + (IsStrict(v) ? MainNS_S : MainNS) + "\" xmlns:r=\"" + (IsStrict(v) ? RelNS_S : RelNS) + "\">"
                + "<sheetViews><sheetView workbookViewId=\"0\"/></sheetViews>"
                + "<sheetFormatPr defaultRowHeight=\"15\"/>"
                + "<sheetData/>"
                + "<pageMargins left=\"0.7\" right=\"0.7\" top=\"0.75\" bottom=\"0.75\" header=\"0.3\" footer=\"0.3\"/>"
                + "</worksheet>";
        }

        /// <summary>xl/styles.xml: the default font, the two required fills, an empty border, the Normal style</summary>
        internal static string styles(xlsxVersion v)
        {
            // Each count matches its list and each id is 0. The one cellXfs entry takes xfId 0,
            // the only cellStyleXfs entry, which the Normal cellStyle also names.
            return Declaration
                + "<styleSheet xmlns=\"" + (IsStrict(v) ? MainNS_S : MainNS) + "\">"
                + "<fonts count=\"1\"><font><sz val=\"11\"/><color theme=\"1\"/><name val=\"Calibri\"/><family val=\"2\"/><scheme val=\"minor\"/></font></fonts>"
                + "<fills count=\"2\"><fill><patternFill patternType=\"none\"/></fill><fill><patternFill patternType=\"gray125\"/></fill></fills>"
                + "<borders count=\"1\"><border><left/><right/><top/><bottom/><diagonal/></border></borders>"
                + "<cellStyleXfs count=\"1\"><xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\"/></cellStyleXfs>"
                + "<cellXfs count=\"1\"><xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\" xfId=\"0\"/></cellXfs>"
                + "<cellStyles count=\"1\"><cellStyle name=\"Normal\" xfId=\"0\" builtinId=\"0\"/></cellStyles>"
                + "<dxfs count=\"0\"/>"
                + "<tableStyles count=\"0\" defaultTableStyle=\"TableStyleMedium2\" defaultPivotStyle=\"PivotStyleLight16\"/>"
                + "</styleSheet>";
        }

        /// <summary>
        /// xl/theme/theme1.xml: the Office theme of the version (2007/2010, 2013, 2016 and later),
        /// with its colour scheme, font scheme and a plain format scheme (three of each style)
        /// </summary>
        internal static string theme(xlsxVersion v)
        {
            // Worked out once; every version-dependent choice below reads it.
            int generation = Generation(v);
            // dk2, lt2, accent1-6, hlink, folHlink
            string[] colors = generation < 2
                ? new string[] { "1F497D", "EEECE1", "4F81BD", "C0504D", "9BBB59", "8064A2", "4BACC6", "F79646", "0000FF", "800080" }
                : new string[] { "44546A", "E7E6E6", generation < 3 ? "5B9BD5" : "4472C4", "ED7D31", "A5A5A5", "FFC000", generation < 3 ? "4472C4" : "5B9BD5", "70AD47", "0563C1", "954F72" };
            // names and colors are parallel arrays of ten. The loop runs over names.Length and
            // reads colors at the same i, so both must keep the same length and order. From
            // generation 2 on, accent1 and accent5 trade values between generation 2 and
            // generation 3 and later.
            string[] names = { "dk2", "lt2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hlink", "folHlink" };
            // Three widths, one for each line style. Every value from generation 2 on is smaller
            // than the matching value before it.
            string[] lineWidths = generation < 2 ? new string[] { "9525", "25400", "38100" } : new string[] { "6350", "12700", "19050" };
            // phClr is DrawingML's placeholder colour, filled in by whatever uses the style, so
            // one string serves every fill slot.
            string solidFill = "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>";

            // dk1 and lt1 are system colours that are the same in every generation, so they stay
            // outside the arrays.
            string clrScheme = "<a:clrScheme name=\"Office\">"
                + "<a:dk1><a:sysClr val=\"windowText\" lastClr=\"000000\"/></a:dk1>"
                + "<a:lt1><a:sysClr val=\"window\" lastClr=\"FFFFFF\"/></a:lt1>";
            for (int i = 0; i < names.Length; i++)
            {
                // For example, i = 0 in generation 0 writes <a:dk2><a:srgbClr
                // val="1F497D"/></a:dk2>.
                clrScheme += "<a:" + names[i] + "><a:srgbClr val=\"" + colors[i] + "\"/></a:" + names[i] + ">";
            }
            clrScheme += "</a:clrScheme>";

            // The major Latin typeface changes at generation 2, and both Japanese-script typefaces
            // change at generation 3. The ea and cs typefaces are left empty.
            string fontScheme = "<a:fontScheme name=\"Office\">"
                + "<a:majorFont><a:latin typeface=\"" + (generation < 2 ? "Cambria" : "Calibri Light") + "\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/>"
                + "<a:font script=\"Jpan\" typeface=\"" + (generation < 3 ? "ＭＳ Ｐゴシック" : "游ゴシック Light") + "\"/></a:majorFont>"
                + "<a:minorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/>"
                + "<a:font script=\"Jpan\" typeface=\"" + (generation < 3 ? "ＭＳ Ｐゴシック" : "游ゴシック") + "\"/></a:minorFont>"
                + "</a:fontScheme>";

            // The fill list is three identical placeholder fills.
            string fmtScheme = "<a:fmtScheme name=\"Office\">"
                + "<a:fillStyleLst>" + solidFill + solidFill + solidFill + "</a:fillStyleLst>"
                + "<a:lnStyleLst>";
            // One a:ln per width, so lnStyleLst gets three entries in the order of lineWidths.
            for (int i = 0; i < lineWidths.Length; i++)
            {
                fmtScheme += "<a:ln w=\"" + lineWidths[i] + "\">" + solidFill + "</a:ln>";
            }
            // The effect styles are three empty effect lists, and the background fills repeat the
            // placeholder fill, so each list has three entries.
            fmtScheme += "</a:lnStyleLst>"
                + "<a:effectStyleLst><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle></a:effectStyleLst>"
                + "<a:bgFillStyleLst>" + solidFill + solidFill + solidFill + "</a:bgFillStyleLst>"
                + "</a:fmtScheme>";

            // The parts are joined in the order themeElements requires: colour scheme, font
            // scheme, then format scheme.
            return Declaration
                + "<a:theme xmlns:a=\"" + (IsStrict(v) ? DrawingNS_S : DrawingNS) + "\" name=\"Office Theme\">"
                + "<a:themeElements>" + clrScheme + fontScheme + fmtScheme + "</a:themeElements>"
                + "</a:theme>";
        }

        /// <summary>Strict versions have negative values</summary>
        private static bool IsStrict(xlsxVersion v)
        {
            // Any value below zero counts as Strict; zero and every positive value count as
            // transitional.
            return (int)v < 0;
        }

        /// <summary>0: Excel 2007, 1: 2010, 2: 2013, 3: 2016, 4: 2019</summary>
        private static int Generation(xlsxVersion v)
        {
            // Returns only 0 to 4, which matches the five entries of appVersion and lastEdited, so
            // those lookups stay in range.
            switch (v)
            {
                case xlsxVersion.ExcelOffice2010Transitional:
                    return 1;
                case xlsxVersion.ExcelOffice2013Transitional:
                // The Strict and transitional members of the same year share a generation.
                case xlsxVersion.ExcelCreator2013Strict:
                    return 2;
                case xlsxVersion.ExcelOffice2016Transitional:
                case xlsxVersion.ExcelCreator2016Strict:
                    return 3;
                case xlsxVersion.ExcelOffice2019Transitional:
                case xlsxVersion.ExcelCreator2019Strict:
                    return 4;
                // Any version not listed above gets index 0, the oldest settings.
                default:
                    return 0;
            }
        }
    }
}
