namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// エラー番号 (XlsxCore.ErrorNo)
    /// 正常は 0 (NONE, NO_ERROR, Normal, SUCCESS は同じ値)。
    /// XlsxCore.SetError が符号を取って格納するので、エラーはすべて正の値。
    /// Err_n は n、それ以外は 101 からの連番。
    /// </summary>
    public enum ErrorNo
    {
        /// <summary>
        /// 正常終了
        /// </summary>
        NONE = 0,
        /// <summary>
        /// 正常終了 (NONE と同じ)
        /// </summary>
        NO_ERROR = NONE,
        /// <summary>
        /// 正常終了 (NONE と同じ)
        /// </summary>
        Normal = NONE,
        /// <summary>
        /// 正常終了 (NONE と同じ)
        /// </summary>
        SUCCESS = NONE,

        /// <summary>
        /// シートが選択されていない
        /// </summary>
        Err_4 = 4,
        /// <summary>
        /// 余白を設定できない
        /// </summary>
        Err_5 = 5,
        /// <summary>
        /// ストリームモードでは行えない
        /// </summary>
        Err_6 = 6,
        /// <summary>
        /// 行を切り取れない
        /// </summary>
        Err_21 = 21,
        /// <summary>
        /// 行を貼り付けられない
        /// </summary>
        Err_22 = 22,
        /// <summary>
        /// 位置・範囲の指定が正しくない
        /// </summary>
        Err_32 = 32,
        /// <summary>
        /// 行数の指定が正しくない
        /// </summary>
        Err_34 = 34,

        /// <summary>
        /// 既にブックを開いている
        /// </summary>
        ALREADY_BOOK_OPEN = 101,
        /// <summary>
        /// 受け取る領域が足りない
        /// </summary>
        BUFFER_OVERFLOW_ERROR = 102,
        /// <summary>
        /// シートにアクセスできない
        /// </summary>
        CANNOTACCESS = 103,
        /// <summary>
        /// セルの指定が正しくない
        /// </summary>
        CELLS_PARAMETER_ERROR = 104,
        /// <summary>
        /// セルの値が数値ではない
        /// </summary>
        CELL_DATA_IS_NOT_NUMERIC = 105,
        /// <summary>
        /// セルのデータがない
        /// </summary>
        CELL_DATA_NOT_FOUND = 106,
        /// <summary>
        /// セル位置が範囲外
        /// </summary>
        CELL_OUTOFRANGE = 107,
        /// <summary>
        /// セルに書き込めない
        /// </summary>
        CELL_WRITE_ERROR = 108,
        /// <summary>
        /// 切り取れない
        /// </summary>
        CLIP_ERROR = 109,
        /// <summary>
        /// このモードでは使えない機能
        /// </summary>
        COPYSHEET_BAD_FUNC = 110,
        /// <summary>
        /// ファイル名が指定されていない
        /// </summary>
        ERROR_ERROR_FILENAME = 111,
        /// <summary>
        /// ファイルを出力できない
        /// </summary>
        ERROR_ERROR_FILEOUT = 112,
        /// <summary>
        /// ファイル名が長すぎる
        /// </summary>
        ERROR_ERROR_LONGNAME = 113,
        /// <summary>
        /// シートが選択されていない
        /// </summary>
        ERROR_NOT_SHEET_OBJECT = 114,
        /// <summary>
        /// セル位置が範囲外
        /// </summary>
        E_CELL_POSITION_OUT = 115,
        /// <summary>
        /// ブックのデータを取得できない
        /// </summary>
        E_DATA_ACQUISITION = 116,
        /// <summary>
        /// ファイル名が長すぎる
        /// </summary>
        E_FILE_NAME_LONG = 117,
        /// <summary>
        /// ファイル名が指定されていない
        /// </summary>
        E_FILE_NAME_NAK = 118,
        /// <summary>
        /// Mutex の待ち時間を超えた
        /// </summary>
        E_MUTEX_CREATE_WAIT = 119,
        /// <summary>
        /// シートが選択されていない
        /// </summary>
        E_NOTSELECT_SHEET = 120,
        /// <summary>
        /// 範囲外
        /// </summary>
        ErrorRange = 121,
        /// <summary>
        /// 定義が正しくない (名前の重複など)
        /// </summary>
        ExpDefInvalid = 122,
        /// <summary>
        /// 名前が見つからない
        /// </summary>
        ExpNameNot = 123,
        /// <summary>
        /// ファイルを開くときに Mutex を取得できない
        /// </summary>
        FILEOPEN_ERROR_MUTEX = 124,
        /// <summary>
        /// ファイルを開けない
        /// </summary>
        FILEOPEN_ERROR_OBJECT = 125,
        /// <summary>
        /// 保存できない
        /// </summary>
        FILEOPEN_ERROR_SAVE = 126,
        /// <summary>
        /// ファイルを読み込めない
        /// </summary>
        FILE_READ_ERROR = 127,
        /// <summary>
        /// 書き込めない
        /// </summary>
        FILE_WRITE_ERROR = 128,
        /// <summary>
        /// ファイルがない
        /// </summary>
        FileNotFound = 129,
        /// <summary>
        /// 数値が正しくない (NaN, 無限大)
        /// </summary>
        ILLEGAL_DOUBLE_ERROR = 130,
        /// <summary>
        /// 関数の呼び出しが正しくない
        /// </summary>
        ILLEGAL_FUNCTION_CALL = 131,
        /// <summary>
        /// 長さ・個数が正しくない
        /// </summary>
        ILLEGAL_LENGTH = 132,
        /// <summary>
        /// このモードでは行えない
        /// </summary>
        ILLEGAL_MODE = 133,
        /// <summary>
        /// 位置が範囲外
        /// </summary>
        IndexRange = 134,
        /// <summary>
        /// ストリームモードでは変数に書き込めない
        /// </summary>
        Mode1WriteError = 135,
        /// <summary>
        /// ブックが開かれていない
        /// </summary>
        NOT_EXISTS_BOOK = 136,
        /// <summary>
        /// 範囲が選択されていない
        /// </summary>
        NO_BLOCK_SELECTED = 137,
        /// <summary>
        /// 挿入する変数がない
        /// </summary>
        NO_INSERT_VARIABLE = 138,
        /// <summary>
        /// 参照する範囲がない
        /// </summary>
        NO_REFERRING_AREA = 139,
        /// <summary>
        /// ストリームモードでは変数名を使えない
        /// </summary>
        NO_STREAM_WITH_VARNAME = 140,
        /// <summary>
        /// シートのデータがない
        /// </summary>
        NULL_SHEET_DATA = 141,
        /// <summary>
        /// テンプレートのストリームがない
        /// </summary>
        NULL_TEMPLATE_STREAM = 142,
        /// <summary>
        /// 変数名がない
        /// </summary>
        NULL_VARIABLE_NAME = 143,
        /// <summary>
        /// 値が扱える範囲を超えた
        /// </summary>
        Overflow = 144,
        /// <summary>
        /// ページ設定が正しくない
        /// </summary>
        PAGEMODE_BAD_STYLE = 145,
        /// <summary>
        /// 引数が正しくない
        /// </summary>
        PARAMETER_ERROR = 146,
        /// <summary>
        /// 引数が長すぎる・範囲外
        /// </summary>
        PARAM_LENGTH_OVER = 147,
        /// <summary>
        /// 貼り付けられない
        /// </summary>
        PASTE_ERROR = 148,
        /// <summary>
        /// シートをコピーできない
        /// </summary>
        SHEETCOPY_BAD_STYLE = 149,
        /// <summary>
        /// シートを設定できない
        /// </summary>
        SHEETSET_BAD_STYLE = 150,
        /// <summary>
        /// シートがない
        /// </summary>
        SHIET_NOT_EXIST = 151,
        /// <summary>
        /// ストリームモードでは行えない
        /// </summary>
        STREAMMODE_ERROR = 152,
        /// <summary>
        /// ストリームをコピーできない
        /// </summary>
        STREAM_COPY_ERROR = 153,
        /// <summary>
        /// ワークシートではない
        /// </summary>
        THIS_OBJECT_NOT_WORKSHEET = 154,
        /// <summary>
        /// XML の構造が解釈できない
        /// </summary>
        UNKNOWN_XML_STRUCT = 155,
        /// <summary>
        /// 登録されていない変数名
        /// </summary>
        UNREGIST_VARNAME_ERROR = 156,
        /// <summary>
        /// 変数のセルに書き込めない
        /// </summary>
        VAR_CELL_WRITE_ERROR = 157,
        /// <summary>
        /// 値が正しくない
        /// </summary>
        ValueInvalid = 158,
        /// <summary>
        /// 変数名が見つからない
        /// </summary>
        VarNameNot = 159,
        /// <summary>
        /// 範囲に書式を設定できない
        /// </summary>
        W_BAD_REGION = 160,
        /// <summary>
        /// 変数の繰り返しが見つからない
        /// </summary>
        W_NOTFIND_REPEAT = 161,
        /// <summary>
        /// 書き込めない
        /// </summary>
        WriteError = 162,
    }
}
