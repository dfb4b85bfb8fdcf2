namespace JalvoRia.Xlsx
{
    /// <summary>
    /// リレーションシップの種類(Typeの末尾の名前)
    /// </summary>
    internal enum XlsxRelationType
    {
        Unknown,
        Drawing,            // drawing
        PivotTable,         // pivotTable
        Table,              // table
        Chart,              // chart
        Comments,           // comments
        Hyperlink,          // hyperlink
        CtrlProp,           // ctrlProp
        VmlDrawing,         // vmlDrawing
        ChartUserShapes,    // chartUserShapes
    }
}
