/*
 * Holds one element of a spreadsheet XML part as a tree node, builds it from an XmlReader, and
 * writes it back through the XmlWriter stored on XlsxXml. Every child element is kept in
 * childNodeList in document order, as a generic node or as a wrapper whose customClass points at a
 * typed node; repeated typed items live in mainNodeList, which the SortArray base can keep sorted
 * and search. Namespace declarations seen in xmlns attributes are stored per node and resolved by
 * walking up the parent chain. Output is recursive, with special paths for the c, si, sst and
 * worksheet elements. Edits are flagged with SetModify, which marks each ancestor up to the first
 * one already marked.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Node for one XML element; the SortArray base supplies insertion, sorted insertion and binary
    /// search over mainNodeList, ordered by ChildCompare.
    /// </summary>
    internal class XlsxBase : SortArray<XlsxBase>
    {
        /// <summary>
        /// Dirty flag set by SetModify and carried over by Copy.
        /// </summary>
        internal bool modify;
        /// <summary>
        /// Bit flags; with BASEFLAG_NoExportByCountZero set, the writer skips this node whenever
        /// GetMainChildCount returns zero.
        /// </summary>
        internal byte baseExtendFlags;
        /// <summary>
        /// Attributes in the order they were learned; the writer emits them in this order.
        /// </summary>
        internal List<XlsxBaseAttr> attributeList = new List<XlsxBaseAttr>();
        /// <summary>
        /// Every child element in document order. Entries made by AppendDefaultNodeList are
        /// wrappers; when a wrapper's customClass is set, the writer and SearchDefaultNodeList use
        /// that typed node instead.
        /// </summary>
        internal List<XlsxBase> childNodeList = new List<XlsxBase>();
        /// <summary>
        /// Repeated typed children added by the ARRAY helpers, AddChild or SortedAddChild; the
        /// writer emits them after childNodeList or, for worksheet, at the anchor it finds among
        /// the children.
        /// </summary>
        internal List<XlsxBase> mainNodeList = new List<XlsxBase>();
        internal string nodeName;
        internal string originalNodeName;
        internal string nodeValue;
        /// <summary>
        /// Set on a wrapper in childNodeList: the typed node that stands in for the wrapper when
        /// writing and searching.
        /// </summary>
        internal XlsxBase customClass;
        internal XlsxBase parent;
        /// <summary>
        /// Maps a prefix to a URI from this element's own xmlns attributes; the default namespace
        /// is stored under the empty string. Created only when the first xmlns attribute arrives.
        /// </summary>
        internal Dictionary<string, string> namespaceDictionary;

        protected const int BASEFLAG_NoExportByCountZero = 0x01;

        /// <summary>
        /// Element names whose attributes are written even when the value is null or empty; on
        /// every other element such attributes are dropped.
        /// </summary>
        internal static string[] isWriteAttrList = new string[]{
            "a15:signatureLine",
            "xdr:cNvPr",
            "inputCells"
        };

        /// <summary>
        /// Used by new T() in the generic helpers and by CreateChild; nodeName stays null until
        /// SetParent or SetOriginalNodeName gives it one.
        /// </summary>
        public XlsxBase()
        {
        }
        /// <summary>
        /// Sets only the parent and the name; the reader may be null, and attributes and children
        /// are read later by AppendDefaultChildNodeList.
        /// </summary>
        public XlsxBase(XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);

            this.SetOriginalNodeName(reader);
        }

        /// <summary>
        /// Clears the lists and sets them to null without disposing the nodes they hold, so a
        /// disposed node cannot be read or written afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
				    if (attributeList != null)
				    {
					    attributeList.Clear();
					    attributeList = null;
				    }
				    if (mainNodeList != null)
				    {
					    mainNodeList.Clear();
					    mainNodeList = null;
				    }
				    if (childNodeList != null)
				    {
					    childNodeList.Clear();
					    childNodeList = null;
				    }

                    if (namespaceDictionary != null)
                    {
                        namespaceDictionary.Clear();
                        namespaceDictionary = null;
                    }
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 親=XL_BASE型をセットする
        /// </summary>
        /// <param>
        ///  [in] xml_base parent:親クラス
        ///  [in] char *name:設定する名前
        /// </see>
        internal void SetParent(XlsxBase parent, string name = null)
        {
            // Links upward only; the caller still has to put this node into one of the parent's
            // lists.
            this.parent = parent;
            // A null name leaves nodeName as it was.
            if (name != null)
            {
                this.nodeName = name;
            }
        }

        /// <summary>
        /// 現在のデータが編集されたことを保存しておく
        /// </summary>
        internal void SetModify()
        {
            this.modify = true;
            // Recursion stops at the first ancestor whose flag is already set, so ancestors above
            // it are not visited again.
            if (parent != null && !parent.modify)
            {
                parent.SetModify();
            }
        }

        /// <summary>
        /// ReaderのノードからElement情報を取得する
        /// </summary>
        internal virtual bool GetElementData(System.Xml.XmlReader reader)
        {
            // The reader must sit on a start element. Attributes are learned first, then children
            // are read until this element's end tag. Each child's subtree is consumed inside
            // AppendDefaultNodeList, so the next EndElement seen here belongs to this element.
            // Text nodes are ignored here, unlike in AppendDefaultChildNodeList.
            this.SetOriginalNodeName(reader);
            if (reader.AttributeCount > 0)
            {
                int AttributeCount = reader.AttributeCount;

                for (int i = 0; i < AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    this.LearnAttribute(reader.Name, reader.Value, null, false, -1);
                }
                // Returns the reader from the last attribute to the element so that IsEmptyElement
                // and Read act on the element itself.
                reader.MoveToElement();
            }
            // An empty element such as <a/> has no end tag, so reading on would consume the
            // parent's content.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        break;
                    }
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        this.AppendDefaultNodeList(reader, null, -1, false);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// ExcelXMLの要素を出力する
        /// </summary>
        /// <return>
        ///  true=正常終了 / false:エラー
        /// </return>
        internal virtual bool SetElementData(XlsxXml xml, string namespaceURI)
        {
            return this.SetDefaultElementData(xml, namespaceURI);
        }

        /// <summary>
        /// 要素名に対応するクラスに含まれている属性を登録する
        /// </summary>
        /// <param>
        ///  [in] char *name:要素名
        ///  [in] char *value:値
        ///  [in] xml_baseAttr		*customAttr:
        ///  [in] xml_bool reLearn:登録済みの属性に入れ替えるか
        ///  [in]  insertPosition:attributeListの指定した位置に挿入する  初期値(-1):AttributeListの最後に追加する
        /// </see>
        internal bool LearnAttribute(string name, string value, XlsxBaseAttr customAttr = null, bool reLearn = false, int insertPosition = -1)
        {
            // With reLearn, the first attribute of the same name is replaced by customAttr or by a
            // fresh attribute, and the old value is lost; when value is null the replacement keeps
            // whatever value customAttr already held. This path neither appends nor updates
            // namespaceDictionary.
            if (reLearn)
            {
                int Count = this.attributeList.Count;

                for (int index = 0; index < Count; index++)
                {
                    if (string.Compare(name, this.attributeList[index].name) == 0)
                    {
                        this.attributeList[index] = customAttr != null ? customAttr : new XlsxBaseAttr();

                        // The name of customAttr is kept if it already has one; otherwise the
                        // searched name is used.
                        if (string.IsNullOrEmpty(this.attributeList[index].name))
                        {
                            this.attributeList[index].name = name;
                        }
                        if (value != null)
                        {
                            this.attributeList[index].value = value;
                        }
                        return true;
                    }
                }
            }
            // Without reLearn, or when no match is found, the attribute is always added, even if
            // another of the same name is already present.
            XlsxBaseAttr add = customAttr != null ? customAttr : new XlsxBaseAttr();

            add.name = name;
            if (value != null)
            {
                add.value = value;
            }
            // "xmlns" gives the prefix "" and "xmlns:r" gives "r". Only the first URI for a prefix
            // is kept in the dictionary, though later duplicates still go into attributeList.
            if (name.StartsWith("xmlns"))
            {
                string prefix = "";
                if (name.IndexOf(":") >= 0)
                {
                    prefix = name.Substring(name.IndexOf(":") + 1);
                }
                if (namespaceDictionary == null)
                {
                    namespaceDictionary = new Dictionary<string, string>();
                }
                if (!namespaceDictionary.ContainsKey(prefix))
                {
                    namespaceDictionary.Add(prefix, add.value);
                }
            }
            // A non-negative position is passed to List.Insert, which throws
            // ArgumentOutOfRangeException when it is greater than Count.
            if (insertPosition < 0)
            {
                this.attributeList.Add(add);
            }
            else
            {
                this.attributeList.Insert(insertPosition, add);
            }

            return true;
        }

        /// <summary>
        /// Looks in this node, then in each ancestor. For example, "r" declared on the root
        /// resolves for an r:id attribute several levels down. Returns null for a null prefix or
        /// when no node declares it.
        /// </summary>
        internal string GetNamespaceUri(string prefix)
        {
            if (prefix == null)
            {
                return null;
            }
            if (namespaceDictionary != null && namespaceDictionary.ContainsKey(prefix))
            {
                return namespaceDictionary[prefix];
            }
            if (parent != null)
            {
                return parent.GetNamespaceUri(prefix);
            }
            return null;
        }

        /// <summary>
        /// attributeListから指定したallAttributesを削除する
        /// </summary>
        /// <param>
        ///	 [in]char* name 削除するallAttributes
        /// </param>
        internal bool RemoveAttribute(string name)
        {
            // Removes only the first attribute with this name; returns false when none matches.
            int Count = this.attributeList.Count;

            for (int index = 0; index < Count; index++)
            {
                if (string.Compare(name, this.attributeList[index].name) == 0)
                {
			        this.attributeList.RemoveAt(index);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 子ノード内に指定したノードが存在するか検索する
        /// </summary>
        /// <param>
        ///  [in] char *name:検索するノード
        /// </param>
        /// <return>
        ///  見つからない=-1
        /// </return>
        internal int SearchDefaultNodeList(string name)
        {
            // Returns the index in childNodeList of the first child whose name equals name, using
            // the typed node's name when customClass is set.
            if (name == null)
            {
                return (-1);
            }

            int count = this.childNodeList.Count;
            for (int index = 0; index < count; index++)
            {
				string chName = (childNodeList[index].customClass != null) ? childNodeList[index].customClass.nodeName : childNodeList[index].nodeName;

                if (chName != null && string.Compare(chName, name) == 0)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// With cc null, the wrapper reads its own attributes and subtree from the reader, which
        /// must sit on a start element. With cc given, the wrapper only takes its name from the
        /// reader (which may be null), and cc must already be filled in. Example: insertPosition 2
        /// with insertNext and 3 children becomes 3, which is not less than Count, so the wrapper
        /// is appended.
        /// </summary>
        internal bool AppendDefaultNodeList(XmlReader reader, XlsxBase cc = null, int insertPosition = -1, bool insertNext = false)
        {
			XlsxBase add = new XlsxBase(reader, this);

			add.customClass = cc;

			if (insertPosition >= 0 && insertNext)
			{
				insertPosition++;
			}
            if (insertPosition < 0 || insertPosition >= childNodeList.Count)
            {
                this.childNodeList.Add(add);
            }
            else
            {
                this.childNodeList.Insert(insertPosition, add);
            }

			if (cc == null)
			{
				add.AppendDefaultChildNodeList(reader);
			}

			// From here on add means the typed node, so any value goes onto cc rather than onto
			// the wrapper.
			if (cc != null)
			{
				add = cc;
			}
			// The value is read wherever the reader now stands; with cc null, the subtree has
			// already been consumed by that point.
			if (reader != null && !string.IsNullOrEmpty(reader.Value))
			{
				add.nodeValue = reader.Value;
			}

			return true;
        }

        /// <summary>
        /// Writes this subtree to a temporary file at the entry's temporaryPath, or at the
        /// TemporaryFile default when entry is null. The file replaces, and disposes, any temporary
        /// file xml held before. The writer is stored on xml.writer so every recursive call writes
        /// to it. Any exception gives false, and the new temporary file stays assigned to xml.
        /// </summary>
        internal bool SetDefaultElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
			string tmpPath = null;
			if (entry != null)
			{
				tmpPath = entry.temporaryPath;
			}
            TemporaryFile temporaryFile = new TemporaryFile(tmpPath);
            if (xml.temporaryFile != null)
            {
                xml.temporaryFile.Dispose();
            }
            xml.temporaryFile = temporaryFile;
            // Creates the file and closes it again, so that XmlWriter.Create can open it by name.
            temporaryFile.Create(false);
            temporaryFile.Close();

            bool ret = false;

            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
				// UTF8Encoding(false) writes no byte-order mark.
				settings.Encoding = new UTF8Encoding(false);
                using (XmlWriter wtr = xml.writer = System.Xml.XmlWriter.Create(temporaryFile.GetFileName(), settings))
                {
                    // Writes the XML declaration with standalone="yes".
                    xml.writer.WriteStartDocument(true);
                    ret = this.SetDefaultElementData(xml, namespaceURI);
                }
            }
            catch
            {
                return false;
            }
            return ret;
        }

        /// <summary>
        /// Same as the file version but writes to memory; entry must not be null. The bytes and
        /// their length are stored on the entry only when no exception occurred.
        /// </summary>
        internal bool SetDefaultElementDataOnMemory(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            bool ret;
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                try
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Encoding = new UTF8Encoding(false);
                    using (XmlWriter wtr = xml.writer = System.Xml.XmlWriter.Create(ms, settings))
                    {
                        xml.writer.WriteStartDocument(true);
                        ret = this.SetDefaultElementData(xml, namespaceURI);
                    }
                }
                catch
                {
                    return false;
                }
                // The writer was disposed at the end of its using block, so everything has been
                // flushed into the stream before ToArray.
                entry.fileData = ms.ToArray();
                entry.fileDataSize = (uint)ms.Length;
            }

            return ret;
        }

        /// <summary>
        /// Writes the start tag, the attributes, the children, the main nodes, the text and the end
        /// tag, recursing for each child. A prefixed name such as "x14:dataValidations" is split
        /// into "x14" and "dataValidations", and the URI is resolved through GetNamespaceUri. An
        /// unprefixed name uses this node's own default namespace if one is declared, otherwise
        /// namespaceURI; that chosen URI is then passed down to the children.
        /// </summary>
        internal bool SetDefaultElementData(XlsxXml xml, string namespaceURI)
        {
			int nsPos = nodeName.IndexOf(":");
			// A colon at position 0 is not treated as a prefix separator.
			if (nsPos > 0)
			{
                    string nsPrefix = nodeName.Substring(0, nsPos);
                    string localName = nodeName.Substring(nsPos + 1, nodeName.Length - (nsPos + 1));
					xml.writer.WriteStartElement(nsPrefix, localName, GetNamespaceUri(nsPrefix));
			}
			else
			{
                if (namespaceDictionary != null && namespaceDictionary.ContainsKey(""))
                {
                    namespaceURI = namespaceDictionary[""];
                }
					xml.writer.WriteStartElement(nodeName, namespaceURI);
			}

			// True only when nodeName exactly equals an entry; the length check just skips the
			// string comparison for entries that cannot match.
			bool writeAttributeEmpty = false;
			{
			foreach (var v in isWriteAttrList)
			{
				if (v.Length != nodeName.Length)
				{
					continue;
				}

				if (string.Compare(v, nodeName) == 0)
				{
					writeAttributeEmpty = true;
				}
			}
			}

			// 属性の書き込み
			foreach (var v in this.attributeList)
			{
				if (string.IsNullOrEmpty(v.value) && !writeAttributeEmpty)
				{
					continue;
				}
                // Attributes with an empty name are never written.
                if (v.name.Length <= 0)
                {
                    continue;
                }
                string tmpName = v.name;
				nsPos = v.name.IndexOf(":");
				if (nsPos > 0)
				{
                    string nsPrefix = v.name.Substring(0, nsPos);
                    tmpName = v.name.Substring(nsPos + 1, v.name.Length - (nsPos + 1));
                    xml.writer.WriteAttributeString(nsPrefix, tmpName, GetNamespaceUri(nsPrefix), v.value);
				}
				else
				{
					xml.writer.WriteAttributeString(v.name, v.value);
				}
			}

            // 定義されていない特殊ノードの処理
            if (mainNodeList.Count == 0 && string.Compare(this.nodeName, "c") == 0 && this.GetType() == typeof(CT_c))
			{
				CT_c cCell = (CT_c)this;

				if (cCell.f != null)
				{
					cCell.f.SetElementData(xml, namespaceURI);
				}

                if (cCell.vMode == 1)
                {
                    xml.writer.WriteStartElement("v", namespaceURI);
                    xml.writer.WriteString(cCell.vValue.ToString());
                    xml.writer.WriteEndElement();
                    xml.writer.WriteEndElement();
                    return true;
				}
            }
            else if (mainNodeList.Count == 0 && string.Compare(this.nodeName, "si") == 0)
			{
				CT_si si = (CT_si)this;

				if (si.vMode > 0)
				{
					xml.writer.WriteStartElement("t", namespaceURI);
					if (si.vMode == (byte)2)
					{
						xml.writer.WriteAttributeString("xml", "space", null, "preserve");
					}
					xml.writer.WriteString(XlsxShared.GetControlString(si.vValue));
					xml.writer.WriteEndElement();

					xml.writer.WriteStartElement("phoneticPr", namespaceURI);
					xml.writer.WriteAttributeString("fontId", si.vParam.ToString());
					xml.writer.WriteEndElement();

					xml.writer.WriteEndElement();	// si終了

					return true;
				}
			}

			// For a worksheet with main nodes, those nodes are written once, right after a
			// phoneticPr child or right before a dataValidations, printOptions or pageMargins
			// child. Example: with children [cols, pageMargins], the test at index 0 sees
			// pageMargins next, so the main nodes land between them. Math.Min makes the last child
			// compare with itself.
			int workSheetnodePosition = -1;
            int count = this.childNodeList.Count;
			for (int index = 0; index < count; index++)
			{
				XlsxBase p = this.childNodeList[index];
				if (p.customClass != null)
				{
					p = p.customClass;
				}
				// Flagged children with no main children are left out completely.
				if ((p.baseExtendFlags & BASEFLAG_NoExportByCountZero) != 0)
				{
					if (p.GetMainChildCount() == 0)
					{
						continue;
					}
				}
				p.SetDefaultElementData(xml, namespaceURI);

				if (mainNodeList.Count > 0 && string.Compare(this.nodeName, "worksheet") == 0 && workSheetnodePosition == -1)
				{
					bool is_find = false;

                    if (string.Compare(p.nodeName, "phoneticPr") == 0)
					{
						is_find = true;
					}

					// Compares the wrapper's own nodeName in childNodeList, not the typed node's
					// name.
					if (string.Compare(childNodeList[Math.Min(index + 1, count - 1)].nodeName, "dataValidations") == 0)
					{
						is_find = true;
					}

					if (string.Compare(childNodeList[Math.Min(index + 1, count - 1)].nodeName, "printOptions") == 0)
					{
						is_find = true;
					}

					if (string.Compare(childNodeList[Math.Min(index + 1, count - 1)].nodeName, "pageMargins") == 0)
					{
						is_find = true;
					}

					if (is_find)
					{
						workSheetnodePosition = index;
                       
						// mainNodeが入っているなら先に出力しておく

						foreach (var v in this.mainNodeList)
						{
							v.SetElementData(xml, namespaceURI);
						}
					}
				}
			}

			int nMainCount = mainNodeList.Count;
			// Outside worksheet, or when no anchor was found, the main nodes come after all the
			// children.
			if (nMainCount > 0 && (string.Compare(this.nodeName, "worksheet") != 0 || workSheetnodePosition == -1))
			{
				foreach (var v in this.mainNodeList)
				{
					v.SetElementData(xml, namespaceURI);
				}
			}

			if (!string.IsNullOrEmpty(nodeValue))
			{
				// Text of t, and of v inside c, goes through XlsxShared.GetControlString; all
				// other text is written unchanged (WriteString still escapes markup).
				if (string.Compare(this.nodeName, "t") == 0 || (string.Compare(this.nodeName, "v") == 0 && parent != null && string.Compare(this.parent.nodeName, "c") == 0))
				{
					xml.writer.WriteString(XlsxShared.GetControlString(nodeValue));
				}
				else
				{
					xml.writer.WriteString(this.nodeValue);
				}
			}
			else
			{
				if (nMainCount == 0 && string.Compare(this.nodeName, "c") == 0 && this.GetType() == typeof(CT_c))
				{
					CT_c cCell = (CT_c)this;

                    if (cCell.vMode == 1)
                    {
                        xml.writer.WriteStartElement("v", namespaceURI);

                        xml.writer.WriteString(cCell.vValue.ToString());

                        xml.writer.WriteEndElement();
                    }
				}
				// Writes shared strings from ((CT_sst)this).sst starting at index nMainCount, so
				// those already written as main nodes are skipped. Example: with 3 main nodes and
				// 5 strings, strings 3 and 4 are written. Any node named sst must be a CT_sst.
				if (string.Compare(this.nodeName, "sst") == 0)
				{
					CS_sst pssCell = ((CT_sst)this).sst;
					{
						int sharedCount = pssCell.mainNodeList.Count;
						for (int phoneticCount = nMainCount; phoneticCount < sharedCount; phoneticCount++)
						{
							string sst = pssCell.mainNodeList[phoneticCount].s;
							int sstLen = sst.Length;

							xml.writer.WriteStartElement("si", namespaceURI);

							xml.writer.WriteStartElement("t", namespaceURI);

							// Preserve is added when the first or last character is in the range 1
							// to 32 (a control character or a space), so the leading or trailing
							// whitespace survives.
							if (sstLen > 0 && sst[0] > '\0' && sst[0] <= ' ' || sstLen > 0 && sst[sstLen - 1] > '\0' && sst[sstLen - 1] <= ' ')
							{
								xml.writer.WriteAttributeString("xml", "space", null, "preserve");
							}

							xml.writer.WriteString(XlsxShared.GetControlString(sst));

							xml.writer.WriteEndElement();

							// An empty string gets no phoneticPr.
							if (sstLen > 0)
							{
								xml.writer.WriteStartElement("phoneticPr", namespaceURI);
								xml.writer.WriteAttributeString("fontId", "2");
								xml.writer.WriteEndElement();
							}

							xml.writer.WriteEndElement();

						}
					}
				}
			}

            // Closes the element opened at the top of this method; the early returns for c and si
            // close it themselves.
            xml.writer.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Virtual count used by the export skip flag, by RemoveChild and IsSameKey bounds, and by
        /// the first/last accessors; an override changes all of these together.
        /// </summary>
        internal virtual int GetMainChildCount()
        {
            return this.mainNodeList.Count;
        }

        /// <summary>
        /// 生成されたノードの名称をセットする
        /// </summary>
        internal void SetOriginalNodeName(string name)
        {
            // Sets both names at once; a null name changes nothing.
            if (name != null)
            {
                this.nodeName = this.originalNodeName = name;
            }
        }

        internal void SetOriginalNodeName(XmlReader reader)
        {
            if (reader != null && reader.Name != null)
            {
                this.nodeName = this.originalNodeName = reader.Name;
            }
        }

        /// <summary>
        /// Adds a new generic node at the end of childNodeList through a wrapper (the wrapper
        /// itself has no name) and returns the node. It does not call SetModify.
        /// </summary>
        internal XlsxBase CreateChild(string tagName)
        {
			XlsxBase newChild = new XlsxBase();
			newChild.SetParent(this, tagName);

			this.AppendDefaultNodeList(null, newChild, -1, false);

			return newChild;
        }

        /// <summary>
        /// When no list is given, works on mainNodeList.
        /// </summary>
        internal override int AddChild(XlsxBase child, int insertPosition = -1, IList<XlsxBase> items = null)
        {
            return base.AddChild(child, insertPosition, (items != null) ? items : this.mainNodeList);
        }

        internal override int SortedAddChild(XlsxBase child, IList<XlsxBase> items = null)
        {
            return base.SortedAddChild(child, (items != null) ? items : this.mainNodeList);
        }

        /// <summary>
        /// Defines the key order used by SortedAddChild, BinarySearch and IsSameKey; here it only
        /// defers to the base.
        /// </summary>
        internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
        {
            return base.ChildCompare(item1, item2);
        }

        /// <summary>
        /// 指定したノードを削除する
        /// </summary>
        /// <param>
        ///  [in] int index:削除を開始するノード番号
        ///  [in] int count:削除するノード数
        /// </see>
        internal bool RemoveChild(int index, int count = 1)
        {
			// The range must lie within the main children; for example, index 2 with count 3 needs
			// at least 5. A count of zero or less returns true and removes nothing. The removed
			// nodes are disposed, but any entries for them in childNodeList are left in place.
			if (index < 0 || index + count > GetMainChildCount())
			{
				return false;
			}
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					mainNodeList[index + i].Dispose();
				}
				mainNodeList.RemoveRange(index, count);
			}
			return true;
        }

		/// <summary>
		/// Checks whether the node at index has the same key as child under ChildCompare, for
		/// example after BinarySearch has returned an insert position. An out-of-range index gives
		/// false.
		/// </summary>
		internal bool IsSameKey(XlsxBase child, int index)
        {
            if (index < 0 || index >= GetMainChildCount())
            {
                return false;
            }

            if (this.ChildCompare(child, this.mainNodeList[index]) != 0)
			{
				return false;
			}

			return true;
        }

        /// <summary>
        /// バイナリサーチで指定したアイテムを検索する
        /// </summary>
        /// <param>
        ///  [in] void *target:検索するキーが入っているポインタ
        ///  [in] SortArray_BinarySearchMode sortMode:検索方法 SA_EXIST=item中に見つからなければ追加位置を返す SA_FIND=見つからなければnull
        /// </see>
        /// <return>
        ///  下記の優先順位
        ///  targetがnull=-1
        ///  targetの要素数が0=item->countが返る
        ///  targetが見つからない=item->countが返る
        ///  上記以外=見つかった場所が返る
        /// </return>
        internal int BinarySearch(XlsxBase child, SearchMode searchMode, IList<XlsxBase> items = null)
        {
            // Searches mainNodeList unless another list is given.
            return base.BinarySearch(child, searchMode, (items != null ? items : this.mainNodeList));
        }

        /// <summary>
        /// Makes new attribute objects and recursive copies of childNodeList entries (each copy a
        /// plain XlsxBase). parent and customClass are shared by reference, so copied wrappers
        /// point at the same typed nodes. mainNodeList, namespaceDictionary, originalNodeName and
        /// baseExtendFlags are not copied.
        /// </summary>
        internal void Copy(XlsxBase s)
        {
            this.modify = s.modify;
            this.nodeName = s.nodeName;
            this.nodeValue = s.nodeValue;
            this.parent = s.parent;
            this.customClass = s.customClass;
		
            int i = 0, count = s.attributeList.Count;
            for (; i < count; i++)
            {
                XlsxBaseAttr addAttr = new XlsxBaseAttr();
                addAttr.name = s.attributeList[i].name;
                addAttr.value = s.attributeList[i].value;
                this.attributeList.Add(addAttr);
            }

            for (i = 0, count = s.childNodeList.Count; i < count; i++)
            {
                XlsxBase copyBase = new XlsxBase();

                copyBase.Copy(s.childNodeList[i]);

                this.childNodeList.Add(copyBase);
            }
        }

		/// <summary>
		/// Returns null for a null color definition. Otherwise it adds a CT_color, named name or
		/// "color", to the end of childNodeList through a wrapper and marks this node modified.
		/// </summary>
		internal CT_color CreateColor(ColorDefine col, string name)
		{
            if (col == null)
            {
                return null;
            }

            CT_color cRet = new CT_color();
            cRet.SetParent(this, name != null ? name : "color");
            cRet.colorDefine = col;
            cRet.KeyToTag();

            this.AppendDefaultNodeList(null, cRet, -1, false);
            SetModify();

            return cRet;
		}

        /// <summary>
        /// First main child, or null when GetMainChildCount is zero.
        /// </summary>
        internal XlsxBase GetFirstChild()
        {
			if (GetMainChildCount() == 0)
			{
				return null;
			}

			return mainNodeList[0];
        }

        /// <summary>
        /// Last main child, or null when GetMainChildCount is zero.
        /// </summary>
        internal XlsxBase GetLastChild()
        {
			if (GetMainChildCount() == 0)
			{
				return null;
			}

			return mainNodeList[GetMainChildCount() - 1];
        }


        /// <summary>
        /// 指定した名前のタグを1つ以外削除する
        /// </summary>
        internal XlsxBase KeepOnlyOneChild(string name)
        {
			// Keeps the first main child named name and removes the rest of its consecutive run;
			// the loop stops at the first non-matching child after a match. Example: [a, b, b, b,
			// c, b] with "b" keeps index 1, removes indexes 2 and 3, and leaves index 5 alone.
			// Marks the node modified whenever a match exists, even if nothing is removed.
			int count = this.GetMainChildCount();
			if (count < 1)
			{
				return null;
			}
			int removePos = -1;
			int removeCount = 0;
			XlsxBase base1 = null;

			for (int i = 0; i < count; i++)
			{
				XlsxBase sheets = this.mainNodeList[i];
				if (sheets != null && sheets.nodeName != null && string.Compare(sheets.nodeName, name) == 0)
				{
					if (base1 == null)
					{
						base1 = sheets;
					}
					else
					{
						if (removePos == -1)
						{
							removePos = i;
						}
						removeCount++;
					}
				}
				else if (base1 != null)
				{
					break;
				}
			}
			if (base1 == null)
			{
				return null;
			}

			this.SetModify();
			if (removeCount != 0)
			{
				this.RemoveChild(removePos, removeCount);
			}

			return base1;
        }

        /// <summary>
        /// Same reading as GetElementData, but also stores text and whitespace in nodeValue; the
        /// reader must not be null.
        /// </summary>
        protected bool AppendDefaultChildNodeList(XmlReader reader)
        {
            if (reader.HasAttributes)
            {
                int AttributeCount = reader.AttributeCount;

                for (int i = 0; i < AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    this.LearnAttribute(reader.Name, reader.Value, null, false, -1);
                }
                reader.MoveToElement();
            }

            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        break;
                    }
                    // When several text nodes appear, for example between child elements, only the
                    // last one is kept.
                    if (reader.NodeType == System.Xml.XmlNodeType.Text || reader.NodeType == System.Xml.XmlNodeType.Whitespace || reader.NodeType == System.Xml.XmlNodeType.SignificantWhitespace)
                    {
                        this.nodeValue = reader.Value;
                    }
                    else if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        this.AppendDefaultNodeList(reader, null, -1, false);
                    }
                }
            }

            return true;
        }

		/// <summary>
		/// Builds and parses a typed child, stores it in the caller's field, and registers it in
		/// childNodeList through a wrapper, so that it is written in document order.
		/// </summary>
		protected void GET_ELEMNTDATA_MACRO_CHILD_NODE<T>(ref T TAGNAME, XmlReader reader) where T : XlsxBase, new()
		{
			TAGNAME = new T();
			TAGNAME.SetParent(this, null);
			TAGNAME.GetElementData(reader);
			this.AppendDefaultNodeList(reader, TAGNAME, -1, false);
		}

		/// <summary>
		/// Same steps as the helper above; any value is taken by AppendDefaultNodeList from the
		/// reader's current position.
		/// </summary>
		protected void GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<T>(ref T TAGNAME, XmlReader reader) where T : XlsxBase, new()
		{
			TAGNAME = new T();
			TAGNAME.SetParent(this, null);
			TAGNAME.GetElementData(reader);
			this.AppendDefaultNodeList(reader, TAGNAME, -1, false);
		}

		/// <summary>
		/// Typed repeated items go straight to the end of mainNodeList, without a wrapper and
		/// without sorting.
		/// </summary>
		protected void GET_ELEMNTDATA_MACRO_CHILD_ARRAY<T>(XmlReader reader) where T : XlsxBase, new()
		{
			T cArray = new T();
			cArray.SetParent(this, null);
			cArray.GetElementData(reader);
            this.mainNodeList.Add(cArray);
		}

		protected void GET_ELEMNTDATA_MACRO_CHILD_ARRAY_WITH_VALUE<T>(XmlReader reader) where T : XlsxBase, new()
		{
			T cArray = new T();
			cArray.SetParent(this, null);
			cArray.GetElementData(reader);
			// Overwrites nodeValue with the reader's Value at its position after parsing, even
			// when that value is empty.
			cArray.nodeValue = reader.Value;
            this.mainNodeList.Add(cArray);
		}

		/// <summary>
		/// The reader must sit on an attribute. The same object ends up both in the caller's field
		/// and in attributeList, so a later change through the field shows up in the output.
		/// </summary>
		protected void GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref XlsxBaseAttr ATTRNAME, XmlReader reader)
		{
			ATTRNAME = new XlsxBaseAttr();
			ATTRNAME.value = reader.Value;
			LearnAttribute(reader.Name, reader.Value, ATTRNAME, false, -1);
		}

		/// <summary>
		/// Removes the first childNodeList entry whose name matches, disposes the typed node and
		/// clears the field. When no such entry exists, the field is kept as it is.
		/// </summary>
		protected void DELETE_DEFAULT_NODE_TAG<T>(ref T TAGNAME, string TAGSTRS) where T : XlsxBase, new()
		{
			if (TAGNAME != null)
			{
				int i = SearchDefaultNodeList(TAGSTRS);
				if (i >= 0)
				{
					childNodeList.RemoveAt(i);
					TAGNAME.Dispose();
					TAGNAME = null;
				}
			}
		}
    }

    /// <summary>
    /// Collects nodes so that they are all disposed when this table is disposed.
    /// </summary>
    internal class XlsxDeleteTable : XlsxDisposable
    {
        internal List<XlsxBase> deleteList = new List<XlsxBase>();

        public XlsxDeleteTable()
            : base()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Disposes every collected node; a node added twice is disposed twice.
                    int count = this.deleteList.Count;
                    for (int i = 0; i < count; i++)
                    {
                        this.deleteList[i].Dispose();
                    }
                    this.deleteList.Clear();
                    this.deleteList = null;
                }
            }
        }

        internal void Add(XlsxBase child)
        {
            this.deleteList.Add(child);
        }
    }
}
