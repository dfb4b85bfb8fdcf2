namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// セルの書式 (XlsxCore.GetAttr)
    /// 色は 24ビット (0x00BBGGRR)、罫線の種類は BorderStyle の番号 (ST_BorderStyle の番号 - 1)
    /// </summary>
    public class CellAttrInfo
    {
        /// <summary>
        /// 横位置 (ST_HorizontalAlignment の番号 - 1)
        /// </summary>
        public short alc;
        /// <summary>
        /// 折り返して全体を表示する (1/0)
        /// </summary>
        public short fWrap;
        /// <summary>
        /// 縦書き (1/0)
        /// </summary>
        public short alcO;
        /// <summary>
        /// 文字の回転 (textRotation)
        /// </summary>
        public short trot;
        /// <summary>
        /// 縦位置 (ST_VerticalAlignment の番号 - 1、指定なしは 2:下詰め)
        /// </summary>
        public short alcV;
        /// <summary>
        /// セルの結合 (1/0)
        /// </summary>
        public short fMergeCell;
        /// <summary>
        /// 表示形式の番号
        /// </summary>
        public short ifmt;
        /// <summary>
        /// フォントの番号
        /// </summary>
        public short ifnt;
        /// <summary>
        /// パターン (ST_PatternType の番号 - 1)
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
        /// 縮小して全体を表示する (1/0)
        /// </summary>
        public short fShrinkToFit;
        /// <summary>
        /// 数式を表示しない (1/0)
        /// </summary>
        public short fHidden;
        /// <summary>
        /// ロック (1/0)
        /// </summary>
        public short fLocked;
        /// <summary>
        /// インデント
        /// </summary>
        public short cIndent;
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
