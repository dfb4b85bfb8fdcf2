namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 表示形式の検索キー
    /// </summary>
    internal class NumFmtKey
    {
        /// <summary>表示形式の文字列(formatCode)</summary>
        internal string formatCode;
        /// <summary>表示形式番号(numFmtId) 0以下=未指定</summary>
        internal int numFmtId;
    }
}
