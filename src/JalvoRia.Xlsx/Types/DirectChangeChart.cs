/*
 * Rewrites the reference formulas in a chart part's raw bytes when a sheet is renamed or copied,
 * or when rows or columns are inserted or deleted. Each public method supplies a conversion for a
 * single formula, and ChangeFormulas applies it to every f element. ChangeFormulas re-saves the
 * part and rebuilds the entry's reader only when at least one formula changed. A rename uses plain
 * text replacement; a copy or a row/column change parses each formula with FormulaCtrl against
 * bookData.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// グラフ部品(xl/charts/chartN.xml)の参照式 c:f をエントリのデータ上で直接書き換える
    /// </summary>
    internal class DirectChangeChart
    {
        /// <summary>
        /// シート名変更 (ブック上の名前はもう新しい名前になっている)
        /// </summary>
        /// <param name="newSheetName">新しいシート名 (GetSheetNameString で必要なら ' で囲んだもの)</param>
        /// <param name="oldSheetName">古いシート名 (同上)</param>
        internal bool ChangeSheetName(XmlsEntry entry, XlsxBookData bookData, string newSheetName, string oldSheetName)
        {
            // Both names are required; if either is empty, false is returned and the part is left
            // alone.
            if (string.IsNullOrEmpty(newSheetName) || string.IsNullOrEmpty(oldSheetName))
            {
                return false;
            }
            return ChangeFormulas(entry, delegate(string formula)
            {
                // 文字列リテラルの外にある「旧名!」だけを置き換える
                StringBuilder sb = new StringBuilder();
                string key = oldSheetName + "!";
                for (int p = 0; p < formula.Length; )
                {
                    // The character before a match decides whether it starts a sheet name. A
                    // letter, digit, _, ., ' or ] there means the match is the tail of a longer or
                    // prefixed name, so Sheet1! inside MySheet1! is left alone.
                    char prev = (p > 0) ? formula[p - 1] : ' ';
                    // A double-quoted literal is copied as is up to its closing quote, stepping
                    // over doubled quotes; if the literal is not closed, the rest of the formula
                    // is copied.
                    if (formula[p] == '"')
                    {
                        int q = formula.IndexOf('"', p + 1);
                        while (q >= 0 && q + 1 < formula.Length && formula[q + 1] == '"')
                        {
                            q = formula.IndexOf('"', q + 2);
                        }
                        q = (q < 0) ? formula.Length : q + 1;
                        sb.Append(formula, p, q - p);
                        p = q;
                    }
                    else if (string.Compare(formula, p, key, 0, key.Length, StringComparison.OrdinalIgnoreCase) == 0
                          && !(char.IsLetterOrDigit(prev) || prev == '_' || prev == '.' || prev == '\'' || prev == ']'))
                    {
                        // The match ignores case: with old name Sheet1 and new name Data,
                        // SHEET1!$A$1 becomes Data!$A$1.
                        sb.Append(newSheetName).Append('!');
                        p += key.Length;
                    }
                    else
                    {
                        sb.Append(formula[p++]);
                    }
                }
                return sb.ToString();
            });
        }

        /// <summary>
        /// シート複写: 複写元シートを指す参照を複写先シートへ付け替える
        /// </summary>
        internal bool ChangeSheetName(XmlsEntry entry, XlsxBookData bookData, int sourceSheetId, int destinationSheetId)
        {
            return ChangeFormulas(entry, delegate(string formula)
            {
                FormulaCtrl formulaCtrl = new FormulaCtrl();
                // With no sheetData, unqualified references get sheetId -1, so they match only
                // when sourceSheetId is -1.
                formulaCtrl.AnalysString(formula, null, bookData);
                formulaCtrl.ChangeSheetId(sourceSheetId, destinationSheetId);
                // The text is rebuilt only when a reference changed, so any other formula keeps
                // its exact spelling.
                if (formulaCtrl.isModify)
                {
                    formulaCtrl.FlashString(ref formula);
                }
                return formula;
            });
        }

        /// <summary>
        /// 行・列の挿入/削除 (引数は FormulaCtrl.ChangeCtrlAddress と同じ)
        /// </summary>
        internal bool ChangeCtrlAddress(XmlsEntry entry, XlsxBookData bookData, int targetSheetId, int baseX, int baseY,
                                        int deleteXCount, int deleteYCount, int moveXCount, int moveYCount, bool absoluteChange)
        {
            return ChangeFormulas(entry, delegate(string formula)
            {
                FormulaCtrl formulaCtrl = new FormulaCtrl();
                formulaCtrl.AnalysString(formula, null, bookData);
                // isChangeRefSheet is passed as false, so no sheet qualifier is changed.
                formulaCtrl.ChangeCtrlAddress(targetSheetId, baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount, absoluteChange, false);
                if (formulaCtrl.isModify)
                {
                    formulaCtrl.FlashString(ref formula);
                }
                return formula;
            });
        }

        /// <summary>
        /// グラフの名前空間の f 要素をすべて change で書き換え、変わればエントリのデータと reader を作り直す
        /// </summary>
        private bool ChangeFormulas(XmlsEntry entry, Converter<string, string> change)
        {
            if (entry == null || entry.fileData == null)
            {
                return false;
            }
            XmlDocument document = new XmlDocument();
            // Keeps whitespace nodes so that the re-saved XML keeps its layout.
            document.PreserveWhitespace = true;
            document.Load(new MemoryStream(entry.fileData, 0, (int)entry.fileDataSize));
            bool modify = false;
            // Finds the f elements in the root element's namespace, whatever prefix the part uses.
            foreach (XmlNode node in document.GetElementsByTagName("f", document.DocumentElement.NamespaceURI))
            {
                string formula = change(node.InnerText);
                if (formula != node.InnerText)
                {
                    node.InnerText = formula;
                    modify = true;
                }
            }
            // A part with no changed formula keeps its original bytes and reader.
            if (!modify)
            {
                return false;
            }
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            // UTF-8 without a byte order mark.
            writerSettings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(stream, writerSettings))
            {
                document.Save(writer);
            }
            // Data and size are replaced together, so the size always matches the new buffer.
            entry.fileData = stream.ToArray();
            entry.fileDataSize = (uint)entry.fileData.Length;
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreProcessingInstructions = true;
            // The entry gets a new reader over the rewritten bytes, because the old reader read
            // the previous data; Attach is then called on xlsxXml.
            entry.xlsxXml.reader = XmlReader.Create(new MemoryStream(entry.fileData), readerSettings);
            entry.xlsxXml.Attach();
            entry.xlsxXml.namespaceURI = entry.xlsxXml.reader.NamespaceURI;
            return true;
        }
    }
}
