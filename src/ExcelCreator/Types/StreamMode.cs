namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// ストリームモード
    /// シートを全て読み込んで扱う (Normal) か、ストリームで一時ファイルに書き出しながら扱う (Stream) かの2つ。
    /// XlsxCore が設定した値が XlsxZip、XmlsEntry、CT_sheetData へそのまま渡るので、
    /// 各所で使われる別名はどちらかと同じ値にする。
    /// </summary>
    public enum StreamMode
    {
        /// <summary>
        /// 通常 (ストリームモードではない)
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 通常 (Normal と同じ)
        /// </summary>
        Off = Normal,
        /// <summary>
        /// ストリームモード
        /// </summary>
        Stream = 1,
        /// <summary>
        /// ストリームモード (Stream と同じ)
        /// </summary>
        On = Stream,
        /// <summary>
        /// ストリームモード (Stream と同じ)
        /// </summary>
        Write = Stream,
        /// <summary>
        /// ストリームモード (Stream と同じ)
        /// </summary>
        INCREMENT = Stream,
        /// <summary>
        /// ストリームモード (Stream と同じ)
        /// </summary>
        CREATE = Stream,
        /// <summary>
        /// ストリームモード (Stream と同じ)
        /// </summary>
        Mode1 = Stream,
        /// <summary>
        /// ストリームモード (Stream と同じ)
        /// </summary>
        MemoryStreamMode = Stream,
        /// <summary>
        /// ストリームモード、読み込んだ範囲だけ任意の位置に書ける (Stream と同じ)
        /// </summary>
        AllowRandomAccessOnlyLoaded = Stream,
    }
}
