using System;

namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// ヘッダ・フッタの自動挿入モード (組み合わせ可)
    /// </summary>
    [Flags]
    public enum HeaderFooterMode
    {
        /// <summary>
        /// 全ページ共通
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 奇数／偶数ページ別指定 (differentOddEven)
        /// </summary>
        DifferentOddEven = 1,
        /// <summary>
        /// 先頭ページのみ別指定 (differentFirst)
        /// </summary>
        DifferentFirst = 2,
    }
}
