/*
 * Reads the text of a cell's v element. All attributes go to LearnAttribute, since none is held in
 * a field. The text content is stored in nodeValue after XlsxShared.SetControlString.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Cell value : ST_Xstring
    /// </summary>
    /// <remarks>
    ///	Tag name：v, Parent：c
    /// </remarks>
    internal class CT_v : XlsxBase
    {
        public CT_v()
        {
        }

        public CT_v(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }

        /// <summary>
        /// 指定したXMLリーダから要素を取得する
        /// </summary>
        /// <param name="reader">XmlReader object</param>
        /// <returns>成功したら true を返す</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);

            if (reader.HasAttributes)
            {
                int cntAttr = reader.AttributeCount;
                for (int iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    LearnAttribute(reader.Name, reader.Value, null, false, -1);
                }
                reader.MoveToElement();
            }

            // An empty v leaves nodeValue unchanged.
            if (reader.IsEmptyElement) { return true; }

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                // Whitespace nodes count as content too, so a value made only of spaces is kept.
                // Each assignment replaces the previous one, so when there are several text nodes
                // only the last survives.
                if (
                    (XmlNodeType.Text == reader.NodeType)
                     || (XmlNodeType.Whitespace == reader.NodeType)
                     || (XmlNodeType.SignificantWhitespace == reader.NodeType)
                       )
                {
                    // 出力時に GetControlString で戻す(_xHHHH_ 形式の制御文字)
                    this.nodeValue = XlsxShared.SetControlString(reader.Value);
                }
            }
            return true;
        }
    }
}
