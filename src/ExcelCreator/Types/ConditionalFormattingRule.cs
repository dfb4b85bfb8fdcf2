namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 条件付き書式の規則 (cfRule)
    /// </summary>
    public class ConditionalFormattingRule
    {
        /// <summary>
        /// 規則の種類 (ST_CfType の番号、なければ -1)
        /// </summary>
        public int type;
        /// <summary>
        /// 条件を満たしたときの書式 (dxf、なければ null)
        /// </summary>
        public Formatting dxf;
        /// <summary>
        /// 条件を満たしたら以降の規則を評価しない (1/0、なければ -1)
        /// </summary>
        public int stopIfTrue;
        /// <summary>
        /// 比較演算子 (ST_ConditionalFormattingOperatorType の番号、なければ -1)
        /// </summary>
        public int _operator;
        /// <summary>
        /// 優先順位 (なければ -1)
        /// </summary>
        public int priority;
        /// <summary>
        /// 数式 (formula)
        /// </summary>
        public string[] formula;
    }
}
