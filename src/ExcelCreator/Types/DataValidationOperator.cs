namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 入力規則の比較演算子 (ST_DataValidationOperatorType の番号)
    /// </summary>
    public enum DataValidationOperator
    {
        /// <summary>
        /// 次の値の間 (operator 属性なし、既定の between)
        /// </summary>
        Between = 0,
        /// <summary>
        /// 次の値の間以外 (notBetween)
        /// </summary>
        NotBetween = 1,
        /// <summary>
        /// 次の値に等しい (equal)
        /// </summary>
        Equal = 2,
        /// <summary>
        /// 次の値に等しくない (notEqual)
        /// </summary>
        NotEqual = 3,
        /// <summary>
        /// 次の値より大きい (greaterThan)
        /// </summary>
        GreaterThan = 4,
        /// <summary>
        /// 次の値より小さい (lessThan)
        /// </summary>
        LessThan = 5,
        /// <summary>
        /// 次の値以上 (greaterThanOrEqual)
        /// </summary>
        GreaterThanOrEqual = 6,
        /// <summary>
        /// 次の値以下 (lessThanOrEqual)
        /// </summary>
        LessThanOrEqual = 7,
    }
}
