using System;

namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 変数の挿入方法 (組み合わせ可)
    /// XlsxBookData.VAR_MODE_* と同じビット
    /// </summary>
    [Flags]
    public enum VarInsertMode
    {
        /// <summary>
        /// 全ての変数を対象にする
        /// </summary>
        All = 0,
        /// <summary>
        /// 数式の結果の文字列を変数として扱わない
        /// </summary>
        InvalidAnswer = 1,
        /// <summary>
        /// テキストボックスの文字列を変数として扱わない
        /// </summary>
        InvalidTextBox = 2,
        /// <summary>
        /// セルの文字列を変数として扱わない
        /// </summary>
        InvalidCellText = 4,
    }
}
