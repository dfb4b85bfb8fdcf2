/*
 * Reads a t text element whose content is a simple-typed string. Attributes are kept through
 * LearnAttribute, and the text is stored in nodeValue after passing through
 * XlsxShared.SetControlString.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{


    /// <summary>
    /// Text : ST_Xstring
    /// </summary>
    /// <remarks>
    ///	Tag name：t, Parent：""
    /// </remarks>
    internal class CT_t : XlsxBase
    {

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_t()
        {
        }


        /// <summary>
        /// 指定したリーダと親クラスでインスタンスを設定して初期化する
        /// </summary>
        public CT_t(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }


        /// <summary>
        /// 指定したXMLリーダから要素を取得し、データベースを組織する
        /// </summary>
        /// <param name="reader">XmlReader object</param>
        /// <returns>成功したら true を返す</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);

            //属性リストの解析
            int cntAttr, iAttr;
            if (reader.HasAttributes)
            {
                cntAttr = reader.AttributeCount;
                for (iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    switch (reader.Name)
                    {
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }

                }
                reader.MoveToElement();
            }


            //内容のチェック ：ここが xsd:anySimpleType のため、そのまま取り込む
            if (reader.IsEmptyElement) { return true; }

            while (reader.Read())
            {
                // The first end tag ends the loop; for an element holding plain text this is the
                // closing t tag.
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                // Whitespace and significant-whitespace nodes are taken as well as text, so a t
                // holding only spaces keeps them. Child elements are not stored.
                if (
                    (XmlNodeType.Text == reader.NodeType)
                     || (XmlNodeType.Whitespace == reader.NodeType)
                     || (XmlNodeType.SignificantWhitespace == reader.NodeType)
                       )
                {
                    this.nodeValue = XlsxShared.SetControlString(reader.Value);
                }
            }
            return true;
        }

    }


}
