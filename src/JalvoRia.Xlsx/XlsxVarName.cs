/*
 * Keeps name definitions, each with a cell position, a format index, a text box id and text body,
 * in one list ordered by ChildCompare. Lookups and inserts go through the base class's
 * BinarySearch and SortedAddChild, both run on searchTable. Lookups by name find the first
 * matching entry and count the run of entries after it. ChangeAddress shifts every stored position
 * after rows or columns move and drops entries whose position no longer exists. CopyTo appends
 * field-by-field copies to another instance.
 */
using System;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Name.Refers to icon solid picture information
	/// </summary>
	class XlsxVarNameDef
	{
		internal string	name;
		internal int	sx;
		internal int	sy;
		internal int	xf;
		internal int	txtBoxId;
		internal CT_txBody	txBody;
	}

	class XlsxVarName : SortArray<XlsxVarNameDef>
	{
		internal	System.Collections.Generic.List<XlsxVarNameDef>	searchTable = new System.Collections.Generic.List<XlsxVarNameDef>();

		/// <summary>
		/// Appends to the target's table without clearing it; a body is built only when the source
		/// has one, then filled by CT_txBody.Copy.
		/// </summary>
		internal void CopyTo(ref XlsxVarName s)
		{
			int count = searchTable.Count;
			XlsxVarNameDef item;


			for (int i = 0 ; i < count ; i++) {
				XlsxVarNameDef data = new XlsxVarNameDef();
				item = searchTable[i];
				data.name = item.name;
				data.sx = item.sx;
				data.sy = item.sy;
				data.xf = item.xf;
				data.txtBoxId = item.txtBoxId;
				if (item.txBody != null) {
					if (data.txBody == null) data.txBody = new CT_txBody();
					data.txBody.Copy(item.txBody);
				}
				s.searchTable.Add(data);
			}
		}


		#region IDisposable

		protected override void Dispose(bool disposing)
		{
			if (!this.disposed) {
				if (disposing) {
					// dispose managed resources
					searchTable.Clear();
					searchTable = null;
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Returns the index of an equal entry; on a miss the entry is handed to SortedAddChild on
		/// the same table and its result is returned.
		/// </summary>
		internal int SearchVarNameNo(XlsxVarNameDef varNameDef, bool isCreate)
		{
			int ptr;

			ptr = BinarySearch(varNameDef, SearchMode.FindOnly, searchTable);
			if (ptr >= 0) return ptr;

			return SortedAddChild(varNameDef, searchTable);
		}

		/// <summary>
		/// Continuous name in the name you are looking for the top position information
		/// </summary>
		/// <param name="s">.Name string to search for</param>
		/// <param name="startPos">.The top address of the retrieved data</param>
		/// <param name="varCount">.Number of data acquired</param>
		internal bool GetVarIndexPosition(string s, ref int startPos, ref int varCount)
		{
			XlsxVarNameDef searchData;

			if (s == null) return false;
			searchData = new XlsxVarNameDef();
			searchData.name = s;

			int ptr  = BinarySearch(searchData, SearchMode.FindOfStartPos, searchTable);
			if (ptr < 0) return false;

			// Starting at the first match, counts adjacent entries whose names match ignoring
			// case; with names A, B, B, C and s = "b", startPos is 1 and varCount is 2.
			varCount = 0;
			startPos = ptr;
			for (int i = searchTable.Count ; ptr < i ; ptr++) {
				// Name not found if
				if (String.Compare(s, searchTable[ptr].name, StringComparison.OrdinalIgnoreCase) != 0) break;

				varCount ++;
			}
			if (varCount <= 0) return false;	// There is no data if not found
			return true;
		}

		internal XlsxVarNameDef GetVarNameDef(int index)
		{
			if (index < 0 || index >= searchTable.Count) return null;
			return searchTable[index];
		}

		/// <summary>
		/// Order is name ignoring case, then text box id, then row (sy), then column (sx).
		/// </summary>
		internal override int ChildCompare(XlsxVarNameDef item1, XlsxVarNameDef item2)
		{
			int rc;

			// 名前の比較
			rc = String.Compare(item1.name, item2.name, StringComparison.OrdinalIgnoreCase);
			if (rc != 0) return rc;

			// TxtBoxNoの比較
			rc = item1.txtBoxId - item2.txtBoxId;
			if (rc != 0) return rc;

			// TextBoxは、常に"追加"
			if (item1.txtBoxId != 0 && item1.txBody != item2.txBody) {
				return -1;
			}

			// Row位置の比較
			rc = item1.sy - item2.sy;
			if (rc != 0) return rc;

			// Column位置の比較
		return (item1.sx - item2.sx);
	}

		internal bool ChangeAddress(int baseX, int baseY, int deleteXCount, int deleteYCount, int moveXCount, int moveYCount)
		{
			int		count = searchTable.Count;
			bool	isChanged = false;
			XlsxVarNameDef	d;
			int		orgSx, orgSy;

			for (int ptr = 0 ; ptr < count ; ptr++) {
				d = searchTable[ptr];

				if (d != null) {
					orgSx = d.sx;
					orgSy = d.sy;

					int rc = FormulaCtrl.ChangeAddressXYW(baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount, ref d.sx, ref d.sy, 3, ref orgSx, ref orgSy, 3, false);
					if (rc != 0) {
						// 参照Cell address変更
						isChanged = true;
					}
					// Result 2 removes the entry; stepping ptr and count back makes the next pass
					// read the item that moved into this slot.
					if (rc == 2) {
						// 指定した領域を参照しなくなった
						searchTable.RemoveAt(ptr);
						ptr--;
						count--;
					}
				}
			}

			return isChanged;
		}
	}
}
