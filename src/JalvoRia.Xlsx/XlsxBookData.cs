/*
 * Holds the in-memory model of one spreadsheet package and keeps its parts consistent with each
 * other. GetElementData reads a zip wrapper: it requires the content types, root relationships and
 * workbook entries, parses the workbook, creates one placeholder per listed sheet, and fills the
 * placeholders by walking the workbook relationships. SetElementData writes the workbook, sheets,
 * styles, shared strings, calc chain, content types, relationships and custom properties back
 * through their own SetElementData calls. In between, the create, copy, rename and delete
 * operations update several structures together: the positional sheet list, the name-sorted search
 * table, the workbook sheet nodes, relationships, content-type overrides, defined names and the
 * calculation chain. Styles, shared strings, the calc chain and defined names are created lazily
 * on first use.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Derives from SortArray so that BinarySearch and SortedAddChild can work on searchTable
    /// through ChildCompare at the end of the class, which orders sheets by name and ignores case.
    /// </summary>
    internal class XlsxBookData : SortArray<XlsxSheetData>
    {
        /// <summary>
        /// Holds the sheets in workbook order. A position in this list matches the position in
        /// workbook.sheets.mainNodeList and the tab indices read by GetActiveSheet and
        /// GetFirstSheet, so inserts and removals must touch both lists at the same index.
        /// </summary>
        internal List<XlsxSheetData> sheetDataList = new List<XlsxSheetData>();
        /// <summary>
        /// GetElementData locates these zip entries. The content types, root relationships and
        /// workbook entries are required. The core, app and theme entries may be missing; a missing
        /// theme is replaced from a template.
        /// </summary>
        internal XmlsEntry xmlContent_Types;
        internal XmlsEntry xmlRels;
        internal XmlsEntry xmlApp;
        internal XmlsEntry xmlCore;
        internal XmlsEntry xmlWorkbook;
        internal XmlsEntry xmlTheme;
        /// <summary>
        /// LoadRelationships sets this entry, and SetElementData writes the workbook relationships
        /// back into it.
        /// </summary>
        internal XmlsEntry xmlRelsWorkbook;
        internal XlsxStyles xlsxStyles;
        internal XlsxSharedStrings xlsxSharedStrings;
        internal XlsxCalcChain xlsxCalcChain;
        internal XlsxCustom xlsxCustom;
        internal CT_Types contentTypes;
        internal CT_workbook workbook;
        internal CT_app app;
        internal CT_Relationships rootRelationships;
        /// <summary>
        /// GetElementData sets bit 256 when the workbook has a definedNames element.
        /// </summary>
        internal uint validEntryFlags;
        /// <summary>
        /// Bits collected from the extensions of the content-type Default elements. GetElementData
        /// resets the field to 0 before each scan.
        /// </summary>
        internal uint validContentTypeFlags;
        /// <summary>
        /// Highest table id seen so far. The value -1 means the zip has not yet been scanned; see
        /// GetNextTableIdNo.
        /// </summary>
        internal int tableId_max = -1;
        /// <summary>
        /// Scheme colour values indexed like ST_SchemeColorVal. GetElementData fills the array with
        /// the built-in values and then runs the theme import; Dispose sets it back to null.
        /// </summary>
        internal int[] themeSchemeColorVal;
        /// <summary>
        /// When true, DeleteSheet and DeleteRelation keep any part whose relationship type equals
        /// the transitional image type, and drop only the relationship node.
        /// </summary>
        internal bool imageFileNonDeleteMode = true;
        /// <summary>
        /// Largest worksheet maxShapeId found while loading. A copied sheet that has shapes gets
        /// SetShapeId called with this value.
        /// </summary>
        internal int maxShapeId;
        /// <summary>
        /// The maximum vmlDataNo and maxVmlId found over every vmlDrawing entry, gathered at the
        /// end of GetElementData.
        /// </summary>
        internal int maxVmlDataNo;
        internal int maxDrawingId;
        internal int maxVmlId;
        /// <summary>
        /// Package that every Search, Append, Copy and Remove helper goes through. GetElementData
        /// sets it, so that method must run before any method that adds or removes entries.
        /// </summary>
        internal XlsxZip baseXlsxZip;
        /// <summary>
        /// Static, so in SHARED name mode every instance reads and writes the same keyword and the
        /// same insert mode.
        /// </summary>
        static string sharedKeyword = "**";
        /// <summary>
        /// Keyword of this instance, used whenever varNameMode is not SHARED.
        /// </summary>
        string keyword = "**";
        static int sharedInsertMode = 0;
        int insertMode;
        /// <summary>
        /// Chooses between the static shared settings and this instance's own keyword and insert
        /// mode. Until SetVarNameMode is called, the field holds the enum's default value.
        /// </summary>
        VarNameMode varNameMode;
        /// <summary>
        /// Contains the same sheet objects as sheetDataList, but sorted by ChildCompare (name,
        /// ignoring case) for binary search. Every add, rename and delete must update both lists.
        /// </summary>
        internal List<XlsxSheetData> searchTable = new List<XlsxSheetData>();
        /// <summary>
        /// Each array has four name slots. The constructor fills slots 0 and 3 and leaves slots 1
        /// and 2 as empty strings.
        /// </summary>
        internal string[] themeMajorFontName = new string[4];
        internal string[] themeMinorFontName = new string[4];
        internal XlsxClipData clipData = new XlsxClipData();
        /// <summary>
        /// Set when the workbook has a valid conformance attribute. It selects the strict or
        /// transitional relationship namespace prefix and templates used throughout the class.
        /// </summary>
        internal bool isStrict;
        internal bool isChangeName;

        /// <summary>
        /// The nonzero values 1, 2 and 4 are distinct bits and can be combined with OR;
        /// VAR_MODE_ALL is 0 and sets no bit.
        /// </summary>
        internal const int VAR_MODE_ALL = 0;
        internal const int VAR_MODE_INVALID_ANSER = 1;
        internal const int VAR_MODE_INVALID_TEXTBOX = 2;
        internal const int VAR_MODE_INVALID_CELLTEXT = 4;

        /// <summary>
        /// Sets only the default theme font names. Everything else waits for GetElementData, which
        /// most other members need because they dereference workbook, contentTypes or baseXlsxZip.
        /// </summary>
        public XlsxBookData()
        {
            themeMajorFontName[0] = "Cambria";
            themeMajorFontName[1] = "";
            themeMajorFontName[2] = "";
            themeMajorFontName[3] = "ＭＳ Ｐゴシック";

            themeMinorFontName[0] = "Calibri";
            themeMinorFontName[1] = "";
            themeMinorFontName[2] = "";
            themeMinorFontName[3] = "ＭＳ Ｐゴシック";
        }

        /// <summary>
        /// Ordinal prefix test against the keyword active for the current mode. With key "**", the
        /// input "**Total" matches and "*Total" does not. Null or empty input returns false, and
        /// input shorter than the key compares unequal.
        /// </summary>
        internal bool IsKeyword(string s)
        {
            string key;
            key = varNameMode == VarNameMode.SHARED ? sharedKeyword : keyword;

            if (string.IsNullOrEmpty(s) == true) return false;
            if (string.Compare(s, 0, key, 0, key.Length, StringComparison.Ordinal) != 0) return false;

            return true;
        }

        /// <summary>
        /// Returns the static keyword in SHARED mode, otherwise the keyword of this instance.
        /// </summary>
        internal String GetKeyword()
        {
            if (varNameMode != VarNameMode.SHARED) return keyword;
            return sharedKeyword;
        }


        /// <summary>
        /// Null or empty input is ignored and leaves the current keyword in place. Otherwise the
        /// keyword of whichever mode is active is replaced.
        /// </summary>
        internal void SetKeyword(String s)
        {
            if (string.IsNullOrEmpty(s)) return;
            if (varNameMode == VarNameMode.SHARED) sharedKeyword = s;
            else keyword = s;
            return;
        }

        /// <summary>
        /// Unlike SetKeyword, this always writes the static keyword, regardless of mode and without
        /// the empty check. The change affects every instance that runs in SHARED mode.
        /// </summary>
        internal static void SetSharedKeyword(String s)
        {
            sharedKeyword = s;
            return;
        }

        internal int GetInsertMode()
        {
            if (varNameMode != VarNameMode.SHARED) return insertMode;
            return sharedInsertMode;
        }

        /// <summary>
        /// Stores the mode value as given, without any range check, in the static or instance slot
        /// depending on varNameMode.
        /// </summary>
        internal void SetInsertMode(int mode)
        {
            if (varNameMode == VarNameMode.SHARED) sharedInsertMode = mode;
            else insertMode = mode;
            return;
        }

        internal static void SetSharedInsertMode(int mode)
        {
            sharedInsertMode = mode;
            return;
        }

        internal VarNameMode GetVarNameMode()
        {
            return varNameMode;
        }

        internal void SetVarNameMode(VarNameMode value)
        {
            varNameMode = value;
        }

        #region Dispose
        /// <summary>
        /// Disposes each sheet and then clears and nulls both sheet lists. After that it disposes
        /// the workbook, styles, content types, shared strings, calc chain and custom properties.
        /// The disposed flag turns a repeated call into a no-op. With disposing false, only the
        /// flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing )
                {
                    {
                        int n = sheetDataList.Count;
                        for (int i = 0; i < n; i++)
                        {
                            sheetDataList[i].Dispose();
                        }
                        sheetDataList.Clear();
                        sheetDataList = null;
                        searchTable.Clear();
                        searchTable = null;
                    }
                    if (workbook != null)
                    {
                        workbook.Dispose();
                        workbook = null;
                    }
                    if (xlsxStyles != null)
                    {
                        xlsxStyles.Dispose();
                        xlsxStyles = null;
                    }
                    if (contentTypes != null)
                    {
                        contentTypes.Dispose();
                        contentTypes = null;
                    }
                    if (xlsxSharedStrings != null)
                    {
                        xlsxSharedStrings.Dispose();
                        xlsxSharedStrings = null;
                    }
                    if (xlsxCalcChain != null)
                    {
                        xlsxCalcChain.Dispose();
                        xlsxCalcChain = null;
                    }
                    if (xlsxCustom != null)
                    {
                        xlsxCustom.Dispose();
                        xlsxCustom = null;
                    }
                    themeSchemeColorVal = null;
                }
                this.disposed = true;
            }
        }
        #endregion

        #region Init
        private void Init()
        {
        }
        #endregion

        #region CopySheet
        /// <summary>
        /// Copying is CreateNewSheet called with a source name; a null newSheetName receives a
        /// generated name.
        /// </summary>
        internal bool CopySheet(string sourceSheetName, string newSheetName, int insertPosition)
        {
            return CreateNewSheet(newSheetName, insertPosition, sourceSheetName);
        }
        #endregion

        #region CreateNewSheetName
        /// <summary>
        /// Uses the current maxSheetId, so a caller that has just incremented it (as CreateNewSheet
        /// does) gets the matching number: maxSheetId 4 gives "Sheet4".
        /// </summary>
        internal String CreateNewSheetName()
        {
            string sheetName;
            sheetName = string.Format("Sheet{0}", workbook.sheets.maxSheetId);
            return sheetName;
        }
        #endregion

        #region LinkOfSheetInfomation
        /// <summary>
        /// Points the sheet, its worksheet and its sheetData back at this book and sheet. It also
        /// parses ownSheetIndex from the sheetId text; a non-numeric id leaves 0, because TryParse
        /// writes 0 on failure.
        /// </summary>
        internal void LinkOfSheetInfo(XlsxSheetData xlsxSheetData)
        {
            xlsxSheetData.xlsxBookData = this;
            xlsxSheetData.worksheet.xlsxBookData = this;
            xlsxSheetData.worksheet.xlsxSheetData = xlsxSheetData;
            //
            int.TryParse(xlsxSheetData.sheet.sheetId.value, out xlsxSheetData.worksheet.ownSheetIndex);
            xlsxSheetData.worksheet.sheetData.xlsxBookData = this;
            xlsxSheetData.worksheet.sheetData.xlsxSheetData = xlsxSheetData;
        }
        #endregion

        #region CreateNewSheet
        /// <summary>
        /// Returns false without changing anything when the new name fails CheckSheetName, when the
        /// name already exists, or when the source sheet is missing; otherwise it adds the sheet
        /// and returns true. A null name skips both name checks and later receives a generated
        /// name. An insertPosition outside 0..Count-1 appends the sheet.
        /// </summary>
        internal bool CreateNewSheet(string newSheetName, int insertPosition, string sourceSheetName)
        {
            if (newSheetName != null)
            {
                // A result of 0 from CheckSheetName is treated as a rejection.
                if (XlsxShared.CheckSheetName(newSheetName) == 0)
                {
                    return false;
                }
                // SelectSheet searches through ChildCompare, so a name that differs from an
                // existing one only in letter case also counts as taken.
                if (SelectSheet(newSheetName) != null)
                {
                    return false;
                }
            }
            XlsxSheetData copySheetData = null;
            if (sourceSheetName != null)
            {
                copySheetData = SelectSheet(sourceSheetName);
                if (copySheetData == null) return false;
            }
            // The id is incremented before use so that path, relationship and sheetId agree. For
            // example, maxSheetId 3 becomes 4, which gives the path /xl/worksheets/sheet4.xml. The
            // relationship target is worksheets/sheet4.xml, because Substring(4) drops "/xl/". The
            // zip entry is xl/worksheets/sheet4.xml, because Substring(1) drops the leading slash.
            workbook.sheets.maxSheetId++;
            string pathName = string.Format("/xl/worksheets/sheet{0}.xml", workbook.sheets.maxSheetId);
            CT_Relationship myOwnRelationship = workbook.workbookRelationships.CreateRelationship("worksheet", pathName.Substring(4),
                (isStrict == false) ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/" : "http://purl.oclc.org/ooxml/officeDocument/relationships/");
            XlsxSheetData xlsxSheetData = new XlsxSheetData();
            contentTypes.CreateOverrideOfficedocument(pathName, ".spreadsheetml.worksheet+xml");
            int appVersion = 0;
            // lastEdited is parsed as an int. A missing or non-numeric value leaves appVersion at
            // 0, which falls through to the default branch of the switch.
            CT_fileVersion fileVersion = GetFileVersion();
            if (fileVersion != null && fileVersion.lastEdited != null && fileVersion.lastEdited.value != null)
            {
                int.TryParse(fileVersion.lastEdited.value, out appVersion);
            }
            string vVersion = GetAppVersion();
            // Template choice: 7 selects the 2019 template; 6 selects 2016 when the app major
            // version is "16" and 2013 otherwise; 5 selects the 2010 transitional template; any
            // other value selects the 2007 one. Strict templates are possible only for 7 and 6,
            // and only when the workbook carries a valid conformance attribute.
            switch (appVersion)
            {
            case 7:
                if (XlsxBaseAttr.IsValid(workbook.conformance))
                {
                    xlsxSheetData.xmlsEntry = AppendEntry(pathName.Substring(1), null, XlsxInitial.worksheet(xlsxVersion.ExcelCreator2019Strict));
                }
                else
                {
                    xlsxSheetData.xmlsEntry = AppendEntry(pathName.Substring(1), null, XlsxInitial.worksheet(xlsxVersion.ExcelOffice2019Transitional));
                }
                break;
            case 6:
                switch (vVersion)
                {
                case "16":
                    if (XlsxBaseAttr.IsValid(workbook.conformance))
                    {
                        xlsxSheetData.xmlsEntry = AppendEntry(pathName.Substring(1), null, XlsxInitial.worksheet(xlsxVersion.ExcelCreator2016Strict));
                    }
                    else
                    {
                        xlsxSheetData.xmlsEntry = AppendEntry(pathName.Substring(1), null, XlsxInitial.worksheet(xlsxVersion.ExcelOffice2016Transitional));
                    }
                    break;
                case "15":
                default:
                    if (XlsxBaseAttr.IsValid(workbook.conformance))
                    {
                        xlsxSheetData.xmlsEntry = AppendEntry(pathName.Substring(1), null, XlsxInitial.worksheet(xlsxVersion.ExcelCreator2013Strict));
                    }
                    else
                    {
                        xlsxSheetData.xmlsEntry = AppendEntry(pathName.Substring(1), null, XlsxInitial.worksheet(xlsxVersion.ExcelOffice2013Transitional));
                    }
                    break;
                }
                break;
            case 5:
                xlsxSheetData.xmlsEntry = AppendEntry(pathName.Substring(1), null, XlsxInitial.worksheet(xlsxVersion.ExcelOffice2010Transitional));
                break;
            case 4:
            default:
                xlsxSheetData.xmlsEntry = AppendEntry(pathName.Substring(1), null, XlsxInitial.worksheet(xlsxVersion.ExcelOffice2007Transitional));
                break;
            }
            // The new part inherits the book's strict flag, so it is written with the matching
            // namespace.
            xlsxSheetData.xmlsEntry.xlsxXml.isStrict = this.isStrict;
            // The sheet node created here receives its relationship id, numeric id and name below.
            // It joins mainNodeList only later, at the chosen position.
            CT_sheet sheet = workbook.sheets.CreateSheet(false);
            xlsxSheetData.sheet = sheet;
            xlsxSheetData.myOwnRelationship = myOwnRelationship;
            sheet.r_id.value = myOwnRelationship.Id.value;
            sheet.internalSheetId = workbook.sheets.maxSheetId;
            sheet.sheetId.value = sheet.internalSheetId.ToString();
            sheet.name.value = newSheetName;
            // A null or empty name falls back to SheetN, using the id assigned just above.
            if (string.IsNullOrEmpty(sheet.name.value) == true)
            {
                sheet.name.value = CreateNewSheetName();
            }
            //
            int i;
            if (xlsxSheetData.xmlsEntry != null)
            {
                if (copySheetData != null)
                {
                    // The source is first serialized to its temporary file, and then a fresh
                    // reader is opened over that file. This way the copy parses the source's
                    // current in-memory state rather than what was originally loaded.
                    copySheetData.SetElementData(copySheetData.xmlsEntry);
                    {
                        // Comments and processing instructions are skipped, so the parser sees
                        // only elements and text.
                        XmlReaderSettings set = new XmlReaderSettings();
                        set.IgnoreComments = true;
                        set.IgnoreProcessingInstructions = true;
                        copySheetData.xmlsEntry.xlsxXml.reader = XmlReader.Create(copySheetData.xmlsEntry.xlsxXml.temporaryFile.GetFileName(), set);
                    }
                    copySheetData.xmlsEntry.xlsxXml.Attach();
                    copySheetData.xmlsEntry.xlsxXml.namespaceURI = copySheetData.xmlsEntry.xlsxXml.reader.NamespaceURI;
                    // The source drawing's reader is reopened over its own temporary file in the
                    // same way before the new sheet parses the source entry.
                    if (copySheetData.xlsxDrawing != null)
                    {
                        copySheetData.xlsxDrawing.xmlsEntry.xlsxXml.reader = XmlReader.Create(copySheetData.xlsxDrawing.xmlsEntry.xlsxXml.temporaryFile.GetFileName());
                        copySheetData.xlsxDrawing.xmlsEntry.xlsxXml.Attach();
                        copySheetData.xlsxDrawing.xmlsEntry.xlsxXml.namespaceURI = copySheetData.xlsxDrawing.xmlsEntry.xlsxXml.reader.NamespaceURI;
                    }
                    //
                    xlsxSheetData.GetElementData(copySheetData.xmlsEntry);
                    // The sheet's state attribute is carried over from the source; the other
                    // sheet-node attributes come from the values set above.
                    if (copySheetData.sheet.state != null)
                    {
                        xlsxSheetData.sheet.state.value = copySheetData.sheet.state.value;
                    }
                    // After parsing, the source temporary file is released. The new entry takes a
                    // copy of the source's XML holder and shares its temporaryPath.
                    if (copySheetData.xmlsEntry.xlsxXml.temporaryFile != null) copySheetData.xmlsEntry.xlsxXml.temporaryFile.Dispose();
                    copySheetData.xmlsEntry.xlsxXml.CopyTo(ref xlsxSheetData.xmlsEntry.xlsxXml);
                    xlsxSheetData.xmlsEntry.temporaryPath = copySheetData.xmlsEntry.temporaryPath;
                    // When the parsed copy has shapes, SetShapeId is called with the book-wide
                    // maxShapeId gathered during loading.
                    if (xlsxSheetData.worksheet.maxShapeId != 0)
                    {
                        xlsxSheetData.worksheet.sheetData.SetShapeId(maxShapeId);
                    }
                    //
                    LinkOfSheetInfo(xlsxSheetData);
                    // The copy is marked modified so that SetElementData writes it. Its
                    // tab-selected flag is cleared, because the source may have been the selected
                    // tab.
                    xlsxSheetData.worksheet.SetModify();
                    xlsxSheetData.SetTabSelected(false);
                }
                else
                {
                    // A new sheet parses its own template, is linked to the book, and then gets
                    // SetRowHeight with row -1 and a height computed from font 0's name and size.
                    xlsxSheetData.GetElementData(xlsxSheetData.xmlsEntry);
                    xlsxSheetData.worksheet.SetModify();
                    LinkOfSheetInfo(xlsxSheetData);
                    string defaultfontName = null;
                    double defaultFontSize = 0.0;
                    GetDefaultFont(ref defaultfontName, ref defaultFontSize);
                    double height = Tools.GetDefaultRowHeight(defaultfontName, defaultFontSize);
                    xlsxSheetData.SetRowHeight(-1, height);
                }
                // A new id is generated only when the worksheet already has a valid uid, from the
                // template or from the source. The new id is an uppercase GUID in braces, so a
                // copy does not keep its source's uid.
                if (XlsxBaseAttr.IsValid(xlsxSheetData.worksheet.uid) == true)
                {
                    xlsxSheetData.worksheet.uid.value = System.Guid.NewGuid().ToString("B").ToUpper();
                    xlsxSheetData.worksheet.LearnAttribute("xr:uid", null, xlsxSheetData.worksheet.uid, true, -1);
                }
            }
            // The cached name is what ChildCompare sorts on, so it must be set before
            // SortedAddChild below.
            xlsxSheetData.name = xlsxSheetData.sheet.name.value;
            //
            SortedAddChild(xlsxSheetData, this.searchTable);
            //
            if (insertPosition >= 0 && insertPosition < sheetDataList.Count)
            {
                // Inserting at the same index keeps sheetDataList and the sheets node list
                // aligned. definedNames then shifts its local sheet indices to make room for one
                // inserted sheet.
                sheetDataList.Insert(insertPosition, xlsxSheetData);
                workbook.sheets.mainNodeList.Insert(insertPosition, sheet);
                if (workbook.definedNames != null)
                {
                    workbook.definedNames.InsertSheet(insertPosition, 1);
                }
                {
                    int activeTab;
                    // Active and first tab indices at or after the insert point move right by one;
                    // for example, active tab 3 with insertPosition 1 becomes 4. Only values above
                    // 0 are adjusted, so a tab index of 0 stays at 0.
                    activeTab = GetActiveSheet();
                    if (activeTab > 0)
                    {
                        if (insertPosition <= activeTab)
                        {
                            SetActiveSheet(++activeTab);
                        }
                    }
                }
                {
                    int fisrtSheet;
                    fisrtSheet = GetFirstSheet();
                    if (fisrtSheet > 0)
                    {
                        if (insertPosition <= fisrtSheet)
                        {
                            SetFirstSheet(++fisrtSheet);
                        }
                    }
                }
            }
            else
            {
                // A negative or out-of-range position appends the sheet, so no tab index needs
                // adjusting.
                sheetDataList.Add(xlsxSheetData);
                workbook.sheets.mainNodeList.Add(sheet);
            }
            if (xlsxSheetData.xmlsEntry != null && copySheetData != null)
            {
                if (copySheetData.sheetRelationships != null)
                {
                    // CopyRelationFile duplicates the source's related parts. The source's drawing
                    // and relationship temporary files are then released, and the new relationship
                    // holder takes a copy of the source's holder and shares its temporaryPath.
                    xlsxSheetData.CopyRelationFile(copySheetData);
                    if (copySheetData.xlsxDrawing != null)
                    {
                        if (copySheetData.xlsxDrawing.xmlsEntry != null)
                        {
                            if (copySheetData.xlsxDrawing.xmlsEntry.xlsxXml.temporaryFile != null)
                            {
                                copySheetData.xlsxDrawing.xmlsEntry.xlsxXml.temporaryFile.Dispose();
                            }
                        }
                    }
                    if (copySheetData.relsXmlsEntry != null)
                    {
                        if (copySheetData.relsXmlsEntry.xlsxXml.temporaryFile != null)
                        {
                            copySheetData.relsXmlsEntry.xlsxXml.temporaryFile.Dispose();
                        }
                    }
                    //
                    copySheetData.relsXmlsEntry.xlsxXml.CopyTo(ref xlsxSheetData.relsXmlsEntry.xlsxXml);
                    xlsxSheetData.relsXmlsEntry.temporaryPath = copySheetData.relsXmlsEntry.temporaryPath;

                }
                // The calc chain receives entries for the copy's cells, and defined names that are
                // scoped to the source or point at it are duplicated for the copy. The
                // variable-name table is then copied.
                CalcChainSheetCopy(xlsxSheetData.worksheet, copySheetData.worksheet.ownSheetIndex);
                DefinedNameSheetCopy(copySheetData.name, insertPosition);
                copySheetData.varName.CopyTo(ref xlsxSheetData.varName);
                {
                    // The copied variable-name entries still reference the source's text bodies.
                    // For each entry with a txBody, the source's draw values are searched by
                    // reference identity. If entry 2 matches source draw value 5, entry 2 is
                    // pointed at the new sheet's draw value 5; this relies on both sheets listing
                    // draw values in the same order. Entries without a match keep txBody as null.
                    int nn = copySheetData.varName.searchTable.Count;
                    int nnn = copySheetData.GetDrawCount();
                    for (i = 0; i < nn; i++)
                    {
                        XlsxVarNameDef varNameDef = copySheetData.varName.searchTable[i];
                        if (varNameDef.txBody != null)
                        {
                            xlsxSheetData.varName.searchTable[i].txBody = null;
                            for (int j = 0; j < nnn; j++)
                            {
                                XlsxDrawValue drawValue = copySheetData.GetDrawValue(j);
                                if (drawValue != null)
                                {
                                    if ((object)drawValue.txBody_DontTouch == (object)varNameDef.txBody)
                                    {
                                        drawValue = xlsxSheetData.GetDrawValue(j);
                                        xlsxSheetData.varName.searchTable[i].txBody = drawValue.txBody_DontTouch;
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // Marks the sheets node modified so that workbook.xml is rewritten with the new sheet.
            workbook.sheets.SetModify();
            return true;
        }
        #endregion

        #region CreateNewSharedStrings
        /// <summary>
        /// Adds the relationship, the override and an entry built from the strict or transitional
        /// template, then parses the entry. The table is flagged valid and modified so that
        /// SetElementData writes it. SearchStringNo calls this on first use.
        /// </summary>
        internal bool CreateNewSharedStrings()
        {
            workbook.workbookRelationships.CreateRelationship("sharedStrings", "sharedStrings.xml",
                (isStrict == false) ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/" : "http://purl.oclc.org/ooxml/officeDocument/relationships/");
            xlsxSharedStrings = new XlsxSharedStrings();
            contentTypes.CreateOverrideOfficedocument("/xl/sharedStrings.xml", ".spreadsheetml.sharedStrings+xml");
            xlsxSharedStrings.xmlsEntry = AppendEntry("xl/sharedStrings.xml", null, isStrict == false 
                ? XlsxInitial.sharedString : XlsxInitial.sharedString_S);
            xlsxSharedStrings.xmlsEntry.xlsxXml.isStrict = isStrict;
            if (xlsxSharedStrings.xmlsEntry != null)
            {
                xlsxSharedStrings.GetElementData(xlsxSharedStrings.xmlsEntry.xlsxXml.reader);
            }
            xlsxSharedStrings.sst.sst.isValid = true;
            xlsxSharedStrings.sst.modify = true;
            return true;
        }
        #endregion

        #region CreateNewCalcChain
        /// <summary>
        /// Registers the part as sharedCalcs.xml. The relationship is kept in ownRelationship so
        /// that SetElementData can remove it again if the chain ends up empty. SearchCalcChain
        /// calls this on first use.
        /// </summary>
        internal bool CreateNewCalcChain()
        {
            CT_Relationship myOwnRelationship = workbook.workbookRelationships.CreateRelationship("calcChain", "sharedCalcs.xml",
                (isStrict == false) ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/" : "http://purl.oclc.org/ooxml/officeDocument/relationships/");
            xlsxCalcChain = new XlsxCalcChain();
            contentTypes.CreateOverrideOfficedocument("/xl/sharedCalcs.xml", ".spreadsheetml.calcChain+xml");
            xlsxCalcChain.ownRelationship = myOwnRelationship;
            xlsxCalcChain.xmlsEntry = AppendEntry("xl/sharedCalcs.xml", null, isStrict == false
                ? XlsxInitial.calcChain : XlsxInitial.calcChain_S);
            xlsxCalcChain.xmlsEntry.xlsxXml.isStrict = isStrict;
            if (xlsxCalcChain.xmlsEntry != null)
            {
                xlsxCalcChain.GetElementData(xlsxCalcChain.xmlsEntry.xlsxXml.reader);
            }
            return true;
        }
        #endregion

        #region CreateNewStyles
        internal bool CreateNewStyles()
        {
            workbook.workbookRelationships.CreateRelationship("styles", "styles.xml",
                (isStrict == false) ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/" : "http://purl.oclc.org/ooxml/officeDocument/relationships/");
            xlsxStyles = new XlsxStyles();
            int iStyle = -1;
            // An override for /xl/styles.xml is added only when none exists; the defaults seeded
            // in GetElementData already include one.
            contentTypes.SearchOverrideName("/xl/styles.xml", ref iStyle);
            if (iStyle < 0)
            {
                contentTypes.CreateOverrideOfficedocument("/xl/styles.xml", ".spreadsheetml.styles+xml");
            }
            int appVersion = 0;
            CT_fileVersion fileVersion = GetFileVersion();
            if (fileVersion != null && fileVersion.lastEdited != null && fileVersion.lastEdited.value != null)
            {
                int.TryParse(fileVersion.lastEdited.value, out appVersion);
            }
            string vVersion = GetAppVersion();
            // Follows the same version rules as CreateNewSheet, except that strictness comes from
            // isStrict rather than from the conformance attribute. GetXf calls this method on
            // first use.
            switch (appVersion)
            {
            case 7:
                xlsxStyles.xmlsEntry = AppendEntry("xl/styles.xml", null, (isStrict == false) 
                    ? XlsxInitial.styles(xlsxVersion.ExcelOffice2019Transitional) : XlsxInitial.styles(xlsxVersion.ExcelCreator2019Strict));
                break;
            case 6:
                switch (vVersion)
                {
                case "16":
                    xlsxStyles.xmlsEntry = AppendEntry("xl/styles.xml", null, (isStrict == false) 
                        ? XlsxInitial.styles(xlsxVersion.ExcelOffice2016Transitional) : XlsxInitial.styles(xlsxVersion.ExcelCreator2016Strict));
                    break;
                case "15":
                default:
                    xlsxStyles.xmlsEntry = AppendEntry("xl/styles.xml", null, (isStrict == false) 
                        ? XlsxInitial.styles(xlsxVersion.ExcelOffice2013Transitional) : XlsxInitial.styles(xlsxVersion.ExcelCreator2013Strict));
                    break;
                }
                break;
            case 5:
                xlsxStyles.xmlsEntry = AppendEntry("xl/styles.xml", null, XlsxInitial.styles(xlsxVersion.ExcelOffice2010Transitional));
                break;
            case 4:
            default:
                xlsxStyles.xmlsEntry = AppendEntry("xl/styles.xml", null, XlsxInitial.styles(xlsxVersion.ExcelOffice2007Transitional));
                break;
            }
            xlsxStyles.xmlsEntry.xlsxXml.isStrict = isStrict;
            if (xlsxStyles.xmlsEntry != null)
            {
                xlsxStyles.GetElementData(xlsxStyles.xmlsEntry.xlsxXml.reader, isStrict);
            }
            return true;
        }
        #endregion

        #region GetElementData
        /// <summary>
        /// The default overload clears the variable names after loading.
        /// </summary>
        internal bool GetElementData(XlsxZip xlsxZip)
        {
            return GetElementData(xlsxZip, true);
        }


        internal bool GetElementData(XlsxZip xlsxZip, bool clearVarnameFlg)
        {
            // Content types, root relationships and the workbook are required. If any of them is
            // missing, the method returns false before baseXlsxZip or any parsed object is set.
            xmlContent_Types = xlsxZip.Search(null, "[Content_Types].xml");
            if (xmlContent_Types == null) return false;
            xmlRels = xlsxZip.Search(null, "_rels/.rels");
            if (xmlRels == null) return false;
            xmlCore = xlsxZip.Search(null, "docProps/core.xml");
            xmlApp = xlsxZip.Search(null, "docProps/app.xml");
            xmlWorkbook = xlsxZip.Search(null, "xl/workbook.xml");
            if (xmlWorkbook == null) return false;
            xmlTheme = xlsxZip.Search(null, "xl/theme/theme1.xml");
            //
            this.baseXlsxZip = xlsxZip;
            this.validContentTypeFlags = 0;
            int cnt = 0;
            if (xmlContent_Types != null)
            {
                contentTypes = new CT_Types(xmlContent_Types.xlsxXml.reader, null);
                // An empty types part is seeded with Defaults for rels and xml and with Overrides
                // for the core parts, so later lookups and writes find those entries.
                if (contentTypes.GetMainChildCount() == 0)
                {
                    contentTypes.CreateDefault("rels", "application/vnd.openxmlformats-package.relationships+xml", false);
                    contentTypes.CreateDefault("xml", "application/xml", false);
                    contentTypes.CreateOverride("/docProps/core.xml", "application/vnd.openxmlformats-package.core-properties+xml");
                    contentTypes.CreateOverrideOfficedocument("/docProps/app.xml", ".extended-properties+xml");
                    contentTypes.CreateOverrideOfficedocument("/xl/workbook.xml", ".spreadsheetml.sheet.main+xml");
                    contentTypes.CreateOverrideOfficedocument("/xl/styles.xml", ".spreadsheetml.styles+xml");
                    contentTypes.CreateOverrideOfficedocument("/xl/theme/theme1.xml", ".theme+xml");
                }
                // Each child is cast to a Default. A child with a valid extension sets one bit per
                // recognized extension. A bin extension also sets 32768 when its content type
                // equals the string compared below.
                cnt = contentTypes.childNodeList.Count;
                for (int i = 0; i < cnt; i++)
                {
                    CT_Default contentDefault = (CT_Default)contentTypes.childNodeList[i].customClass;
                    if (XlsxBaseAttr.IsValid(contentDefault.extension) == true)
                    {
                        switch (contentDefault.extension.value)
                        {
                        case "jpeg":
                            validContentTypeFlags |= 1;
                            break;
                        case "gif":
                            validContentTypeFlags |= 2;
                            break;
                        case "emf":
                            validContentTypeFlags |= 16;
                            break;
                        case "wmf":
                            validContentTypeFlags |= 8;
                            break;
                        case "tiff":
                            validContentTypeFlags |= 32;
                            break;
                        case "png":
                            validContentTypeFlags |= 4;
                            break;
                        case "bin":
                            validContentTypeFlags |= 16384;
                            if (string.Compare(contentDefault.contentType.value, "application/vnd.ms-office.vbaProject") == 0)
                            {
                                validContentTypeFlags |= 32768;
                            }
                            break;
                        }
                    }
                }
            }
            if (xmlApp != null)
            {
                app = new CT_app(xmlApp.xlsxXml.reader , null);
            }
            workbook = new CT_workbook(xmlWorkbook.xlsxXml.reader, null);
            // A valid conformance attribute switches the whole book to strict handling for the
            // rest of the load.
            if (XlsxBaseAttr.IsValid(workbook.conformance) == true)
            {
                isStrict = true;
            }
            workbook.xlsxBookData = this;
            int n = workbook.sheets.GetMainChildCount();
            if (workbook.definedNames != null)
            {
                validEntryFlags |= 256;
            }
            // Placeholders are created in workbook order, so the relationship loop below can fill
            // each one at the position that SelectId reports.
            for (int i = 0; i < n; i++)
            {
                XlsxSheetData sheetData = new XlsxSheetData();
                sheetDataList.Add(sheetData);
            }
            // When the package has no theme part, one is appended from a template. The template is
            // chosen by the same version rules as CreateNewSheet, with isStrict deciding
            // strictness.
            if (xmlTheme == null)
            {
                int appVersion = 0;
                CT_fileVersion fileVersion = GetFileVersion();
                if (fileVersion != null && fileVersion.lastEdited != null && fileVersion.lastEdited.value != null)
                {
                    int.TryParse(fileVersion.lastEdited.value, out appVersion);
                }
                string vVersion = GetAppVersion();
                switch (appVersion)
                {
                case 7:
                    if (isStrict == true)
                    {
                        xmlTheme = xlsxZip.AppendXmlsEntry("xl/theme/theme1.xml", null, XlsxInitial.theme(xlsxVersion.ExcelCreator2019Strict), true );
                    }
                    else
                    {
                        xmlTheme = xlsxZip.AppendXmlsEntry("xl/theme/theme1.xml", null, XlsxInitial.theme(xlsxVersion.ExcelOffice2019Transitional), true);
                    }
                    break;
                case 6:
                    switch (vVersion)
                    {
                    case "16":
                        if (isStrict == true)
                        {
                            xmlTheme = xlsxZip.AppendXmlsEntry("xl/theme/theme1.xml", null, XlsxInitial.theme(xlsxVersion.ExcelCreator2016Strict), true);
                        }
                        else
                        {
                            xmlTheme = xlsxZip.AppendXmlsEntry("xl/theme/theme1.xml", null, XlsxInitial.theme(xlsxVersion.ExcelOffice2016Transitional), true);
                        }
                        break;
                    case "15":
                    default:
                        if (isStrict == true)
                        {
                            xmlTheme = xlsxZip.AppendXmlsEntry("xl/theme/theme1.xml", null, XlsxInitial.theme(xlsxVersion.ExcelCreator2013Strict), true);
                        }
                        else
                        {
                            xmlTheme = xlsxZip.AppendXmlsEntry("xl/theme/theme1.xml", null, XlsxInitial.theme(xlsxVersion.ExcelOffice2013Transitional), true);
                        }
                        break;
                    }
                    break;
                case 5:
                    xmlTheme = xlsxZip.AppendXmlsEntry("xl/theme/theme1.xml", null, XlsxInitial.theme(xlsxVersion.ExcelOffice2010Transitional), true);
                    break;
                case 4:
                default:
                    xmlTheme = xlsxZip.AppendXmlsEntry("xl/theme/theme1.xml", null, XlsxInitial.theme(xlsxVersion.ExcelOffice2007Transitional), true);
                    break;
                }
            }
            int schemeColCnt;
            schemeColCnt = ST_SchemeColorVal.GetCount();
            // The array starts with the built-in value for every scheme colour index, and then the
            // theme import runs against it.
            themeSchemeColorVal = new int[schemeColCnt];
            for (int i = 0; i < schemeColCnt; ++i)
            {
                themeSchemeColorVal[i] = ST_SchemeColorVal.GetColorFromIndex(i);
            }
            DirectImportTheme importTheme = new DirectImportTheme();
            importTheme.ImportTheme(xmlTheme.xlsxXml.reader , this);
            // The workbook relationships must be loaded before the loop below reads them; a
            // failure aborts the load.
            if (LoadRelationships() == false) return false;
            int baseNameCount;
            // Relationship types are matched by stripping the namespace prefix, compared
            // case-insensitively, and comparing the remainder. For example, the prefix followed by
            // "worksheet" yields subName "worksheet". Types no longer than the prefix are skipped.
            baseNameCount = (isStrict == false) ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/".Length : "http://purl.oclc.org/ooxml/officeDocument/relationships/".Length;
            n = workbook.workbookRelationships.GetMainChildCount();
            XmlsEntry xmlsEntry = null;
            for (int i = 0; i < n; i++)
            {
                CT_Relationship rel = (CT_Relationship)workbook.workbookRelationships.mainNodeList[i];
                if (rel.Type.value.Length >= baseNameCount + 1)
                {
                    if (string.Compare(rel.Type.value, 0, (isStrict == false) 
                        ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/" : "http://purl.oclc.org/ooxml/officeDocument/relationships/", 0, baseNameCount, true) == 0)
                    {
                        string subName = rel.Type.value.Substring(baseNameCount);
                        // calcChain is parsed only when the entry has a reader. This test is a
                        // separate if, outside the styles, sharedStrings and worksheet chain; each
                        // subName can match only one of them.
                        if (string.Compare(subName, "calcChain") == 0)
                        {
                            xmlsEntry = xlsxZip.Search("xl/", rel.Target.value);
                            if (xmlsEntry != null)
                            {
                                if (xmlsEntry.xlsxXml.reader != null)
                                {
                                    xlsxCalcChain = new XlsxCalcChain(xmlsEntry.xlsxXml.reader);
                                    xlsxCalcChain.xmlsEntry = xmlsEntry;
                                    xlsxCalcChain.ownRelationship = rel;
                                }
                                xmlsEntry.xlsxXml.isStrict = isStrict;
                            }
                        }
                        if (string.Compare(subName , "styles") == 0)
                        {
                            xmlsEntry = xlsxZip.Search("xl/", rel.Target.value);
                            if (xmlsEntry != null)
                            {
                                // The styles part is parsed with the book's strict flag and keeps
                                // its relationship so that it can be located later.
                                xlsxStyles = new XlsxStyles(xmlsEntry.xlsxXml.reader, isStrict);
                                xlsxStyles.xmlsEntry = xmlsEntry;
                                xlsxStyles.myOwnRelationship = rel;
                                xmlsEntry.xlsxXml.isStrict = isStrict;
                            }
                        }
                        else if (string.Compare(subName, "sharedStrings") == 0)
                        {
                            xmlsEntry = xlsxZip.Search("xl/", rel.Target.value);
                            if (xmlsEntry != null)
                            {
                                if (xmlsEntry.xlsxXml.reader != null)
                                {
                                    // Loaded shared strings are flagged valid and modified, so
                                    // SetElementData rewrites them.
                                    xlsxSharedStrings = new XlsxSharedStrings(xmlsEntry.xlsxXml.reader);
                                    xlsxSharedStrings.sst.sst.isValid = true;
                                    xlsxSharedStrings.sst.modify = true;
                                }
                                xlsxSharedStrings.xmlsEntry = xmlsEntry;
                                xlsxSharedStrings.myOwnRelationship = rel;
                                xmlsEntry.xlsxXml.isStrict = isStrict;
                            }
                        }
                        else if (string.Compare(subName, "worksheet") == 0)
                        {
                            xmlsEntry = xlsxZip.Search("xl/", rel.Target.value);
                            if (xmlsEntry != null)
                            {
                                int sheetNo = -1;
                                // SelectId maps the relationship id to the sheet's position. An
                                // unknown id, or a position outside the placeholder list, aborts
                                // the load with false.
                                CT_sheet sheet = workbook.sheets.SelectId( rel.Id.value ,  ref sheetNo);
                                if (sheetNo < 0 || sheetNo >= sheetDataList.Count) return false;
                                XlsxSheetData sheetData = sheetDataList[sheetNo];
                                sheetData.sheet = sheet;
                                sheetData.xmlsEntry = xmlsEntry;
                                sheetData.myOwnRelationship = rel;
                                sheetData.GetElementData(xmlsEntry);
                                // Tracks the largest shape id of any sheet; CreateNewSheet uses it
                                // when copying.
                                if (maxShapeId < sheetData.worksheet.maxShapeId)
                                {
                                    maxShapeId = sheetData.worksheet.maxShapeId;
                                }
                                sheetData.xlsxBookData = this;
                                sheetData.worksheet.xlsxBookData = this;
                                sheetData.worksheet.xlsxSheetData = sheetData;
                                int.TryParse(sheetData.sheet.sheetId.value, out sheetData.worksheet.ownSheetIndex);
                                int rId = 0;
                                // Skips the first three characters of the sheet's relationship id,
                                // so a value such as "rId5" gives 5. A non-numeric remainder
                                // leaves 0.
                                int.TryParse(sheetData.sheet.r_id.value.Substring(3), out rId);
                                sheetData.LoadRelationships(rId);
                                sheetData.name = sheetData.sheet.name.value;
                                // The name is cached before SortedAddChild, because the
                                // search-table order depends on it.
                                SortedAddChild(sheetData, searchTable);
                                sheetData.worksheet.modify = true;
                                xmlsEntry.xlsxXml.isStrict = isStrict;
                            }
                        }
                    }
                }
            }
            // The default overload passes true, which clears the variable names of every sheet
            // that has a parsed worksheet.
            if (clearVarnameFlg)
            {
                n = sheetDataList.Count;
                for (int i = 0; i < n; i++)
                {
                    XlsxSheetData sheetData = sheetDataList[i];
                    if (sheetData.worksheet != null)
                    {
                        sheetData.ClearVarName();
                    }
                }
            }
            // GetDefinedNameCount returns -1 when there are no defined names, which skips the
            // loop. Each name's text is analysed only now, after every sheet is loaded and named.
            n = GetDefinedNameCount();
            for (int ii = 0; ii < n; ii++)
            {
                CT_definedName definedName = GetDefinedName(ii);
                if (definedName != null)
                {
                    definedName.formulaCtrl.AnalysString(definedName.nodeValue, null, this);
                }
            }
            // Custom properties are optional and are parsed only when the entry exists.
            xmlsEntry = xlsxZip.Search(null, "docProps/custom.xml");
            if (xmlsEntry != null)
            {
                xmlsEntry.xlsxXml.isStrict = isStrict;
                xlsxCustom = new XlsxCustom(xmlsEntry.xlsxXml.reader);
                xlsxCustom.xmlsEntry = xmlsEntry;
            }
            // Each entry whose file name contains "vmlDrawing" is parsed to track the highest
            // vmlDataNo and maxVmlId. Chart entries only receive the strict flag.
            for (int i = 0; i < xlsxZip.xmlsEntry.Count; ++i)
            {
                if (xlsxZip.xmlsEntry[i].fileName.IndexOf("vmlDrawing") >= 0)
                {
                    xmlsEntry = xlsxZip.xmlsEntry[i];
                    CT_xml xml = new CT_xml(xmlsEntry.xlsxXml.reader, null);
                    if (maxVmlDataNo < xml.vmlDataNo)
                    {
                        maxVmlDataNo = xml.vmlDataNo;
                    }
                    if (maxVmlId < xml.maxVmlId)
                    {
                        maxVmlId = xml.maxVmlId;
                    }
                    xmlsEntry.xlsxXml.isStrict = isStrict;
                }
                if (xlsxZip.xmlsEntry[i].fullName.IndexOf("xl/charts/") >= 0)
                {
                    xmlsEntry = xlsxZip.xmlsEntry[i];
                    xmlsEntry.xlsxXml.isStrict = isStrict;
                }
            }
            return true;
        }
        #endregion

        #region SetElementData
        internal bool SetElementData()
        {
            int i, n;
            // Without a workbook entry there is nothing to write, and the method reports failure.
            if (xmlWorkbook == null) return false;
            if (workbook.sheets != null)
            {
                if (workbook.SetElementData(xmlWorkbook, xmlWorkbook.xlsxXml,
                              xmlWorkbook.xlsxXml.namespaceURI) == false) return false;
            }
            if (workbook.sheets != null)
            {
                // Only sheets that have both a parsed worksheet and an entry are written. The
                // first failure stops the save with false, so parts later in this order are not
                // written.
                n = sheetDataList.Count;
                for (i = 0; i < n; ++i)
                {
                    XlsxSheetData s = sheetDataList[i];
                    if (s != null && s.worksheet != null && s.xmlsEntry != null)
                    {
                        if (s.SetElementData(s.xmlsEntry) == false)
                        {
                            return false;
                        }
                    }
                }
            }
            if (xlsxStyles != null)
            {
                if (xlsxStyles.SetElementData(xlsxStyles.xmlsEntry, xlsxStyles.xmlsEntry.xlsxXml,
                                xlsxStyles.xmlsEntry.xlsxXml.namespaceURI) == false)
                {
                    return false;
                }
            }
            if (xlsxSharedStrings != null && xlsxSharedStrings.xmlsEntry != null)
            {
                if (xlsxSharedStrings.SetElementData(xlsxSharedStrings.xmlsEntry, xlsxSharedStrings.xmlsEntry.xlsxXml,
                                xlsxSharedStrings.xmlsEntry.xlsxXml.namespaceURI) == false)
                {
                    return false;
                }
            }
            if (xlsxCalcChain != null)
            {
                // A calc chain that was modified and now has no entries is removed entirely
                // (override, zip entry and workbook relationship) instead of being written empty.
                // This happens before the content types and workbook relationships are written
                // below, so both outputs include the removal.
                if (xlsxCalcChain.xmlsEntry != null && xlsxCalcChain.calcChain.modify == true && xlsxCalcChain.calcChain.searchTable.Count == 0)
                {
                    this.RemoveOverride(xlsxCalcChain.xmlsEntry.fullName);
                    this.baseXlsxZip.Remove(xlsxCalcChain.xmlsEntry);
                    workbook.workbookRelationships.RemoveChild(xlsxCalcChain.ownRelationship);
                    xlsxCalcChain.xmlsEntry = null;
                }
                else if (xlsxCalcChain.xmlsEntry != null && xlsxCalcChain.SetElementData(xlsxCalcChain.xmlsEntry, xlsxCalcChain.xmlsEntry.xlsxXml,
                                xlsxCalcChain.xmlsEntry.xlsxXml.namespaceURI) == false)
                {
                    return false;
                }
            }
            // Content types are written after every part that can add or remove overrides.
            if (contentTypes != null && contentTypes.SetElementData(xmlContent_Types, xmlContent_Types.xlsxXml,
                            xmlContent_Types.xlsxXml.namespaceURI) == false)
            {
                return false;
            }
            if (workbook.workbookRelationships != null)
            {
                if (workbook.workbookRelationships.SetElementData(xmlRelsWorkbook, xmlRelsWorkbook.xlsxXml,
                                xmlRelsWorkbook.xlsxXml.namespaceURI) == false)
                {
                    return false;
                }
            }
            if (this.xlsxCustom != null)
            {
                if (xlsxCustom.SetElementData(xlsxCustom.xmlsEntry, xlsxCustom.xmlsEntry.xlsxXml,
                                xlsxCustom.xmlsEntry.xlsxXml.namespaceURI) == false)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Create
        /// <summary>
        /// Reads xl/_rels/workbook.xml.rels through baseXlsxZip and returns false when that part is
        /// missing. An empty relationships part is seeded with theme and styles relationships,
        /// typed with the strict or transitional prefix.
        /// </summary>
        internal bool LoadRelationships()
        {
            xmlRelsWorkbook = SearchEntry(null, "xl/_rels/workbook.xml.rels");
            if (xmlRelsWorkbook == null) return false;
            {
                workbook.workbookRelationships = new CT_Relationships(xmlRelsWorkbook.xlsxXml.reader, null);
                if (workbook.workbookRelationships.GetMainChildCount() == 0)
                {
                    workbook.workbookRelationships.CreateRelationship ( 
                        (isStrict == false) ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme" : "http://purl.oclc.org/ooxml/officeDocument/relationships/theme", 
                        "theme/theme1.xml");
                    workbook.workbookRelationships.CreateRelationship(
                        (isStrict == false) ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles" : "http://purl.oclc.org/ooxml/officeDocument/relationships/styles", 
                        "styles.xml");
                }
            }
            return true;
        }

        /// <summary>
        /// Maps the name to its index and returns the loaded theme value. Before GetElementData has
        /// filled the table, it returns the built-in value for that index instead.
        /// </summary>
        internal int GetThemeSchemeColor(string schemeColorName)
        {
            int schemeColVal = ST_SchemeColorVal.GetIndex(schemeColorName);
            if (this.themeSchemeColorVal == null)
            {
                return ST_SchemeColorVal.GetColorFromIndex(schemeColVal);
            }
            return themeSchemeColorVal[schemeColVal];
        }

        /// <summary>
        /// Removes every calc-chain entry of this worksheet that lies inside the rectangle sx..ex
        /// by sy..ey. It returns true when there is no chain or the chain is empty, and false when
        /// no start position is found. DeleteSheet passes the full sheet extent.
        /// </summary>
        internal bool CalcChainClear(CT_worksheet worksheet , int sx , int sy , int ex , int ey)
        {
            if (this.xlsxCalcChain == null) return true;
            int firstIndex;
            // The call goes through the wrapper at the end of the class. If the chain reported
            // unsorted before the call, the wrapper relinks each node's formulaCell, which this
            // loop reads.
            this.SearchCalcChain(0, 0, 0, false, null);
            int n;
            n = this.xlsxCalcChain.calcChain.searchTable.Count;
            if (n < 1) return true;

            int sheetNo;
            sheetNo = worksheet.ownSheetIndex;
            CT_c2 key = new CT_c2();
            key.rx = sx;
            key.ry = sy;
            key.internali = sheetNo;

            // The key is built from sheet, column and row. FindOfStartPos returns the first
            // search-table slot at or after (sheetNo, sx, sy), or a negative value, which is
            // reported as false.
            firstIndex = this.xlsxCalcChain.calcChain.BinarySearch(key, 
                SearchMode.FindOfStartPos , this.xlsxCalcChain.calcChain.searchTable);
            if (firstIndex < 0) return false;
            // The loop stops at the first entry of another sheet or beyond row ey, which assumes
            // the search table is ordered by sheet and then by row.
            while (firstIndex < n)
            {
                int nodeNo;
                nodeNo = ((CT_c2)this.xlsxCalcChain.calcChain.searchTable[firstIndex]).orgTblNo;
                CT_c2 node = (CT_c2)this.xlsxCalcChain.calcChain.mainNodeList[nodeNo];
                if (node.internali != key.internali)
                {
                    break;
                }
                if (node.ry > ey)
                {
                    break;
                }
                if (node.rx >= sx && node.rx <= ex 
                    && node.ry >= sy && node.ry <= ey)
                {
                    CT_c nodeCell;
                    nodeCell = node.formulaCell;
                    // Cells with an f are handed to MoveSharedFormulaBase along with the cleared
                    // rectangle before their node is dropped.
                    if (nodeCell != null && nodeCell.f != null)
                    {
                        worksheet.xlsxSheetData.MoveSharedFormulaBase(nodeCell, sx, sy, ex, ey);
                    }
                    this.xlsxCalcChain.calcChain.SetModify();
                    // Each removed node is flagged deleted and detached (orgTblNo -1) and leaves
                    // the search table. The index and count step back by one so that the entry
                    // that shifted into this slot is not skipped.
                    node.deleted = true;
                    node.orgTblNo = -1;
                    this.xlsxCalcChain.calcChain.searchTable.RemoveAt(firstIndex);
                    firstIndex--;
                    n--;
                }
                firstIndex++;
            }
            return true;
        }

        /// <summary>
        /// Applies a row or column insertion or deletion at (rx, ry) on worksheet to the whole calc
        /// chain. Formula references on every sheet are shifted. Shared ranges on the edited sheet
        /// are resized or expanded. Chain nodes on the edited sheet are moved, and nodes pushed
        /// before the edit point are dropped.
        /// </summary>
        internal bool CalcChainChangeAddress(int rx , int ry , int deleteXCount , int deleteYCount , int moveXCount , int moveYCount , 
                                            CT_worksheet worksheet)
        {
            if (this.xlsxCalcChain == null) return true;
            this.SearchCalcChain(0, 0, 0, false, null);
            int nn;
            nn = this.xlsxCalcChain.calcChain.searchTable.Count;
            if (nn < 1) return true;
            int workingSheetNo;
            workingSheetNo = worksheet.ownSheetIndex;

            int calcChainSheetId ;
            calcChainSheetId = -1;
            XlsxSheetData calcChainSheetData = null;
            CT_c srcCellNode;
            srcCellNode = null;
            for (int i = 0; i < nn; i++)
            {
                int nodeNo;
                nodeNo = ((CT_c2)this.xlsxCalcChain.calcChain.searchTable[i]).orgTblNo;
                CT_c2 node = (CT_c2)xlsxCalcChain.calcChain.mainNodeList[nodeNo];
                // The sheet lookup is cached for each run of equal sheet ids. Nodes whose id
                // matches no sheet are skipped entirely.
                if (node.internali != calcChainSheetId)
                {
                    calcChainSheetData = this.SelectSheetBySheetId(node.internali);
                    if (calcChainSheetData == null) continue;
                    calcChainSheetId = node.internali;
                }
                if (node.formulaCell != null)
                {
                    if (node.formulaCell.f != null)
                    {
                        // The same cell can appear in consecutive nodes; srcCellNode stops its
                        // references from being shifted twice in a row.
                        if (node.formulaCell != srcCellNode)
                        {
                            srcCellNode = node.formulaCell;
                            CT_f formulaCtrl = node.formulaCell.f;
                            // Pending edits are flushed to the string and reparsed before the
                            // addresses are shifted.
                            if (formulaCtrl.formulaCtrl.isModify == true)
                            {
                                formulaCtrl.FlashString();
                                formulaCtrl.LoadCtrlString();
                            }
                            formulaCtrl.ChangeCtrlAddress(workingSheetNo, rx, ry, deleteXCount, deleteYCount, moveXCount, moveYCount, true, false);
                            // Range attributes are rewritten only for formulas on the sheet being
                            // edited.
                            if (workingSheetNo == calcChainSheetId)
                            {
                                if (XlsxBaseAttr.IsValid(formulaCtrl.reference) == true)
                                {
                                    int sx = formulaCtrl.rsx;
                                    int sy = formulaCtrl.rsy;
                                    int ex = formulaCtrl.rex;
                                    int ey = formulaCtrl.rey;
                                    if (FormulaCtrl.ChangeAddressXYW(rx, ry, deleteXCount, deleteYCount, moveXCount, moveYCount,
                                                         ref sx, ref sy, 3, ref ex, ref ey, 3, false) != 0)
                                    {
                                        // When rows or columns are inserted (a positive move
                                        // count) and the type is "shared", the shared group is
                                        // expanded into individual cells. Otherwise the adjusted
                                        // range is stored and its text is regenerated.
                                        if ((moveYCount > 0 || moveXCount > 0) && 
                                            (XlsxBaseAttr.IsValid(formulaCtrl.t) == true && string.Compare(formulaCtrl.t.value, "shared") == 0))
                                        {
                                            this.ExpandAllSharedFormula(calcChainSheetData, i);
                                        }
                                        else
                                        {
                                            formulaCtrl.rsx = sx;
                                            formulaCtrl.rsy = sy;
                                            formulaCtrl.rex = ex;
                                            formulaCtrl.rey = ey;
                                            formulaCtrl.reference.value = XlsxShared.SetRefAddress(formulaCtrl.rsx, formulaCtrl.rsy,
                                                                                formulaCtrl.rex, formulaCtrl.rey);
                                            formulaCtrl.SetSharedRef();
                                            formulaCtrl.FlashString();
                                            formulaCtrl.LoadCtrlString();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (workingSheetNo == node.internali)
                {
                    // Nodes on the edited sheet at or beyond the edit point move by both counts
                    // and are renamed from their new coordinates. With ry 10 and moveYCount -3, a
                    // node on row 15 becomes row 12 and stays. A node on row 11 becomes row 8,
                    // which is before ry, so it is flagged deleted and leaves the search table,
                    // and the loop steps back one.
                    if ((moveYCount != 0 && node.ry >= ry) || (moveXCount != 0 && node.rx >= rx))
                    {
                        node.ry = node.ry + moveYCount;
                        node.rx = node.rx + moveXCount;
                        node.r.value = new XlsxShared.Cells(node.rx, node.ry).GetName();
                        this.xlsxCalcChain.calcChain.SetModify();
                        if ((moveYCount != 0 && node.ry < ry ) || (moveXCount != 0 && node.rx < rx ))
                        {
                            node.deleted = true;
                            node.orgTblNo = -1;
                            this.xlsxCalcChain.calcChain.searchTable.RemoveAt(i);
                            i--;
                            nn--;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Walks forward from baseIndex within the same sheet and expands every cell whose
        /// internalsi equals the base cell's. It then sets the base's si, t and reference to empty
        /// strings, creating the attributes if needed, and calls SetSharedRef. When the base's rsx
        /// is negative, the base itself is left unchanged.
        /// </summary>
        internal bool ExpandAllSharedFormula(XlsxSheetData sheet , int baseIndex)
        {
            int nn;
            nn = this.xlsxCalcChain.calcChain.searchTable.Count;
            int sheetNo;
            sheetNo = sheet.worksheet.ownSheetIndex;

            int nodeNo;
            nodeNo = ((CT_c2)this.xlsxCalcChain.calcChain.searchTable[baseIndex]).orgTblNo;
            CT_c baseNode;
            baseNode = ((CT_c2)this.xlsxCalcChain.calcChain.mainNodeList[nodeNo]).formulaCell;
            for (int i = baseIndex + 1; i < nn; i++)
            {
                nodeNo = ((CT_c2)this.xlsxCalcChain.calcChain.searchTable[i]).orgTblNo;
                CT_c2 node = (CT_c2)this.xlsxCalcChain.calcChain.mainNodeList[nodeNo];
                if (node.internali != sheetNo)
                {
                    break;
                }
                if (node.formulaCell != null)
                {
                    CT_c cell = node.formulaCell;
                    if (cell.f.internalsi == baseNode.f.internalsi)
                    {
                        sheet.ExpandSharedFormula(cell, baseNode, false);
                    }
                }
            }
            if (baseNode == null || baseNode.f == null || baseNode.f.rsx < 0) return true;
            //
            if (XlsxBaseAttr.IsValid(baseNode.f.si) == false)
            {
                baseNode.f.si = new XlsxBaseAttr();
            }
            baseNode.f.si.value = "";
            if (XlsxBaseAttr.IsValid(baseNode.f.t) == false)
            {
                baseNode.f.t = new XlsxBaseAttr();
            }
            baseNode.f.t.value = "";
            if (XlsxBaseAttr.IsValid(baseNode.f.reference) == false)
            {
                baseNode.f.reference = new XlsxBaseAttr();
            }
            baseNode.f.reference.value = "";
            baseNode.f.SetSharedRef();

            return true;
        }

        /// <summary>
        /// Returns the first chain cell on sheetIndex whose internalsi equals sharedIndex and whose
        /// rsx is not negative, or null if there is none. When the chain is not flagged updated,
        /// the sorted search table is used from the sheet's first slot and the walk stops at the
        /// next sheet. Otherwise mainNodeList is scanned in stored order.
        /// </summary>
        internal CT_c GetSharedFomulaBase(int sheetIndex, int sharedIndex)
        {
            if (this.xlsxCalcChain == null) return null;
            int firstIndex;
            this.SearchCalcChain(0, 0, 0, false, null);
            int nn;
            nn = this.xlsxCalcChain.calcChain.searchTable.Count;
            if (nn < 1) return null;
            if (this.xlsxCalcChain.calcChain.updated == false)
            {
                CT_c2 key = new CT_c2();
                key.ry = 0;
                key.rx = 0;
                key.internali = sheetIndex;
                firstIndex = this.xlsxCalcChain.calcChain.BinarySearch(key,
                    SearchMode.FindOfStartPos, this.xlsxCalcChain.calcChain.searchTable);
                if (firstIndex < 0) return null;
                while (firstIndex < nn)
                {
                    int nodeNo;
                    nodeNo = ((CT_c2)this.xlsxCalcChain.calcChain.searchTable[firstIndex]).orgTblNo;
                    CT_c2 node = (CT_c2)this.xlsxCalcChain.calcChain.mainNodeList[nodeNo];
                    if (node.internali != key.internali)
                    {
                        break;
                    }
                    CT_c nodeCell;
                    nodeCell = node.formulaCell;
                    if (nodeCell != null && nodeCell.f != null)
                    {
                        if (nodeCell.f.internalsi == sharedIndex && nodeCell.f.rsx >= 0 )
                        {
                            return nodeCell;
                        }
                    }
                    firstIndex++;
                }
            }
            else
            {
                for (int i = 0; i < nn; i++)
                {
                    CT_c2 node = (CT_c2)this.xlsxCalcChain.calcChain.mainNodeList[i];
                    if (node.internali != sheetIndex)
                    {
                        continue;
                    }
                    CT_c nodeCell;
                    nodeCell = node.formulaCell;
                    if (nodeCell != null && nodeCell.f != null)
                    {
                        if (nodeCell.f.internalsi == sharedIndex && nodeCell.f.rsx >= 0)
                        {
                            return nodeCell;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Registers calc-chain entries for a freshly copied sheet. Each chain position of the
        /// source sheet is looked up in the copy, and the same coordinates are registered under the
        /// copy's sheet index. A source with no chain entries leaves the chain unchanged.
        /// </summary>
        internal bool CalcChainSheetCopy(CT_worksheet worksheet , int sourceSheetIndex)
        {
            if (this.xlsxCalcChain == null) return true;
            int firstIndex;
            this.SearchCalcChain(0, 0, 0, false, null);
            int nn;
            nn = this.xlsxCalcChain.calcChain.searchTable.Count;
            if (nn < 1) return true;

            int sheetNo;
            sheetNo = worksheet.ownSheetIndex;
            CT_c2 key = new CT_c2();
            key.ry = 0;
            key.rx = 0;
            key.internali = sourceSheetIndex;
            firstIndex = this.xlsxCalcChain.calcChain.BinarySearch(key,
                SearchMode.FindOfStartPos, this.xlsxCalcChain.calcChain.searchTable);
            if (firstIndex < 0) return true;
            // The source entries are collected into a separate list first, so the walk over the
            // search table ends before any new entries are registered.
            List<CT_c2> srcCellChainList = new List<CT_c2>();
            while (firstIndex < nn)
            {
                int nodeNo;
                nodeNo = ((CT_c2)this.xlsxCalcChain.calcChain.searchTable[firstIndex]).orgTblNo;
                CT_c2 node = (CT_c2)this.xlsxCalcChain.calcChain.mainNodeList[nodeNo];
                if (node.internali != key.internali)
                {
                    break;
                }
                srcCellChainList.Add(node);
                firstIndex++;
            }
            for (int i = 0; i < srcCellChainList.Count; i++)
            {
                CT_c2 node;
                node = srcCellChainList[i];
                CT_c cell;
                // The copy's cell at the same coordinates is looked up, and its text is reloaded
                // when it has an f. The position is then registered with that cell under the
                // copy's sheet index.
                cell = worksheet.sheetData.SelectCell(node.rx, node.ry);
                if (cell != null && cell.f != null)
                {
                    cell.f.LoadCtrlString();
                }
                this.SearchCalcChain(node.rx, node.ry, sheetNo, false, cell);
            }
            return true;
        }

        /// <summary>
        /// Calls ChangeSheetName with the renamed sheet's index on every chain node whose cell has
        /// an f. RenameSheet calls this before the new name is stored.
        /// </summary>
        internal bool CalcChainSheetNameChange(int sheetIndex)
        {
            if (this.xlsxCalcChain == null) return true;
            this.SearchCalcChain(0, 0, 0, false, null);
            int nn;
            nn = this.xlsxCalcChain.calcChain.searchTable.Count;
            if (nn < 1) return true;
            for (int i = 0; i < nn; i++)
            {
                int nodeNo;
                nodeNo = ((CT_c2)this.xlsxCalcChain.calcChain.searchTable[i]).orgTblNo;
                CT_c2 node = (CT_c2)this.xlsxCalcChain.calcChain.mainNodeList[nodeNo];
                if (node.formulaCell != null)
                {
                    if (node.formulaCell.f != null)
                    {
                        node.formulaCell.f.ChangeSheetName(sheetIndex);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Duplicates defined names for a copied sheet. The key is in create mode, so each
        /// SearchDefinedNameNo call adds a name that is local to the copy's tab position and whose
        /// references point at the copy's sheet id. It returns false only when no sheet has the
        /// source name.
        /// </summary>
        internal bool DefinedNameSheetCopy( string sourceSheetName , int insertPosition)
        {
            int dnn;
            int sourceSheetIndex;
            int sheetCount;

            if (workbook.definedNames == null) return true;
            dnn = workbook.definedNames.GetMainChildCount();
            if (dnn < 1) return true;
            // When the search table is out of step with the node count, a call with a null key
            // refreshes the table before new names are added.
            if (dnn != workbook.definedNames.searchTable.Count) workbook.definedNames.SearchDefinedNameNo(null);
            int sn = sheetDataList.Count;

            sourceSheetIndex = -1;
            int sourceSheetNo = -1;
            for (int i = 0; i < sn; i++)
            {
                if (string.Compare(sheetDataList[i].name, sourceSheetName) == 0)
                {
                    sourceSheetNo = i;
                    sourceSheetIndex = sheetDataList[i].worksheet.ownSheetIndex;
                    break;
                }
            }
            if (sourceSheetNo < 0) return false;
            // CreateNewSheet calls this after inserting the copy, so a negative position means the
            // copy was appended and is now the last sheet.
            if (insertPosition < 0)
            {
                insertPosition = sn - 1;
            }
            DefinedNameKey key;
            key = new DefinedNameKey();
            key.createMode = true;
            key.localSheetId = insertPosition;
            // sheetCount holds the copy's sheet id, which replaces the source id in each
            // duplicated reference. localSheetId scopes each duplicate to the copy's position.
            sheetCount = sheetDataList[insertPosition].worksheet.ownSheetIndex;
            for (int i = 0; i < dnn; i++)
            {
                CT_definedName dn = (CT_definedName)workbook.definedNames.mainNodeList[i];
                if (dn != null)
                {
                    // A global name (local id -1) is duplicated only when its first address lies
                    // on the source sheet; the duplicate is local to the copy. Names whose first
                    // address cannot be read are skipped.
                    if (dn.internalLocalSheetId == -1)
                    {
                        key.areas = dn.nodeValue;
                        key.name = XlsxBaseAttr.IsValid(dn.name) ? dn.name.value : "";
                        key.comment = XlsxBaseAttr.IsValid(dn.comment) ? dn.comment.value : "";
                        FormulaCtrl fc;
                        fc = new FormulaCtrl();
                        fc.AnalysString(key.areas, null, this);
                        int sheetId = 1;
                        int sx = -1;
                        int sy = -1;
                        int ex = -1;
                        int ey = -1;
                        if (fc.GetFirstAddress(ref sheetId, ref sx, ref sy, ref ex, ref ey ) == false) continue;
                        if (sheetId != sourceSheetIndex) continue;
                        fc.ChangeSheetId(sourceSheetIndex, sheetCount);
                        fc.FlashString(ref key.areas);
                        workbook.definedNames.SearchDefinedNameNo(key);
                    }
                    // Names local to the source sheet are always duplicated, with their references
                    // moved to the copy.
                    if (dn.internalLocalSheetId == sourceSheetNo)
                    {
                        key.areas = dn.nodeValue;
                        key.name = XlsxBaseAttr.IsValid(dn.name) ? dn.name.value : "";
                        key.comment = XlsxBaseAttr.IsValid(dn.comment) ? dn.comment.value : "";
                        FormulaCtrl fc;
                        fc = new FormulaCtrl();
                        fc.AnalysString(key.areas, null, this);
                        fc.ChangeSheetId(sourceSheetIndex, sheetCount);
                        fc.FlashString(ref key.areas);
                        workbook.definedNames.SearchDefinedNameNo(key);
                    }

                }
            }
            return true;
        }

        /// <summary>
        /// Removes the single override whose part name matches. It returns false for a null name or
        /// when no override matches, and otherwise marks the content types modified.
        /// </summary>
        internal bool RemoveOverride( string name )
        {
            if (name == null) return false;
            int n = -1;
            if (contentTypes.SearchOverrideName(name, ref n) == null) return false;
            //
            contentTypes.RemoveChild(n, 1);
            contentTypes.SetModify();
            return true;
        }

        /// <summary>
        /// Strips the namespace prefix (case-insensitive) and maps the remainder to a relation
        /// type, ORing that type's bit into flags. For example, the prefix followed by "table" sets
        /// bit 4 and returns Table. Any other type returns Unknown and leaves flags unchanged.
        /// </summary>
        internal XlsxRelationType GetRelationType(string relationType , ref uint flags)
        {
            int baseNameCount;
            baseNameCount = (isStrict == false) ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/".Length : "http://purl.oclc.org/ooxml/officeDocument/relationships/".Length;
            if (string.Compare(relationType, 0, (isStrict == false) ? "http://schemas.openxmlformats.org/officeDocument/2006/relationships/" : "http://purl.oclc.org/ooxml/officeDocument/relationships/", 0, baseNameCount, true) == 0)
            {
                string subName;
                subName = relationType.Substring(baseNameCount);
                switch (subName)
                {
                case "drawing":
                    flags |= 1;
                    return XlsxRelationType.Drawing;
                case "ctrlProp":
                    flags |= 512;
                    return XlsxRelationType.CtrlProp;
                case "vmlDrawing":
                    flags |= 1024;
                    return XlsxRelationType.VmlDrawing;
                case "chart":
                    flags |= 8;
                    return XlsxRelationType.Chart;
                case "pivotTable":
                    flags |= 2;
                    return XlsxRelationType.PivotTable;
                case "comments":
                    flags |= 16;
                    return XlsxRelationType.Comments;
                case "table":
                    flags |= 4;
                    return XlsxRelationType.Table;
                case "hyperlink":
                    flags |= 32;
                    return XlsxRelationType.Hyperlink;
                case "chartUserShapes":
                    flags |= 2048;
                    return XlsxRelationType.ChartUserShapes;
                }
            }
            return XlsxRelationType.Unknown ;
        }

        /// <summary>
        /// Thin wrappers over baseXlsxZip; each one needs GetElementData to have set that field.
        /// </summary>
        internal XmlsEntry SearchEntry( string prefix , string name )
        {
            return this.baseXlsxZip.Search(prefix, name);
        }

        internal XmlsEntry AppendEntry(string name, byte[] data, uint size)
        {
            return this.baseXlsxZip.AppendBinaryEntry(name, data, size);
        }

        internal XmlsEntry AppendEntry(string name, string namespaceURI, string docData)
        {
            return this.baseXlsxZip.AppendXmlsEntry ( name , namespaceURI , docData, true );
        }

        internal XmlsEntry CopyEntry(string name, XmlsEntry sourceEntry)
        {
            return this.baseXlsxZip.CopyEntry(name, sourceEntry);
        }

        /// <summary>
        /// Returns null for an out-of-range position, or for a placeholder whose worksheet was
        /// never parsed.
        /// </summary>
        internal XlsxSheetData SelectSheet(int sheetNo)
        {
            if (sheetNo < 0 || sheetNo >= sheetDataList.Count) return null;
            if (sheetDataList[sheetNo].worksheet == null) return null;
            return sheetDataList[sheetNo];
        }

        /// <summary>
        /// Looks the name up in searchTable, so matching ignores letter case. Before the search,
        /// each doubled single quote in the input is copied as one quote.
        /// </summary>
        internal XlsxSheetData SelectSheet(string sheetName)
        {
            XlsxSheetData item = new XlsxSheetData();
            item.name = sheetName;
            if (sheetName.Contains("'"))
            {
                char[] newName = new char[sheetName.Length];
                int j = 0;
                for (int i = 0; i < sheetName.Length; ++i, ++j)
                {
                    newName[j] = sheetName[i];
                    if (sheetName[i] == '\'')
                    {
                        if (sheetName[i + 1] == '\'')
                        {
                            ++i;
                        }
                    }
                }
                item.name = new string(newName);
            }
            int searchIndex;
            searchIndex = this.BinarySearch(item, SearchMode.FindOnly, this.searchTable);
            if (searchIndex >= 0)
            {
                return this.searchTable[searchIndex];
            }
            return null;
        }

        /// <summary>
        /// Linear scan for the sheet whose worksheet ownSheetIndex equals sheetId; placeholders
        /// without a worksheet are skipped.
        /// </summary>
        internal XlsxSheetData SelectSheetBySheetId(int sheetId)
        {
            int nn;
            nn = sheetDataList.Count;

            for (int i = 0; i < nn; i++)
            {
                if (sheetDataList[i].worksheet != null)
                {
                    if (sheetDataList[i].worksheet.ownSheetIndex == sheetId)
                    {
                        return this.sheetDataList[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The first call scans every zip entry under xl/tables/table for the highest id; later
        /// calls only increment the cached maximum. With tables that have ids 1 and 3, the first
        /// call returns 4 and the next call returns 5.
        /// </summary>
        internal int GetNextTableIdNo()
        {
            if (tableId_max >= 0)
            {
                return (++this.tableId_max);
            }
            string prefix;
            prefix = "xl/tables/table";
            int prefixLength;
            prefixLength = prefix.Length;
            {
                int cnt = baseXlsxZip.xmlsEntry.Count;
                for (int i = 0; i < cnt; i++)
                {
                    XmlsEntry entry = baseXlsxZip.xmlsEntry[i];
                    // The prefix is compared case-insensitively with each entry's full name. Each
                    // matching entry is reparsed from its raw bytes to read its id.
                    if (string.Compare(prefix, 0, entry.fullName, 0, prefixLength, true) == 0)
                    {
                        {
                            XmlReaderSettings set = new XmlReaderSettings();
                            set.IgnoreComments = true;
                            set.IgnoreProcessingInstructions = true;
                            entry.xlsxXml.reader = XmlReader.Create(new MemoryStream(entry.fileData), set);
                        }
                        entry.xlsxXml.Attach();
                        entry.xlsxXml.namespaceURI = entry.xlsxXml.reader.NamespaceURI;
                        CT_table table;
                        table = new CT_table(entry.xlsxXml.reader, null);
                        int idVal = 0;
                        int.TryParse(table.id.value, out idVal);
                        if (this.tableId_max < idVal)
                        {
                            this.tableId_max = idVal;
                        }
                    }
                }
            }
            // When no tables are found, the counter starts at 0, so the first id handed out is 1.
            if (this.tableId_max < 0) this.tableId_max = 0;
            return (++this.tableId_max);
        }

        /// <summary>
        /// Returns false when the new name fails CheckSheetName, is identical to the old name,
        /// belongs to a different sheet, or when the old name is not found. A case-only change such
        /// as "Data" to "DATA" passes. After the rename, chart parts that refer to the old name are
        /// updated.
        /// </summary>
        internal bool RenameSheet(string oldSheetName, string newSheetName)
        {
            if (newSheetName != null)
            {
                if (XlsxShared.CheckSheetName(newSheetName) == 0)
                {
                    return false;
                }
            }
            XlsxSheetData sheetData;
            int index;
            sheetData = new XlsxSheetData();
            sheetData.name = newSheetName;
            index = this.BinarySearch(sheetData, SearchMode.FindOnly, this.searchTable);
            // The lookup ignores case, so finding the new name is accepted only when it differs
            // from the old name by letter case alone.
            if (index >= 0)
            {
                if (string.Compare(oldSheetName, newSheetName) == 0)
                {
                    return false;
                }
                if (string.Compare(oldSheetName, newSheetName, true) != 0)
                {
                    return false;
                }
            }
            sheetData.name = oldSheetName;
            index = this.BinarySearch(sheetData, SearchMode.FindOnly, this.searchTable);
            if (index < 0)
            {
                return false;
            }
            sheetData = this.searchTable[index];
            // The calc chain and defined names receive the sheet index before the name changes,
            // and the defined-names rename flag is reset to -1 afterwards.
            this.CalcChainSheetNameChange(sheetData.worksheet.ownSheetIndex);
            if (workbook.definedNames != null)
            {
                workbook.definedNames.SetRenameFlag(sheetData.worksheet.ownSheetIndex);
            }
            // The entry is removed and added again, because its sort position depends on the name.
            this.searchTable.RemoveAt(index);
            sheetData.sheet.name.value = newSheetName;
            sheetData.name = newSheetName;
            this.SortedAddChild(sheetData, this.searchTable);
            sheetData.sheet.SetModify();
            if (workbook.definedNames != null)
            {
                workbook.definedNames.SetRenameFlag(-1);
            }
            {
                XlsxBookData xlsxBook = this;
                // Both names are converted by GetSheetNameString. Then every drawing relationship
                // of every sheet is followed, and each existing chart part gets ChangeSheetName
                // with the old and new forms.
                string cellRefName = XlsxShared.GetSheetNameString(newSheetName);
                oldSheetName = XlsxShared.GetSheetNameString(oldSheetName);

                int nn = this.sheetDataList.Count;
                for (int i = 0; i < nn; i++)
                {
                    sheetData = this.sheetDataList[i];
                    CT_Relationships relationships = sheetData.sheetRelationships;
                    int cnt = (relationships != null) ? relationships.GetMainChildCount() : 0;
                    for (int j = 0; j < cnt; ++j)
                    {
                        CT_Relationship context = (CT_Relationship)relationships.mainNodeList[j];
						uint flags = 0;
                        if (xlsxBook.GetRelationType(context.Type.value, ref flags) == XlsxRelationType.Drawing)
                        {
                            if (sheetData.xlsxDrawing != null)
                            {
                                if (sheetData.xlsxDrawing.drawingRelationships != null)
                                {
                                    CT_Relationships drawRelationships = sheetData.xlsxDrawing.drawingRelationships;
                                    int n1 = drawRelationships.GetMainChildCount();
                                    for (int k = 0; k < n1; ++k)
                                    {
                                        CT_Relationship drawRelation = (CT_Relationship)drawRelationships.mainNodeList[k];
                                        XmlsEntry entry;
                                        entry = xlsxBook.SearchEntry(null, XlsxShared.RootPathConvert(drawRelation.Target.value, false));
                                        uint drawFlags = 0;
                                        XlsxRelationType type = xlsxBook.GetRelationType(drawRelation.Type.value, ref drawFlags);
                                        if (entry != null)
                                        {
                                            if (type == XlsxRelationType.Chart)
                                            {
                                                DirectChangeChart changeChart = new DirectChangeChart();
                                                changeChart.ChangeSheetName(entry, xlsxBook, cellRefName, oldSheetName);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes sheetCount sheets starting at position sheetNo. For each one it removes defined
        /// names, calc-chain entries, overrides, relationships, related parts, the zip entry and
        /// the list entries, and shifts tab indices. It returns true only when at least one removed
        /// sheet was found in searchTable. A range past the end returns false before anything
        /// changes.
        /// </summary>
        internal bool DeleteSheet( int sheetNo , int sheetCount)
        {
            bool modify = false;
            if (sheetNo < 0 || (sheetNo + sheetCount) > this.sheetDataList.Count) return false;
            for (int j = 0; j < sheetCount; j++)
            {

                // Works from the end of the range backwards, so the indices still to be removed
                // stay valid. With sheetNo 2 and sheetCount 3, the order is 4, 3, 2.
                int i = (sheetNo + sheetCount) - j - 1;
                XlsxSheetData sheetData;
                sheetData = this.sheetDataList[i];

                if ( workbook.definedNames != null)
                {
                    int xlsxSheetPos = -1;
                    workbook.sheets.SelectId(sheetData.sheet.r_id.value, ref xlsxSheetPos);
                    if (xlsxSheetPos >= 0)
                    {
                        workbook.definedNames.DeleteSheet(xlsxSheetPos);
                    }
                }
                // Clears every calc-chain entry of the sheet by passing the largest column and
                // row.
                this.CalcChainClear(sheetData.worksheet, 0, 0, XlsxShared.XLSX_MAX_COLUMN, XlsxShared.XLSX_MAX_ROW);
                this.RemoveOverride(sheetData.xmlsEntry.fullName);
                this.workbook.workbookRelationships.RemoveChild(sheetData.myOwnRelationship);
                // Pending drawing-relationship edits are written out before the drawing's related
                // parts are removed.
                if (sheetData.xlsxDrawing != null && sheetData.xlsxDrawing.relsXmlsEntry != null 
                        && sheetData.xlsxDrawing.drawingRelationships.modify == true)
                {
                    sheetData.xlsxDrawing.drawingRelationships.SetElementData(sheetData.xlsxDrawing.relsXmlsEntry, sheetData.xlsxDrawing.relsXmlsEntry.xlsxXml,
                                        sheetData.xlsxDrawing.relsXmlsEntry.xlsxXml.namespaceURI);
                }
                if (sheetData.relsXmlsEntry != null && sheetData.sheetRelationships != null)
                {
                    CT_Relationships relationships = sheetData.sheetRelationships;
                    int relN;
                    relN = relationships.GetMainChildCount();
                    for (int k = 0; k < relN; k++)
                    {
                        CT_Relationship relation;
                        relation = (CT_Relationship)relationships.mainNodeList[k];
                        // External targets have no part in the package, so only their relationship
                        // node is dropped.
                        if (XlsxBaseAttr.IsValid(relation.TargetMode) == true && relation.TargetMode.value != null
                            && string.Compare(relation.TargetMode.value, "External") == 0)
                        {
                            relationships.mainNodeList[k] = null;
                        }
                        else
                        {
                            XmlsEntry entry;
                            entry = SearchEntry(null, XlsxShared.RootPathConvert(relation.Target.value, false));
                            if (entry != null)
                            {
                                // For an internal target, its override is removed and its own
                                // relationship part is deleted recursively before the target entry
                                // itself is removed.
                                RemoveOverride(entry.fullName);
                                InternalFileName name = new InternalFileName(entry.fullName);
                                name.GetRelationsipsFileName();
                                DeleteRelation(name);

                                // In non-delete mode, image parts stay in the package; only the
                                // relationship is dropped.
                                if (imageFileNonDeleteMode == true && relation.Type.value != null 
                                    && string.Compare("http://schemas.openxmlformats.org/officeDocument/2006/relationships/image", 
                                    relation.Type.value) == 0)
                                {
                                    relationships.mainNodeList[k] = null;
                                    continue;
                                }
                                entry.fileData = null;
                                this.baseXlsxZip.Remove(entry);
                            }
                            relationships.mainNodeList[k] = null;
                        }
                    }
                    // Once every target has been handled, the relationship list is emptied and the
                    // sheet's relationship entry is removed from the zip.
                    relationships.mainNodeList.Clear();
                    relationships.SetModify();
                    this.baseXlsxZip.Remove(sheetData.relsXmlsEntry);
                    sheetData.relsXmlsEntry = null;
                    
                }

                this.baseXlsxZip.Remove(sheetData.xmlsEntry);
                this.sheetDataList.RemoveAt(i);
                workbook.sheets.RemoveChild(i, 1);

                // modify becomes true only when the sheet object is found in searchTable, and this
                // decides the return value.
                int nn = this.searchTable.Count;
                for (int k = 0; k < nn; k++)
                {
                    if (sheetData == this.searchTable[k])
                    {
                        this.searchTable.RemoveAt(k);
                        modify = true;
                        break;
                    }
                }
                sheetData.Dispose();
                sheetData = null;
                int activeVal;
                // Active and first tab indices at or after the removed position move left by one;
                // for example, active tab 3 after deleting position 1 becomes 2. A value of 0 is
                // never adjusted.
                activeVal = this.GetActiveSheet();
                if (activeVal > 0)
                {
                    if (i <= activeVal)
                    {
                        this.SetActiveSheet(--activeVal);
                    }
                }
                int fisrt;
                fisrt = this.GetFirstSheet();
                if (fisrt > 0)
                {
                    if (i <= fisrt)
                    {
                        this.SetFirstSheet(--fisrt);
                    }
                }
            }
            if (modify == true)
            {
                this.workbook.sheets.SetModify();
            }
            return modify;
        }

        /// <summary>
        /// Resolves the name through searchTable (ignoring case) and deletes that one sheet by its
        /// position. It returns false when the name is unknown.
        /// </summary>
        internal bool DeleteSheet(string sheetName)
        {
            XlsxSheetData sheetData = this.SelectSheet(sheetName);
            if (sheetData == null) return false;
            int nn;
            nn = this.sheetDataList.Count;
            for (int i = 0; i < nn; i++)
            {
                if (sheetData == this.sheetDataList[i])
                {
                    return DeleteSheet(i, 1);
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes the relationship part belonging to internalFileName and, recursively, every
        /// internal part it points to. In non-delete mode, image parts are kept. It returns false
        /// when the relationship part is missing.
        /// </summary>
        internal bool DeleteRelation(InternalFileName internalFileName)
        {
            XmlsEntry relsEntry = this.SearchEntry(null, internalFileName.GetRelationsipsFileName());
            if (relsEntry == null) return false;
            // A reader already positioned at an end element has been consumed, so a fresh reader
            // is built over the entry's bytes before parsing.
            if (relsEntry.xlsxXml.reader.NodeType == XmlNodeType.EndElement)
            {
                {
                    XmlReaderSettings set = new XmlReaderSettings();
                    set.IgnoreComments = true;
                    set.IgnoreProcessingInstructions = true;
                    relsEntry.xlsxXml.reader = XmlReader.Create(new MemoryStream(relsEntry.fileData), set);
                }
                relsEntry.xlsxXml.Attach();
                relsEntry.xlsxXml.namespaceURI = relsEntry.xlsxXml.reader.NamespaceURI;
            }
            CT_Relationships relationships = new CT_Relationships(relsEntry.xlsxXml.reader, null);
            int nn;
            nn = relationships.GetMainChildCount();
            for (int i = 0; i < nn; i++)
            {
                CT_Relationship relation;
                relation = (CT_Relationship)relationships.mainNodeList[i];
                if (XlsxBaseAttr.IsValid(relation.TargetMode) == true && relation.TargetMode.value != null
                    && string.Compare(relation.TargetMode.value, "External") == 0)
                {
                    relationships.mainNodeList[i] = null;

                }
                else
                {
                    // The target is resolved relative to the current part, and its own
                    // relationships are deleted before the entry is removed.
                    internalFileName.ReNewFileName(relation.Target.value);
                    XmlsEntry entry;
                    entry = SearchEntry(null, internalFileName.fileName);
                    if (entry != null)
                    {
                        RemoveOverride(entry.fullName);
                        DeleteRelation(internalFileName);

                        if (imageFileNonDeleteMode == true && relation.Type.value != null 
                            && string.Compare("http://schemas.openxmlformats.org/officeDocument/2006/relationships/image",
                            relation.Type.value) == 0)
                        {
                            relationships.mainNodeList[i] = null;
                            continue;
                        }
                        entry.fileData = null;
                        this.baseXlsxZip.Remove(entry);
                    }
                    relationships.mainNodeList[i] = null;
                }
            }
            relationships.mainNodeList.Clear();
            relationships = null;
            this.baseXlsxZip.Remove(relsEntry);
            return true;
        }
        #endregion

        #region Property
        internal int GetSheetCount()
        {
            return this.sheetDataList.Count;
        }

        /// <summary>
        /// Returns -1 when there is no book view and 0 when the first view has no activeTab.
        /// Otherwise it returns the parsed activeTab, or 0 if that text is not numeric.
        /// </summary>
        internal int GetActiveSheet()
        {
            if (workbook.bookViews == null) return -1;
            if (workbook.bookViews.GetMainChildCount() < 1) return -1;
            CT_workbookView view;
            view = (CT_workbookView)workbook.bookViews.GetFirstChild();
            if (view.activeTab == null) return 0;
            int n = 0;

            int.TryParse(view.activeTab.value , out n);
            return n;
        }
        /// <summary>
        /// Rejects a missing view and positions outside 0..sheet count-1. When the stored value
        /// already equals sheetNo, the view is not touched.
        /// </summary>
        internal bool SetActiveSheet(int sheetNo)
        {
            if (workbook.bookViews == null) return false;
            if (workbook.bookViews.GetMainChildCount() < 1) return false;
            CT_workbookView view;
            view = (CT_workbookView)workbook.bookViews.GetFirstChild();
            if (sheetNo < 0 || sheetNo >= GetSheetCount()) return false;
            if (XlsxBaseAttr.IsValid(view.activeTab) == false)
            {
                view.activeTab = new XlsxBaseAttr();
            }
            int n = 0;
            int.TryParse(view.activeTab.value, out n);
            if (n == sheetNo && view.activeTab.value != null)
            {
                return true;
            }

            view.activeTab.value = sheetNo.ToString();
            view.LearnAttribute("activeTab", null, view.activeTab, true, -1);
            view.SetModify();
            return true;
        }

        /// <summary>
        /// Returns 0 when there is no book view. An invalid firstSheet attribute is replaced by a
        /// new empty one, which parses as 0.
        /// </summary>
        internal int GetFirstSheet()
        {
            if (workbook.bookViews == null) return 0;
            if (workbook.bookViews.GetMainChildCount() < 1) return 0;
            CT_workbookView view;
            view = (CT_workbookView)workbook.bookViews.GetFirstChild();
            if (XlsxBaseAttr.IsValid(view.firstSheet) == false)
            {
                view.firstSheet = new XlsxBaseAttr();
            }
            int n = 0;
            int.TryParse(view.firstSheet.value, out n);
            return n;
        }

        /// <summary>
        /// Same checks as SetActiveSheet, applied to the firstSheet attribute of the first book
        /// view.
        /// </summary>
        internal bool SetFirstSheet(int sheetNo)
        {
            if (workbook.bookViews == null) return false;
            if (workbook.bookViews.GetMainChildCount() < 1) return false;
            CT_workbookView view;
            view = (CT_workbookView)workbook.bookViews.GetFirstChild();
            if (sheetNo < 0 || sheetNo >= GetSheetCount()) return false;
            int n = 0;
            int.TryParse(view.firstSheet.value, out n);
            if (n == sheetNo && view.firstSheet.value != null)
            {
                return true;
            }

            view.firstSheet.value = sheetNo.ToString();
            view.LearnAttribute("firstSheet", null, view.firstSheet, true , -1);
            view.SetModify();
            return true;
        }

        /// <summary>
        /// Edits font 0 of the styles. A size outside 0..409 or a missing font returns false. A
        /// null name keeps the current name, and a size of 0 keeps the current size, so passing
        /// both unchanged returns false. Setting a name also deletes the font's scheme.
        /// </summary>
        internal bool SetDefaultFont(string fontName, double fontPoint)
        {
            CT_font defaultFont;
            defaultFont = GetFont(0);
            if (fontPoint < 0 || fontPoint > 409)
            {
                return false;
            }
            if (defaultFont == null)
            {
                return false;
            }
            bool currentModify = false;
            if (fontName != null)
            {
                defaultFont.name.val.value = fontName;
                defaultFont.fontKey.name = defaultFont.name.val.value;
                defaultFont.DeleteScheme();
                currentModify = true;
                defaultFont.SetModify();
            }
            if (fontPoint > 0)
            {
                defaultFont.sz.val.value = fontPoint.ToString();
                defaultFont.fontKey.attr.sz = fontPoint;
                currentModify = true;
            }
            if (currentModify == true)
            {
                defaultFont.SetModify();
            }
            if (currentModify == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the name and size from font 0's key. It returns false, and leaves both arguments
        /// unchanged, when no font 0 exists.
        /// </summary>
        internal bool GetDefaultFont(ref string fontName, ref double fontPoint)
        {
            CT_font defaultFont;
            defaultFont = GetFont(0);
            if (defaultFont == null)
            {
                return false;
            }
            fontName = defaultFont.fontKey.name;
            fontPoint = defaultFont.fontKey.attr.sz;
            return true;
        }

        internal CT_fileVersion GetFileVersion()
        {
            if (workbook == null)
            {
                return null;
            }
            return workbook.fileVersion;
        }
        /// <summary>
        /// Returns the part of appVersion before the first dot, so "16.0300" gives "16". It returns
        /// null when there is no app part or no appVersion.
        /// </summary>
        internal string GetAppVersion()
        {
            if (app != null && app.appVersion != null)
            {
                string appStr = app.appVersion.nodeValue;
                if (appStr.IndexOf(".") > 0)
                {
                    appStr = appStr.Substring(0, appStr.IndexOf("."));
                }
                return appStr;
            }
            return null;
        }
        /// <summary>
        /// The count getters return -1 when the styles part or the element being counted is
        /// missing, so a caller can tell that case apart from an empty list.
        /// </summary>
        internal int GetXfCount()
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.cellXfs == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.cellXfs.GetMainChildCount();
        }
        internal int GetFontCount()
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.fonts == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.fonts.GetMainChildCount();
        }
        internal int GetNumFmtCount()
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.numFmts == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.numFmts.GetMainChildCount();
        }
        internal int GetDefinedNameCount()
        {
            if (workbook.definedNames == null)
            {
                return -1;
            }
            return workbook.definedNames.GetMainChildCount();
        }

        internal void SetImageFileNonDeleteMode(bool mode)
        {
            imageFileNonDeleteMode = mode;
        }
        internal int GetPaletteCount()
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.colors == null || xlsxStyles.styleSheet.colors.indexedColors == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.colors.indexedColors.GetMainChildCount();
        }
        /// <summary>
        /// Creates the styles part on first use, then returns the cell format at xfno, or null when
        /// xfno is out of range.
        /// </summary>
        internal CT_xf GetXf(int xfno)
        {
            if (this.xlsxStyles == null)
            {
                this.CreateNewStyles();
            }
            if (xfno >= 0 && this.xlsxStyles != null && this.xlsxStyles.styleSheet.cellXfs != null)
            {
                if (xfno < this.xlsxStyles.styleSheet.cellXfs.GetMainChildCount())
                {
                    return (CT_xf)(xlsxStyles.styleSheet.cellXfs.mainNodeList[xfno]);
                }
            }
            return null;
        }
        internal CT_dxf Getdxf(int xfno)
        {
            if (xfno >= 0 && xlsxStyles != null && xlsxStyles.styleSheet.dxfs != null)
            {
                if (xfno < xlsxStyles.styleSheet.dxfs.GetMainChildCount())
                {
                    return (CT_dxf)(xlsxStyles.styleSheet.dxfs.mainNodeList[xfno]);
                }
            }
            return null;
        }
        internal CT_border GetBorder(int borderId)
        {
            if (borderId >= 0 && xlsxStyles != null && xlsxStyles.styleSheet.borders != null)
            {
                if (borderId < xlsxStyles.styleSheet.borders.GetMainChildCount())
                {
                    return (CT_border)(xlsxStyles.styleSheet.borders.mainNodeList[borderId]);
                }
            }
            return null;
        }
        internal CT_font GetFont(int fontId)
        {
            if (fontId >= 0 && xlsxStyles != null && xlsxStyles.styleSheet.fonts != null)
            {
                if (fontId < xlsxStyles.styleSheet.fonts.GetMainChildCount())
                {
                    return (CT_font)(xlsxStyles.styleSheet.fonts.mainNodeList[fontId]);
                }
            }
            return null;
        }
        internal CT_fill GetFill(int fillId)
        {
            if (fillId >= 0 && xlsxStyles != null && xlsxStyles.styleSheet.fills != null)
            {
                if (fillId < xlsxStyles.styleSheet.fills.GetMainChildCount())
                {
                    return (CT_fill)(xlsxStyles.styleSheet.fills.mainNodeList[fillId]);
                }
            }
            return null;
        }
        internal CT_cellStyle GetCellStyle(int cellStyleId)
        {
            if (cellStyleId >= 0 && xlsxStyles != null && xlsxStyles.styleSheet.cellStyles != null)
            {
                if (cellStyleId < xlsxStyles.styleSheet.cellStyles.GetMainChildCount())
                {
                    return (CT_cellStyle)(xlsxStyles.styleSheet.cellStyles.mainNodeList[cellStyleId]);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the larger of the parsed item count and the count of the inner string list; for
        /// example, 5 parsed items and 8 listed strings give 8. It returns 0 when there is no
        /// shared-strings part.
        /// </summary>
        internal int GetSharedStringCount()
        {
            if (xlsxSharedStrings == null || xlsxSharedStrings.sst == null)
            {
                return 0;
            }
            int xn = xlsxSharedStrings.sst.GetMainChildCount() ;
            int sn = xlsxSharedStrings.sst.sst.mainNodeList.Count;
            return xn < sn ? sn : xn ;
        }
        /// <summary>
        /// Indices below the parsed item count are read from the CT_si: vValue when vMode is
        /// positive, else t, else the concatenated text of each run-like child. Higher indices come
        /// from the inner string tables: first mainNodeList when its count equals the dictionary's,
        /// then sortedIndexDictionary when its count matches, and finally a scan of the dictionary
        /// for the matching value.
        /// </summary>
        internal string GetSharedString(int index)
        {
            if (xlsxSharedStrings == null || xlsxSharedStrings.sst == null)
            {
                return null;
            }
            if (index < 0)
            {
                return null;
            }
            if (index >= xlsxSharedStrings.sst.GetMainChildCount())
            {
                if (index >= xlsxSharedStrings.sst.sst.sortedDictionary.Count)
                {
                    return null;
                }
                {
                    if (xlsxSharedStrings.sst.sst.mainNodeList.Count == xlsxSharedStrings.sst.sst.sortedDictionary.Count)
                    {
                        return xlsxSharedStrings.sst.sst.mainNodeList[index].s;
                    }
                    {
                        if ( xlsxSharedStrings.sst.sst.sortedIndexDictionary.Count == xlsxSharedStrings.sst.sst.sortedDictionary.Count)
                        {
                            return xlsxSharedStrings.sst.sst.sortedIndexDictionary[index].s;
                        }

                        foreach (KeyValuePair<XlsxStr, int> kvp in xlsxSharedStrings.sst.sst.sortedDictionary)
                        {
                            if (kvp.Value == index)
                            {
                                return kvp.Key.s;
                            }
                        }
                    }
                }
                return null;
            }
            CT_si itemNode;
            itemNode = (CT_si)xlsxSharedStrings.sst.mainNodeList[index];
            if (itemNode.vMode > 0)
            {
                return itemNode.vValue;
            }
            if (itemNode.t != null)
            {
                return itemNode.t.nodeValue;
            }
            int rnn;
            rnn = itemNode.childNodeList.Count;
            if (rnn == 0)
            {
                return null;
            }
            StringBuilder sb = new StringBuilder();
            for (int ii = 0; ii < rnn; ii++)
            {
                XlsxBase xmlClass;
                xmlClass = itemNode.childNodeList[ii];
                if (xmlClass != null)
                {
                    if (xmlClass.customClass != null)
                    {
                        if (xmlClass.customClass.nodeName == null || string.Compare(xmlClass.customClass.nodeName, "r") == 0)
                        {
                            CT_r rnode;
                            rnode = (CT_r)xmlClass.customClass;
                            if (rnode.t != null)
                            {
                                if (rnode.t.nodeValue != null)
                                {
                                    sb.Append(rnode.t.nodeValue);
                                }
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }

        internal CT_numFmt GetNumFmt(int index)
        {
            if (index >= 0 && xlsxStyles != null && xlsxStyles.styleSheet.numFmts != null)
            {
                if (index < xlsxStyles.styleSheet.numFmts.GetMainChildCount())
                {
                    return (CT_numFmt)xlsxStyles.styleSheet.numFmts.mainNodeList[index];
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Ids of 0 or below return null. With fewer than 10 formats, a linear scan runs first. If
        /// that scan finds nothing, or there are 10 or more formats, the keyed search decides.
        /// </summary>
        internal CT_numFmt GetNumFmtId(int numFmtId)
        {
            if (numFmtId <= 0 || xlsxStyles == null || xlsxStyles.styleSheet.numFmts == null)
            {
                return null;
            }
            {
                int i;
                int cnt;
                cnt = xlsxStyles.styleSheet.numFmts.GetMainChildCount();
                if (cnt < 10)
                {
                    for (i = 0; i < cnt; i++)
                    {
                        CT_numFmt numFmt = (CT_numFmt)xlsxStyles.styleSheet.numFmts.mainNodeList[i];
                        if (numFmt.internalNumFmtId == numFmtId)
                        {
                            return numFmt;
                        }
                    }
                }
                NumFmtKey key = new NumFmtKey();
                key.numFmtId = numFmtId;
                i = xlsxStyles.styleSheet.numFmts.SearchNumFmtNo(key);
                if (i >= 0)
                {
                    return (CT_numFmt)xlsxStyles.styleSheet.numFmts.mainNodeList[i];
                }
                return null;
            }
        }
        internal CT_definedName GetDefinedName(int index)
        {
            if (index >= 0 && workbook.definedNames != null && index < workbook.definedNames.GetMainChildCount())
            {
                return (CT_definedName)workbook.definedNames.mainNodeList[index];
            }
            return null;
        }
        /// <summary>
        /// Splits at the last '!'. For "Sheet2!A1:B3", the sheet name "Sheet2" is looked up
        /// ignoring case, and "A1:B3" is parsed into the range fields. sheetNo is the position in
        /// sheetDataList, or -1 when there is no '!' or no sheet matches. The method returns the
        /// result of the address parse.
        /// </summary>
        internal bool GetRefValue(string refString, XlsxRefValue refValue)
        {
            string newString = refString;
            int bangPos;
            bangPos = refString.LastIndexOf('!');
            string addrString = refString;
            refValue.isInvalidSheetName = false;
            refValue.sheetNo = -1;
            if (bangPos >= 0)
            {
                newString = refString.Substring(0, bangPos);
                addrString = refString.Substring(bangPos + 1);
                XlsxSheetData xlsxSheetData;
                xlsxSheetData = new XlsxSheetData();
                xlsxSheetData.name = newString;
                int sheetNo;
                sheetNo = BinarySearch(xlsxSheetData, SearchMode.FindOnly, searchTable);
                if (sheetNo >= 0)
                {
                    refValue.isInvalidSheetName = false;
                    refValue.sheetNo = sheetDataList.IndexOf(searchTable[sheetNo]);
                }
            }
            return XlsxShared.A1toXYW(addrString, ref refValue.sx, ref refValue.sy, ref refValue.ex, ref refValue.ey, ref refValue.sflg, ref refValue.eflg);
        }
        internal CT_rgbColor GetPalette(int index)
        {
            if (index >= 0 && xlsxStyles != null && xlsxStyles.styleSheet.colors != null && xlsxStyles.styleSheet.colors.indexedColors != null)
            {
                if (index < xlsxStyles.styleSheet.colors.indexedColors.GetMainChildCount())
                {
                    return (CT_rgbColor)xlsxStyles.styleSheet.colors.indexedColors.mainNodeList[index];
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Case-insensitive name order; it decides how searchTable is sorted and how every binary
        /// search over it matches.
        /// </summary>
        internal override int ChildCompare(XlsxSheetData item1 , XlsxSheetData item2)
        {
			XlsxSheetData s1 = item1 ;
			XlsxSheetData s2 = item2 ;
            return string.Compare(s1.name, s2.name, true);
        }
        internal int SearchXfNo(XFKey xfKey)
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.cellXfs == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.cellXfs.SearchXfNo(xfKey);
        }
        internal int SearchCellStyleXfNo(XFKey xfKey)
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.cellStyleXfs == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.cellStyleXfs.SearchXfNo(xfKey);
        }
        internal int SearchBorderNo(BorderKey borderKey)
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.borders == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.borders.SearchBorderNo(borderKey);
        }
        internal int SearchFontNo(FontKey fontKey)
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.fonts == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.fonts.SearchFontNo(fontKey);
        }
        internal int SearchCellStyleNo(CellStyleKey cellStyleKey)
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.cellStyles == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.cellStyles.SearchCellStyleNo(cellStyleKey);
        }
        internal int SearchFillNo(FillKey fillKey)
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.fills == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.fills.SearchFillNo(fillKey);
        }
        /// <summary>
        /// Creates the numFmts element on first use, so the search always has a list when styles
        /// exist. It returns -1 when there is no styles part.
        /// </summary>
        internal int SearchNumFmtNo(NumFmtKey numFmtKey)
        {
            if (xlsxStyles != null && xlsxStyles.styleSheet != null)
            {
                if (xlsxStyles.styleSheet.numFmts == null)
                {
                    xlsxStyles.styleSheet.numFmts = xlsxStyles.styleSheet.CreateNumFmts();
                }
                return xlsxStyles.styleSheet.numFmts.SearchNumFmtNo(numFmtKey);
            }
            return -1;
        }
        /// <summary>
        /// Creates definedNames on first use and inserts it into the workbook children directly
        /// after the sheets element. If there is no sheets child, the node stays out of that list.
        /// </summary>
        internal int SearchDefinedNameNo(DefinedNameKey definedNameKey)
        {
            if (workbook.definedNames == null)
            {
                workbook.definedNames = new CT_definedNames();
                workbook.definedNames.SetParent(workbook, "definedNames");
                for (int i = 0; i < workbook.childNodeList.Count; i++ )
                {
                    if (string.Compare(workbook.childNodeList[i].nodeName, "sheets") == 0)
                    {
                        workbook.childNodeList.Insert(i + 1, workbook.definedNames);
                        break;
                    }
                }
            }
            if (workbook.definedNames != null)
            {
                return workbook.definedNames.SearchDefinedNameNo(definedNameKey);
            }
            return -1;
        }
        internal int SearchTableStyleNo(string s)
        {
            if (xlsxStyles == null || xlsxStyles.styleSheet.tableStyles == null)
            {
                return -1;
            }
            return xlsxStyles.styleSheet.tableStyles.SearchTableStyleNo(s);
        }
        /// <summary>
        /// Creates the shared-strings part on first use, then delegates the lookup.
        /// </summary>
        internal int SearchStringNo(string s)
        {
            if (xlsxSharedStrings == null)
            {
                this.CreateNewSharedStrings();
            }
            if (xlsxSharedStrings != null && xlsxSharedStrings.sst != null)
            {
                return xlsxSharedStrings.sst.SearchStringNo(s);
            }
            return -1;
        }
        /// <summary>
        /// Creates the calc chain on first use and delegates to it. The sorted flag is captured
        /// before the call. If the chain was unsorted, every node's formulaCell is then relinked to
        /// its current cell.
        /// </summary>
        internal int SearchCalcChain(int sx, int sy, int sheetNo, bool deleteMode, CT_c entryCell)
        {
            if (xlsxCalcChain == null)
                this.CreateNewCalcChain();
            int retVal;
            retVal = -1;
            if (xlsxCalcChain != null && xlsxCalcChain.calcChain != null)
            {
                bool sorted = xlsxCalcChain.calcChain.sorted;
                retVal = xlsxCalcChain.calcChain.SearchCalcChain(sx, sy, sheetNo, deleteMode, entryCell);
                if (sorted == false)
                {
                    // --- The initialize to all cells
                    InitFormulaMatrixCtrl();
                }

            }
            return retVal;
        }

        /// <summary>
        /// Makes sure the chain is searchable, then deletes the v of each chain cell that has both
        /// an f and a v. Each such cell is marked modified, so the cached results are dropped on
        /// save. It returns false when there is no calc chain.
        /// </summary>
        internal bool InitFormulaAnswer()
        {
            if (this.xlsxCalcChain == null) return false;
            if (this.xlsxCalcChain.calcChain != null)
            {
                bool sorted = xlsxCalcChain.calcChain.sorted;
                this.xlsxCalcChain.calcChain.SearchCalcChain(0, 0, 0, false, null);
                if (sorted == false)
                {
                    // --- The initialize to all cells
                    InitFormulaMatrixCtrl();
                }

            }
            int nn;
            nn = this.xlsxCalcChain.calcChain.searchTable.Count;
			if (nn < 1 )
			{
				return true;
			}
			for (int i = 0; i < nn; i++)
            {
                int nodeNo;
                nodeNo = ((CT_c2)this.xlsxCalcChain.calcChain.searchTable[i]).orgTblNo;
                CT_c2 node = (CT_c2)this.xlsxCalcChain.calcChain.mainNodeList[nodeNo];
                if (node.formulaCell != null && node.formulaCell.f != null && node.formulaCell.v != null)
                {
                    node.formulaCell.DeleteV();
                    if (node.formulaCell.modify == false)
                    {
                        node.formulaCell.SetModify();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the fullCalcOnLoad attribute to "1" and marks calcPr modified. It does nothing when
        /// the workbook has no calcPr.
        /// </summary>
        internal bool FullCalcOnLoad()
        {
            if (this.workbook.calcPr == null) return true;
            if (XlsxBaseAttr.IsValid(workbook.calcPr.fullCalcOnLoad) == false)
            {
                workbook.calcPr.fullCalcOnLoad = new XlsxBaseAttr();
            }
            workbook.calcPr.LearnAttribute("fullCalcOnLoad", "1", workbook.calcPr.fullCalcOnLoad, true, -1);
            if (workbook.calcPr.modify == false)
            {
                workbook.calcPr.SetModify();
            }
            return true;
        }

        /// <summary>
        /// Relinks each chain node to the cell at its (rx, ry) on the sheet whose ownSheetIndex
        /// equals the node's sheet id; the sheet lookup is cached for runs of equal ids. Nodes
        /// whose sheet is not found keep their old formulaCell. A found sheet without a cell at
        /// that position sets formulaCell to null.
        /// </summary>
        private bool InitFormulaMatrixCtrl()
        {
            int calcListCount;
            calcListCount = xlsxCalcChain.calcChain.searchTable.Count;
            if (calcListCount < 1)
            {
                return true;
            }

            int calcChainSheetId = -1;
            XlsxSheetData calcChainSheetData = null;
            for (int ii = 0; ii < calcListCount; ii++)
            {
                int nodeNo;
                nodeNo = ((CT_c2)this.xlsxCalcChain.calcChain.searchTable[ii]).orgTblNo;
                CT_c2 node = (CT_c2)xlsxCalcChain.calcChain.mainNodeList[nodeNo];
                if (node.internali != calcChainSheetId)
                {
                    calcChainSheetData = this.SelectSheetBySheetId(node.internali);
                }
                if (calcChainSheetData != null)
                {
                    calcChainSheetId = node.internali;
                    CT_c cell;
                    cell = calcChainSheetData.worksheet.sheetData.SelectCell(node.rx, node.ry);
                    if (cell != null )
                    {
                        if (cell.f != null )
                        {
                            cell.f.LoadCtrlString();
                        }

                    }
                    node.formulaCell = cell;
                }
            }
            return true;

        }
        #endregion
    }
}
