namespace JalvoRia.Xlsx
{
    /// <summary>
    /// XlsxCellValueの値の種類
    /// </summary>
    internal enum XlsxCellValueType
    {
        InitValue,      // 値を消す(書式は残す)
        Clear,          // 変数を消す
        XFNO,           // 値なし(書式のみ)
        Long,           // lVal
        Int64,          // i64Val
        Double,         // dblVal (sがあれば数式)
        Boolean,        // bVal
        String,         // s
        DateString,     // s (t="d")
        FormulaV,       // 数式s、結果dblVal
        FormulaS,       // 数式s、結果strVal
        Error,          // lVal(エラー番号)
    }
}
