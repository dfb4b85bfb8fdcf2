using System;

namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// フォントスタイル (組み合わせ可)
    /// </summary>
    [Flags]
    public enum FontStyle
    {
        /// <summary>
        /// 標準
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 太字
        /// </summary>
        Bold = 1,
        /// <summary>
        /// 斜体
        /// </summary>
        Italic = 2,
        /// <summary>
        /// 取り消し線
        /// </summary>
        Strike = 4,
        /// <summary>
        /// 上付き
        /// </summary>
        Superscript = 8,
        /// <summary>
        /// 下付き
        /// </summary>
        Subscript = 16,
    }
}
