using System.Collections.Generic;

namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 条件付き書式 (XlsxCore.GetConditionalFormatting)
    /// </summary>
    public class ConditionalFormatting
    {
        /// <summary>
        /// 適用するセル範囲 (sqref)
        /// </summary>
        public CellPositionCollection cellPositions = new CellPositionCollection();
        /// <summary>
        /// 規則 (cfRule)
        /// </summary>
        public List<ConditionalFormattingRule> cfRules = new List<ConditionalFormattingRule>();
    }
}
