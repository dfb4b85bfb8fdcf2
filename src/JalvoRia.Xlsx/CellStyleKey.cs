/*
 * Holds a cell style's name and its xfId, builtinId, hidden and iLevel numbers, each number
 * starting at -1. It has no behaviour of its own.
 */
namespace JalvoRia.Xlsx
{
    /// <summary>
    /// セルのスタイルの欲しい情報： 
    ///	cellStyleXfs > xf
    /// </summary>
    internal class CellStyleKey
    {
        internal string name;
        internal int xfId = -1;
        internal int builtinId = -1;
        internal int hidden = -1;
        internal int iLevel = -1;

        public CellStyleKey()
        {
        }
    }
}
