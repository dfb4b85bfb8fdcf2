using System.Xml;

namespace JalvoRia.Xlsx
{
    //--------------------------------------------------
    //IT class
    //--------------------------------------------------
    //Excel Closetag： </Override>

    /// <summary>
    /// Tag name：Override, Parent：Types
    /// </summary>
    internal class CT_Override : XlsxBase
    {
        /// <summary>
        /// PartName is the value SearchOverrideName in CT_Types compares against.
        /// </summary>
        internal XlsxBaseAttr partName; //xml name=　PartName	ST_PartName	Part URI
        internal XlsxBaseAttr contentType;	//xml name=　ContentType	ST_ContentType	Content Type

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_Override()
        {
        }

        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public CT_Override(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }

        /// <summary>
        /// 子となる要素を取得し、データベースを構築する
        /// </summary>
        /// <param name="reader">XmlReader object</param>
        /// <returns>成功したら true を返す</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            // Only attributes are read. There is no content loop, so the reader stays on the start
            // tag and any children are met by the caller's loop.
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
                        case "PartName":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref partName, reader);
                            break;
                        case "ContentType":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref contentType, reader);
                            break;
                        default://上記以外
                            // Attributes other than PartName and ContentType are learned with no
                            // bound field.
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }

                }
                // Moves the reader back from the last attribute to the element node before control
                // returns to CT_Types.
                reader.MoveToElement();
            }

            //内容のチェック

            //何もないが何かあっても無視する
            return true;
        }
    }   // internal class CT_Override : XlsxBase

}
