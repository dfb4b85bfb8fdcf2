/*
 * Manages a workbook's lifecycle and page setup for XlsxCore. OpenBook loads a file or template
 * under a mutex into a fresh XlsxBookInfo and selects sheet 0. CloseBook fills linked custom
 * properties through SetCustom, serializes and saves the book, copies the result to an output
 * stream when one is set, and then resets the state. Most helpers act on the current book in
 * xlsxBookInfo and its selected sheet; SetCustom moves that selection while it searches and
 * restores it at the end. Default column and character widths come from the book's default font
 * and are cached both in the book info and in the core's own fields, which later serve as
 * fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using JalvoRia.Xlsx;

namespace JalvoRia.ExcelCreator.Xlsx
{
	public partial class XlsxCore : IDisposable
	{
		#region ローカルメソッド
		/// <summary>
		/// ワークブックを作成する(内部関数)
		/// </summary>
		/// <param name="fileName">ワークブック名</param>
		/// <param name="templateName">テンプレート名</param>
		/// <param name="password">パスワード</param>
		/// <param name="bookInfo">ブック情報</param>
		/// <returns>成功した場合は0、失敗した場合は-1</returns>
		private int OpenBook(string fileName, string templateName, string password, ref XlsxBookInfo bookInfo)
		{
			// Returns -1 without setting an error when no book info is given.
			if (bookInfo == null)
			{
				return -1;
			}

			// A book already open in this info is closed without saving before the new open
			// begins.
			if (bookInfo.openMode != OpenMode.NotOpen)
			{
				CloseBook(false, bookInfo);
			}

			Initialize(true);

			if (string.IsNullOrEmpty(fileName))
			{
				SetError(ErrorNo.ERROR_ERROR_FILENAME);
				return -1;
			}

			// Both names are limited to 516 characters, and the template name is checked only when
			// one is given.
			if (fileName.Length > 516 || (!string.IsNullOrEmpty(templateName) && templateName.Length > 516))
			{
				// ファイル名が長すぎます
				SetError(ErrorNo.ERROR_ERROR_LONGNAME);
				return -1;
			}

			// Loading and parsing run while holding the mutex, waiting at most waitTimeout. Every
			// failure exit below, including the catch, releases the mutex, sets
			// FILEOPEN_ERROR_OBJECT and tears down the half-built book info.
			if (!MutexSet(waitTimeout))
			{
				SetError(ErrorNo.FILEOPEN_ERROR_MUTEX);
				return -1;
			}

			string openFile;

			// With a template, the template is read and fileName becomes only the save target.
			// Without one, the file named by fileName itself is loaded.
			openFile = string.IsNullOrEmpty(templateName) ? fileName : templateName;
			bookInfo.xlsxZip = new XlsxZip();
			bookInfo.xlsxBookData = new XlsxBookData();
			bookInfo.xlsxBookData.SetVarNameMode(varNameMode);
			// Insert mode and keyword are passed to the book data only in XLAT variable-name mode.
			if (varNameMode == VarNameMode.XLAT)
			{
				bookInfo.xlsxBookData.SetInsertMode((int)insertMode);
				bookInfo.xlsxBookData.SetKeyword(keyword);
			}

			bookInfo.xlsxZip.streamMode = streamMode;
			bookInfo.xlsxZip.temporaryPath = temporaryPath;
			try
			{
				//ファイルの読み込み
				if (!bookInfo.xlsxZip.LoadXmlx(openFile, password))
				{
					MutexReset();
					SetError(ErrorNo.FILEOPEN_ERROR_OBJECT);
					TermBookInfo(bookInfo);
					return -1;
				}

				//全てのXML要素を取得する
				if (!bookInfo.xlsxBookData.GetElementData(bookInfo.xlsxZip, clearVarNameFlg))
				{
					MutexReset();
					SetError(ErrorNo.FILEOPEN_ERROR_OBJECT);
					TermBookInfo(bookInfo);
					return -1;
				}
			}
			catch
			{
				MutexReset();
				SetError(ErrorNo.FILEOPEN_ERROR_OBJECT);
				TermBookInfo(bookInfo);
				return -1;
			}

			MutexReset();

			// The point size of font 0 becomes the default font size, from which SetDefaultWidth
			// derives the default column and character widths. If font 0 is missing,
			// defaultFontPoint is left as it is.
			CT_font font = bookInfo.xlsxBookData.GetFont(0);

			if (font != null)
			{
				FontKey fontKey = font.fontKey;
				bookInfo.defaultFontPoint = fontKey.attr.sz;
			}

			SetDefaultWidth(bookInfo);

			bookInfo.fileName = fileName;
			// openMode records whether a template was used, and sheet 0 becomes the current sheet.
			bookInfo.openMode = (!string.IsNullOrEmpty(templateName)) ?
				OpenMode.Template : OpenMode.NewBook;
			bookInfo.xlsxSheetData = bookInfo.xlsxBookData.SelectSheet(0);

			return 0;

		}

		/// <summary>
		/// ワークブックをクローズする
		/// </summary>
		/// <param name="closeMode">保存するかどうか</param>
		/// <param name="bookInfo">ブック情報</param>
		private void CloseBook(bool closeMode, XlsxBookInfo bookInfo)
		{
			if (!IsValid())
			{
				return;
			}

			// Saving happens only when closeMode is true and the book was not opened read-only.
			// Deleting the embed file and the stream temp file, and tearing down the book info,
			// happen either way. A stream copy failure overrides an earlier save error.
			ErrorNo err = ErrorNo.SUCCESS;

			//保存モードの場合
			if ((closeMode) && (bookInfo.openMode != OpenMode.Read))
			{
				//計算式の 0 の答えの方のタグを入れる
				if (bookInfo.initFormulaAnswer)
				{
					bookInfo.xlsxBookData.InitFormulaAnswer();
				}

				if (bookInfo.fullCalcOnLoad)
				{
					bookInfo.xlsxBookData.FullCalcOnLoad();
				}

				// ユーザー定義ブックプロパティの埋め込み
				err = (SetCustom(bookInfo)) ? ErrorNo.SUCCESS : ErrorNo.FILEOPEN_ERROR_SAVE;

				//XMLのバイト配列に変換する
				if (!bookInfo.xlsxBookData.SetElementData())
				{
					// SaveXmlx runs only when serialization succeeded. Custom-property values were
					// filled just above, before serialization, so they reach the saved XML.
					err = ErrorNo.FILEOPEN_ERROR_SAVE;
				}
				//保存する
				else if (!bookInfo.xlsxZip.SaveXmlx(bookInfo.fileName))
				{
					err = ErrorNo.FILEOPEN_ERROR_SAVE;
				}

				// In stream mode fileName is a temporary file. After saving, its whole contents
				// are copied into outStream, and it is deleted further down even when nothing was
				// saved.
				if (bookInfo.outStream != null)//ストリームモードでのファイルオープン
				{
					try
					{
						using (FileStream fs = new FileStream(bookInfo.fileName, FileMode.Open))
						{
							byte[] bytes = new byte[fs.Length];
							fs.Read(bytes, 0, (int)fs.Length);
							bookInfo.outStream.Write(bytes, 0, (int)fs.Length);
						}
					}
					catch
					{
						err = ErrorNo.ERROR_ERROR_FILEOUT;
					}
				}
			}

			if (!string.IsNullOrEmpty(bookInfo.embedName))
			{
				File.Delete(bookInfo.embedName);
			}
			if (bookInfo.outStream != null)//ストリーム出力の一時ファイル
			{
				File.Delete(bookInfo.fileName);
			}

			SetError(err);

			//ブックの終了処理
			TermBookInfo(bookInfo);

			//ワークブックを閉じたら、ローカル変数も同時に初期化
			Initialize(false);
		}

		/// <summary>
		/// Fills each custom document property that has a linkTarget with the current value of the
		/// linked cell. A target with a sheet prefix such as "Sheet2!C5" is looked up by address on
		/// that sheet. A target without a prefix is first tried as a defined name, whose area gives
		/// the sheet and cell; otherwise it is treated as a plain address searched on every sheet
		/// from the first. Returns false only when the originally selected sheet cannot be
		/// reselected afterwards.
		/// </summary>
		private bool SetCustom(XlsxBookInfo bookInfo)
		{
			if (bookInfo.xlsxBookData.xlsxCustom != null)
			{
				XlsxSheetData xlsxSheetData = null;
				// The caller's current sheet is remembered because the search below overwrites
				// bookInfo.sheetNo and xlsxSheetData.
				int sheetNo = bookInfo.sheetNo;

				int count = bookInfo.xlsxBookData.xlsxCustom.GetCount();
				int index = 0;
				while (index < count)
				{
					CT_property ctProperty = bookInfo.xlsxBookData.xlsxCustom.GetProperty(index);
					if ((ctProperty != null) && (XlsxBaseAttr.IsValid(ctProperty.linkTarget)))
					{
						string sVal = ctProperty.linkTarget.value;
						string sheetName = "";
						int no = -1;
						Rectangle rect = new Rectangle(-1, -1, -1, -1);

						int sp = sVal.IndexOf("!");

						// Because the test is sp > 0, a "!" at position 0 does not count as a
						// sheet prefix, and such a value goes to the defined-name lookup
						// unchanged.
						if (sp > 0)
						{
							sheetName = sVal.Substring(0, sp);
							++sp;
							sVal = sVal.Substring(sp, sVal.Length - sp);
						}
						else
						{
							no = NameSheetNo(sVal, bookInfo, ref rect);
						}

						int sheetCount = bookInfo.xlsxBookData.GetSheetCount();
						int i = 0;

						// A resolved defined name starts the scan at its own sheet. Otherwise the
						// scan starts at sheet 0, and the first sheet that yields a value wins.
						if (no >= 0)
						{
							i = no;
						}

						while (i < sheetCount)
						{
							// The finally block advances i on every path, including each continue.
							// Any exception while reading a sheet just moves the scan on to the
							// next sheet.
							try
							{
								xlsxSheetData = bookInfo.xlsxBookData.SelectSheet(i);
								if (xlsxSheetData == null)
								{
									continue;
								}

								bookInfo.sheetNo = i;
								bookInfo.xlsxSheetData = xlsxSheetData;

								if (sheetName != "")
								{
									string siName = bookInfo.xlsxSheetData.GetSheetName();

									if (sheetName != siName)
									{
										continue;
									}
									else
									{
										rect.X = -1;
										rect.Y = -1;
										rect.Width = -1;
										rect.Height = -1;
									}
								}

								// The rectangle is still unset for sheet-prefixed and unresolved
								// targets, so the address text is parsed against the current
								// sheet; a defined name keeps the position it supplied. This also
								// sets the shared cellMode to Cell.
								if ((rect.X == -1) && (rect.Y == -1))
								{
									cellMode = CellMode.Cell;
									string col;
									string row;
									col = null;
									row = null;
									rect = CellToPosition(bookInfo.xlsxBookData, sVal, ref col, ref row);
								}

								CT_c ctC = bookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(rect.X, rect.Y);

								// A missing cell means the target is tried on the next sheet.
								if (ctC == null)
								{
									continue;
								}

								object dataVal = null;
								XlsxCellValue cellValue = new XlsxCellValue();
								ctC.GetCellValue(ref cellValue);
								// Error cells are read through dblVal like doubles, FormulaS cells
								// use strVal, and plain strings use s.
								switch (cellValue.valueType)
								{
									case XlsxCellValueType.Int64:
										dataVal = cellValue.i64Val;
										break;
									case XlsxCellValueType.Long:
										dataVal = cellValue.lVal;
										break;
									case XlsxCellValueType.Error:
									case XlsxCellValueType.Double:
										dataVal = cellValue.dblVal;
										break;
									case XlsxCellValueType.String:
										dataVal = cellValue.s;
										break;
									case XlsxCellValueType.FormulaS:
										dataVal = cellValue.strVal;
										break;
								};

								string val = dataVal.ToString();

								System.TypeCode tp = System.Type.GetTypeCode(dataVal.GetType());

								// Integer and double values are stored with the vt:r8 type, and
								// every other value is passed with a null type.
								switch (tp)
								{
									case System.TypeCode.Int32:
									case System.TypeCode.Int64:
									case System.TypeCode.Double:
										ctProperty.SetData(val, "vt:r8");
										break;
									default:
										ctProperty.SetData(val, null);
										break;
								}

								// Stops the sheet scan once the property has been set.
								break;
							}
							catch
							{
								continue;
							}
							finally
							{
								++i;
							}

						}

					}

					++index;
				}

				// Restores the sheet that was selected before the loop.
				xlsxSheetData = bookInfo.xlsxBookData.SelectSheet(sheetNo);

				if (xlsxSheetData == null)
				{
					return false;
				}

				bookInfo.sheetNo = sheetNo;
				bookInfo.xlsxSheetData = xlsxSheetData;
			}

			return true;
		}

		/// <summary>
		/// Resolves a defined name against the current book, keeping only the sheet index.
		/// </summary>
		private int NameSheetNo(string cellName)
		{
			Rectangle rect = new Rectangle(-1, -1, -1, -1);
			return NameSheetNo(cellName, xlsxBookInfo, ref rect);
		}

		/// <summary>
		/// Looks up a workbook-level defined name (localSheetId -1) and parses its formula. When
		/// the first area reports a positive count, rc receives its x, y, w and h, and the method
		/// returns areaNo minus one, which SetCustom uses as a zero-based sheet index. Returns -1
		/// when the core is invalid, no sheet is selected, the name is unknown, or its first area
		/// cannot be read.
		/// </summary>
		private int NameSheetNo(string cellName, XlsxBookInfo bookInfo, ref Rectangle rc)
		{
			if (!IsValid())
			{
				return -1;
			}

			if (bookInfo.xlsxSheetData == null)
			{
				return -1;
			}

			DefinedNameKey key = new DefinedNameKey();
			key.name = cellName;
			key.createMode = false;
			key.localSheetId = -1;

			int defN = bookInfo.xlsxBookData.SearchDefinedNameNo(key);

			if (defN >= 0)
			{
				CT_definedName definedName = bookInfo.xlsxBookData.GetDefinedName(defN);
				if (definedName != null)//定義名が存在する
				{
					int areaNo = 1;
					int x = -1;
					int y = -1;
					int w = -1;
					int h = -1;
					FormulaCtrl fd = new FormulaCtrl();
					fd.AnalysString(definedName.nodeValue, null, bookInfo.xlsxBookData);

					int k;

					k = 0;
					int cnt = 0;
					if (fd.GetAreaAddress(k, ref cnt, ref areaNo, ref x, ref y, ref w, ref h))
					{
						if (cnt > 0)
						{
							rc.X = x;
							rc.Y = y;
							rc.Width = w;
							rc.Height = h;
							return areaNo - 1;
						}
					}
				}
			}

			return -1;
		}

		private void SetDefaultWidth()
		{
			if (xlsxBookInfo == null)
			{
				return;
			}

			SetDefaultWidth(xlsxBookInfo);
		}

		/// <summary>
		/// The character width is the default font's pixel height at 96 DPI, rounded, then halved
		/// and rounded again. The column width is eight characters plus one character's share of
		/// 2048, in 1/256 units. Example: 11 pt gives 14.67 px, rounded to 15, then halved and
		/// rounded to 8, so the width is 2048 + 2048/8 = 2304.
		/// </summary>
		private void SetDefaultWidth(XlsxBookInfo bookInfo)
		{
			int charWidth = (int)((int)((bookInfo.defaultFontPoint * 96 / 72.0) + 0.5) / 2.0 + 0.5);

			bookInfo.defaultColWidth = 2048 + 2048 / charWidth;//256で8文字
			bookInfo.defaultCharWidth = charWidth;
			defaultColWidth = bookInfo.defaultColWidth;
			defaultCharWidth = bookInfo.defaultCharWidth;
		}

		/// <summary>
		/// Prefers the loaded book's width, computing it once if it is still 0. Next comes the
		/// core's last stored width. The last resort is the value for a 15 px font: charWidth 8 and
		/// width 2304.
		/// </summary>
		private int GetDefaultColWidth()
		{
			int h = 15;
			if ((xlsxBookInfo != null) && (xlsxBookInfo.xlsxBookData != null) && (xlsxBookInfo.xlsxSheetData != null))
			{
				if (xlsxBookInfo.defaultColWidth == 0)
				{
					SetDefaultWidth();
				}

				if (xlsxBookInfo.defaultColWidth > 0)
				{
					return xlsxBookInfo.defaultColWidth;
				}
			}

			if (defaultColWidth > 0)
			{
				return defaultColWidth;
			}

			int charWidth = (int)(h / 2.0 + 0.5);
			return 2048 + 2048 / charWidth;
		}

		/// <summary>
		/// Uses the same fallback order as GetDefaultColWidth, here for the default character width
		/// in pixels; the last resort for 15 px is 8.
		/// </summary>
		private int GetDefCharWidth()
		{
			int h = 15;
			if ((xlsxBookInfo != null) && (xlsxBookInfo.xlsxBookData != null) && (xlsxBookInfo.xlsxSheetData != null))
			{
				if (xlsxBookInfo.defaultCharWidth == 0)
				{
					SetDefaultWidth();
				}

				if (xlsxBookInfo.defaultCharWidth > 0)
				{
					return xlsxBookInfo.defaultCharWidth;
				}
			}

			if (defaultCharWidth > 0)
			{
				return defaultCharWidth;
			}

			return (int)(h / 2.0 + 0.5);
		}

		/// <summary>
		/// Sets each sheet's default row height to the tallest default row height among the fonts
		/// of its column styles. Sheets whose customHeight is "1" or "true" and that already hold
		/// row elements are left alone. Requires xlsxBookInfo and its book data to be loaded.
		/// </summary>
		private void SetDefaultRowHeight()
		{
			Dictionary<int, double> eachFontHeight = new Dictionary<int, double>();
			
			int cnt = xlsxBookInfo.xlsxBookData.GetSheetCount();
			for (int i = 0; i < cnt; ++i)
			{
				XlsxSheetData sheetData = xlsxBookInfo.xlsxBookData.SelectSheet(i);
				if (sheetData != null)
				{
					if (sheetData.worksheet.sheetFormatPr != null && XlsxBaseAttr.IsValid(sheetData.worksheet.sheetFormatPr.customHeight))
					{
						string cH = sheetData.worksheet.sheetFormatPr.customHeight.value;
						if ((string.Compare(cH, "1") == 0 || string.Compare(cH, "true") == 0) && sheetData.worksheet.sheetData.GetMainChildCount() > 0)
						{
							continue;
						}
					}
					//sheetFormatPr要素が作成されていない。
					//customHeightがfalseである。
					//customHeightがtrueでsheetData要素に保存されている行要素がない。

					double rh = 0;//フォント高さの最大値を記憶する場所を初期化
					// The loop jumps over each column range to its internalMax, and columns with
					// no definition or no style count as font 0. Heights are cached per font id,
					// so each font is measured once for the whole book.
					for (int j = 0; j <= _MAX_COLUMN;)
					{
						int fontId = 0;
						CT_col col = sheetData.SelectColumn(j);
						if (col != null && XlsxBaseAttr.IsValid(col.style))
						{
							int n;
							int.TryParse(col.style.value, out n);
							CT_xf xf = xlsxBookInfo.xlsxBookData.GetXf(n);

							if (xf != null && XlsxBaseAttr.IsValid(xf.fontId))
							{
								int.TryParse(xf.fontId.value, out fontId);
							}
						}

						if (!eachFontHeight.ContainsKey(fontId))
						{
							string fontName = "";
							double height = 0;
							int charset = 0;
							int family = 0;
							int scheme = 0;

							GetFont(
								fontId,
								ref fontName,
								ref height,
								ref charset,
								ref family,
								ref scheme);

							eachFontHeight.Add(fontId, Tools.GetDefaultRowHeight(fontName, height));
						}

						double tmp = eachFontHeight[fontId];
						if (rh < tmp)
						{
							rh = tmp;
						}

						j = (col != null) ? col.internalMax + 1 : j + 1;
					}

					// Row index -1 addresses the sheet default rather than a single row.
					sheetData.SetRowHeight(-1, rh);

				}
			}
		}

		/// <summary>
		/// Builds the header or footer string from three sections and stores it on the current
		/// sheet. A null section keeps that part of the sheet's first existing header or footer,
		/// while an empty string drops it. A section that lacks its own &amp;L, &amp;C or &amp;R
		/// code gets one prepended. Example: left "Page &amp;P", center null and right "" over an
		/// existing "&amp;Lold&amp;Cmid&amp;Rx" give "&amp;LPage &amp;P&amp;Cmid". When every
		/// section ends up empty, nothing is written and no error is set.
		/// </summary>
		private void SetHeaderFooter(string left, string center, string right, bool footerMode, HeaderFooterType hfType)
		{

			if (!IsValid())
			{
				return;
			}

			if (xlsxBookInfo.xlsxSheetData == null)
			{
				SetError(ErrorNo.ERROR_NOT_SHEET_OBJECT);
				return;
			}

			string headerFooter = "";
			string l;
			string c;
			string r;

			l = left == null ? "" : left;
			c = center == null ? "" : center;
			r = right == null ? "" : right;

			StringBuilder sb = new StringBuilder();

			if (left == null || center == null || right == null)
			{
				string fl = "";
				string fc = "";
				string fr = "";
				string fo;
				if (!footerMode)
				{
					fo = xlsxBookInfo.xlsxSheetData.GetHeaderString(0);
				}
				else
				{
					fo = xlsxBookInfo.xlsxSheetData.GetFooterString(0);
				}

				SplitHeaderFooter(fo != null ? fo : "", ref fl, ref fc, ref fr);

				if (left == null)
				{
					l = fl;
				}

				if (center == null)
				{
					c = fc;
				}

				if (right == null)
				{
					r = fr;
				}

			}

			if (l.Length > 0)
			{
				if (!l.Contains("&L"))
				{
					sb.Append("&L");
				}
				sb.Append(l);
			}

			if (c.Length > 0)
			{
				if (!c.Contains("&C"))
				{
					sb.Append("&C");
				}
				sb.Append(c);
			}

			if (r.Length > 0)
			{
				if (!r.Contains("&R"))
				{
					sb.Append("&R");
				}
				sb.Append(r);
			}

			if (sb.Length == 0)
			{
				return;
			}

			headerFooter = sb.ToString();

			ErrorNo err = ErrorNo.SUCCESS;

			if (!xlsxBookInfo.xlsxSheetData.SetHeaderFooter(headerFooter, footerMode, (int)hfType))
			{
				err = ErrorNo.FILEOPEN_ERROR_SAVE;
			}

			SetError(err);
		}

		/// <summary>
		/// Splits a header or footer string at its section codes. For each of &amp;L, &amp;C and
		/// &amp;R, the text after its first occurrence, up to the next &amp;L, &amp;C or &amp;R,
		/// goes to the matching output. Outputs whose code is absent keep what was passed in, and a
		/// non-empty string with none of the codes is taken whole as the center. Example:
		/// "&amp;LA&amp;CB" gives left "A" and center "B".
		/// </summary>
		private void SplitHeaderFooter(string sourceString, ref string left, ref string center, ref string right)
		{
			int i = 0;
			string fnkIn = "";
			bool flg = false;
			int n = sourceString.IndexOf("&L");

			if (n >= 0)
			{
				flg = true;
				fnkIn = sourceString.Substring(n);

				char[] tmp = new char[fnkIn.Length];
				for (i = 2; i < fnkIn.Length; i++)
				{
					if (fnkIn[i] == '&' && i + 1 < fnkIn.Length && (fnkIn[i + 1] == 'L' || fnkIn[i + 1] == 'C' || fnkIn[i + 1] == 'R'))
					{
						break;
					}

					tmp[i - 2] = fnkIn[i];
				}

				left = new string(tmp, 0, i - 2);
			}

			n = sourceString.IndexOf("&C");

			if (n >= 0)
			{
				flg = true;
				fnkIn = sourceString.Substring(n);
				char[] tmp = new char[fnkIn.Length];
				for (i = 2; i < fnkIn.Length; i++)
				{
					if (fnkIn[i] == '&' && i + 1 < fnkIn.Length && (fnkIn[i + 1] == 'L' || fnkIn[i + 1] == 'C' || fnkIn[i + 1] == 'R'))
					{
						break;
					}
					tmp[i - 2] = fnkIn[i];
				}
				center = new string(tmp, 0, i - 2);
			}

			n = sourceString.IndexOf("&R");

			if (n >= 0)
			{
				flg = true;
				fnkIn = sourceString.Substring(n);
				char[] tmp = new char[fnkIn.Length];
				for (i = 2; i < fnkIn.Length; i++)
				{
					if (fnkIn[i] == '&' && i + 1 < fnkIn.Length && (fnkIn[i + 1] == 'L' || fnkIn[i + 1] == 'C' || fnkIn[i + 1] == 'R'))
					{
						break;
					}
					tmp[i - 2] = fnkIn[i];
				}
				right = new string(tmp, 0, i - 2);
			}

			if ((!flg) && (sourceString.Length != 0))
			{
				center = sourceString;
			}
		}

		/// <summary>
		/// Fills printerSettingsBin with a DEVMODE for the given size. The base comes from the
		/// named or default printer when its settings can be read, and otherwise from the sheet's
		/// stored printer settings. Returns the printer's paper number for paperName, 0x7fff when
		/// no number applies, or -1 when neither source is available. Orientation is written as
		/// portrait (1) when height &gt;= width and as landscape (2) otherwise.
		/// </summary>
		private int SetPaperSize(short height, short width, string paperName, string printerName, ref XlsxPrinterSettingsBin printerSettingsBin)
		{
			//未対応の場合は、用紙サイズを未調整とする。
			int ret = 0x7fff;
			PrintDocument pd = new PrintDocument();
			if (!string.IsNullOrEmpty(printerName))
			{
				pd.PrinterSettings.PrinterName = printerName;
			}

			IntPtr pdv = IntPtr.Zero;
			IntPtr gdv = IntPtr.Zero;
			DEVMODE dev = new DEVMODE();
			// The printer's global DEVMODE block is locked and copied into dev. On failure the
			// handle is freed and both pointers are cleared, which selects the stored-settings
			// path below.
			try
			{
				pdv = pd.PrinterSettings.GetHdevmode();
				gdv = GlobalLock(pdv);
				dev = (DEVMODE)Marshal.PtrToStructure(gdv, typeof(DEVMODE));
			}
			catch
			{
				if (pdv != IntPtr.Zero)
				{
					GlobalUnlock(pdv);
					GlobalFree(pdv);
				}
				pdv = IntPtr.Zero;
				gdv = IntPtr.Zero;
			}

			byte[] tmp = new byte[4];
			uint flg;

			if (pdv != IntPtr.Zero)
			{
				if (!string.IsNullOrEmpty(paperName))
				{
					ret = GetPaperNumber(paperName, pd.PrinterSettings.PrinterName);
					if (ret == -1)
					{
						ret = 0x7fff;
					}
				}

				// The whole block, the public DEVMODE plus the driver-private bytes, is copied,
				// and the current dmFields word at offset 72 is kept in tmp. On the
				// stored-settings path tmp stays zero, so only the flags set below remain.
				int size = dev.dmSize + dev.dmDriverExtra;

				if (size == 0)
				{
					GlobalUnlock(pdv);
					GlobalFree(pdv);
					return ret;
				}

				printerSettingsBin.data = new byte[size];
				printerSettingsBin.size = (uint)size;
				Marshal.Copy(gdv, printerSettingsBin.data, 0, size); //PrinterDEVMODEデータを設定
				Array.Copy(printerSettingsBin.data, 72, tmp, 0, 4);
			}
			else
			{
				if (!xlsxBookInfo.xlsxSheetData.GetPrinterSettingsBin(ref printerSettingsBin))
				{
					GlobalUnlock(pdv);
					GlobalFree(pdv);
					return -1;
				}

				ret = 0x7fff;
			}

			// Clearing the low four bits and then adding 0x0f sets exactly the orientation, paper
			// size, length and width flags written below. The 0x00010000 bit marks the form name
			// written at offset 102.
			flg = BitConverter.ToUInt32(tmp, 0) & 0xfffffff0u;

			if (!string.IsNullOrEmpty(paperName))//用紙名が指定されている→用紙を指定する
			{
				flg |= 0x00010000;
			}

			Array.Copy(BitConverter.GetBytes(flg + 0x0000000fu), 0, printerSettingsBin.data, 72, 4);// dmFields
			Array.Copy(BitConverter.GetBytes((height >= width) ? (short)1 : (short)2), 0, printerSettingsBin.data, 76, 2);// dmOrientation
			// ret is an int, so only its low two bytes, in little-endian order, land in the 16-bit
			// dmPaperSize.
			Array.Copy(BitConverter.GetBytes(ret), 0, printerSettingsBin.data, 78, 2);		// dmPaperSize
			Array.Copy(BitConverter.GetBytes(height), 0, printerSettingsBin.data, 80, 2);		// dmPaperLength
			Array.Copy(BitConverter.GetBytes(width), 0, printerSettingsBin.data, 82, 2);		// dmPaperWidth
			if (!string.IsNullOrEmpty(paperName))
			{
				// The name is padded with NUL characters to 64 chars, but only the first 64 bytes
				// of its UTF-16 form, 32 characters, are copied into the form-name field.
				char[] tmpName = new char[64];

				paperName.CopyTo(0, tmpName, 0, paperName.Length);
				string ld = new string(tmpName);
				Array.Copy(Encoding.Unicode.GetBytes(ld), 0, printerSettingsBin.data, 102, 64);
			}

			GlobalUnlock(pdv);
			GlobalFree(pdv);

			return ret;
		}

		/// <summary>
		/// Finds paperName among the printer's paper names and returns the matching paper number,
		/// or -1 when the printer reports no papers or none matches. Each name occupies a 64-byte
		/// slot and is compared case-sensitively over paperName's length only. A printer name that
		/// merely starts with paperName therefore also matches, and the first such entry wins.
		/// </summary>
		private int GetPaperNumber(string paperName, string printerName)
		{
			int ret = -1;
			int papersCount = DeviceCapabilities(printerName, "", DC_PAPERNAMES, IntPtr.Zero, IntPtr.Zero);

			if (papersCount <= 0)
			{
				return ret;
			}

			IntPtr buffer = Marshal.AllocHGlobal(papersCount * 64);
			DeviceCapabilities(printerName, "", DC_PAPERNAMES, buffer, IntPtr.Zero);

			long bufLong = buffer.ToInt64();

			int i;

			for (i = 0; i < papersCount; ++i)
			{
				int j = string.Compare(Marshal.PtrToStringAnsi(new IntPtr(bufLong + i * 64)), 0, paperName, 0, paperName.Length, false);

				if (j == 0)
				{
					break;
				}
			}

			Marshal.FreeHGlobal(buffer);

			if (i == papersCount)//プリンターでサポートされてない用紙名が指定されている
			{
				return ret;
			}

			// The second query returns one 16-bit paper number per name in the same order, so
			// index i picks the number for the matched name.
			IntPtr val = Marshal.AllocHGlobal(papersCount * 2);
			DeviceCapabilities(printerName, "", 2, val, IntPtr.Zero);

			bufLong = val.ToInt64();
			ret = Marshal.ReadInt16(new IntPtr(bufLong + (i * 2)));

			Marshal.FreeHGlobal(val);

			return ret;
		}
		/// <summary>
		/// Converts a shape's cell rectangle and pixel offsets into a from/to cell anchor with
		/// offsets in EMU, 9525 per pixel at 96 DPI. rc.X and rc.Y give the start column and row,
		/// and rc.Width and rc.Height the end column and row. sx and sy shift the start, while a
		/// pixel size w or h, or an end offset ex or ey, fixes the end; -1 means not given. Column
		/// and row sizes come from the current sheet of xlsxBookInfo, and the method always returns
		/// true.
		/// </summary>
		private bool SetShapePosition(XlsxSheetData sheetData, ref XlsxDrawValue drawValue,
					Rectangle rc, int sx, int sy, int ex, int ey, int w, int h)
		{
			drawValue.from.col = rc.X;
			drawValue.from.row = rc.Y;
			drawValue.from.colOff = (sx != -1) ? (sx * 9525) : 0;
			drawValue.from.rowOff = (sy != -1) ? (sy * 9525) : 0;
			drawValue.to.col = rc.Width;
			drawValue.to.row = rc.Height;

			double d;
			double tw;

			// A start offset larger than the column walks right, subtracting each column's pixel
			// width until the remainder fits. That width is the column's characters times the
			// default character width, falling back to the sheet default and then the book
			// default. Example: 8.43-char columns at 8 px are 67.44 px wide, so sx 100 moves one
			// column and leaves sx 32, an offset of 304800 EMU.
			if (sx > 0)
			{
				for (int i = 0; ((rc.X + i) <= XlsxCore._MAX_COLUMN); ++i)
				{
					d = -1;
					xlsxBookInfo.xlsxSheetData.GetColWidth((rc.X + i), ref d);
					if (d < 0)
					{
						xlsxBookInfo.xlsxSheetData.GetColWidth(-1, ref d);
						if (d < 0)
						{
							d = GetDefaultColWidth() / 256.0;
						}
					}

					tw = d * GetDefCharWidth();

					if (sx <= tw)
					{
						break;
					}

					sx = (int)(sx - tw);
					drawValue.from.col += 1;
				}

				drawValue.from.colOff = sx * 9525;
			}

			// The end column is found by adding column widths from the start column until the
			// total reaches w, counting only the part of the first column right of the start
			// offset. The end offset is what remains of w inside that column. Past the last
			// column, the end is clamped to the right edge of the last column that had a positive
			// width.
			if (w != -1)
			{
				double l = 0;
				double m = 0;
				int ff = 0;
				int ff2 = 0;

				int i = drawValue.from.col;
				while (l < w)
				{
					d = -1;
					xlsxBookInfo.xlsxSheetData.GetColWidth(i, ref d);
					if (d < 0)
					{
						xlsxBookInfo.xlsxSheetData.GetColWidth(-1, ref d);
						if (d < 0)
						{
							d = GetDefaultColWidth() / 256.0;
						}
					}

					tw = d * GetDefCharWidth();
					if (tw > 0)
					{
						ff = i;
						ff2 = (int)tw;
					}

					if (i == drawValue.from.col && sx > 0)//始点が補正されていた場合
					{
						m = l + (tw - sx);
					}
					else
					{
						m = l + tw;
					}

					if (m >= w || i > XlsxCore._MAX_COLUMN)
					{
						if (i > XlsxCore._MAX_COLUMN)
						{
							i = ff;
							w = (int)l;
							l -= ff2;
						}
						drawValue.to.col = i;
						drawValue.to.colOff = (int)((w - l) * 9525);
						// When the shape ends in its start column, the remaining width was
						// measured from the start offset, so that offset is added back.
						if (i == drawValue.from.col && sx != 0)
						{
							drawValue.to.colOff += drawValue.from.colOff;
						}

						break;
					}

					l += tw;
					if (i == drawValue.from.col && sx > 0)//始点が補正されていた場合
					{
						l -= sx;
					}

					++i;
				}
			}
			else if (ex != -1)
			{
				// An end offset walks right from the end column in the same way as the start
				// offset.
				for (int i = 0; ((rc.Width + i) <= XlsxCore._MAX_COLUMN); ++i)
				{
					d = -1;
					xlsxBookInfo.xlsxSheetData.GetColWidth((rc.Width + i), ref d);
					if (d < 0)
					{
						xlsxBookInfo.xlsxSheetData.GetColWidth(-1, ref d);
						if (d < 0)
						{
							d = GetDefaultColWidth() / 256.0;
						}
					}

					tw = d * GetDefCharWidth();

					if (ex <= tw)
					{
						break;
					}

					ex = (int)(ex - tw);
					drawValue.to.col += 1;
				}

				drawValue.to.colOff = ex * 9525;
			}
			else
			{
				// Without a size or end offset, the shape covers the whole end column and ends at
				// the left edge of the next one.
				drawValue.to.col = rc.Width + 1;
				drawValue.to.colOff = 0;
			}

			double td;

			// Rows work like columns, with heights in points converted to pixels at 96/72; a 15 pt
			// row is 20 px. A row whose height cannot be read and is not positive uses the sheet
			// default.
			if (sy > 0)
			{
				for (int i = 0; ((rc.Y + i) <= XlsxCore._MAX_ROW); ++i)
				{
					td = 0;
					if (!xlsxBookInfo.xlsxSheetData.GetRowHeight((rc.Y + i), ref td) && (td <= 0))
					{
						xlsxBookInfo.xlsxSheetData.GetRowHeight(-1, ref td);
					}

					tw = td * 96.0 / 72.0;

					if (sy <= tw)
					{
						break;
					}

					sy = (int)(sy - tw);
					drawValue.from.row += 1;
				}

				drawValue.from.rowOff = sy * 9525;
			}

			// Same walk as for w, using rows and the sy offset.
			if (h != -1)
			{
				double l = 0;
				double m = 0;
				int ff = 0;
				int ff2 = 0;

				int i = drawValue.from.row;
				while (l < h)
				{
					td = 0;
					if (!xlsxBookInfo.xlsxSheetData.GetRowHeight(i, ref td) && (td <= 0))
					{
						xlsxBookInfo.xlsxSheetData.GetRowHeight(-1, ref td);
					}

					tw = td * 96.0 / 72.0;
					if (tw > 0)
					{
						ff = i;
						ff2 = (int)tw;
					}

					if (i == drawValue.from.row && sy > 0)//始点が補正されていた場合
					{
						m = l + (tw - sy);
					}
					else
					{
						m = l + tw;
					}

					if (m >= h || i > XlsxCore._MAX_ROW)
					{
						if (i > XlsxCore._MAX_ROW)
						{
							i = ff;
							h = (int)l;
							l -= ff2;
						}
						drawValue.to.row = i;
						drawValue.to.rowOff = (int)((h - l) * 9525);
						if (i == drawValue.from.row && sy > 0)
						{
							drawValue.to.rowOff += drawValue.from.rowOff;
						}

						break;
					}

					l += tw;
					if (i == drawValue.from.row && sy > 0)//始点が補正されていた場合
					{
						l -= sy;
					}

					++i;
				}
			}
			else if (ey != -1)
			{
				for (int i = 0; ((rc.Height + i) <= XlsxCore._MAX_ROW); ++i)
				{
					td = 0;
					if (!xlsxBookInfo.xlsxSheetData.GetRowHeight((rc.Height + i), ref td) && (td <= 0))
					{
						xlsxBookInfo.xlsxSheetData.GetRowHeight(-1, ref td);
					}

					tw = td * 96.0 / 72.0;

					if (ey <= tw)
					{
						break;
					}

					ey = (int)(ey - tw);
					drawValue.to.row += 1;
				}

				drawValue.to.rowOff = ey * 9525;
			}
			else
			{
				drawValue.to.row = rc.Height + 1;
				drawValue.to.rowOff = 0;
			}

			// A from point right of or below the to point is swapped into order and recorded as a
			// horizontal or vertical flip, so the anchor always runs from top-left to
			// bottom-right.
			if (drawValue.from.col > drawValue.to.col)
			{
				int tt;
				tt = drawValue.from.col;
				drawValue.from.col = drawValue.to.col;
				drawValue.to.col = tt;
				tt = drawValue.from.colOff;
				drawValue.from.colOff = drawValue.to.colOff;
				drawValue.to.colOff = tt;
				drawValue.isFlipH = true;
			}
			else if (drawValue.from.col == drawValue.to.col && drawValue.from.colOff > drawValue.to.colOff)
			{
				int tt;
				tt = drawValue.from.colOff;
				drawValue.from.colOff = drawValue.to.colOff;
				drawValue.to.colOff = tt;
				drawValue.isFlipH = true;
			}

			if (drawValue.from.row > drawValue.to.row)
			{
				int tt;
				tt = drawValue.from.row;
				drawValue.from.row = drawValue.to.row;
				drawValue.to.row = tt;
				tt = drawValue.from.rowOff;
				drawValue.from.rowOff = drawValue.to.rowOff;
				drawValue.to.rowOff = tt;
				drawValue.isFlipV = true;
			}
			else if (drawValue.from.row == drawValue.to.row && drawValue.from.rowOff > drawValue.to.rowOff)
			{
				int tt;
				tt = drawValue.from.rowOff;
				drawValue.from.rowOff = drawValue.to.rowOff;
				drawValue.to.rowOff = tt;
				drawValue.isFlipV = true;
			}

			return true;
		}

		/// <summary>
		/// Forwards to XlsxShared.A1toXYW and returns its result unchanged.
		/// </summary>
		public static bool
		XlsxSharedA1toXYW(string A1String, ref int sx, ref int sy, ref int ex, ref int ey,
			ref int sRelativFlg, ref int eRelativFlg)
		{
			return JalvoRia.Xlsx.XlsxShared.A1toXYW(A1String, ref sx, ref sy, ref ex, ref ey, ref sRelativFlg, ref eRelativFlg);
		}
		#endregion

	}
}
