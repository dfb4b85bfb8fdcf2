namespace JalvoRia.Xlsx
{
    /// <summary>
    /// セルの値(読み書きの受け渡し用)
    /// </summary>
    internal class XlsxCellValue
    {
        internal XlsxCellValueType valueType;
        internal int xfno = -1;             // 書式番号(-1:指定なし)
        internal int lVal;                  // Long / Error(-1:TRUE 0:FALSE 1～7:エラー値)
        internal double dblVal;             // Double / FormulaVの値
        internal long i64Val;               // Int64
        internal bool bVal;                 // Boolean
        internal string s;                  // 文字列 / 数式 / 日付文字列
        internal string strVal;             // 数式の結果の文字列 / 数字の元の文字列
        internal JalvoRia.ExcelCreator.DoubleCellValueMode doubleCellValueMode;
        internal bool isNonValueTag;        // 数式だけ書き<v>を出力しない
    }
}
