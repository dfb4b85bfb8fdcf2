namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 入力規則 (XlsxCore.GetDataValidation)
    /// </summary>
    public class DataValidation
    {
        /// <summary>
        /// 入力値の種類
        /// </summary>
        public DataValidationType type;
        /// <summary>
        /// 比較演算子
        /// </summary>
        public DataValidationOperator _operator;
        /// <summary>
        /// 空白を無視する (1/0)
        /// </summary>
        public int allowBlank;
        /// <summary>
        /// 入力時メッセージを表示する (1/0)
        /// </summary>
        public int showInputMessage;
        /// <summary>
        /// エラーメッセージを表示する (1/0)
        /// </summary>
        public int showErrorMessage;
        /// <summary>
        /// 入力時メッセージのタイトル
        /// </summary>
        public string promptTitle;
        /// <summary>
        /// 入力時メッセージ
        /// </summary>
        public string prompt;
        /// <summary>
        /// エラーメッセージのタイトル
        /// </summary>
        public string errorTitle;
        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string error;
        /// <summary>
        /// 適用するセル範囲 (sqref)
        /// </summary>
        public CellPositionCollection cellPositions;
        /// <summary>
        /// リストの値、または数値でない条件の値・数式
        /// </summary>
        public string[] data;
        /// <summary>
        /// 最小値 (formula1 が数値のとき)
        /// </summary>
        public double min;
        /// <summary>
        /// 最大値 (formula2 が数値のとき)
        /// </summary>
        public double max;
    }
}
