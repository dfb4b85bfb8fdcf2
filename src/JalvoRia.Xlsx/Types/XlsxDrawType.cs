namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 描画オブジェクトの種類(0:描画オブジェクトでない)
    /// </summary>
    internal enum XlsxDrawType
    {
        Picture = 1,        // xdr:pic
        Shape,              // xdr:sp
        Connect,            // xdr:cxnSp
        GraphicFrame,       // xdr:graphicFrame
        Group,              // xdr:grpSp
    }
}
