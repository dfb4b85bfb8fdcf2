/*
 * Applies one styling change at a time to cells on the selected sheet, converts packed color
 * values into 24-bit RGB, and opens or creates workbooks under a mutex. SetCellStyles, WriteLine
 * and WriteBox all parse cellString the same way. CellToPosition returns one rectangle or variable
 * name per pass and leaves the rest of the string in work, and the loop runs until work is empty
 * or an error is set. SetCellStyles then calls SetCellStyle, while the other two call the sheet's
 * border methods. Packed int arguments carry a selector in the top byte, read by IsIndex,
 * GetPattern and GetLineType, and a palette index or RGB value in the low 24 bits. Failures are
 * recorded through SetError instead of thrown, and CreateBook and ReadBook return 0 or -1.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Data.Common;
using System.Security.Permissions;
using JalvoRia.ExcelCreator;
using JalvoRia.Xlsx;

namespace JalvoRia.ExcelCreator.Xlsx {
	/// <summary>
	/// Xlsx core class
	/// </summary>
	public partial class XlsxCore: IDisposable {

		#region Core Method

		/// <summary>
		/// set cell Style
		/// </summary>
		/// <param name="sheetData">sheet data</param>
		/// <param name="sx">start column</param>
		/// <param name="sy">start row</param>
		/// <param name="ex">end column</param>
		/// <param name="ey">end row</param>
		/// <param name="cellStyles">cell style</param>
		/// <param name="s">string value</param>
		/// <param name="dbl">double value</param>
		/// <param name="val">int value</param>
		/// <param name="xfKey">xf key</param>
		private bool SetCellStyle(XlsxSheetData sheetData, int sx, int sy, int ex, int ey, CellStyles cellStyles, string s, double dbl, int val, XFKey xfKey) {
			// An end coordinate of -1 means the range is only the start cell. The style component
			// is copied from the start cell alone, one attribute is changed, and that single key
			// is then passed for the whole range from (sx, sy) to (ex, ey).
			if (ex == -1) {
				ex = sx;
			}
			if (ey == -1) {
				ey = sy;
			}
			FontKey fontKey = null;
			FillKey fillKey = null;
			AlignmentKey alignmentKey = null;
			ProtectionKey protectionKey = null;
			// Style index 0 is used when the start cell does not exist or its internals field is
			// -1.
			int idx = 0;
			CT_c ct_c = xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(sx, sy);
			if(ct_c != null && ct_c.internals != -1) {
				idx = ct_c.internals;
			}
			CT_xf xf = xlsxBookInfo.xlsxBookData.GetXf(idx);
			// These range tests depend on the declared order of CellStyles members. Only members
			// between FontName and FontULine copy the current font. A missing font returns false,
			// which callers turn into W_BAD_REGION or W_NOTFIND_REPEAT.
			if ((int)cellStyles >= (int)CellStyles.FontName && (int)cellStyles <= (int)CellStyles.FontULine) {
				int fontId = (xf != null) ? xf.xfKey.fontId : 0;
				CT_font font = xlsxBookInfo.xlsxBookData.GetFont(fontId);
				if (font == null) {
					return false;
				}
				fontKey = new FontKey();
				font.fontKey.CopyTo(ref fontKey);
				fontKey.attr.scheme = -1;
			}
			if ((int)cellStyles >= (int)CellStyles.Pattern && (int)cellStyles <= (int)CellStyles.BackColor) {
				int fillId = (xf != null) ? xf.xfKey.fillId : 0;
				CT_fill fill = xlsxBookInfo.xlsxBookData.GetFill(fillId);
				if (fill == null) {
					return false;
				}
				fillKey = new FillKey();
				fill.fillKey.CopyTo(ref fillKey);
			}
			// The alignment key starts empty when the cell's xf has no alignment key, so only the
			// attribute set below is carried.
			if ((int)cellStyles >= (int)CellStyles.HorizontalAlignment && (int)cellStyles <= (int)CellStyles.ShrinkToFit) {
				alignmentKey = new AlignmentKey();
				if (xf != null && xf.xfKey.alignmentKey != null) {
					xf.xfKey.alignmentKey.CopyTo(ref alignmentKey);
				}
			}
			if (cellStyles == CellStyles.Locked) {
				protectionKey = new ProtectionKey();
				// The existing protection is copied only when bit 32 of ApplyFlags is set.
				// Otherwise the change starts from a new ProtectionKey.
				if (xf != null && (xf.xfKey.ApplyFlags & 32) != 0) {
					xf.xfKey.protectionKey.CopyTo(ref protectionKey);
				}
			}
			ColorDefine col = null;
			// Each case uses only the key prepared for its own group above. Styles with no case
			// here, such as MergeCells, change nothing and still return true.
			switch (cellStyles) {
			case CellStyles.FontName:
				fontKey.name = s;
				xlsxBookInfo.xlsxSheetData.SetFont(sx, sy, ex, ey, fontKey);
				break;
			case CellStyles.FontPoint:
				fontKey.attr.sz = dbl;
				xlsxBookInfo.xlsxSheetData.SetFont(sx, sy, ex, ey, fontKey);
				break;
			case CellStyles.FontColor:
				col = new ColorDefine();
				// A value whose top byte is 112 is a palette reference. Its low 24 bits are the
				// palette number, and 0 means automatic. Any other value is stored as a raw RGB.
				if (IsIndex(val)) {
					uint colorPalette = GetColorPal(val);
					if (colorPalette == 0) {
						col.Set_auto(colorPalette);
					} else {
						col.Set_indexed(colorPalette);
					}
				} else {
					col.Set_rgb((uint)val);
				}
				fontKey.attr.col = col;
				xlsxBookInfo.xlsxSheetData.SetFont(sx, sy, ex, ey, fontKey);
				break;
			case CellStyles.FontStyle:
				// val is a bit set. 0 clears bold, italic, strike and vertical alignment together.
				// A set bit stores the whole val into its field, so val 3 stores 3 into both b and
				// i. Fields whose bit is clear keep the copied value.
				if (val == 0) {
					fontKey.attr.b = 0;
					fontKey.attr.i = 0;
					fontKey.attr.strike = 0;
					fontKey.attr.vertAlign = 0;
				} else {
					if ((val & 1) != 0) {
						fontKey.attr.b = val;
					}
					if ((val & 2) != 0) {
						fontKey.attr.i = val;
					}
					if ((val & 4) != 0) {
						fontKey.attr.strike = val;
					}
					if ((val & 8) != 0) {
						fontKey.attr.vertAlign = ST_VerticalAlignRun.GetIndex("superscript");
					}
					// This test runs after the superscript test, so subscript wins when both bits
					// are set.
					if ((val & DC_PAPERNAMES) != 0) {
						fontKey.attr.vertAlign = ST_VerticalAlignRun.GetIndex("subscript");
					}
				}
				xlsxBookInfo.xlsxSheetData.SetFont(sx, sy, ex, ey, fontKey);
				break;
			case CellStyles.FontULine:
				fontKey.attr.u = val;
				xlsxBookInfo.xlsxSheetData.SetFont(sx, sy, ex, ey, fontKey);
				break;
			case CellStyles.Format:
				NumFmtKey fmt = new NumFmtKey();
				fmt.formatCode = s;
				xlsxBookInfo.xlsxSheetData.SetNumFmt(sx, sy, ex, ey, fmt);
				break;
			case CellStyles.Pattern:
				// The pattern number comes from the top byte. Anything outside 1 to 19 falls back
				// to 1. Moving into or out of pattern 2 swaps the foreground and background
				// colors, so the visible color stays in the slot pattern 2 reads.
				int pattern = GetPattern(val);
				if(pattern < 1 || pattern > 19) {
					pattern = 1;
				}
				if(pattern != fillKey.attr.patternType) {
					if(pattern == 2 || fillKey.attr.patternType == 2) {
						col = fillKey.attr.fgcol;
						fillKey.attr.fgcol = fillKey.attr.bgcol;
						fillKey.attr.bgcol = col;
					}
				}
				fillKey.attr.patternType = pattern;
				// Under pattern 2, a color that is missing or has rgb 0 gets index 65 for the
				// foreground and 64 for the background. Under any other pattern, colors left at
				// those two indices are invalidated by clearing validFlgs.
				if(fillKey.attr.patternType == 2) {
					if(fillKey.attr.fgcol.validFlgs == 0 || fillKey.attr.fgcol.rgb == 0) {
						fillKey.attr.fgcol.Set_indexed(65);
					}
					if(fillKey.attr.bgcol.validFlgs == 0 || fillKey.attr.bgcol.rgb == 0) {
						fillKey.attr.bgcol.Set_indexed(64);
					}
				} else {
					if(fillKey.attr.fgcol.indexed == 64 || fillKey.attr.fgcol.indexed == 65) {
						fillKey.attr.fgcol.validFlgs = 0;
					}
					if(fillKey.attr.bgcol.indexed == 64 || fillKey.attr.bgcol.indexed == 65) {
						fillKey.attr.bgcol.validFlgs = 0;
					}
				}
				xlsxBookInfo.xlsxSheetData.SetFill(sx, sy, ex, ey, fillKey);
				break;
			case CellStyles.ForeColor:
				// With pattern type 1 the foreground color is not applied and nothing is written.
				// Under pattern 2 the color goes into bgcol, matching the swap done for Pattern.
				if(fillKey.attr.patternType != 1) {
					col = new ColorDefine();
					if (IsIndex(val)) {
						uint colorPalette = GetColorPal(val);
						if (colorPalette == 0) {
							col.Set_auto(1);
						} else {
							col.Set_indexed(colorPalette);
						}
					} else {
						col.Set_rgb((uint)val);
					}
					if(fillKey.attr.patternType == 2) {
						fillKey.attr.bgcol = col;
					} else {
						fillKey.attr.fgcol = col;
					}
					xlsxBookInfo.xlsxSheetData.SetFill(sx, sy, ex, ey, fillKey);
				}
				break;
			case CellStyles.BackColor:
				// An automatic palette value is stored through Set_auto(1) here, not Set_auto(0)
				// as in the font color case.
				col = new ColorDefine();
				if (IsIndex(val)) {
					uint colorPalette = GetColorPal(val);
					if (colorPalette == 0) {
						col.Set_auto(1);
					} else {
						col.Set_indexed(colorPalette);
					}
				} else {
					col.Set_rgb((uint)val);
				}
				// Pattern types up to 2 place the new color in fgcol. A type other than 2 first
				// becomes solid and moves the old fgcol into bgcol. Background is forced to index
				// 64 when it is invalid or when the low 24 bits of val are 0. Higher pattern types
				// put the color into bgcol.
				if(fillKey.attr.patternType <= 2) {
					if(fillKey.attr.patternType != 2) {
						fillKey.attr.patternType = ST_PatternType.GetIndex("solid");
						fillKey.attr.bgcol = fillKey.attr.fgcol;
					}
					fillKey.attr.fgcol = col;
					if(fillKey.attr.bgcol.validFlgs == 0 || GetColorPal(val) == 0) {
						fillKey.attr.bgcol.Set_indexed(64);
					}
				} else {
					fillKey.attr.bgcol = col;
				}
				xlsxBookInfo.xlsxSheetData.SetFill(sx, sy, ex, ey, fillKey);
				break;
			case CellStyles.HorizontalAlignment:
				// Values of 20 and above map to horizontal index val - 19, so 20 gives 1 and 22
				// gives 3. Smaller values mean left alignment with val as the indent.
				if (val >= 20) {
					alignmentKey.horizontal = val - 20 + 1;
				} else {
					alignmentKey.horizontal = ST_HorizontalAlignment.GetIndex("left");
					alignmentKey.indent = val;
				}
				xlsxBookInfo.xlsxSheetData.SetAlignment(sx, sy, ex, ey, alignmentKey);
				break;
			case CellStyles.VerticalAlignment:
				alignmentKey.vertical = val;
				xlsxBookInfo.xlsxSheetData.SetAlignment(sx, sy, ex, ey, alignmentKey);
				break;
			case CellStyles.Orientation:
				switch ((Orientation)val) {
				case Orientation.EXCEL_ORI_0:
					alignmentKey.textRotation = 0;
					break;
				case Orientation.EXCEL_ORI_VERTICAL:
					alignmentKey.textRotation = 255;
					break;
				case Orientation.EXCEL_ORI_UP:
					alignmentKey.textRotation = 90;
					break;
				case Orientation.EXCEL_ORI_DOWN:
					alignmentKey.textRotation = 180;
					break;
				default:
					// Values below -90 become 0. A negative angle is then stored as its distance
					// from 90, so -45 gives 135 and -90 gives 180.
					if ((val < -90) || (val > 90) && (val < 100 || val > 103)) {
						val = 0;
					}
					if (val < 0) {
						val = Math.Abs(val - 90);
					}
					alignmentKey.textRotation = val;
					break;
				}
				xlsxBookInfo.xlsxSheetData.SetAlignment(sx, sy, ex, ey, alignmentKey);
				break;
			case CellStyles.WrapText:
				// Any non-zero input is stored as 1.
				alignmentKey.wrapText = (val == 0) ? 0 : 1;
				xlsxBookInfo.xlsxSheetData.SetAlignment(sx, sy, ex, ey, alignmentKey);
				break;
			case CellStyles.ShrinkToFit:
				alignmentKey.shrinkToFit = (val == 0) ? 0 : 1;
				xlsxBookInfo.xlsxSheetData.SetAlignment(sx, sy, ex, ey, alignmentKey);
				break;
			case CellStyles.Locked:
				protectionKey.locked = (int)val == 0 ? 0 : 1;
				// valid is set to 1 so the key is marked as explicitly set, whether it was copied
				// or created new.
				protectionKey.valid = 1;
				xlsxBookInfo.xlsxSheetData.SetProtection(sx, sy, ex, ey, protectionKey);
				break;
			}
			return true;
		}

		/// <summary>
		/// Set one cell style to the current Pos / Cell
		/// </summary>
		/// <param name="cellStyles">cell style</param>
		/// <param name="s">string value</param>
		/// <param name="dbl">double value</param>
		/// <param name="val">int value</param>
		private void SetCellStyles(CellStyles cellStyles, string s, double dbl, int val) {
			// Applies the style to every piece of cellString. A rectangle's Width and Height hold
			// the end column and row, or -1 for a single cell. A variable name instead expands to
			// each of its definitions, placed at the rectangle's origin plus the definition
			// offset.
			if (xlsxBookInfo.xlsxSheetData == null) {
				SetError(ErrorNo.E_NOTSELECT_SHEET);
				return;
			}
			string cell = cellString;
			string work = "";
			string varName = "";
			ErrorNo err = 0;
			bool ret = false;
			do {
				if (!string.IsNullOrEmpty(work)) {
					cell = work;
				}
				Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, cell, ref work, ref varName);
				if (!string.IsNullOrEmpty(varName)) {
					int idx = -1;
					int cnt = -1;
					ret = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref idx, ref cnt);
					if (ret) {
						for (int i = 0; i < cnt; i++) {
							XlsxVarNameDef def = xlsxBookInfo.xlsxSheetData.GetVarNameDef(idx + i);
							// Definitions with both a text box id and a text body are skipped and
							// never styled.
							if (def.txtBoxId != 0 && def.txBody != null) {
								continue;
							}
							ret = SetCellStyle(xlsxBookInfo.xlsxSheetData, rect.X + def.sx, rect.Y + def.sy, -1, -1, cellStyles, s, dbl, val, null);
							if (!ret) {
								break;
							}
						}
					}
					if (!ret) {
						err = ErrorNo.W_NOTFIND_REPEAT;
					}
					// varName is reset so the next pass only sees a variable name if
					// CellToPosition supplies one again.
					varName = "";
				} else {
					// A bad position returns at once with E_CELL_POSITION_OUT. Pieces handled on
					// earlier passes keep their changes.
					if (rect.X == -1 || rect.Y == -1 || rect.X > _MAX_COLUMN || rect.Y > _MAX_ROW) {
						SetError(ErrorNo.E_CELL_POSITION_OUT);
						return;
					}
					if (cellStyles == CellStyles.MergeCells) {
						// Merging bypasses SetCellStyle. An end of -1 becomes the start
						// coordinate, and the last argument is true when val is 0.
						ret = xlsxBookInfo.xlsxSheetData.SetMergeCell(rect.X, rect.Y, (rect.Width == -1) ? rect.X : rect.Width, (rect.Height == -1) ? rect.Y : rect.Height, val == 0);
					} else {
						ret = SetCellStyle(xlsxBookInfo.xlsxSheetData, rect.X, rect.Y, rect.Width, rect.Height, cellStyles, s, dbl, val, null);
					}
					if (!ret) {
						err = ErrorNo.W_BAD_REGION;
					}
				}
			} while (!string.IsNullOrEmpty(work) && err == 0);
			// err stays 0 on success, so this call also clears any earlier error number.
			SetError(err);
		}

		/// <summary>
		/// Write line sub
		/// </summary>
		/// <param name="cellStyles">CellStyles</param>
		/// <param name="borderStyle">Border style</param>
		/// <param name="borderColor">Border color</param>
		private void WriteLine(CellStyles cellStyles, BorderStyle borderStyle, int borderColor) {
			// The border color uses the same palette-or-RGB encoding as SetCellStyle. The line
			// style is the top byte of borderStyle plus 1, so a top byte of 1 gives styleNo 2.
			if (!IsValid()) {
				return;
			}
			if (xlsxBookInfo.xlsxSheetData == null) {
				SetError(ErrorNo.E_NOTSELECT_SHEET);
				return;
			}
			string cell = cellString;
			string work = "";
			string varName = "";
			ErrorNo err = 0;
			bool ret = false;
			BorderDefine border = new BorderDefine();
			if (IsIndex((int)borderColor)) {
				uint colorPalette = GetColorPal((int)borderColor);
				if (colorPalette == 0) {
					border.col.Set_auto(colorPalette);
				} else {
					border.col.Set_indexed(colorPalette);
				}
			} else {
				border.col.Set_rgb((uint)borderColor);
			}
			border.styleNo = GetLineType((int)borderStyle) + 1;
			do {
				if (!string.IsNullOrEmpty(work)) {
					cell = work;
				}
				Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, cell, ref work, ref varName);
				// Missing end coordinates are set to the start before the position check, so an X
				// or Y of -1 is still rejected below.
				if(rect.Height == -1) {
					rect.Height = rect.Y;
				}
				if(rect.Width == -1) {
					rect.Width = rect.X;
				}
				if (!string.IsNullOrEmpty(varName)) {
					int idx = -1;
					int cnt = -1;
					ret = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref idx, ref cnt);
					if (ret) {
						for (int i = 0; i < cnt; i++) {
							XlsxVarNameDef def = xlsxBookInfo.xlsxSheetData.GetVarNameDef(idx + i);
							if (def.txtBoxId != 0 && def.txBody != null) {
								continue;
							}
							// Variable-name cells are always drawn as single cells at the
							// definition's offset. Any rectangle extent is ignored.
							int x = rect.X + def.sx;
							int y = rect.Y + def.sy;
							switch (cellStyles) {
							case CellStyles.LineLeft:
								ret = xlsxBookInfo.xlsxSheetData.LeftLine(x, y, x, y, border);
								break;
							case CellStyles.LineTop:
								ret = xlsxBookInfo.xlsxSheetData.OverLine(x, y, x, y, border);
								break;
							case CellStyles.LineRight:
								ret = xlsxBookInfo.xlsxSheetData.RightLine(x, y, x, y, border);
								break;
							case CellStyles.LineBottom:
								ret = xlsxBookInfo.xlsxSheetData.UnderLine(x, y, x, y, border);
								break;
							case CellStyles.LineRightUp:
								// The last DiagLine argument is 2 for a right-up line and 1 for a
								// left-up line.
								ret = xlsxBookInfo.xlsxSheetData.DiagLine(x, y, x, y, border, 2);
								break;
							case CellStyles.LineLeftUp:
								ret = xlsxBookInfo.xlsxSheetData.DiagLine(x, y, x, y, border, 1);
								break;
							}
							if (!ret) {
								break;
							}
						}
					}
					if (!ret) {
						err = ErrorNo.W_NOTFIND_REPEAT;
					}
					varName = "";
				} else {
					if(rect.X == -1 || rect.Y == -1 || rect.X > _MAX_COLUMN || rect.Y > _MAX_ROW) {
						SetError(ErrorNo.E_CELL_POSITION_OUT);
						return;
					}
					switch (cellStyles) {
					case CellStyles.LineLeft:
						ret = xlsxBookInfo.xlsxSheetData.LeftLine(rect.X, rect.Y, rect.Width, rect.Height, border);
						break;
					case CellStyles.LineTop:
						ret = xlsxBookInfo.xlsxSheetData.OverLine(rect.X, rect.Y, rect.Width, rect.Height, border);
						break;
					case CellStyles.LineRight:
						ret = xlsxBookInfo.xlsxSheetData.RightLine(rect.X, rect.Y, rect.Width, rect.Height, border);
						break;
					case CellStyles.LineBottom:
						ret = xlsxBookInfo.xlsxSheetData.UnderLine(rect.X, rect.Y, rect.Width, rect.Height, border);
						break;
					case CellStyles.LineRightUp:
						ret = xlsxBookInfo.xlsxSheetData.DiagLine(rect.X, rect.Y, rect.Width, rect.Height, border, 2);
						break;
					case CellStyles.LineLeftUp:
						ret = xlsxBookInfo.xlsxSheetData.DiagLine(rect.X, rect.Y, rect.Width, rect.Height, border, 1);
						break;
					}
					if (!ret) {
						err = ErrorNo.W_BAD_REGION;
					}
				}
			} while (!string.IsNullOrEmpty(work) && err == 0);
			SetError(err);
		}

		/// <summary>
		/// Write box sub
		/// </summary>
		/// <param name="borderStyle">Border style</param>
		/// <param name="boxType">Box type</param>
		/// <param name="borderColor">Border color</param>
		private void WriteBox(BorderStyle borderStyle, BoxType boxType, int borderColor) {
			// Same flow as WriteLine, but the box type picks the sheet method. Every BoxType not
			// listed falls to BoxLine.
			if (!IsValid()) {
				return;
			}
			if (xlsxBookInfo.xlsxSheetData == null) {
				SetError(ErrorNo.E_NOTSELECT_SHEET);
				return;
			}
			string cell = cellString;
			string work = "";
			string varName = "";
			ErrorNo err = 0;
			bool ret = false;
			BorderDefine border = new BorderDefine();
			if (IsIndex((int)borderColor)) {
				uint colorPalette = GetColorPal((int)borderColor);
				if (colorPalette == 0) {
					border.col.Set_auto(colorPalette);
				} else {
					border.col.Set_indexed(colorPalette);
				}
			} else {
				border.col.Set_rgb((uint)borderColor);
			}
			border.styleNo = GetLineType((int)borderStyle) + 1;
			do {
				if (!string.IsNullOrEmpty(work)) {
					cell = work;
				}
				Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, cell, ref work, ref varName);
				if (!string.IsNullOrEmpty(varName)) {
					int idx = -1;
					int cnt = -1;
					ret = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref idx, ref cnt);
					if (ret) {
						for (int i = 0; i < cnt; i++) {
							XlsxVarNameDef def = xlsxBookInfo.xlsxSheetData.GetVarNameDef(idx + i);
							if (def.txtBoxId != 0 && def.txBody != null) {
								continue;
							}
							int x = rect.X + def.sx;
							int y = rect.Y + def.sy;
							switch (boxType) {
							case BoxType.BOX_LTC:
								ret = xlsxBookInfo.xlsxSheetData.LtcLine(x, y, x, y, border);
								break;
							case BoxType.BOX_OVER:
								ret = xlsxBookInfo.xlsxSheetData.OverLine(x, y, x, y, border);
								break;
							case BoxType.BOX_UNDER:
								ret = xlsxBookInfo.xlsxSheetData.UnderLine(x, y, x, y, border);
								break;
							case BoxType.BOX_LEFT:
								ret = xlsxBookInfo.xlsxSheetData.LeftLine(x, y, x, y, border);
								break;
							case BoxType.BOX_RIGHT:
								ret = xlsxBookInfo.xlsxSheetData.RightLine(x, y, x, y, border);
								break;
							default:
								ret = xlsxBookInfo.xlsxSheetData.BoxLine(x, y, x, y, border);
								break;
							}
							if (!ret) {
								break;
							}
						}
					}
					if (!ret) {
						err = ErrorNo.W_NOTFIND_REPEAT;
					}
					varName = "";
				} else {
					// Here the end coordinates are filled only for the direct-range branch,
					// because variable cells use single-cell coordinates.
					if(rect.Height == -1) {
						rect.Height = rect.Y;
					}
					if(rect.Width == -1) {
						rect.Width = rect.X;
					}
					if (rect.X == -1 || rect.Y == -1 || rect.X > _MAX_COLUMN || rect.Y > _MAX_ROW) {
						SetError(ErrorNo.E_CELL_POSITION_OUT);
						return;
					}
					switch (boxType) {
					case BoxType.BOX_LTC:
						ret = xlsxBookInfo.xlsxSheetData.LtcLine(rect.X, rect.Y, rect.Width, rect.Height, border);
						break;
					case BoxType.BOX_OVER:
						ret = xlsxBookInfo.xlsxSheetData.OverLine(rect.X, rect.Y, rect.Width, rect.Height, border);
						break;
					case BoxType.BOX_UNDER:
						ret = xlsxBookInfo.xlsxSheetData.UnderLine(rect.X, rect.Y, rect.Width, rect.Height, border);
						break;
					case BoxType.BOX_LEFT:
						ret = xlsxBookInfo.xlsxSheetData.LeftLine(rect.X, rect.Y, rect.Width, rect.Height, border);
						break;
					case BoxType.BOX_RIGHT:
						ret = xlsxBookInfo.xlsxSheetData.RightLine(rect.X, rect.Y, rect.Width, rect.Height, border);
						break;
					default:
						ret = xlsxBookInfo.xlsxSheetData.BoxLine(rect.X, rect.Y, rect.Width, rect.Height, border);
						break;
					}
					if (!ret) {
						err = ErrorNo.W_BAD_REGION;
					}
				}
			} while (!string.IsNullOrEmpty(work) && err == 0);
			SetError(err);
		}

		
		/// <summary>
		/// Returns the top byte by arithmetic shift, so 0x03000000 gives 3.
		/// </summary>
		private int GetLineType(int val) {
			return val >> 24;
		}

		/// <summary>
		/// Gets the value of the specified argument for the 
		/// color palette in 24-bit if the color palette index.
		/// </summary>
		/// <param name="val">color value</param>
		public uint GetColorPal(int val) {
			// Keeps the low 24 bits. For example, 0x70000005 gives 5, and IsIndex reports that
			// same value as a palette reference.
			return (uint)val & 0xffffff;
		}

		private int GetPattern(int val) {
			// Reads bits 24 to 30, so 0x05000000 gives pattern 5.
			return (val >> 24) & 127;
		}

		/// <summary>
		/// Returns whether the specified argument is 
		/// the index value of the color palette.
		/// </summary>
		/// <param name="val">value</param>
		public bool IsIndex(int val) {
			// The shift keeps the sign, so a negative val never equals 112 and is treated as RGB.
			if (val >> 24 != 112) {
				return false;
			} else {
				return true;
			}
		}

		private uint GetColor(ColorDefine colorDefine, bool isFG) {
			// The checks run in priority order: a theme color (flag 8 or 16), then an explicit rgb
			// (flag 4), then an indexed color (flag 1, where index 0 reads as 64), then automatic
			// (flag 2). Automatic and the no-flag case both fall back to palette 65 for foreground
			// or 64 for background.
			if((colorDefine.validFlgs & 8) != 0 || (colorDefine.validFlgs & 16) != 0) {
				int val = GetThemeSchemeColorFromThemeNo((int)colorDefine.theme);
				if (colorDefine.tint != 0) {
					// A positive tint becomes lumOff and sets lumMod to 100000 minus it. A
					// negative tint sets lumMod to 100000 minus its magnitude and leaves lumOff at
					// 0. Each magnitude is scaled by 1000, rounded with Tools.Round9 to 10, and
					// multiplied by 1000.
					int lum1 = (colorDefine.tint > 0) ? Tools.Round9((int)(colorDefine.tint * 1000), 10) * 1000 : 0;
					int lum2 = (colorDefine.tint < 0) ? Tools.Round9((int)(colorDefine.tint * -1000), 10) * 1000 : 0;
					if (lum2 == 0) {
						lum2 = 100000 - lum1;
					} else {
						lum2 = 100000 - lum2;
					}
					return GetSchemeColor(Tools.GetColorRGB(val), lum2, lum1);
				} else {
					// A theme lookup that fails returns -1, and extracting its bytes gives 255 in
					// every channel.
					int r = (val >> 16) & 255;
					int g = (val >> 8) & 255;
					int b = val & 255;
					return Tools.RGB(r, g, b);
				}
			} else if((colorDefine.validFlgs & 4) != 0) {
				int r = (int)(colorDefine.rgb >> 16) & 255;
				int g = (int)(colorDefine.rgb >> 8) & 255;
				int b = (int)colorDefine.rgb & 255;
				return Tools.RGB(r, g, b);
			} else if ((colorDefine.validFlgs & 1) != 0) {
				uint index = colorDefine.indexed == 0 ? 64 : colorDefine.indexed;
				return GetPalette((int)index);
			}  else if((colorDefine.validFlgs & 2) != 0) {
				return GetPalette((isFG) ? 65 : 64);
			}
			return GetPalette((isFG) ? 65 : 64);
		}

		private int GetThemeSchemeColorFromThemeNo(int themeNo) {
			// A theme number is one less than its index in the scheme color table, and a negative
			// number has no color.
			if(themeNo < 0) {
				return -1;
			}
			return GetThemeSchemeColorFromIndex(themeNo + 1);
		}

		private int GetThemeSchemeColorFromIndex(int index) {
			if (index < 0 || index >= ST_SchemeColorVal.GetCount()) {
				return -1;
			}
			// Indices 1, 2, 13 and 14 take their color from ST_SchemeColorVal. All other indices
			// read the loaded book's theme table.
			if (IsSysColorIndex(index)) {
				return ST_SchemeColorVal.GetColorFromIndex(index);
			}
			return xlsxBookInfo.xlsxBookData.themeSchemeColorVal[index];
		}

		private bool IsSysColorIndex(int color) {
			switch (color) {
			case 1:
			case 2:
			case 13:
			case 14:
				return true;
			}
			return false;
		}

		private uint GetSchemeColor(int schemeColor, int lumMod, int lumOff) {
			return GetSchemeColor(schemeColor, lumMod, lumOff, 0);
		}

		private uint GetSchemeColor(int schemeColor, int lumMod, int lumOff, int shade) {
			// This scheme color value returns a fixed color chosen by lumMod in thousandths, ahead
			// of the general calculation.
			if (schemeColor == 0xe1ecee) {
				switch (lumMod/1000) {
				case 10:
					return Tools.RGB(0x1d, 0x1b, 0x11);
				case 25:
					return Tools.RGB(0x4a, 0x45, 0x2a);
				case 50:
					return Tools.RGB(0x94, 0x8b, 0x54);
				case 75:
					return Tools.RGB(0xc5, 0xbe, 0x97);
				case 90:
					return Tools.RGB(0xdd, 0xd9, 0xc3);
				default:
					return Tools.RGB(0xee, 0xec, 0xe1);
				}
			}
			if(schemeColor == 0xffffff && shade == 50000) {
				return Tools.RGB(0xbc, 0xbc, 0xbc);
			}
			// With lumMod 0 the input is returned unchanged. Otherwise both values become
			// percentages, and the channels are read with red in the low byte.
			if (lumMod != 0) {
				lumMod = (lumMod != 0) ? lumMod / 1000 : 0;
				lumOff = (lumOff != 0) ? lumOff / 1000 : 0;
				byte r = (byte)(schemeColor & 255);
				byte g = (byte)((schemeColor >> 8) & 255);
				byte b = (byte)((schemeColor >> 16) & 255);

				// A non-zero lumOff moves each channel toward _MAX_FORMAT by lumOff percent.
				// Otherwise each channel is scaled down: with lumMod 75 and a channel of 200, 200
				// * 25 / 100 = 50 is removed, leaving 150.
				if (lumOff != 0) {
					r	 = (byte)(Tools.Round9((_MAX_FORMAT - r)*lumOff, 100) + r);
					g	 = (byte)(Tools.Round9((_MAX_FORMAT - g)*lumOff, 100) + g);
					b = (byte)(Tools.Round9((_MAX_FORMAT - b)*lumOff, 100) + b);
					return Tools.RGB(r, g, b);
				} else {
					r -= (byte)(r * (100 - lumMod) / 100);
					g -= (byte)(g * (100 - lumMod) / 100);
					b -= (byte)(b * (100 - lumMod) / 100);
					return Tools.RGB(r, g, b);
				}
			}
			return (uint)schemeColor;
		}

		/// <summary>
		/// Gets the value of the specified argument for the 
		/// color palette in 24-bit.
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>24-bit color value</returns>
		public uint GetPalette(int index) {
			if (index == 65) {		// DC_BACKGROUND
				return Tools.RGB(0xff, 0xff, 0xff);
			} else if (index < 0 || index >= 64) {
				return Tools.RGB(0, 0, 0);
			}

			if (colorPalettes != null) {
				// Color.ToArgb gives 0xAARRGGBB. Swapping the outer bytes puts red in the low
				// byte, so pure red 0xFFFF0000 becomes 0x0000FF.
				int c = colorPalettes[index].ToArgb();
				return (uint)((((c >> 16) & 255) | (c & 0xff00) | ((c << 16) & 0xff0000)));
			}
			return Tools.GetDefaultPaletteRGB(index);
		}
		#endregion
		#region Work file


		private string GetTemporaryFileName() {
			string temporaryFileName = "";
			// With a configured temporary path, a random name with a tmp extension is built there.
			// Otherwise Path.GetTempFileName supplies the name and creates an empty file for it.
			if (!string.IsNullOrEmpty(temporaryPath)) {
				Tools.GetRandomFileName(temporaryPath, "", "tmp", out temporaryFileName);
			} else {
				temporaryFileName = Path.GetTempFileName();
			}
			return temporaryFileName;
		}
		#endregion
		#region Misc

		/// <summary>
		/// Set error
		/// </summary>
		internal void SetError(ErrorNo err) {
			// Codes are stored as their absolute value, so -5 and 5 are both recorded as 5.
			errorNo = (ErrorNo)(((int)err >= 0) ? (int)err : -(int)err);
		}

		private bool MutexSet(uint milliseconds) {
			// A waitTimeout of int.MaxValue or more turns locking off, and both MutexSet and
			// MutexReset then report success without touching the mutex.
			if(waitTimeout >= int.MaxValue) {
				return true;
			}
			try {
				if(mutex.SafeWaitHandle.IsInvalid) {
					return false;
				}
				// The millisecond count becomes a TimeSpan at 10000 ticks per millisecond. A null
				// mutex is caught below and reported as failure.
				return mutex.WaitOne(new TimeSpan(milliseconds * 10000), false);
			} catch(NullReferenceException) {
				return false;
			}
		}
		private bool MutexReset() {
			if(waitTimeout >= int.MaxValue) {
				return true;
			}
			try {
				if(mutex.SafeWaitHandle.IsInvalid) {
					return false;
				}
				mutex.ReleaseMutex();
			} catch(NullReferenceException) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Closes any book already open in bookInfo and resets state, then validates the name. It
		/// takes the mutex, builds the package for fileVersion, parses its parts and adds sheetMax
		/// empty sheets. Every exit after the mutex is taken releases it. Success records the name,
		/// marks the book as created and selects sheet 0.
		/// </summary>
		private int CreateBook(string fileName, int sheetMax, xlsxVersion fileVersion, ref XlsxBookInfo bookInfo) {
			if (bookInfo == null) {
				return -1;
			}
			if (bookInfo.openMode != OpenMode.NotOpen) {
				CloseBook(false, bookInfo);
			}
			// Initialize runs before the name checks, so a rejected name still leaves the earlier
			// book closed.
			Initialize(true);
			if (string.IsNullOrEmpty(fileName)) {
				SetError(ErrorNo.E_FILE_NAME_NAK);
				return -1;
			}
			// Names longer than 516 characters are rejected before the mutex is requested.
			if (fileName.Length > 516) {
				SetError(ErrorNo.E_FILE_NAME_LONG);
				return -1;
			}
			// A sheet count of zero or less becomes 3.
			if (sheetMax <= 0) {
				sheetMax = 3;
			}
			if (!MutexSet(waitTimeout)) {
				SetError(ErrorNo.E_MUTEX_CREATE_WAIT);
				return -1;
			}

			bookInfo.xlsxZip = new XlsxZip();
			bookInfo.xlsxBookData = new XlsxBookData();
			bookInfo.xlsxBookData.SetVarNameMode(varNameMode);
			if(varNameMode == VarNameMode.VARMODE_USER) {
				bookInfo.xlsxBookData.SetInsertMode((int)insertMode);
				bookInfo.xlsxBookData.SetKeyword(keyword);
			}
			bookInfo.xlsxZip.streamMode = streamMode;
			bookInfo.xlsxZip.temporaryPath = temporaryPath;
			try {
				if (!bookInfo.xlsxZip.CreateXmlx((int)fileVersion)) {
					MutexReset();
					SetError(ErrorNo.E_DATA_ACQUISITION);
					TermBookInfo(bookInfo);
					return -1;
				}
				// A negative version number marks the book data as strict.
				if ((int)fileVersion < 0) {
					bookInfo.xlsxBookData.isStrict = true;
				}
				if (!bookInfo.xlsxBookData.GetElementData(bookInfo.xlsxZip)) {
					MutexReset();
					SetError(ErrorNo.E_DATA_ACQUISITION);
					TermBookInfo(bookInfo);
					return -1;
				}
				for (int i = 0; i < sheetMax; i++) {
					bookInfo.xlsxBookData.CreateNewSheet(null, -1, null);
				}
			} catch {
				MutexReset();
				SetError(ErrorNo.E_DATA_ACQUISITION);
				TermBookInfo(bookInfo);
				return -1;
			}
			MutexReset();
			bookInfo.fileName = fileName;
			bookInfo.openMode = OpenMode.Create;
			bookInfo.xlsxSheetData = bookInfo.xlsxBookData.SelectSheet(0);
			return 0;
		}


		/// <summary>
		/// Follows the same order as CreateBook but loads fileName, and passes clearVarNameFlg to
		/// GetElementData. No sheets are added.
		/// </summary>
		private int ReadBook(string fileName, ref XlsxBookInfo bookInfo) {
			if (bookInfo == null) {
				return -1;
			}
			if (bookInfo.openMode != OpenMode.NotOpen) {
				CloseBook(false, bookInfo);
			}
			Initialize(true);
			if (string.IsNullOrEmpty(fileName)) {
				SetError(ErrorNo.E_FILE_NAME_NAK);
				return -1;
			}
			if (fileName.Length > 516) {
				SetError(ErrorNo.E_FILE_NAME_LONG);
				return -1;
			}
			if (!MutexSet(waitTimeout)) {
				SetError(ErrorNo.E_MUTEX_CREATE_WAIT);
				return -1;
			}

			bookInfo.xlsxZip = new XlsxZip();
			bookInfo.xlsxBookData = new XlsxBookData();
			bookInfo.xlsxBookData.SetVarNameMode(varNameMode);
			if (varNameMode == VarNameMode.VARMODE_USER) {
				bookInfo.xlsxBookData.SetInsertMode((int)insertMode);
				bookInfo.xlsxBookData.SetKeyword(keyword);
			}
			bookInfo.xlsxZip.streamMode = streamMode;
			bookInfo.xlsxZip.temporaryPath = temporaryPath;
			try {
				if (!bookInfo.xlsxZip.LoadXmlx(fileName, null)) {
					MutexReset();
					SetError(ErrorNo.E_DATA_ACQUISITION);
					TermBookInfo(bookInfo);
					return -1;
				}
				if (!bookInfo.xlsxBookData.GetElementData(bookInfo.xlsxZip, clearVarNameFlg)) {
					MutexReset();
					SetError(ErrorNo.E_DATA_ACQUISITION);
					TermBookInfo(bookInfo);
					return -1;
				}
			} catch {
				MutexReset();
				SetError(ErrorNo.E_DATA_ACQUISITION);
				TermBookInfo(bookInfo);
				return -1;
			}
			MutexReset();

			// After the mutex is released, the default font size is taken from font 0 when it
			// exists, and the default width is derived before sheet 0 is selected.
			CT_font font = bookInfo.xlsxBookData.GetFont(0);
			if (font != null) {
				FontKey fontKey = font.fontKey;
				bookInfo.defaultFontPoint = fontKey.attr.sz;
			}
			SetDefaultWidth(bookInfo);
			bookInfo.fileName = fileName;
			bookInfo.openMode = OpenMode.Read;
			bookInfo.xlsxSheetData = bookInfo.xlsxBookData.SelectSheet(0);
			return 0;
		}
		#endregion
	}
}
