namespace JalvoRia.Xlsx
{
    /// <summary>
    /// SortArray.BinarySearchの検索方法
    /// </summary>
    internal enum SearchMode
    {
        Find = 0,               // 一致した位置、なければ-1
        FindOnly = Find,
        FindOfStartPos = 1,     // 一致した先頭の位置、なければ次の位置
        FindOfNext = 2,         // 次の位置(追加位置)、なければ-1
    }
}
