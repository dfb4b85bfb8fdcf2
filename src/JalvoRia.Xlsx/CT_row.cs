/*
 * Models one worksheet row element. It reads the row's attributes and cells from an XmlReader,
 * keeps them for lookup and edits by column, and writes them back. The parent CT_sheetData's
 * streamMode picks one of two storage modes. When it is off, each cell is a CT_c node in
 * mainNodeList. When it is on, each cell is saved into a CellIndexInfo entry in cellIndexTable,
 * and a CT_c is rebuilt from that entry when needed. The parent's defry carries the last row index
 * from row to row, so a row without an r attribute gets the next one. currentCellInfo links
 * SelectCell or CreateCell to the Save call in WriteValue, so those calls must run in that order.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace JalvoRia.Xlsx
{
    internal class CT_row : XlsxBase
    {
        //row/@r Row Index(index) 
        internal int ry;
        /// <summary>
        /// Set to -1 for each row while its element is read; nothing else in this class assigns it.
        /// </summary>
        internal int defrx;

        //Search index table
        internal List<JalvoRia.Xlsx.CellIndexInfo> cellIndexTable = new List<JalvoRia.Xlsx.CellIndexInfo>();

        /// <summary>
        /// Set by stream-mode loading, SelectCell and CreateCell. WriteValue saves into whichever
        /// entry it points at last.
        /// </summary>
        internal CellIndexInfo currentCellInfo;  //index to the currently loaded CT_c within the list attached to block

        //row/@collapsed Collapsed
        internal XlsxBaseAttr collapsed;
        //row/@customFormat Has Custom Format
        internal XlsxBaseAttr customFormat;
        //row/@customHeight Has Custom Height
        internal XlsxBaseAttr customHeight;
        //row/@hidden Is Hidden
        internal XlsxBaseAttr hidden;
        //row/@ht Row Height
        internal XlsxBaseAttr ht;
        //row/@outlineLevel Outline Level
        internal XlsxBaseAttr outlineLevel;
        //row/@ph Show Phonetic Information
        internal XlsxBaseAttr ph;
        //row/@r Row Index(index) 
        internal XlsxBaseAttr r;
        //row/@s Style Index
        internal XlsxBaseAttr s;
        //row/@spans Number of Column Spans(https://support.office.com/en-us/article/row-element-feca0bef-ac85-4cdb-ae9b-c4a7a1a2cd5f)
        internal XlsxBaseAttr spans;
        //row/@thickBot Thick Bottom Border
        internal XlsxBaseAttr thickBot;
        //row/@thickTop Thick Top Border
        internal XlsxBaseAttr thickTop;

        /// <summary>
        /// Leaves parent unset. Any method that casts parent to CT_sheetData needs SetParent to run
        /// first.
        /// </summary>
        public CT_row()
        {
        }

        public CT_row(XmlReader reader, XlsxBase parent)
        {
            // Reserves room for 4096 children before parsing, so the lists grow less often on wide
            // rows.
            mainNodeList.Capacity = 4096;
            cellIndexTable.Capacity = 4096;

            // The parent must be set before parsing, because GetElementData casts it to
            // CT_sheetData to read streamMode and defry.
            SetParent(parent, null);

            GetElementData(reader);
        }

        /// <summary>
        /// On explicit disposal, and only on the first call, disposes each child node in
        /// mainNodeList, then passes on to the base. In stream mode the list is empty after
        /// writing, so nothing is disposed there.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.mainNodeList != null)
                    {
                        int i = 0;
                        int j = this.mainNodeList.Count;
                        while (i < j)
                        {
                            this.mainNodeList[i].Dispose();
                            i++;
                        }
                    }
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads the row while the reader sits on its start tag: first the attributes, then the row
        /// index, then child elements up to the row's end tag. Returns true on every path.
        /// </summary>
        internal override bool GetElementData(XmlReader reader)
        {

            #region Attribute
            SetOriginalNodeName(reader);

            if (reader.HasAttributes == true)
            {
                int i = 0;
                int j = reader.AttributeCount;
                while (i < j)
                {
                    string attrname;
                    reader.MoveToAttribute(i);
                    // Known attribute names go into their fields. Any other name is kept through
                    // LearnAttribute, so it is written back rather than lost.
                    switch (reader.Name)
                    {
                        case "r":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r, reader);
                            break;
                        case "s":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref s, reader);
                            break;
                        case "spans":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref spans, reader);
                            break;
                        case "collapsed":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref collapsed, reader);
                            break;
                        case "customFormat":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref customFormat, reader);
                            break;
                        case "customHeight":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref customHeight, reader);
                            break;
                        case "hidden":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref hidden, reader);
                            break;
                        case "ht":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref ht, reader);
                            break;
                        case "outlineLevel":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref outlineLevel, reader);
                            break;
                        case "ph":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref ph, reader);
                            break;
                        case "thickBot":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref thickBot, reader);
                            break;
                        case "thickTop":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref thickTop, reader);
                            break;
                        default:
                            attrname = reader.Name;
                            LearnAttribute(attrname, reader.Value);
                            break;
                    }
                    i++;
                }
                // Moves back from the last attribute to the element, so that IsEmptyElement and
                // Read below act on the row itself.
                reader.MoveToElement();
            }
            #endregion

            #region calculating row indexes based on previous rows 
            // Example: r="5" gives ry 4 and sets the sheet's defry to 4. A following row with no r
            // then gets ry 5 from the pre-increment in the else branch. If r does not parse as an
            // integer, tmp stays 0 and ry becomes -1.
            if (XlsxBaseAttr.IsValid(this.r))
            {
                int tmp = 0;
                int.TryParse(this.r.value, out tmp);
                this.ry = tmp - 1;
                ((CT_sheetData)parent).defry = this.ry;
            }
            else
            {
                this.ry = ++((CT_sheetData)parent).defry;
            }
            #endregion
            // Reset for every row before any of its cells is read.
            defrx = -1;

            #region Check for empty Element
            // A self-closing row has no cells. Returning here keeps Read from moving the reader
            // past the row to the next sibling.
            if (reader.IsEmptyElement)
            {
                return (true);
            }
            #endregion
            
            #region Child Element
            // Off mode: cells become CT_c nodes in mainNodeList, and any other child is kept as a
            // default node so it survives writing.
            if (((CT_sheetData)parent).streamMode == JalvoRia.ExcelCreator.StreamMode.Off)
            {
                #region Off Mode
                while (reader.Read())
                {
                    // The first end tag met here is taken as the row's close. This requires each
                    // child parse to consume its own whole subtree.
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        return (true);
                    }
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string elementName = reader.Name;
                        switch (elementName)
                        {
                            //row/c Cell(col)
                            case "c":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_c>(reader);
                                break;
                            default:
                                //Node that has not yet been implemented。
                                AppendDefaultNodeList(reader, null, -1, false);
                                break;
                        }
                    }
                }
                #endregion Off Mode
            }
            else
            {
                #region On Mode
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        return (true);
                    }
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string elementName = reader.Name;
                        switch (elementName)
                        {
                            //row/c Cell(col)
                            case "c":
                                {
                                    // On mode: the parsed CT_c is not kept. Only its column goes
                                    // into a new CellIndexInfo appended to cellIndexTable, and
                                    // Save then stores the cell into that entry through
                                    // currentCellInfo. Appending in file order leaves the table
                                    // sorted only if the file lists cells by ascending column,
                                    // which the later binary searches rely on.
                                    CT_c c = new CT_c(reader, this);
                                    CellIndexInfo index = new CellIndexInfo();
                                    index.rx = c.rx;
                                    cellIndexTable.Add(index);
                                    currentCellInfo = index;
                                    c.Save(ref currentCellInfo);
                                }
                                break;
                            default:
                                //Node that has not yet been implemented。
                                AppendDefaultNodeList(reader, null, -1, false);
                                break;
                        }
                    }
                }
                #endregion On Mode
            }
            #endregion

            return (true);
        }

        /// <summary>
        /// Writes the row. First, spans is set to the 1-based first and last column, taken from the
        /// first and last nodes in list order. Example: cells at rx 1 and 4 give "2:5". With no
        /// cells, spans keeps any value it was read with.
        /// </summary>
        internal override bool SetElementData(XlsxXml xml, string namespaceURI)
        {

            #region spans valueset
            if (((CT_sheetData)parent).streamMode == JalvoRia.ExcelCreator.StreamMode.Off)
            {
                if (this.mainNodeList.Count > 0)
                {
                    if (this.spans == null)
                    {
                        this.spans = new XlsxBaseAttr();
                    }
                    this.spans.value = string.Format("{0}:{1}"
                        , ((CT_c)this.mainNodeList[0]).rx + 1
                        , ((CT_c)this.mainNodeList[this.mainNodeList.Count - 1]).rx + 1);
                }

                return (SetDefaultElementData(xml, namespaceURI));

            }
            else
            {
                // On mode: rebuilds CT_c nodes from the index table so the shared writer can emit
                // them, then empties both lists and sets the table to null. After this the row can
                // no longer look up or add cells.
                SetMainNodeList();
                if (this.mainNodeList.Count > 0)
                {
                    if (this.spans == null)
                    {
                        this.spans = new XlsxBaseAttr();
                    }
                    this.spans.value = string.Format("{0}:{1}"
                        , ((CT_c)this.mainNodeList[0]).rx + 1
                        , ((CT_c)this.mainNodeList[this.mainNodeList.Count - 1]).rx + 1);
                }

                bool result = SetDefaultElementData(xml, namespaceURI);
                this.mainNodeList.Clear();
                this.cellIndexTable.Clear();
                this.cellIndexTable = null;
                return result;
            }
            #endregion

        }

        /// <summary>
        /// Appends one CT_c per index entry, in table order, each loaded from its saved data. It
        /// adds to whatever mainNodeList already holds.
        /// </summary>
        internal void SetMainNodeList()
        {
            foreach(CellIndexInfo info in this.cellIndexTable)
            {
                CT_c c = new CT_c();
                c.SetParent(this, "c");
                c.Load(info);
                this.mainNodeList.Add(c);
            }
        }

        /// <summary>
        /// Orders cells by column index, ascending. Both items must be CT_c; anything else makes
        /// the cast yield null and the subtraction throw.
        /// </summary>
        internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
        {
            CT_c c1 = item1 as CT_c;
            CT_c c2 = item2 as CT_c;
            return (c1.rx - c2.rx);
        }

        /// <summary>
        /// Copies base data, then always copies the row index (r and ry). It copies spans, ht,
        /// customHeight and hidden only when they are valid in the source, and registers each
        /// copied attribute again through LearnAttribute. If the source has no r, an empty r
        /// attribute is still created and registered.
        /// </summary>
        internal void Copy(CT_row row)
        {
            base.Copy(row);

            if (this.r == null)
            {
                this.r = new XlsxBaseAttr();
            }
            if (row.r != null)
            {
                this.r.name = row.r.name;
                this.r.value = row.r.value;
            }
            this.ry = row.ry;
            LearnAttribute("r", null, this.r, true);

            if (XlsxBaseAttr.IsValid(row.spans))
            {
                if (this.spans == null)
                {
                    this.spans = new XlsxBaseAttr();
                }
                this.spans.name = row.spans.name;
                this.spans.value = row.spans.value;
                LearnAttribute("spans", null, this.spans, true);
            }

            if (XlsxBaseAttr.IsValid(row.ht))
            {
                if (this.ht == null)
                {
                    this.ht = new XlsxBaseAttr();
                }
                this.ht.name = row.ht.name;
                this.ht.value = row.ht.value;
                LearnAttribute("ht", null, this.ht, true);
            }

            if (XlsxBaseAttr.IsValid(row.customHeight))
            {
                if (this.customHeight == null)
                {
                    this.customHeight = new XlsxBaseAttr();
                }
                this.customHeight.name = row.customHeight.name;
                this.customHeight.value = row.customHeight.value;
                LearnAttribute("customHeight", null, this.customHeight, true);
            }

            if (XlsxBaseAttr.IsValid(row.hidden))
            {
                if (this.hidden == null)
                {
                    this.hidden = new XlsxBaseAttr();
                }
                this.hidden.name = row.hidden.name;
                this.hidden.value = row.hidden.value;
                LearnAttribute("hidden", null, this.hidden, true);
            }
        }

        /// <summary>
        /// Returns the cell at zero-based column sx, or creates it when create is true. Off mode
        /// binary-searches mainNodeList with a throwaway CT_c key that carries only rx. On mode
        /// searches cellIndexTable and returns a new CT_c loaded from the found entry, so each call
        /// gives a separate object whose changes must be saved back, as WriteValue does.
        /// </summary>
        internal CT_c SelectCell(int sx, bool create)
        {
            if (((CT_sheetData)parent).streamMode == JalvoRia.ExcelCreator.StreamMode.Off)
            {
                CT_c cell = new CT_c();
                cell.rx = sx;

                int index = this.BinarySearch(cell, SearchMode.FindOnly);
                cell = null;

                if (index >= 0)
                {
                    return ((CT_c)this.mainNodeList[index]);
                }
            }
            else
            {
                //While loading, the nodes are not loaded, but loaded fields are added to the list.
                //Hence load if exist, create if not exist
                CellIndexInfo info = new JalvoRia.Xlsx.CellIndexInfo();
                info.rx = sx;
                int index = this.cellIndexTable.BinarySearch(info, new CellIndexComparer());
                if (index >= 0)
                {
                    // Remembers the found entry so that a later Save writes into it.
                    this.currentCellInfo = this.cellIndexTable[index];
                    CT_c c = new CT_c();
                    c.SetParent(this, "c");
                    c.Load(this.currentCellInfo);
                    return c;
                }
            }
            //Don't create if it should't exist
            if (!create)
            {
                return (null);
            }

            // The cell is missing and create is true: add an empty cell at its sorted position.
            return CreateCell(sx, null, true);
        }

        /// <summary>
        /// Create new cell and return
        /// </summary>
        /// <param name="sx">colum index of block (base:0)</param>
        /// <param name="sourceCell">Copy source Cell object</param>
        /// <param name="sortAppend">
        /// Normally, cells from Excel files are assumed to be stored in order by colum index.
        /// This is not a guarantee. Unordered appending is done when cells are newly created.
        /// If true, add new one in correct position after sorting. init mode
        /// </param>
        /// <returns></returns>
        internal CT_c CreateCell(int sx, CT_c sourceCell, bool sortAppend)
        {
            // Any copied content comes first. Parent, position and r are then overwritten, so the
            // new cell belongs to this row at sx even when copied from another row. Example: sx 2
            // in a row with ry 0 gets its r from Cells(2, 0).GetName().
            CT_c cell = new CT_c();
            cell.r = new XlsxBaseAttr();
            cell.internals = 0;
            if (sourceCell != null)
            {
                cell.Copy(sourceCell);
            }
            cell.SetParent(this, "c");

            cell.rx = sx;
            cell.ry = ry;
            cell.r.value = (new XlsxShared.Cells(cell.rx, cell.ry)).GetName();

            cell.LearnAttribute("r", null, cell.r, sourceCell != null);
            if (sortAppend)
            {
                if(((CT_sheetData)parent).streamMode == JalvoRia.ExcelCreator.StreamMode.Off) 
                {
                    SortedAddChild(cell);
                }
                else
                {
                    // In On mode only an index entry is inserted, at the insertion point given by
                    // the complement of BinarySearch's negative result. This requires sx to be
                    // absent, which SelectCell ensures. The new CT_c is not stored here;
                    // WriteValue later saves it into currentCellInfo.
                    currentCellInfo = new CellIndexInfo();
                    currentCellInfo.rx = sx;
                    int index = this.cellIndexTable.BinarySearch(currentCellInfo, new CellIndexComparer());
                    this.cellIndexTable.Insert(~index, currentCellInfo);
                }
            }
            //Add two calculation chain
            if (sourceCell != null && sourceCell.f != null)
            {
                // A copied cell that has a formula is registered in the book's calculation chain.
                // This needs the row's grandparent to be a CT_worksheet.
                int sheetIndex = ((CT_worksheet)this.parent.parent).ownSheetIndex;
                ((CT_worksheet)this.parent.parent).xlsxBookData.SearchCalcChain(cell.rx, cell.ry, sheetIndex, false, cell);
            }
            SetModify();
            return (cell);
        }

        /// <summary>
        /// Delete the cell
        /// </summary>
        /// <param name="sx">colum index of block (base:0)</param>
        /// <returns></returns>
        internal bool RemoveCell(int sx)
        {
            // Searches and removes in mainNodeList only. Returns false, without marking a change,
            // when no cell sits at sx.
            var key = new CT_c();
            key.rx = sx;
            int index = BinarySearch(key, SearchMode.FindOnly);
            if (index < 0)
            {
                return (false);
            }

            SetModify();
            return RemoveChild(index);
        }

        /// <summary>
        /// Shift the cells from rx onward by count columns
        /// </summary>
        /// <param name="rx"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        internal bool ColumnInsert(int rx, int count)
        {
            var key = new CT_c();
            key.rx = rx;

            // The loop shifts every cell from this index to the end right by count and rewrites
            // its r. Example: count 3 moves a cell at rx 2 to rx 5. A cell whose shifted column
            // would exceed XlsxShared.XLSX_MAX_COLUMN stops the loop. That cell and all later
            // ones, which lie further right in sorted order, are removed in one RemoveChild call.
            int mainSrcIndex = BinarySearch(key, SearchMode.FindOfStartPos);

            // A negative result returns false with nothing changed.
            if (mainSrcIndex < 0)
            {
                return (false);
            }

            int removeIndex = -1;
            int removeCount = 0;
            int c = GetMainChildCount();
            while (mainSrcIndex < c)
            {
                CT_c cell = (CT_c)this.mainNodeList[mainSrcIndex];
                if (cell.rx + count > XlsxShared.XLSX_MAX_COLUMN)
                {
                    removeIndex = mainSrcIndex;
                    removeCount = c - mainSrcIndex;
                    break;
                }
                cell.rx = cell.rx + count;
                // A cell may lack an r attribute, so one is created before the new position is
                // written into it.
                if (cell.r == null)
                {
                    cell.r = new XlsxBaseAttr();
                }
                cell.r.value = (new XlsxShared.Cells(cell.rx, cell.ry)).GetName();
                cell.LearnAttribute("r", null, cell.r, true);
                mainSrcIndex++;
            }
            if (removeCount > 0)
            {
                this.RemoveChild(removeIndex, removeCount);
            }

            return (true);
        }

        /// <summary>
        /// Delete sx ～ (sx+count) Cell
        /// </summary>
        /// <param name="rx"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        internal bool ColumnDelete(int rx, int count, bool condense)
        {
            var key = new CT_c();
            key.rx = rx;

            // From this index on, cells with rx below rx + count form one run in sorted order, and
            // that run is removed in a single call. Later cells move left by count only when
            // condense is true. Example: rx 2 and count 3 remove columns 2 to 4; with condense, a
            // cell at 6 becomes 3 and gets a new r.
            int mainSrcIndex = BinarySearch(key, SearchMode.FindOfStartPos);
            if (mainSrcIndex < 0)
            {
                return (false);
            }

            int removeIndex = -1;
            int removeCount = 0;
            int c = GetMainChildCount();
            while (mainSrcIndex < c)
            {
                CT_c cell = (CT_c)this.mainNodeList[mainSrcIndex];
                if (cell.rx < rx + count)
                {
                    if (removeIndex < 0)
                    {
                        removeIndex = mainSrcIndex;
                    }
                    removeCount++;
                }
                else
                {
                    if (condense)
                    {
                        cell.rx = cell.rx - count;
                        if (cell.r == null)
                        {
                            cell.r = new XlsxBaseAttr();
                        }
                        cell.r.value = (new XlsxShared.Cells(cell.rx, cell.ry)).GetName();
                        cell.LearnAttribute("r", null, cell.r, true);
                    }
                }
                mainSrcIndex++;
            }
            if (removeCount > 0)
            {
                this.RemoveChild(removeIndex, removeCount);
            }

            return (true);
        }
        /// <summary>
        /// Writes cellValue into the cell at sx, creating the cell if needed. Returns false for a
        /// null value or when no cell is obtained; otherwise returns the cell's own result.
        /// </summary>
        internal bool WriteValue(int sx, XlsxCellValue cellValue)
        {
            if (cellValue == null)
            {
                return false;
            }
            CT_c cell = SelectCell(sx, true);
            if (cell == null)
            {
                return (false);
            }
            bool result = cell.WriteValue(cellValue);
            // In On mode the cell is a detached object. Save stores it into the entry that
            // SelectCell or CreateCell left in currentCellInfo; without this call the write would
            // be lost.
            if (((CT_sheetData)parent).streamMode == JalvoRia.ExcelCreator.StreamMode.On)
            {
                cell.Save(ref this.currentCellInfo);
            }
            return result;
        }
    }
}
