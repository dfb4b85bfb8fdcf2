/*
 * Parses one property element of a document-properties list. fmtid, pid, name and linkTarget go to
 * fields, and all child elements go to the default node list. When the first child's name starts
 * with vt:, its name and value are also copied into tag and txt. SetData can replace these, and
 * SetElementData writes them back into that child when the node is modified.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
    


    //from docProp/app.xml


    //--------------------------------------------------
    //GH_element class
    //--------------------------------------------------
    /// <summary>
    /// Tag name：property, Parent：Properties/CT_Properties
    /// </summary>
    internal class CT_property : XlsxBase
    {
        internal XlsxBaseAttr fmtid;
        internal XlsxBaseAttr pid;
        internal XlsxBaseAttr name;
        internal XlsxBaseAttr linkTarget;
        internal CT_vt vt; //EG_vectorValue
        /// <summary>
        /// tag and txt hold the name and text of the value element, for example vt:lpwstr and its
        /// string. They are written back only into the first child node.
        /// </summary>
        internal string tag; //to elemdata
        internal string txt; //to elemdata

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_property()
        {
        }
        /// <summary>
        /// 指定したリーダと親クラスでインスタンスを設定して初期化する
        /// </summary>
        public CT_property(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }


        /// <summary>
        /// ドキュメントが破棄される場合
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {


            if (false == this.disposed)
            {
                if (disposing)
                {
                    this.vt = null;
                }
            }
            base.Dispose(disposing);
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
                        case "fmtid"://string
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fmtid, reader);
                            break;
                        case "pid":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref pid, reader);
                            break;
                        case "name":  //string
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref name, reader);
                            break;
                        case "linkTarget":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref linkTarget, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }

                }
                reader.MoveToElement();
            }


            //内容のチェック
            if (reader.IsEmptyElement) { return true; }
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    AppendDefaultNodeList(reader);
                }
            }

            if (childNodeList.Count > 0)
            {
                XlsxBase xlsxNode = childNodeList[0];
                // Only a first child whose name begins with vt: is taken as the value. For a vt:i4
                // child, tag becomes vt:i4 and txt its nodeValue. Other children stay only in
                // childNodeList.
                if (0 == string.Compare(xlsxNode.nodeName, 0, "vt:", 0, 3))
                {
                    tag = xlsxNode.nodeName;
                    txt = xlsxNode.nodeValue;
                }
            }
            return true;
        }

        /// <summary>
        /// CT_Propertyのデータを出力する
        /// </summary>
        /// <returns></returns>
        internal override bool SetElementData(XlsxXml xml, string namespaceURI)
        {
            // An unmodified property is written exactly as parsed, so tag and txt are not applied.
            if (false == modify)
            {
                return SetDefaultElementData(xml, namespaceURI);
            }

            if (childNodeList.Count > 0)
            {
                XlsxBase xlsxNode = childNodeList[0];
                if (null != xlsxNode)
                {
                    // Renaming the first child lets SetData change the value's type as well as its
                    // text, e.g. from vt:lpwstr to vt:i4.
                    xlsxNode.nodeName = tag;
                    xlsxNode.nodeValue = txt;
                }
            }
            return SetDefaultElementData(xml, namespaceURI);
        }


        /// <summary>
        /// Setting the value
        /// </summary>
        /// <param name="data"></param>
        /// <param name="t" >String type</param>
        /// <returns></returns>
        internal bool SetData(string data, string t)
        {
            // With no type given, the value is written as vt:lpwstr. SetData("abc", null) sets tag
            // to vt:lpwstr and txt to abc, while SetData("3", "vt:i4") sets tag to vt:i4.
            string typex = "vt:lpwstr";
            if (!string.IsNullOrEmpty(t))
            {
                typex = t;
            }
            this.tag = typex;
            this.txt = data;

            // SetModify is what makes SetElementData apply tag and txt instead of writing the
            // parsed child unchanged.
            this.SetModify();
            return true;
        }
    } // internal class CT_property : XlsxBase

}
