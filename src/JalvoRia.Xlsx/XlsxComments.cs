using System.Xml.Serialization;

namespace JalvoRia.Xlsx {
    /// <summary>
    ///<para lang="ja">対象となるセル範囲</para>
    ///<para lang="en">Target cell range</para>
    /// </summary>
	internal class RectArea {
		internal int sx;
		internal int sy;
		internal int ex;
		internal int ey;
	}


    /// <summary>
    ///<para lang="ja">コメント保存情報クラス</para>
    ///<para lang="en">Comment saving information class</para>
    /// </summary>
	internal class XlsxComments {
		internal CT_comments comments;
		internal XmlsEntry xmlsEntry;

		/// <summary>
        ///<para lang="ja">デフォルトコンストラクタ</para>
        ///<para lang="en">Default constructor</para>
        /// </summary>
		public XlsxComments() {
		}

		/// <summary>
        ///<para lang="ja">コンストラクタ</para>
        ///<para lang="en">Constructor</para>
        /// </summary>
		public XlsxComments(System.Xml.XmlReader reader) {
			// Only the comments field is filled from the reader; xmlsEntry is left unset by this
			// constructor.
			GetElementData(reader);
		}

		/// <summary>
        ///<para lang="ja">破棄</para>
        ///<para lang="en">Discard</para>
        /// </summary>
		public void Dispose() {
			// After this call SetElementData writes nothing and still returns true, while
			// ChangeAddress returns false.
			comments = null;
		}


		/// <summary>
        ///<para lang="ja">XMLからXLSXの内部構造に格納</para>
        ///<para lang="en">Store in XLSX internal structure from XML</para>
        /// </summary>
        /// <param name="reader">
        ///<para lang="ja">XML読込み用インスタンス</para>
        ///<para lang="en">Instance for XML reading</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">格納結果</para>
        ///<para lang="en">Storage result</para>
        ///</returns>
        internal bool GetElementData(System.Xml.XmlReader reader) {
			// Any comments read earlier are replaced rather than merged, and the second
			// constructor argument is always null from this class.
			comments = new CT_comments(reader, null);

			// The result is always true; it only reports success once the CT_comments constructor
			// has returned.
			return true;
		}


		/// <summary>
        ///<para lang="ja">XLSXの内部構造からXMLに格納</para>
        ///<para lang="en">Store from XLSX internal structure to XML</para>
        /// </summary>
        /// <param name="entry">
        ///<para lang="ja">XML定義情報</para>
        ///<para lang="en">XML definition information</para>
        ///</param>
        /// <param name="xml">
        ///<para lang="ja">XML操作用インスタンス</para>
        ///<para lang="en">Instance for XML manipulation</para>
        ///</param>
        /// <param name="namespaceURI">
        ///<para lang="ja">nameSpaceURI名</para>
        ///<para lang="en">nameSpaceURI name</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">格納結果</para>
        ///<para lang="en">Storage result</para>
        ///</returns>
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI) {
			if (comments == null) {
				// With no comments loaded there is nothing to write, and that counts as success,
				// so the caller carries on saving the other parts.
				return true;
			}

			bool ret = comments.SetElementData(xml, namespaceURI);
			return ret;
		}


		/// <summary>
        ///<para lang="ja">指定差分セルアドレスのズラシ処理</para>
        ///<para lang="en">Shifting process of designated difference cell address</para>
        /// </summary>
        /// <param name="baseX">
        ///<para lang="ja">開始列番号</para>
        ///<para lang="en">Start column number</para>
        ///</param>
        /// <param name="baseY">
        ///<para lang="ja">開始行番号</para>
        ///<para lang="en">Start line number</para>
        ///</param>
        /// <param name="deleteXCount">
        ///<para lang="ja">削除列カウンタ</para>
        ///<para lang="en">Delete column counter</para>
        ///</param>
        /// <param name="deleteYCount">
        ///<para lang="ja">削除行カウンタ</para>
        ///<para lang="en">Delete row counter</para>
        ///</param>
        /// <param name="moveXCount">
        ///<para lang="ja">移動列カウンタ</para>
        ///<para lang="en">Move column counter</para>
        ///</param>
        /// <param name="moveYCount">
        ///<para lang="ja">移動行カウンタ</para>
        ///<para lang="en">Move row counter</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">指定差分セルアドレスのズラシ処理結果</para>
        ///<para lang="en">Shift processing result of designated difference cell address</para>
        ///</returns>
        internal bool ChangeAddress(int baseX, int baseY, int deleteXCount, int deleteYCount, int moveXCount, int moveYCount) {
			// Unlike SetElementData, a missing comment set reports false here, so callers can tell
			// that no address was shifted.
			if (comments == null) {
				return false;
			}
			return comments.ChangeAddress(baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount);
		}
	}
}
