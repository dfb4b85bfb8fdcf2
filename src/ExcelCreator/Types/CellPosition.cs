using System.Drawing;
using JalvoRia.Xlsx;

namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// セル位置 (A1形式のセル名と変数名)
    /// </summary>
    public class CellPosition
    {
        /// <summary>
        /// セル名から作成する
        /// </summary>
        /// <param name="cellString">セル名 ("A1"、"A1:C3")</param>
        public CellPosition(string cellString)
        {
            CellString = cellString;
        }

        /// <summary>
        /// 座標から作成する
        /// </summary>
        /// <param name="x">列 (0～)</param>
        /// <param name="y">行 (0～)</param>
        public CellPosition(int x, int y)
        {
            CellString = XlsxShared.SetRefAddress(x, y, x, y);
        }

        /// <summary>
        /// 範囲から作成する
        /// </summary>
        /// <param name="rect">X=開始列, Y=開始行, Width=終了列, Height=終了行</param>
        public CellPosition(Rectangle rect)
        {
            CellString = XlsxShared.SetRefAddress(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// A1形式のセル名
        /// </summary>
        public string CellString { get; }

        /// <summary>
        /// 変数名
        /// </summary>
        public string VarName { get; set; }
    }
}
