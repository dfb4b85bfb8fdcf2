using System.Collections.ObjectModel;

namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// セル位置の並び
    /// </summary>
    public class CellPositionCollection : Collection<CellPosition>
    {
    }
}
