/*
 * Turns a worksheet drawing part into a flat list of drawable objects. It also copies and edits
 * the package parts that hang off that drawing. GetElementData parses the drawing XML into wsDr.
 * LoadRelationships loads the drawing's relationships part and links each relationship to its
 * target entry in xlsxBookData. LoadDrawTableAll then walks every anchor and builds one
 * XlsxDrawValue per picture, shape, connector, graphic frame or group, with image bytes found
 * through those relationships, so relationships must be loaded first. CopyRelationFile rebuilds
 * the relationships and duplicates the referenced files when a sheet's drawing is copied, and the
 * image-name helpers search or prune wsDr directly.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.Collections.Generic;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Summary of XlsxDrawing.
	/// </summary>
	internal class XlsxDrawing : XlsxDisposable {
		/// <summary>
		/// Parsed drawing root. It is null until GetElementData runs and again after Dispose, and
		/// every loading or image-name method returns early while it is null.
		/// </summary>
		internal CT_wsDr wsDr;
		/// <summary>
		/// Workbook container used to find, append and copy package entries. It must be set before
		/// LoadRelationships, CreateRelationFile or CopyRelationFile run, because each of them
		/// dereferences it.
		/// </summary>
		internal XlsxBookData xlsxBookData;
		/// <summary>
		/// Flat output of LoadDrawTableAll in document order. A group's own entry comes before its
		/// members, which carry GroupLevelNo one higher.
		/// </summary>
		internal List<XlsxDrawValue> drawValueList = new List<XlsxDrawValue>();
		
		/// <summary>
		/// Relationships of this drawing part. Each CT_Relationship's xmlsEntry is set to the
		/// resolved target entry, and r:embed ids are looked up here when pictures and blip fills
		/// are read.
		/// </summary>
		internal CT_Relationships drawingRelationships;

		/// <summary>
		/// Package entry of this drawing. Its fullName is the source of the relationships file
		/// name.
		/// </summary>
		internal XmlsEntry xmlsEntry;
		/// <summary>
		/// Entry of this drawing's relationships part. It stays null when LoadRelationships finds
		/// none.
		/// </summary>
		internal XmlsEntry relsXmlsEntry;

		internal int maxId;

		public XlsxDrawing() {
		}

		/// <summary>
		/// Parses straight away, so the reader must be positioned on the drawing root.
		/// </summary>
		public XlsxDrawing(XmlReader reader) {
			GetElementData(reader);
		}
		
		/// <summary>
		/// Managed trees and the draw table are released only when disposing is true. The disposed
		/// flag is set on both paths, so a second call does nothing.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (!this.disposed) {
				if (disposing) {
					this.wsDr = null;

					this.drawingRelationships = null;
					this.TableDispose();
				}
			}
			this.disposed = true;
		}

		/// <summary>
		/// Each slot is nulled before Clear so that no caller-held index sees a stale object during
		/// teardown.
		/// </summary>
		private void TableDispose() {
			for (int i = 0, loopMax = this.drawValueList.Count; i < loopMax; i++) {
				this.drawValueList[i] = null;
			}
			this.drawValueList.Clear();
		}

		/// <summary>
		/// Builds the tree from the reader's current position. The result is always true.
		/// </summary>
		internal bool GetElementData(XmlReader reader) {
			this.wsDr = new CT_wsDr(reader, null);
			return true;
		}
		
		/// <summary>
		/// Writes the drawing tree to the given entry, then the relationships tree to its own entry
		/// and XML writer. The rels part is written only when both it and its entry exist. The
		/// return value is false in every case.
		/// </summary>
		internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI) {
			if (this.wsDr != null) {
				this.wsDr.SetElementData(entry, xml, namespaceURI);
			}
			if (this.relsXmlsEntry != null && drawingRelationships != null) {
				this.drawingRelationships.SetElementData(this.relsXmlsEntry, this.relsXmlsEntry.xlsxXml, this.relsXmlsEntry.xlsxXml.namespaceURI);
			}
			return false;
		}

		/// <summary>
		/// Clears the table first, so repeated calls rebuild the list instead of appending
		/// duplicates. Returns false only when wsDr is null.
		/// </summary>
		internal bool LoadDrawTableAll() {
			this.TableDispose();
			if (this.wsDr == null) {
				return false;
			}
			
			// Only twoCellAnchor and oneCellAnchor children are read, and both are handled through
			// CT_twoCellAnchor. Other children of the drawing root are skipped, and the
			// CT_twoCellAnchor created at the top of each pass is replaced before use.
			for (int j = this.wsDr.GetMainChildCount(), i = 0; i < j; i++) {
				CT_twoCellAnchor tcellAnchor = new CT_twoCellAnchor();
				string nodeName = this.wsDr.mainNodeList[i].nodeName;
				if (nodeName == "xdr:twoCellAnchor" || nodeName == "xdr:oneCellAnchor") {
					tcellAnchor = (CT_twoCellAnchor)this.wsDr.mainNodeList[i];
					this.LoadDrawTableSingle(tcellAnchor);
				}
			}
			return true;
		}

		/// <summary>
		/// Sheetの読込が完了した後に実行する(購読を読むとSheetの解析が入る)
		/// </summary>
		internal bool LoadRelationships() {
			// relsXmlsEntry is reset first, so a failed lookup leaves it null while
			// drawingRelationships keeps its previous value. The rels name is derived from this
			// drawing's own entry name.
			this.relsXmlsEntry = null;
			XlsxBookData xlsxBookData = this.xlsxBookData;
			InternalFileName fileName = new InternalFileName(this.xmlsEntry.fullName);
			string relsFileName = fileName.GetRelationsipsFileName();
			XmlsEntry relsXmlsEntry = xlsxBookData.SearchEntry(null, relsFileName);
			if (relsXmlsEntry == null) {
				return false;
			}
			this.relsXmlsEntry = relsXmlsEntry;
			this.drawingRelationships = new CT_Relationships(relsXmlsEntry.xlsxXml.reader, null);
			// Each Target is converted to a package path and looked up. A target missing from the
			// package leaves xmlsEntry null, which the picture and blip-fill readers later treat
			// as failure.
			for (int i = 0, loopMax = drawingRelationships.GetMainChildCount(); i < loopMax; i++) {
				CT_Relationship rl = (CT_Relationship)drawingRelationships.mainNodeList[i];
				rl.xmlsEntry = xlsxBookData.SearchEntry(null, XlsxShared.RootPathConvert(rl.Target.value, false));
			}
			return true;
		}

		/// <summary>
		/// Appends a new relationships entry seeded from XlsxInitial.Relationships and replaces
		/// relsXmlsEntry with it. It then parses the entry and marks the tree modified so that it
		/// is written out even while empty.
		/// </summary>
		internal CT_Relationships CreateRelationFile() {
			InternalFileName fileName = new InternalFileName(this.xmlsEntry.fullName);
			string relsFileName = fileName.GetRelationsipsFileName();
			XlsxBookData xlsxBookData = this.xlsxBookData;
			this.relsXmlsEntry = xlsxBookData.AppendEntry(relsFileName, null, XlsxInitial.Relationships);
			CT_Relationships relationships = new CT_Relationships(this.relsXmlsEntry.xlsxXml.reader, null);
			relationships.SetModify();
			return relationships;
		}

		/// <summary>
		/// Used when a sheet's drawing is copied. It starts a fresh relationships part for this
		/// drawing and walks the source drawing's relationships. For each relationship whose target
		/// exists, it copies the target under a new serial name and imports the relationship
		/// pointing at the copy. Chart targets get extra work: a content-type override, a rewrite
		/// of sheet references from the source sheet id to the destination sheet id, and a copy of
		/// the chart's own user-shapes drawings.
		/// </summary>
		internal bool CopyRelationFile(XlsxDrawing sourceDrawing, int sourceSheetId, int destinationSheetId) {
			this.drawingRelationships = CreateRelationFile();
			XlsxBookData xlsxBookData = this.xlsxBookData;
			CT_Relationships sourceRelationships = sourceDrawing.drawingRelationships;
			for (int i = 0, loopMax = sourceRelationships.GetMainChildCount(); i < loopMax; i++) {
				CT_Relationship rl = (CT_Relationship)sourceRelationships.mainNodeList[i];
				// A relationship whose target entry cannot be found is dropped, because nothing is
				// imported in that case.
				XmlsEntry entry1 = xlsxBookData.SearchEntry(null, XlsxShared.RootPathConvert(rl.Target.value, false));
				uint openType = 0;
				// openType is filled by reference but not used in this method.
				XlsxRelationType type = xlsxBookData.GetRelationType(rl.Type.value, ref openType);
				if (entry1 != null) {
					//関係ファイルから参照されているファイルのコピー
					int serialNo = xlsxBookData.baseXlsxZip.GetNextSerial(XlsxShared.RootPathConvert(XlsxShared.ChangeTargetFileName(rl.Target.value, -1), false));
					
					// The new target name reuses the original target with the freshly reserved
					// serial number. The Import call and the CopyEntry call both use this name, so
					// the relationship and the copied file agree.
					string newTargetName = XlsxShared.ChangeTargetFileName(rl.Target.value, serialNo);
					CT_Relationship ct_Relationship =  this.drawingRelationships.Import(rl, newTargetName);
					XmlsEntry newEntry = xlsxBookData.CopyEntry(XlsxShared.RootPathConvert(newTargetName, false), entry1);
					ct_Relationship.xmlsEntry = newEntry;

					// Only chart relationships get the extra content-type, sheet-name and
					// nested-relationship handling. Other copied targets are used as they are.
					if (type == XlsxRelationType.Chart) {
						// The copied chart needs its own Override entry, registered under its
						// root-relative name, or the package would not declare its type.
						xlsxBookData.contentTypes.CreateOverrideOfficedocument(XlsxShared.RootPathConvert(newEntry.fullName, true), ".drawingml.chart+xml");

						DirectChangeChart changeChart = new DirectChangeChart();
						// Rewrites the copied chart so that its references follow the destination
						// sheet instead of the source sheet.
						changeChart.ChangeSheetName(newEntry, xlsxBookData, sourceSheetId, destinationSheetId);

						InternalFileName fileName = new InternalFileName(entry1.fullName);
						string relsFileName = fileName.GetRelationsipsFileName();
						// The source chart's relationships file is found from the source chart's
						// name, not from the copy's name.
						XmlsEntry sourceRelationsEntry = xlsxBookData.SearchEntry(null, relsFileName);
						if (sourceRelationsEntry != null) {
							// A reader sitting on EndElement has already been consumed by an
							// earlier parse. It is recreated from the raw fileData, skipping
							// comments and processing instructions, and then re-attached with its
							// namespace refreshed, because parsing the spent reader would give no
							// relationships.
							if (sourceRelationsEntry.xlsxXml.reader.NodeType == XmlNodeType.EndElement) {
								XmlReaderSettings settings = new XmlReaderSettings();
								settings.IgnoreComments = true;
								settings.IgnoreProcessingInstructions = true;
								sourceRelationsEntry.xlsxXml.reader = XmlReader.Create(new System.IO.MemoryStream(sourceRelationsEntry.fileData), settings);
								sourceRelationsEntry.xlsxXml.Attach();
								sourceRelationsEntry.xlsxXml.namespaceURI = sourceRelationsEntry.xlsxXml.reader.NamespaceURI;

							}

							fileName = new InternalFileName(newEntry.fullName);
							relsFileName = fileName.GetRelationsipsFileName();

							// The copied chart gets its own new relationships entry. Its reader is
							// reset in the same way when it has already been read to the end.
							XmlsEntry relsXmlsEntry = xlsxBookData.AppendEntry(relsFileName, null, XlsxInitial.Relationships);
							if (relsXmlsEntry.xlsxXml.reader.NodeType == XmlNodeType.EndElement) {
								XmlReaderSettings settings = new XmlReaderSettings();
								settings.IgnoreComments = true;
								settings.IgnoreProcessingInstructions = true;
								relsXmlsEntry.xlsxXml.reader = XmlReader.Create(new System.IO.MemoryStream(relsXmlsEntry.fileData), settings);
								relsXmlsEntry.xlsxXml.Attach();
								relsXmlsEntry.xlsxXml.namespaceURI = relsXmlsEntry.xlsxXml.reader.NamespaceURI;

							}

							// Marked modified so that the new chart relationships part is written
							// even though it starts empty.
							CT_Relationships relationships = new CT_Relationships(relsXmlsEntry.xlsxXml.reader, null);
							relationships.SetModify();

							CT_Relationships sourceRelationships2 = new CT_Relationships(sourceRelationsEntry.xlsxXml.reader, null);
							for (int j = 0, loopMax2 = sourceRelationships2.GetMainChildCount(); j < loopMax2; j++) {
								CT_Relationship rl2 = (CT_Relationship)sourceRelationships2.mainNodeList[j];
								// Nested targets that cannot be resolved are skipped and not
								// carried over to the copy.
								rl2.xmlsEntry = xlsxBookData.SearchEntry(null, XlsxShared.RootPathConvert(rl2.Target.value, false));
								if (rl2.xmlsEntry == null) {
									continue;
								}

								uint openType2 = 0;
								XlsxRelationType type2 = xlsxBookData.GetRelationType(rl2.Type.value, ref openType2);
								// Among the chart's nested relationships, only user-shapes
								// drawings are duplicated. Every other kind is left out of the
								// copied chart's relationships.
								if (type2 == XlsxRelationType.ChartUserShapes) {
									// The serial is reserved under the fixed drawings prefix, and
									// both the new target name and the content-type override below
									// are built from it.
									int serialNo2 = xlsxBookData.baseXlsxZip.GetNextSerial("xl/drawings/drawing");
									string newTargetName2 = XlsxShared.ChangeTargetFileName(rl2.Target.value, serialNo2);

									CT_Relationship ct_Relationship2 = relationships.Import(rl2, newTargetName2);
									ct_Relationship2.SetModify();

									XmlsEntry newEntry2 = xlsxBookData.CopyEntry(XlsxShared.RootPathConvert(newTargetName2, false), rl2.xmlsEntry);
									ct_Relationship2.xmlsEntry = newEntry2;
									// The copied entry is given the source entry's parsed XML
									// object, so the two share that parser state.
									ct_Relationship2.xmlsEntry.xlsxXml = rl2.xmlsEntry.xlsxXml;

									// The override name is built directly from the serial, which
									// assumes the standard drawings folder and file pattern.
									string targetName3 = String.Format("/xl/drawings/drawing{0}.xml", serialNo2);
									xlsxBookData.contentTypes.CreateOverrideOfficedocument(targetName3, ".drawingml.chartshapes+xml");
									
									// Writes the imported relationships into the new rels entry's
									// memory right after the import.
									relationships.SetDefaultElementDataOnMemory(relsXmlsEntry, relsXmlsEntry.xlsxXml, relsXmlsEntry.xlsxXml.namespaceURI);
									relationships = null;
								}
							}
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Returns false when the anchor has no from element. Each position value goes through
		/// TryParse, so a missing or non-numeric value ends up as 0. When there is no to element,
		/// the to values are left as XlsxDrawValue starts them.
		/// </summary>
		internal bool LoadDrawTableSingle(CT_twoCellAnchor child) {
			XlsxDrawValue drawValue = new XlsxDrawValue();
			//部品アンカー
			if (child.from == null) {
				return false;
			}
			Int32.TryParse(child.from.col.nodeValue, out drawValue.from.col);
			Int32.TryParse(child.from.colOff.nodeValue, out drawValue.from.colOff);
			Int32.TryParse(child.from.row.nodeValue, out drawValue.from.row);
			Int32.TryParse(child.from.rowOff.nodeValue, out drawValue.from.rowOff);

			if (child.to != null) {
				Int32.TryParse(child.to.col.nodeValue, out drawValue.to.col);
				Int32.TryParse(child.to.colOff.nodeValue, out drawValue.to.colOff);
				Int32.TryParse(child.to.row.nodeValue, out drawValue.to.row);
				Int32.TryParse(child.to.rowOff.nodeValue, out drawValue.to.rowOff);
			}
                        
			//干渉ファイルのクライアントデータ
			foreach (XlsxBase xlsxBase in child.mainNodeList) {
				// The print flag can only be cleared here, by a value of "0" or "false". Any other
				// value leaves the flag as XlsxDrawValue initialises it.
				if (xlsxBase.nodeName.Equals("xdr:clientData")) {
					foreach (XlsxBaseAttr xlsxBaseAttr in xlsxBase.attributeList) {
						if (xlsxBaseAttr.name.Equals("fPrintsWithSheet")) {
							if (xlsxBaseAttr.value == "0" || xlsxBaseAttr.value == "false") {
								drawValue.fPrintsWithSheet = false;
							}
						}
					}
				}
			}
			
			// Every child of the anchor is offered to the dispatcher at group level 0. Children
			// that are not recognised drawing types are rejected there without adding anything.
			for (int j = child.GetMainChildCount(), i = 0; i < j; i++) {
				DrawParam drawParam = new DrawParam((XlsxBaseDrw)child.mainNodeList[i]);
				this.LoadDrawTableSingleSub(drawParam, drawValue, 0);
			}
			// A shape held in the anchor's sp field is processed separately, also at level 0.
			if (child.sp != null) {
				DrawParam drawParam = new DrawParam(child.sp);
				this.LoadDrawTableSingleSub(drawParam, drawValue, 0);
			}
			return true;
		}
		/// <summary>
		/// Builds a new value for one drawing object, choosing its reader from the node's
		/// optionParam, and returns false for unknown types or when that reader fails. On success
		/// it copies the anchor and print flag from orgDrawValue and appends the value. For groups
		/// it then recurses into each member with groupLevel + 1, passing the same outer anchor.
		/// Example: a top-level group holding two pictures yields three entries, with levels 0, 1
		/// and 1, all with the group's anchor.
		/// </summary>
		internal bool LoadDrawTableSingleSub(DrawParam drawParam, XlsxDrawValue orgDrawValue, int groupLevel) {
			bool brc = false;
			//描写オプション
			XlsxDrawValue drawValue = new XlsxDrawValue();
			drawValue.DrawType = (XlsxDrawType)drawParam.baseDrw.optionParam;
			switch (drawValue.DrawType) {
				case XlsxDrawType.Picture:
					brc = this.GetDrawData_Picture(drawValue, drawParam);
					break;
				case XlsxDrawType.Shape:
					brc = this.GetDrawData_Shape(drawValue, drawParam);
					break;
				case XlsxDrawType.Connect:
					brc = this.GetDrawData_Connection(drawValue, drawParam);
					break;
				case XlsxDrawType.GraphicFrame:
					brc = this.GetDrawData_GraphicFrame(drawValue, drawParam);
					break;
				case XlsxDrawType.Group:
					brc = this.GetDrawData_Group(drawValue, drawParam);
					break;
				default:
					return false;
			}
			if (brc == false) {
				return false;
			}

			//部品コピー
			XlsxDrawValue pDrawValue = drawValue;
			pDrawValue.to = orgDrawValue.to;
			pDrawValue.from = orgDrawValue.from;
			pDrawValue.GroupLevelNo = groupLevel;
			pDrawValue.fPrintsWithSheet = orgDrawValue.fPrintsWithSheet;
			//新しい部品
			this.drawValueList.Add(pDrawValue);

			// The group entry has already been added, so it always comes before its members in the
			// list.
			if (drawValue.DrawType == XlsxDrawType.Group) {
				for (int j = drawParam.grpSp.GetMainChildCount(), i = 0; i < j; i++) {
					DrawParam drawParam2 = new DrawParam((XlsxBaseDrw)drawParam.grpSp.mainNodeList[i]);
					this.LoadDrawTableSingleSub(drawParam2, orgDrawValue, groupLevel + 1);
				}
			}
			return true;
		}

		/// <summary>
		/// A picture needs a cNvPr id that parses above 0, an spPr element, and a blip with
		/// r:embed; otherwise the method returns false. When the embed id is not found in the
		/// relationships, the picture is still accepted without file name or image bytes. When the
		/// id is found, both the target entry and its data must be present.
		/// </summary>
		private bool GetDrawData_Picture(XlsxDrawValue drawValue, DrawParam drawParam) {
			if (drawParam.pic == null) {
				return false;
			}
			if (drawParam.pic.nvPicPr == null) {
				return false;
			}
			if (drawParam.pic.nvPicPr.cNvPr == null) {
				return false;
			}

			if (XlsxBaseAttr.IsValid(drawParam.pic.nvPicPr.cNvPr.id) == true) { Int32.TryParse(drawParam.pic.nvPicPr.cNvPr.id.value, out drawValue.id); }
			if (drawValue.id <= 0) {
				return false;
			}
			//名前
			if (XlsxBaseAttr.IsValid(drawParam.pic.nvPicPr.cNvPr.name) == true) {
				drawValue.name = drawParam.pic.nvPicPr.cNvPr.name.value;
			}
			//代替テキスト
			if (XlsxBaseAttr.IsValid(drawParam.pic.nvPicPr.cNvPr.descr) == true) {
				drawValue.descr = drawParam.pic.nvPicPr.cNvPr.descr.value;
			}
			if (drawParam.pic.blipFill == null) {
				return false;
			}
			if (drawParam.pic.blipFill.blip == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(drawParam.pic.blipFill.blip.r_embed) == false) {
				return false;
			}

			//イメージデータ取得
			{
				string idName = drawParam.pic.blipFill.blip.r_embed.value;
				int count = 0;
				// count is required by SelectId's signature and is not read afterwards.
				CT_Relationship ct_Relationship = this.drawingRelationships.SelectId(idName, ref count);
				if (ct_Relationship != null) {
					if (ct_Relationship.xmlsEntry == null) {
						return false;
					}
					drawValue.fileName = ct_Relationship.xmlsEntry.fullName;
					drawValue.pEntry = ct_Relationship.xmlsEntry.fileData;
					drawValue.dwSize = ct_Relationship.xmlsEntry.fileDataSize;
					if (drawValue.pEntry == null) {
						return false;
					}
				}
			}

			//描写位置
			if (drawParam.pic.spPr == null) {
				return false;
			}
			// Position and size come from xfrm when it is present; a missing xfrm leaves the
			// defaults and does not fail the picture.
			this.GetDrawData_xfrm(drawParam.pic.spPr.xfrm, drawValue);

			return true;
		}

		/// <summary>
		/// Returns false only when sp, nvSpPr or cNvPr is missing, or when the id does not parse
		/// above 0. Everything read after that is optional.
		/// </summary>
		private bool GetDrawData_Shape(XlsxDrawValue drawValue, DrawParam drawParam) {
			if (drawParam.sp == null) {
				return false;
			}
			if (drawParam.sp.nvSpPr == null) {
				return false;
			}
			if (drawParam.sp.nvSpPr.cNvPr == null) {
				return false;
			}
			
			if (XlsxBaseAttr.IsValid(drawParam.sp.nvSpPr.cNvPr.id) == true) { Int32.TryParse(drawParam.sp.nvSpPr.cNvPr.id.value, out drawValue.id); }
			if (drawValue.id <= 0) {
				return false;
			}

			//名前
			if (XlsxBaseAttr.IsValid(drawParam.sp.nvSpPr.cNvPr.name) == true) {
				drawValue.name = drawParam.sp.nvSpPr.cNvPr.name.value;
			}
			//代替テキスト
			if (XlsxBaseAttr.IsValid(drawParam.sp.nvSpPr.cNvPr.descr) == true) {
				drawValue.descr = drawParam.sp.nvSpPr.cNvPr.descr.value;
			}

			//スタイル
			this.GetDrawData_style(drawParam.sp.style, drawValue.style);
			drawValue.isNoFill = drawValue.style.fillRef.idx != 0 ? false : true;
			drawValue.ln.isNoFill = drawValue.style.lnRef.idx != 0 ? false : true;

			//txBody
			this.GetDrawData_txBody(drawParam.sp.txBody, drawValue.txBody);

			// txBox is parsed as an integer, so "1" sets the flag. "true" fails TryParse and gives
			// 0, but the txBody check below can still set it.
			if (drawParam.sp.nvSpPr.cNvSpPr != null) {
				int iBox = 0;
				if (XlsxBaseAttr.IsValid(drawParam.sp.nvSpPr.cNvSpPr.txBox)) {
					Int32.TryParse(drawParam.sp.nvSpPr.cNvSpPr.txBox.value, out iBox);
				}

				drawValue.isTextBox = (iBox == 0) ? false : true;
			}
			
			//Shapeでも、Textboxであれば、overrideに設定. (officeのTextboxは、図形タイプがTextboxであるとは限らない)
			if (drawParam.sp.txBody != null) {
				drawValue.isTextBox = true;
			}

			//spPr
			this.GetDrawData_spPr(drawParam.sp.spPr, drawValue);

			//テキストボックス対応. Shapeをオウトプットした後に、再度テキストボックスの内容を描画しなおす。
			//ボタンフォームなどの場合、OSによってTxBodyが変わる。そのため、TxBodyのDontTouchを書き換える。
			//TextShapeでなく、FormShape(あるいはShape)で、かつ、txBodyが存在しているとき、テキストボックスとして処理する。
			if (drawParam.sp.txBody != null && drawValue.isTextBox) {
				drawValue.txBody_DontTouch = drawParam.sp.txBody;
			}
			return true;
		}

		/// <summary>
		/// Handled like a shape but without text. The style gives the default no-fill flags, and
		/// spPr supplies geometry and can override them.
		/// </summary>
		private bool GetDrawData_Connection(XlsxDrawValue drawValue, DrawParam drawParam) {
			if (drawParam.cxnSp == null) {
				return false;
			}
			if (drawParam.cxnSp.nvCxnSpPr == null) {
				return false;
			}
			if (drawParam.cxnSp.nvCxnSpPr.cNvPr == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(drawParam.cxnSp.nvCxnSpPr.cNvPr.id)) { Int32.TryParse(drawParam.cxnSp.nvCxnSpPr.cNvPr.id.value, out drawValue.id); }
			if (drawValue.id <= 0) {
				return false;
			}
			//名前
			if (XlsxBaseAttr.IsValid(drawParam.cxnSp.nvCxnSpPr.cNvPr.name)) {
				drawValue.name = drawParam.cxnSp.nvCxnSpPr.cNvPr.name.value;
			}
			//代替テキスト
			if (XlsxBaseAttr.IsValid(drawParam.cxnSp.nvCxnSpPr.cNvPr.descr)) {
				drawValue.descr = drawParam.cxnSp.nvCxnSpPr.cNvPr.descr.value;
			}

			//スタイル
			this.GetDrawData_style(drawParam.cxnSp.style, drawValue.style);
			drawValue.isNoFill = drawValue.style.fillRef.idx != 0 ? false : true;
			drawValue.ln.isNoFill = drawValue.style.lnRef.idx != 0 ? false : true;

			//描写位置
			this.GetDrawData_spPr(drawParam.cxnSp.spPr, drawValue);

			return true;
		}

		/// <summary>
		/// Only id, name and description are read. A graphic frame's placement comes solely from
		/// the anchor copied in LoadDrawTableSingleSub.
		/// </summary>
		private bool GetDrawData_GraphicFrame(XlsxDrawValue drawValue, DrawParam drawParam) {
			if (drawParam.graphicFrame == null) {
				return false;
			}
			if (drawParam.graphicFrame.nvGraphicFramePr == null) {
				return false;
			}
			if (drawParam.graphicFrame.nvGraphicFramePr.cNvPr == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(drawParam.graphicFrame.nvGraphicFramePr.cNvPr.id)) { Int32.TryParse(drawParam.graphicFrame.nvGraphicFramePr.cNvPr.id.value, out drawValue.id); }
			if (drawValue.id <= 0) {
				return false;
			}
			//名前
			if (XlsxBaseAttr.IsValid(drawParam.graphicFrame.nvGraphicFramePr.cNvPr.name)) {
				drawValue.name = drawParam.graphicFrame.nvGraphicFramePr.cNvPr.name.value;
			}
			//代替テキスト
			if (XlsxBaseAttr.IsValid(drawParam.graphicFrame.nvGraphicFramePr.cNvPr.descr)) {
				drawValue.descr = drawParam.graphicFrame.nvGraphicFramePr.cNvPr.descr.value;
			}
			return true;
		}

		/// <summary>
		/// The group's xfrm is read from grpSpPr when present. Member offsets are not adjusted
		/// here; each member is read on its own.
		/// </summary>
		private bool GetDrawData_Group(XlsxDrawValue drawValue, DrawParam drawParam) {
			if (drawParam.grpSp == null) {
				return false;
			}
			if (drawParam.grpSp.nvGrpSpPr == null) {
				return false;
			}
			if (drawParam.grpSp.nvGrpSpPr.cNvPr == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(drawParam.grpSp.nvGrpSpPr.cNvPr.id)) { Int32.TryParse(drawParam.grpSp.nvGrpSpPr.cNvPr.id.value, out drawValue.id); }
			if (drawValue.id <= 0) {
				return false;
			}
			//名前
			if (XlsxBaseAttr.IsValid(drawParam.grpSp.nvGrpSpPr.cNvPr.name)) {
				drawValue.name = drawParam.grpSp.nvGrpSpPr.cNvPr.name.value;
			}
			//代替テキスト
			if (XlsxBaseAttr.IsValid(drawParam.grpSp.nvGrpSpPr.cNvPr.descr)) {
				drawValue.descr = drawParam.grpSp.nvGrpSpPr.cNvPr.descr.value;
			}
			if (drawParam.grpSp.grpSpPr != null) {
				this.GetDrawData_xfrm(drawParam.grpSp.grpSpPr.xfrm, drawValue);
			}
			return true;
		}

		/// <summary>
		/// After all parts are read, the no-fill flag is decided: an explicit noFill wins, an
		/// explicit solid, gradient or blip fill clears it, and neither keeps the value derived
		/// from the style.
		/// </summary>
		private bool GetDrawData_spPr(CT_spPr spPr, XlsxDrawValue drawValue) {
			if (spPr == null) {
				return false;
			}
			this.GetDrawData_xfrm(spPr.xfrm, drawValue);
			this.GetDrawData_prstGeom(spPr.prstGeom, drawValue);
			this.GetDrawData_solidFill(spPr.solidFill, drawValue.solidFill);
			this.GetDrawData_gradFill(spPr.gradFill, drawValue.gradFill);
			this.GetDrawData_blipFill(spPr.blipFill, drawValue.blipFill);
			//線
			this.GetDrawData_ln(spPr.ln, drawValue.ln);
			//３Ｄシーン
			this.GetDrawData_scene3d(spPr.scene3d, drawValue.scene3d);
			//３Ｄ形状
			this.GetDrawData_sp3d(spPr.sp3d, drawValue.sp3d);

			if (spPr != null && spPr.noFill != null) {
				drawValue.isNoFill = true;
			} else if (spPr != null) {
				if (spPr.solidFill != null || spPr.gradFill != null || spPr.blipFill != null) {
					drawValue.isNoFill = false;
				}
			}
			return true;
		}

		/// <summary>
		/// Each attribute is read only when valid. A value that is present but does not parse
		/// becomes 0, while an absent attribute keeps the previous value. Flip flags come from
		/// XlsxBaseAttr.IsTrue.
		/// </summary>
		private bool GetDrawData_xfrm(CT_xfrm xfrm, XlsxDrawValue drawValue) {
			if (xfrm == null) {
				return false;
			}
			//座標変換の回転
			if (XlsxBaseAttr.IsValid(xfrm.rot)) { Int32.TryParse(xfrm.rot.value, out drawValue.xfrm_rot); }
			//座標変換反転
			if (XlsxBaseAttr.IsValid(xfrm.flipH)) { drawValue.isFlipH = XlsxBaseAttr.IsTrue(xfrm.flipH); }
			if (XlsxBaseAttr.IsValid(xfrm.flipV)) { drawValue.isFlipV = XlsxBaseAttr.IsTrue(xfrm.flipV); }
			//位置
			if (xfrm.off != null) {
				if (XlsxBaseAttr.IsValid(xfrm.off.x)) { Int32.TryParse(xfrm.off.x.value, out drawValue.off_x); }
				if (XlsxBaseAttr.IsValid(xfrm.off.y)) { Int32.TryParse(xfrm.off.y.value, out drawValue.off_y); }
			}
			//サイズ
			if (xfrm.ext != null) {
				if (XlsxBaseAttr.IsValid(xfrm.ext.cx)) { Int32.TryParse(xfrm.ext.cx.value, out drawValue.ext_cx); }
				if (XlsxBaseAttr.IsValid(xfrm.ext.cy)) { Int32.TryParse(xfrm.ext.cy.value, out drawValue.ext_cy); }
			}
			return true;
		}
		
		/// <summary>
		/// The preset name is stored in fileName and then mapped to ShapeType. When prst is absent,
		/// GetIndex is given whatever fileName already holds.
		/// </summary>
		private bool GetDrawData_prstGeom(CT_prstGeom prstGeom, XlsxDrawValue drawValue) {
			if (prstGeom == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(prstGeom.prst)) {
				drawValue.fileName = prstGeom.prst.value;
			}
			drawValue.ShapeType = ST_ShapeType.GetIndex(drawValue.fileName);

			// Each adjust-value guide is appended in document order.
			if (prstGeom.avLst != null) {
				for (int j = prstGeom.avLst.GetMainChildCount(), i = 0; i < j; i++) {
					CT_gd gd = (CT_gd)prstGeom.avLst.mainNodeList[i];
					this.GetDrawData_prstGeom_gd(gd, drawValue.avLst);
				}
			}
			return true;
		}

		/// <summary>
		/// Tile settings are copied first, even if the method later fails. It returns false when
		/// there is no blip or r:embed. Otherwise it scans the relationships for the first id that
		/// matches ignoring case. The Target name is stored even when the target entry is missing,
		/// but that case returns false.
		/// </summary>
		private bool GetDrawData_blipFill(CT_blipFill blipFill, XlsxDrawBlipFill drawBlipFill) {
			if (blipFill == null) {
				return false;
			}
			if (blipFill.tile != null) {
				if (XlsxBaseAttr.IsValid(blipFill.tile.tx)) { Int32.TryParse(blipFill.tile.tx.value, out drawBlipFill.tx); }
				if (XlsxBaseAttr.IsValid(blipFill.tile.ty)) { Int32.TryParse(blipFill.tile.ty.value, out drawBlipFill.ty); }
				if (XlsxBaseAttr.IsValid(blipFill.tile.sx)) { Int32.TryParse(blipFill.tile.sx.value, out drawBlipFill.sx); }
				if (XlsxBaseAttr.IsValid(blipFill.tile.sy)) { Int32.TryParse(blipFill.tile.sy.value, out drawBlipFill.sy); }
				if (XlsxBaseAttr.IsValid(blipFill.tile.flip)) { drawBlipFill.flip = blipFill.tile.flip.value; }
				if (XlsxBaseAttr.IsValid(blipFill.tile.algn)) { drawBlipFill.algn = blipFill.tile.algn.value; }
			}
			if (blipFill.blip == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(blipFill.blip.r_embed)) {
				drawBlipFill.r_embed = blipFill.blip.r_embed.value;
			}
			if (String.IsNullOrEmpty(drawBlipFill.r_embed)) {
				return false;
			}
			//Relationship
			for (int j = this.drawingRelationships.GetMainChildCount(), i = 0; i < j; i++) {
				CT_Relationship ct_Relationship = (CT_Relationship)this.drawingRelationships.mainNodeList[i];
				if (ct_Relationship != null && XlsxBaseAttr.IsValid(ct_Relationship.Id) == true &&
				    String.Compare(ct_Relationship.Id.value, drawBlipFill.r_embed, true) == 0) {
					if (XlsxBaseAttr.IsValid(ct_Relationship.Target)) {
						drawBlipFill.fileName = ct_Relationship.Target.value;
					}
					if (ct_Relationship.xmlsEntry == null) {
						return false;
					}
					drawBlipFill.entry = ct_Relationship.xmlsEntry.fileData;
					drawBlipFill.size = ct_Relationship.xmlsEntry.fileDataSize;
					return true;
				}
			}
			return false;
		}
		
		private bool GetDrawData_gradFill(CT_gradFill gradFill, XlsxDrawGradFill drawGradFill) {
			if (gradFill == null) {
				return false;
			}
			//回転したグラデーションを描写
			if (XlsxBaseAttr.IsValid(gradFill.rotWithShape)) { Int32.TryParse(gradFill.rotWithShape.value, out drawGradFill.rotWithShape); }
			//反転描写
			if (XlsxBaseAttr.IsValid(gradFill.flip)) { drawGradFill.flip = gradFill.flip.value; }
			//path
			if (gradFill.path != null) {
				if (XlsxBaseAttr.IsValid(gradFill.path.path)) { drawGradFill.path = gradFill.path.path.value; }
				// The path's fillToRect is read through the CT_tileRect overload into a Rectangle.
				this.GetDrawData_gradFill_gs(gradFill.path.fillToRect, ref drawGradFill.path_fillToRect);
			}
			//gsLst
			if (gradFill.gsLst != null) {
				for (int j = gradFill.gsLst.GetMainChildCount(), i = 0; i < j; i++) {
					CT_gs gs = (CT_gs)gradFill.gsLst.mainNodeList[i];
					this.GetDrawData_gradFill_gs(gs, drawGradFill);
				}
			}
			//タイル要素
			this.GetDrawData_gradFill_gs(gradFill.tileRect, ref drawGradFill.tileRect);
			//線形グラデーション
			if (gradFill.lin != null) {
				// lin_Valid records that a linear gradient element exists, separately from its
				// angle and scaling values.
				drawGradFill.lin_Valid = true;
				if (XlsxBaseAttr.IsValid(gradFill.lin.ang)) { Int32.TryParse(gradFill.lin.ang.value, out drawGradFill.lin_ang); }
				if (XlsxBaseAttr.IsValid(gradFill.lin.scaled)) { Int32.TryParse(gradFill.lin.scaled.value, out drawGradFill.lin_scaled); }
			}
			return true;
		}

		private bool GetDrawData_solidFill(CT_solidFill solidFill, XlsxDrawSolidFill drawSolidFill) {
			if (solidFill == null) {
				return false;
			}
			//色
			if (solidFill.schemeClr != null) {
				// The scheme colour name is mapped to an index. This line reads val without
				// checking it first, unlike the modifiers below it.
				drawSolidFill.schemeClr_val = ST_SchemeColorVal.GetIndex(solidFill.schemeClr.val.value);
				//透明度
				if (solidFill.schemeClr.alpha != null && XlsxBaseAttr.IsValid(solidFill.schemeClr.alpha.val)) { Int32.TryParse(solidFill.schemeClr.alpha.val.value, out drawSolidFill.schemeClr_alpha_val); }
				if (solidFill.schemeClr.lumMod != null && XlsxBaseAttr.IsValid(solidFill.schemeClr.lumMod.val)) { Int32.TryParse(solidFill.schemeClr.lumMod.val.value, out drawSolidFill.schemeClr_lumMod_val); }
				if (solidFill.schemeClr.lumOff != null && XlsxBaseAttr.IsValid(solidFill.schemeClr.lumOff.val)) { Int32.TryParse(solidFill.schemeClr.lumOff.val.value, out drawSolidFill.schemeClr_lumOff_val); }
				if (solidFill.schemeClr.shade != null && XlsxBaseAttr.IsValid(solidFill.schemeClr.shade.val)) { Int32.TryParse(solidFill.schemeClr.shade.val.value, out drawSolidFill.schemeClr_shade_val); }
			}

			//色
			if (solidFill.srgbClr != null && XlsxBaseAttr.IsValid(solidFill.srgbClr.val)) {
				drawSolidFill.srgbClr_val = solidFill.srgbClr.val.value;
			}
			//透明度
			if (solidFill.srgbClr != null && solidFill.srgbClr.alpha != null && XlsxBaseAttr.IsValid(solidFill.srgbClr.alpha.val)) { Int32.TryParse(solidFill.srgbClr.alpha.val.value, out drawSolidFill.srgbClr_alpha_val); }

			// A system colour is resolved on the local machine: "window" maps to
			// SystemColors.Window and any other name to SystemColors.WindowText. It overwrites any
			// srgbClr value. ToArgb formatted as X8 gives AARRGGBB, and Substring(2) drops the
			// alpha. Example: 0xFFFFFFFF becomes "FFFFFFFF", then "FFFFFF".
			if (solidFill.sysClr != null) {
				if (solidFill.sysClr.val.value == "window") {
					drawSolidFill.srgbClr_val = System.Drawing.SystemColors.Window.ToArgb().ToString("X8").Substring(2);
				} else {
					drawSolidFill.srgbClr_val = System.Drawing.SystemColors.WindowText.ToArgb().ToString("X8").Substring(2);
				}
			} 
			return true;
		}

		/// <summary>
		/// The Rectangle is used as a holder for four edge values: top goes to Y, right to Width,
		/// bottom to Height and left to X. These are not x, y, width and height. Int32.Parse throws
		/// on a non-numeric value instead of defaulting to 0.
		/// </summary>
		private bool GetDrawData_gradFill_gs(CT_tileRect fillToRect, ref System.Drawing.Rectangle rect) {
			if (fillToRect == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(fillToRect.t)) { rect.Y = Int32.Parse(fillToRect.t.value); }
			if (XlsxBaseAttr.IsValid(fillToRect.r)) { rect.Width = Int32.Parse(fillToRect.r.value); }
			if (XlsxBaseAttr.IsValid(fillToRect.b)) { rect.Height = Int32.Parse(fillToRect.b.value); }
			if (XlsxBaseAttr.IsValid(fillToRect.l)) { rect.X = Int32.Parse(fillToRect.l.value); }
			return true;
		}
		
		/// <summary>
		/// Appends one stop for each gs element, even if neither position nor colour is valid.
		/// </summary>
		private bool GetDrawData_gradFill_gs(CT_gs gs, XlsxDrawGradFill drawGradFill) {
			if (gs == null) {
				return false;
			}
			XlsxDrawGradFillGs drawGs = new XlsxDrawGradFillGs();
			//色相の位置
			if (XlsxBaseAttr.IsValid(gs.pos)) { Int32.TryParse(gs.pos.value, out drawGs.pos); }
			//色
			if (gs.srgbClr != null && XlsxBaseAttr.IsValid(gs.srgbClr.val)) {
				drawGs.srgbClr_val = gs.srgbClr.val.value;
			}
			drawGradFill.gsLst.Add(drawGs);
			return true;
		}

		/// <summary>
		/// Appends one guide for each gd element, keeping name and formula as raw strings.
		/// </summary>
		private bool GetDrawData_prstGeom_gd(CT_gd gd, XlsxDrawAvLst avLst) {
			if (gd == null) {
				return false;
			}
			XlsxDrawAvLst_gd drawAvLst_gd = new XlsxDrawAvLst_gd();
			//名前
			if (XlsxBaseAttr.IsValid(gd.name)) {
				drawAvLst_gd.name = gd.name.value;
			}
			//フォーミュラ名
			if (XlsxBaseAttr.IsValid(gd.fmla)) {
				drawAvLst_gd.fmla = gd.fmla.value;
			}
			avLst.gd.Add(drawAvLst_gd);
			return true;
		}

		/// <summary>
		/// Camera and light-rig values are copied as raw strings, and their rotations are read
		/// through the shared rot reader.
		/// </summary>
		private bool GetDrawData_scene3d(CT_scene3d scene3d, XlsxDrawScene3d drawScene3d) {
			if (scene3d == null) {
				return false;
			}
			//camera
			if (scene3d.camera != null) {
				if (XlsxBaseAttr.IsValid(scene3d.camera.prst)) { drawScene3d.camera_prst = scene3d.camera.prst.value; }
				this.GetDrawData_scene3d_rot(scene3d.camera.rot, drawScene3d.camera_rot);
			}
			//lightRig
			if (scene3d.lightRig != null) {
				if (XlsxBaseAttr.IsValid(scene3d.lightRig.rig)) { drawScene3d.lightRig_rig = scene3d.lightRig.rig.value; }
				if (XlsxBaseAttr.IsValid(scene3d.lightRig.dir)) { drawScene3d.lightRig_dir = scene3d.lightRig.dir.value; }
				this.GetDrawData_scene3d_rot(scene3d.lightRig.rot, drawScene3d.lightRig_rot);
			}
			return true;
		}

		/// <summary>
		/// Latitude, longitude and revolution are each parsed independently. An unparsable value
		/// becomes 0.
		/// </summary>
		private bool GetDrawData_scene3d_rot(CT_rot rot, XlsxDrawScene3d_rot drawScene3d_rot) {
			if (rot == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(rot.lat)) { Int32.TryParse(rot.lat.value, out drawScene3d_rot.lat); }
			if (XlsxBaseAttr.IsValid(rot.lon)) { Int32.TryParse(rot.lon.value, out drawScene3d_rot.lon); }
			if (XlsxBaseAttr.IsValid(rot.rev)) { Int32.TryParse(rot.rev.value, out drawScene3d_rot.rev); }
			return true;
		}
		
		private bool GetDrawData_sp3d(CT_sp3d sp3d, XlsxDrawSp3d drawSp3d) {
			if (sp3d == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(sp3d.extrusionH)) { Int32.TryParse(sp3d.extrusionH.value, out drawSp3d.extrusionH); }
			// contourW uses Int32.Parse, so a non-numeric value throws here, whereas the other 3D
			// values fall back to 0.
			if (XlsxBaseAttr.IsValid(sp3d.contourW)) { drawSp3d.contourW = Int32.Parse(sp3d.contourW.value); }
			if (sp3d.bevelB != null) {
				if (XlsxBaseAttr.IsValid(sp3d.bevelB.w)) { Int32.TryParse(sp3d.bevelB.w.value, out drawSp3d.bevelB_w); }
				if (XlsxBaseAttr.IsValid(sp3d.bevelB.h)) { Int32.TryParse(sp3d.bevelB.h.value, out drawSp3d.bevelB_h); }
			}
			if (sp3d.bevelT != null) {
				if (XlsxBaseAttr.IsValid(sp3d.bevelT.w)) { Int32.TryParse(sp3d.bevelT.w.value, out drawSp3d.bevelT_w); }
				if (XlsxBaseAttr.IsValid(sp3d.bevelT.h)) { Int32.TryParse(sp3d.bevelT.h.value, out drawSp3d.bevelT_h); }
			}
			return true;
		}
		
		/// <summary>
		/// The same reader serves the line, fill, effect and font references. It fills the index,
		/// any scRGB components and the scheme colour index.
		/// </summary>
		private bool GetDrawData_style_ref(CT_lnRef inRef, XlsxDrawStyle_Ref style_Ref) {
			if (inRef == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(inRef.idx)) { Int32.TryParse(inRef.idx.value, out style_Ref.idx); }
			if (inRef.scrgbClr != null) {
				if (XlsxBaseAttr.IsValid(inRef.scrgbClr.r)) { Int32.TryParse(inRef.scrgbClr.r.value, out style_Ref.r); }
				if (XlsxBaseAttr.IsValid(inRef.scrgbClr.g)) { Int32.TryParse(inRef.scrgbClr.g.value, out style_Ref.g); }
				if (XlsxBaseAttr.IsValid(inRef.scrgbClr.b)) { Int32.TryParse(inRef.scrgbClr.b.value, out style_Ref.b); }
			}
			if (inRef.schemeClr != null && XlsxBaseAttr.IsValid(inRef.schemeClr.val)) {
				style_Ref.schemeClr_val = ST_SchemeColorVal.GetIndex(inRef.schemeClr.val.value);
			}
			return true;
		}

		private bool GetDrawData_style(CT_style style, XlsxDrawStyle drawStyle) {
			if (style == null) {
				return false;
			}
			//lnRef
			this.GetDrawData_style_ref(style.lnRef, drawStyle.lnRef);
			//fillRef
			this.GetDrawData_style_ref(style.fillRef, drawStyle.fillRef);
			//effectRef
			this.GetDrawData_style_ref(style.effectRef, drawStyle.effectRef);
			//fontRef
			this.GetDrawData_style_ref(style.fontRef, drawStyle.fontRef);
			return true;
		}

		/// <summary>
		/// The run is added to the paragraph before its properties are read, so a run without rPr
		/// still produces an entry. Font pitch family and charset become -1 when absent, and
		/// Int32.Parse throws when they are non-numeric.
		/// </summary>
		private bool GetDrawData_txBody_r(CT_r r, XlsxDrawTxBody_p txBody_p) {
			if (r == null) {
				return false;
			}
			XlsxDrawTxBody_r _r = new XlsxDrawTxBody_r();
			txBody_p.rs.Add(_r);
			if (r.rPr != null) {
				if (XlsxBaseAttr.IsValid(r.rPr.sz)) { Int32.TryParse(r.rPr.sz.value, out _r.sz); }
				if (XlsxBaseAttr.IsValid(r.rPr.u)) { _r.u = r.rPr.u.value; }
				if (XlsxBaseAttr.IsValid(r.rPr.i)) { Int32.TryParse(r.rPr.i.value, out _r.i); }
				if (XlsxBaseAttr.IsValid(r.rPr.b)) { Int32.TryParse(r.rPr.b.value, out _r.b); }
				if (XlsxBaseAttr.IsValid(r.rPr.baseline)) { Int32.TryParse(r.rPr.baseline.value, out _r.baseline); }
				if (XlsxBaseAttr.IsValid(r.rPr.strike)) { _r.strike = r.rPr.strike.value; }
				if (r.rPr.latin != null) {
					if (XlsxBaseAttr.IsValid(r.rPr.latin.typeface)) { _r.latin.typeface = r.rPr.latin.typeface.value; }
					_r.latin.pitchFamily = XlsxBaseAttr.IsValid(r.rPr.latin.pitchFamily) ? Int32.Parse(r.rPr.latin.pitchFamily.value) : -1;
					_r.latin.charset = XlsxBaseAttr.IsValid(r.rPr.latin.charset) ? Int32.Parse(r.rPr.latin.charset.value) : -1;
				}
				if (r.rPr.ea != null) {
					if (XlsxBaseAttr.IsValid(r.rPr.ea.typeface)) { _r.ea.typeface = r.rPr.ea.typeface.value; }
					_r.ea.pitchFamily = XlsxBaseAttr.IsValid(r.rPr.ea.pitchFamily) ? Int32.Parse(r.rPr.ea.pitchFamily.value) : -1;
					_r.ea.charset = XlsxBaseAttr.IsValid(r.rPr.ea.charset) ? Int32.Parse(r.rPr.ea.charset.value) : -1;
				}
				this.GetDrawData_solidFill(r.rPr.solidFill, _r.rPr_solidFill);
			}
			if (r.t != null) {
				_r.t = r.t.nodeValue;
			}
			return true;
		}

		private bool GetDrawData_txBody_p(CT_p p, XlsxDrawTxBody txBody) {
			if (p == null) {
				return false;
			}
			XlsxDrawTxBody_p txBody_p = new XlsxDrawTxBody_p();
			if (p.pPr != null && XlsxBaseAttr.IsValid(p.pPr.algn)) { txBody_p.pPr_algn = p.pPr.algn.value; }
			txBody.ps.Add(txBody_p);
			// Runs and line breaks, plus nodes with a null name, are each read as CT_r runs. Other
			// paragraph children are skipped. A break's text is replaced with "\n". Example:
			// Hello, break, World gives the three runs "Hello", "\n" and "World".
			for (int loopMax = p.mainNodeList.Count, i = 0; i < loopMax; i++) {
				XlsxBase child = p.mainNodeList[i];
				if (child.nodeName == null || String.Compare(child.nodeName, "a:r") == 0 || String.Compare(child.nodeName, "a:br") == 0) {
					this.GetDrawData_txBody_r((CT_r)child, txBody_p);
					if (child.nodeName != null && String.Compare(child.nodeName, "a:br") == 0) {
						txBody_p.rs[txBody_p.rs.Count - 1].t = "\n";
					}
				}
			}
			return true;
		}
		
		private bool GetDrawData_txBody(CT_txBody txBody, XlsxDrawTxBody drawTxBody) {
			if (txBody == null) {
				return false;
			}
			if (txBody.bodyPr == null) {
				return false;
			}
			// Requires bodyPr. Wrap becomes 1 only for "square".
			if (XlsxBaseAttr.IsValid(txBody.bodyPr.anchor)) { drawTxBody.anchor = ST_TextAnchoringType.GetIndex(txBody.bodyPr.anchor.value); }
			if (XlsxBaseAttr.IsValid(txBody.bodyPr.anchorCtr)) { Int32.TryParse(txBody.bodyPr.anchorCtr.value, out drawTxBody.anchorCtr); }
			if (XlsxBaseAttr.IsValid(txBody.bodyPr.vert)) { drawTxBody.vert = ST_TextVerticalType.GetIndex(txBody.bodyPr.vert.value); }
			if (XlsxBaseAttr.IsValid(txBody.bodyPr.wrap) && String.Compare(txBody.bodyPr.wrap.value, "square") == 0) { drawTxBody.wrap = 1; }
			if (XlsxBaseAttr.IsValid(txBody.bodyPr.rtlCol)) { Int32.TryParse(txBody.bodyPr.rtlCol.value, out drawTxBody.rtlCol); }
			Int32 value;
			// The fallbacks 90000 and 46800 apply only when an inset attribute is present but
			// unparsable. An absent inset keeps the value XlsxDrawTxBody starts with.
			if (XlsxBaseAttr.IsValid(txBody.bodyPr.lIns)) { drawTxBody.lIns = Int32.TryParse(txBody.bodyPr.lIns.value, out value) ? value : 90000; }
			if (XlsxBaseAttr.IsValid(txBody.bodyPr.rIns)) { drawTxBody.rIns = Int32.TryParse(txBody.bodyPr.rIns.value, out value) ? value : 90000; }
			if (XlsxBaseAttr.IsValid(txBody.bodyPr.tIns)) { drawTxBody.tIns = Int32.TryParse(txBody.bodyPr.tIns.value, out value) ? value : 46800; }
			if (XlsxBaseAttr.IsValid(txBody.bodyPr.bIns)) { drawTxBody.bIns = Int32.TryParse(txBody.bodyPr.bIns.value, out value) ? value : 46800; }
			// Every child of the text body is treated as a paragraph.
			for (int loopMax = txBody.mainNodeList.Count, i = 0; i < loopMax; i++) {
				CT_p p = (CT_p)txBody.mainNodeList[i];
				this.GetDrawData_txBody_p(p, drawTxBody);
			}
			return true;
		}

		/// <summary>
		/// Width, cap, compound type, dash and line ends are copied from the line element. The
		/// line's own no-fill flag follows the same rule as spPr: an explicit noFill wins, a solid
		/// or gradient fill clears it, and otherwise the style-derived value stays.
		/// </summary>
		private bool GetDrawData_ln(CT_ln ln, XlsxDrawLn drawLn) {
			if (ln == null) {
				return false;
			}
			if (XlsxBaseAttr.IsValid(ln.w)) { Int32.TryParse(ln.w.value, out drawLn.w); }
			if (XlsxBaseAttr.IsValid(ln.cap)) { drawLn.cap = ln.cap.value; }
			if (XlsxBaseAttr.IsValid(ln.cmpd)) { drawLn.cmpd = ST_CompoundLine.GetIndex(ln.cmpd.value); }
			this.GetDrawData_solidFill(ln.solidFill, drawLn.solidFill);
			if (ln.prstDash != null && XlsxBaseAttr.IsValid(ln.prstDash.val)) { drawLn.prstDash = ln.prstDash.val.value; }
			if (ln.headEnd != null) {
				if (XlsxBaseAttr.IsValid(ln.headEnd.type)) { drawLn.headEnd_type = ln.headEnd.type.value; }
				if (XlsxBaseAttr.IsValid(ln.headEnd.len)) { drawLn.headEnd_len = ln.headEnd.len.value; }
				if (XlsxBaseAttr.IsValid(ln.headEnd.w)) { drawLn.headEnd_w = ln.headEnd.w.value; }
			}
			if (ln.tailEnd != null) {
				if (XlsxBaseAttr.IsValid(ln.tailEnd.type)) { drawLn.tailEnd_type = ln.tailEnd.type.value; }
				if (XlsxBaseAttr.IsValid(ln.tailEnd.len)) { drawLn.tailEnd_len = ln.tailEnd.len.value; }
				if (XlsxBaseAttr.IsValid(ln.tailEnd.w)) { drawLn.tailEnd_w = ln.tailEnd.w.value; }
			}
			if (ln.noFill != null) {
				drawLn.isNoFill = true;
			} else if (ln.solidFill != null || ln.gradFill != null) {
				drawLn.isNoFill = false;
			}
			return true;
		}

		/// <summary>
		/// Looks only at pictures that are direct children of anchors, so pictures inside groups
		/// are not found. The comparison is case-sensitive. i is advanced after each anchor so that
		/// the next GetMainNode call starts past it.
		/// </summary>
		internal bool CheckImageName(string name) {
			if (wsDr == null) {
				return false;
			}
			int i = 0;
			for ( ; ; ) {
				CT_twoCellAnchor ct_twoCellAnchor = (CT_twoCellAnchor)this.wsDr.GetMainNode("xdr:", ref i);
				if (ct_twoCellAnchor == null) {
					break;
				}
				for (int j = ct_twoCellAnchor.GetMainChildCount(), k = 0; k < j; k++) {
					DrawParam drawParam = new DrawParam((XlsxBaseDrw)ct_twoCellAnchor.mainNodeList[k]);
					if (drawParam.pic != null && drawParam.pic.nvPicPr != null && drawParam.pic.nvPicPr.cNvPr != null && XlsxBaseAttr.IsValid(drawParam.pic.nvPicPr.cNvPr.name) == true && String.Compare(name, drawParam.pic.nvPicPr.cNvPr.name.value) == 0) {
						return true;
					}
				}
				i++;
			}
			return false;
		}

		/// <summary>
		/// Returns null when no drawing is loaded. Otherwise it returns an array, possibly empty,
		/// of direct-child picture names in document order, duplicates included.
		/// </summary>
		internal string[] ImageNames() {
			if (wsDr == null) {
				return null;
			}
			List<string> names = new List<string>();
			int i = 0;
			for ( ; ; ) {
				CT_twoCellAnchor ct_twoCellAnchor = (CT_twoCellAnchor)this.wsDr.GetMainNode("xdr:", ref i);
				if (ct_twoCellAnchor == null) {
					break;
				}
				for (int j = ct_twoCellAnchor.GetMainChildCount(), k = 0; k < j; k++) {
					DrawParam drawParam = new DrawParam((XlsxBaseDrw)ct_twoCellAnchor.mainNodeList[k]);
					if (drawParam.pic != null && drawParam.pic.nvPicPr != null && drawParam.pic.nvPicPr.cNvPr != null && XlsxBaseAttr.IsValid(drawParam.pic.nvPicPr.cNvPr.name) == true) {
						names.Add(drawParam.pic.nvPicPr.cNvPr.name.value);
					}
				}
				i++;
			}
			return names.ToArray();
		}

		/// <summary>
		/// Removes the first anchor that holds a direct-child picture with exactly this name, along
		/// with any other objects in that anchor. It then rebuilds drawValueList. This method does
		/// not touch the picture's relationship or image entry.
		/// </summary>
		internal bool DeleteImage(string name) {
			bool success = false;
			if (wsDr == null) {
				return success;
			}
			int i = 0;
			for ( ; ; ) {
				CT_twoCellAnchor ct_twoCellAnchor = (CT_twoCellAnchor)this.wsDr.GetMainNode("xdr:", ref i);
				if (ct_twoCellAnchor == null) {
					break;
				}
				for (int j = ct_twoCellAnchor.GetMainChildCount(), k = 0; k < j; k++) {
					DrawParam drawParam = new DrawParam((XlsxBaseDrw)ct_twoCellAnchor.mainNodeList[k]);
					if (drawParam.pic != null && drawParam.pic.nvPicPr != null && drawParam.pic.nvPicPr.cNvPr != null && XlsxBaseAttr.IsValid(drawParam.pic.nvPicPr.cNvPr.name) == true && name == drawParam.pic.nvPicPr.cNvPr.name.value) {
						wsDr.RemoveChild(i, 1);
						this.LoadDrawTableAll();
						return true;
					}
				}
				i++;
			}
			return success;
		}
	}
}
