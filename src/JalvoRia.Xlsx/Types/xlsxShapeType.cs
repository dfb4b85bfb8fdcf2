/*
 * Gives explicit numbers to a sparse set of preset shape kinds, so an int outside these values
 * still casts to the enum but matches no named member.
 */
namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 図形の種類(ST_ShapeTypeの番号)
    /// </summary>
    internal enum xlsxShapeType
    {
        trapezoid = 8,
        star4 = 16,
        star5 = 17,
        rightArrow = 44,
        leftArrow = 45,
        upArrow = 46,
        downArrow = 47,
        rightArrowCallout = 57,
        /// <summary>
        /// ToString and Enum.Parse use the identifier right, not the schema name in the comment.
        /// </summary>
        right = 91,                         // rightBracket
        flowChart_Terminator = 139,         // flowChartTerminator
        flowChart_ManualInput = 141,        // flowChartManualInput
        flowChart_Manual_Operation = 142,   // flowChartManualOperation
        flowChart_ExternalStorage = 152,    // flowChartOfflineStorage
        flowChart_StoredData = 153,         // flowChartOnlineStorage
        flowChart_Delay = 158,              // flowChartDelay
        actionButtonHome = 162,
        mathPlus = 176,
        mathMinus = 177,
    }
}
