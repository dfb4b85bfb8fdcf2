namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 条件付き書式の書式 (dxf)
    /// 色は 24ビット (0x00BBGGRR)、罫線の種類は BorderStyle の番号 (ST_BorderStyle の番号 - 1)
    /// </summary>
    public class Formatting
    {
        /// <summary>
        /// 太字 (1/0)
        /// </summary>
        public int b;
        /// <summary>
        /// 斜体 (1/0)
        /// </summary>
        public int i;
        /// <summary>
        /// 取り消し線 (1/0)
        /// </summary>
        public int strike;
        /// <summary>
        /// 下線 (0:なし 1:下線 2:二重下線)
        /// </summary>
        public int u;
        /// <summary>
        /// フォント色のパレット番号
        /// </summary>
        public uint indexed;
        /// <summary>
        /// フォント色が自動
        /// </summary>
        public bool _auto;
        /// <summary>
        /// フォント色のテーマ番号
        /// </summary>
        public uint theme;
        /// <summary>
        /// フォント色の明るさ
        /// </summary>
        public double tint;
        /// <summary>
        /// フォント色
        /// </summary>
        public uint rgb;
        /// <summary>
        /// 表示形式の番号
        /// </summary>
        public short ifmt;
        /// <summary>
        /// 表示形式
        /// </summary>
        public string formatCode;
        /// <summary>
        /// パターン (ST_PatternType の番号 - 1、なければ -1)
        /// </summary>
        public short fls;
        /// <summary>
        /// 背景色
        /// </summary>
        public int icvBack;
        /// <summary>
        /// パターンの色
        /// </summary>
        public int icvFore;
        /// <summary>
        /// 数式を表示しない (1/0)
        /// </summary>
        public short fHidden;
        /// <summary>
        /// ロック (1/0)
        /// </summary>
        public short fLocked;
        /// <summary>
        /// 左罫線の色
        /// </summary>
        public int icvLeft;
        /// <summary>
        /// 左罫線の種類
        /// </summary>
        public short dgLeft;
        /// <summary>
        /// 上罫線の色
        /// </summary>
        public int icvTop;
        /// <summary>
        /// 上罫線の種類
        /// </summary>
        public short dgTop;
        /// <summary>
        /// 右罫線の色
        /// </summary>
        public int icvRight;
        /// <summary>
        /// 右罫線の種類
        /// </summary>
        public short dgRight;
        /// <summary>
        /// 下罫線の色
        /// </summary>
        public int icvBottom;
        /// <summary>
        /// 下罫線の種類
        /// </summary>
        public short dgBottom;
        /// <summary>
        /// 斜線の色
        /// </summary>
        public int icvDiag;
        /// <summary>
        /// 斜線の種類
        /// </summary>
        public short dgDiag;
        /// <summary>
        /// 斜線の向き (1:左上がり 2:右上がり 3:両方)
        /// </summary>
        public short grbitDiag;
    }
}
