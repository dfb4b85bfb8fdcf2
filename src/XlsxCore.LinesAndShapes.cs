/*
 * Writes typed values and formulas into the cells or named variable regions addressed by the
 * current cell string, selects cells, draws borders and boxes, adds pictures, lines, shapes and
 * text boxes as drawing objects, and reads back merged ranges, cell attributes and page setup.
 * Most methods first require IsValid() and a current sheet in xlsxBookInfo.xlsxSheetData, and
 * report failures only through SetError rather than by return value. The cell-writing methods
 * share one loop: CellToPosition parses one address from the cell string, hands back the unparsed
 * rest in wsStr and any variable name in wsName, and the loop repeats until the rest is empty or
 * an error occurs. Drawing methods all convert a DrawValue into an XlsxDrawValue, anchor it on the
 * cell scope through SetShapePosition, shift it by a row offset and pass it to CreateDrawData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using JalvoRia.Xlsx;
 
#pragma warning disable 0219,0168  //Unreferenced local variables,Value assigned is not used in any execution path.
 
namespace JalvoRia.ExcelCreator.Xlsx
{
  public partial class XlsxCore : IDisposable
  {
    /// <summary>
    /// Stores a 64-bit integer with style index attr in every cell named by cellString; Value2
    /// sends Int64 and UInt32 values here because they may not fit in an int.
    /// </summary>
    public void Int642(long value, int attr)
    {
      if (false == IsValid()) {
        return;
      }
 
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return;
      }
 
      // wsCell starts as the whole cell string; on later passes it becomes the unparsed rest that
      // CellToPosition left in wsStr.
      string wsCell = cellString;
      string wsStr = "";
      string wsName = "";
      ErrorNo errorNo = ErrorNo.Normal;
      bool isWrite = false;
 
      // One value object is built up front and passed to every WriteValue call in the loop below.
      XlsxCellValue xlsxCellValue = new XlsxCellValue();
      xlsxCellValue.valueType = XlsxCellValueType.Int64;
      xlsxCellValue.i64Val = value;
      xlsxCellValue.xfno = attr;
 
      do {
        if (!String.IsNullOrEmpty(wsStr)) {
          wsCell = wsStr;
        }
        // The returned rectangle holds start column and row in X and Y, and end column and row in
        // Width and Height, with -1 meaning no end was given; wsName is filled instead when the
        // address is a variable name.
        Rectangle rectCL = CellToPosition(xlsxBookInfo.xlsxBookData, wsCell, ref wsStr, ref wsName);
 
        if (!String.IsNullOrEmpty(wsName)) {
          int secNo = -1;
          int secTotal = -1;
 
          // GetVarIndexPosition gives the first definition index and the count of definitions that
          // belong to the name; each definition carries its own sx/sy, which is offset by the
          // parsed X/Y.
          isWrite = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(wsName, ref secNo, ref secTotal);
          if (isWrite) {
            for (int nv = 0; nv < secTotal; ++nv) {
              XlsxVarNameDef varNameDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(secNo + nv);
              // Definitions bound to a text box are skipped, so a name that exists only as text
              // box entries writes nothing yet still counts as written.
              if ((varNameDef.txtBoxId != 0) && (varNameDef.txBody != null)) {
                continue;
              }
              isWrite = xlsxBookInfo.xlsxSheetData.WriteValue(varNameDef.sx + rectCL.X,
                                                              varNameDef.sy + rectCL.Y,
                                                              xlsxCellValue);
              if (isWrite == false)
                break;
            }
          }
          // Failing to find the name or to write one of its cells sets VarNameNot, which also ends
          // the do loop because its condition requires Normal.
          if (isWrite == false) {
            errorNo = ErrorNo.VarNameNot;
          }
          // wsName is cleared so the next pass is not taken as a name again; continue in a do loop
          // jumps to the while test, so the remaining addresses are still processed.
          wsName = "";
          continue;
        }
 
        // An out-of-range address returns at once with IndexRange, skipping the closing SetError;
        // cells written on earlier passes stay written.
        if ((rectCL.X == -1) || (rectCL.Y == -1) || (rectCL.X > _MAX_COLUMN) || (rectCL.Y > _MAX_ROW)) {
          SetError(ErrorNo.IndexRange);
          return;
        }
        // Width and Height are inclusive end coordinates, so X=2, Width=4 writes columns 2, 3 and
        // 4; -1 collapses the range to the single start column or row.
        for (int ny = rectCL.Y; ny <= (rectCL.Height == -1 ? rectCL.Y : rectCL.Height); ++ny) {
          for (int nx = rectCL.X; nx <= (rectCL.Width == -1 ? rectCL.X : rectCL.Width); ++nx) {
            if (xlsxBookInfo.xlsxSheetData.WriteValue(nx, ny, xlsxCellValue) == false) {
              errorNo = ErrorNo.WriteError;
              break;
            }
          }
          // This second break leaves the row loop after the inner column loop stopped on a write
          // failure.
          if (errorNo != ErrorNo.Normal) {
            break;
          }
        }
      }
      while (!String.IsNullOrEmpty(wsStr) && (errorNo == ErrorNo.Normal));
 
      // Normal is passed too, so a successful call resets the error state.
      SetError(errorNo);
    }
    
    /// <summary>
    /// Routes an arbitrary value to the matching typed writer by its TypeCode; a null value returns
    /// without writing and without touching the error state.
    /// </summary>
    public void Value2(object value, int attr)
    {
      if (false == IsValid()) {
        return;
      }
      if (value == null) {
        return;
      }
 
      double dVal = 0.0d;
      Type type = value.GetType();
 
      try {
        switch (Type.GetTypeCode(type)) {
          case TypeCode.SByte:
          case TypeCode.Byte:
            // Byte and SByte always fit in an int, so they go through Long2.
            Long2(Convert.ToInt32(value), attr);
            break;
          
          case TypeCode.Double:
            dVal = Convert.ToDouble(value);
            // NaN and infinities are refused with Overflow before anything is written.
            if (Double.IsNaN(dVal) || Double.IsInfinity(dVal)) {
              SetError(ErrorNo.Overflow);
              return;
            }
            Double2(dVal, attr);
            break;
          
          // A float is widened to double first, so a float infinity or NaN is caught by the same
          // check.
          case TypeCode.Single:
            dVal = Convert.ToDouble(value);
            if (Double.IsNaN(dVal) || Double.IsInfinity(dVal)) {
              SetError(ErrorNo.Overflow);
              return;
            }
            Double2(dVal, attr);
            break;
          
          case TypeCode.DateTime:
            // Dates are stored as OLE Automation serial numbers, for example midnight of
            // 1900-01-01 becomes 2.0, and written as doubles.
            dVal = Convert.ToDateTime(value).ToOADate();
            if (Double.IsNaN(dVal) || Double.IsInfinity(dVal)) {
              SetError(ErrorNo.Overflow);
              return;
            }
            Double2(dVal, attr);
            break;
          
          case TypeCode.Decimal:
            // A decimal always converts to a finite double, so this check only mirrors the other
            // branches.
            dVal = Convert.ToDouble(value);
            if (Double.IsNaN(dVal) || Double.IsInfinity(dVal)) {
              SetError(ErrorNo.Overflow);
              return;
            }
            Double2(dVal, attr);
            break;
          
          // Int16 and UInt16 fit in an int, so they share the Long2 path with Int32.
          case TypeCode.Int16:
          case TypeCode.UInt16:
            Long2(Convert.ToInt32(value), attr);
            break;
          
          case TypeCode.Int32:
            Long2(Convert.ToInt32(value), attr);
            break;
          
          case TypeCode.Int64:
          // UInt32 can exceed int.MaxValue, so it is widened to long and written by Int642.
          case TypeCode.UInt32:
            Int642(Convert.ToInt64(value), attr);
            break;
          
          case TypeCode.UInt64:
            // UInt64 can exceed long.MaxValue, so it is written as a double and may lose precision
            // above 2^53.
            Double2(Convert.ToDouble(value), attr);
            break;
            
          default:
            // Every other type code, including String, Boolean, Char and DBNull, is written as the
            // text returned by ToString().
            Str2(value.ToString(), attr);
            break;
         }
      } catch {
        SetError(ErrorNo.Overflow);
      }
      return;
    }
    
    /// <summary>
    /// Writes a formula into every cell named by cellString, with answer as an optional cached
    /// result; the address loop matches Int642 except for the streaming-mode check on variable
    /// names.
    /// </summary>
    public void Func2(string function, object answer)
    {
      if (false == IsValid()) {
        return;
      }
      if (String.IsNullOrEmpty(function)) {
        return;
      }
      // A one-character function is refused, which covers a bare "=".
      if (function.Length <= 1) {
        SetError(ErrorNo.ValueInvalid);
        return;
      }
 
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return;
      }
 
      string wsCell = cellString;
      string wsStr = "";
      string wsName = "";
      ErrorNo errorNo = ErrorNo.Normal;
      bool isWrite = false;
 
      XlsxCellValue xlsxCellValue = new XlsxCellValue();
      xlsxCellValue.valueType = XlsxCellValueType.FormulaS;
      // One leading '=' is dropped, so "=SUM(A1:A3)" is stored as "SUM(A1:A3)".
      xlsxCellValue.s = (function[0] == '=') ? function.Substring(1) : function;
 
      // Without an answer the cell is marked FormulaV with isNonValueTag set, so no cached value
      // goes with the formula.
      if (answer != null) {
        TypeCode tc = Type.GetTypeCode(answer.GetType());
 
        try {
          switch (tc) {
            case TypeCode.Double:
              // A double answer is cached as it is, together with the instance's
              // doubleCellValueMode.
              xlsxCellValue.valueType = XlsxCellValueType.FormulaV;
              xlsxCellValue.dblVal = Convert.ToDouble(answer);
              xlsxCellValue.doubleCellValueMode = doubleCellValueMode;
              break;
       
            case TypeCode.DateTime:
              // A date answer is cached as its OLE Automation serial number; no
              // doubleCellValueMode is copied in this branch.
              DateTime wsWark = Convert.ToDateTime(answer);
              xlsxCellValue.valueType = XlsxCellValueType.FormulaV;
              xlsxCellValue.dblVal = wsWark.ToOADate();
              break;
       
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Decimal:
              xlsxCellValue.valueType = XlsxCellValueType.FormulaV;
              xlsxCellValue.dblVal = Convert.ToDouble(answer);
              xlsxCellValue.doubleCellValueMode = doubleCellValueMode;
              // -0.0 compares equal to 0.0, so this assignment turns a negative zero into a
              // positive zero before it is stored.
              if (xlsxCellValue.dblVal == -0.0) {
                xlsxCellValue.dblVal = 0.0;
              }
              if ((Double.IsNaN(xlsxCellValue.dblVal) == true) || (Double.IsInfinity(xlsxCellValue.dblVal) == true)) {
                SetError(ErrorNo.Overflow);
                return;
              }
              break;

            // A DBNull answer leaves the type at FormulaS with no cached string.
            case TypeCode.DBNull:
              break;
            
            default:
              string wsAnswer = answer.ToString();
              // An answer whose text is empty also leaves only the formula, with no strVal.
              if (wsAnswer.Length != 0) {
                xlsxCellValue.valueType = XlsxCellValueType.FormulaS;
                xlsxCellValue.strVal = wsAnswer;
              }
              break;
          }
        } catch {
          SetError(ErrorNo.Overflow);
        }
      } else {
       xlsxCellValue.valueType = XlsxCellValueType.FormulaV;
       xlsxCellValue.isNonValueTag = true;
      }
 
      do {
        if (!String.IsNullOrEmpty(wsStr)) {
          wsCell = wsStr;
        }
        Rectangle rectCL = CellToPosition(xlsxBookInfo.xlsxBookData, wsCell, ref wsStr, ref wsName);
 
        if (!String.IsNullOrEmpty(wsName)) {
          // In StreamMode.Mode1, writing through a variable name is refused with Mode1WriteError
          // before any lookup happens.
          if (streamMode == StreamMode.Mode1) {
            SetError(ErrorNo.Mode1WriteError);
            return;
          }
 
          int secNo = -1;
          int secTotal = -1;
 
          isWrite = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(wsName, ref secNo, ref secTotal);
          if (isWrite) {
            for (int nv = 0; nv < secTotal; ++nv) {
              XlsxVarNameDef varNameDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(secNo + nv);
              if ((varNameDef.txtBoxId != 0) && (varNameDef.txBody != null)) {
                continue;
              }

              isWrite = xlsxBookInfo.xlsxSheetData.WriteValue(varNameDef.sx + rectCL.X,
                                                              varNameDef.sy + rectCL.Y,
                                                              xlsxCellValue);
              if (isWrite == false)
                break;
            }
          }
          if (isWrite == false) {
            errorNo = ErrorNo.VarNameNot;
          }
          wsName = "";
          continue;
        }
 
        if ((rectCL.X == -1) || (rectCL.Y == -1) || (rectCL.X > _MAX_COLUMN) || (rectCL.Y > _MAX_ROW)) {
          SetError(ErrorNo.IndexRange);
          return;
        }
        for (int ny = rectCL.Y; ny <= (rectCL.Height == -1 ? rectCL.Y : rectCL.Height); ++ny) {
          for (int nx = rectCL.X; nx <= (rectCL.Width == -1 ? rectCL.X : rectCL.Width); ++nx) {
            if (xlsxBookInfo.xlsxSheetData.WriteValue(nx, ny, xlsxCellValue) == false) {
              errorNo = ErrorNo.WriteError;
              break;
            }
          }
          if (errorNo != ErrorNo.Normal) {
            break;
          }
        }
      }
      while (!String.IsNullOrEmpty(wsStr) && (errorNo == ErrorNo.Normal));
 
      SetError(errorNo);
    }
    
    /// <summary>
    /// Builds a space-separated list of cell references from cellString and hands it to
    /// SetActivate; unlike the writers it does not call IsValid(), and an empty cell string returns
    /// without changing the error state.
    /// </summary>
    public void Activate()
    {
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return;
      }
      if (String.IsNullOrEmpty(cellString)) {
        return;
      }
 
      string wsCell = cellString;
      string wsStr = "";
      string wsName = "";
      ErrorNo errorNo = ErrorNo.Normal;
 
      StringBuilder activeCell = new StringBuilder();

      do {
        if (!String.IsNullOrEmpty(wsStr)) {
          wsCell = wsStr;
        }
        Rectangle rectCL = CellToPosition(xlsxBookInfo.xlsxBookData, wsCell, ref wsStr, ref wsName);
 
        if (!String.IsNullOrEmpty(wsName)) {
          int secNo = -1;
          int secTotal = -1;
 
          // A variable name contributes one reference per definition, taken from sx/sy alone
          // without adding the parsed X/Y, and text box definitions are not skipped here.
          if (xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(wsName, ref secNo, ref secTotal)) {
            for (int nv = 0; nv < secTotal; ++nv) {
              XlsxVarNameDef varNameDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(secNo + nv);
 
              if (activeCell.Length > 0) {
                activeCell.Append(' ');
              }
              CellPosition cp = new CellPosition(varNameDef.sx, varNameDef.sy);
              activeCell.Append(cp.CellString);
            }
          }
          wsName = "";
          continue;
        }
 
        // Only an address where both X and Y are -1 is refused; the upper bounds used by the
        // writers are not checked here.
        if ((rectCL.X == -1) && (rectCL.Y == -1)) {
          SetError(ErrorNo.IndexRange);
          return;
        }
 
        // Missing end coordinates are set to the start, so CellPosition receives a one-cell
        // rectangle instead of -1.
        if (rectCL.Width == -1) {
          rectCL.Width = rectCL.X;
        }
        if (rectCL.Height == -1) {
          rectCL.Height = rectCL.Y;
        }
 
        if (activeCell.Length > 0) {
          activeCell.Append(' ');
        }
        CellPosition end = new CellPosition(rectCL);
        activeCell.Append(end.CellString);
      }
      while (!String.IsNullOrEmpty(wsStr) && (errorNo == ErrorNo.Normal));
 
      // SetActivate is called only when at least one reference was collected.
      if (activeCell.Length > 0) {
        xlsxBookInfo.xlsxSheetData.SetActivate(activeCell.ToString());
      }
      
      SetError(errorNo);
    }
    
    /// <summary>
    /// Draws a right border on the current cells; the palette form ORs 0x70000000 into the xlColor
    /// index, setting bits that a 24-bit RGB value never has.
    /// </summary>
    public void LineRight(BorderStyle borderStyle, xlColor borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineRight,
                borderStyle,
                (int)borderColor | 0x70000000);
    }
    
    /// <summary>
    /// The Color form keeps only the 24 RGB bits and drops alpha, so Color.Red (ARGB 0xFFFF0000)
    /// becomes 0xFF0000.
    /// </summary>
    public void LineRight(BorderStyle borderStyle, Color borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineRight,
                borderStyle,
                borderColor.ToArgb() & 0xFFFFFF);
    }
 
    public void LineLeft(BorderStyle borderStyle, xlColor borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineLeft,
                borderStyle,
                (int)borderColor | 0x70000000);
    }
 
    public void LineLeft(BorderStyle borderStyle, Color borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineLeft,
                borderStyle,
                borderColor.ToArgb() & 0xFFFFFF);
    }
    
    public void LineTop(BorderStyle borderStyle, xlColor borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineTop,
                borderStyle,
                (int)borderColor | 0x70000000);
    }
 
    public void LineTop(BorderStyle borderStyle, Color borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineTop,
                borderStyle,
                borderColor.ToArgb() & 0xFFFFFF);
    }
    
    public void LineBottom(BorderStyle borderStyle, xlColor borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineBottom,
                borderStyle,
                (int)borderColor | 0x70000000);
    }
 
    public void LineBottom(BorderStyle borderStyle, Color borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineBottom,
                borderStyle,
                borderColor.ToArgb() & 0xFFFFFF);
    }
 
    /// <summary>
    /// Same as the other line methods but with the LineRightUp style; only the CellStyles value and
    /// the color encoding differ between these overloads.
    /// </summary>
    public void LineRightUp(BorderStyle borderStyle, xlColor borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineRightUp,
                borderStyle,
                (int)borderColor | 0x70000000);
    }
 
    public void LineRightUp(BorderStyle borderStyle, Color borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineRightUp,
                borderStyle,
                borderColor.ToArgb() & 0xFFFFFF);
    }
 
    public void LineLeftUp(BorderStyle borderStyle, xlColor borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineLeftUp,
                borderStyle,
                (int)borderColor | 0x70000000);
    }
 
    public void LineLeftUp(BorderStyle borderStyle, Color borderColor)
    {
      if (false == IsValid()) {
        return;
      }
      WriteLine(CellStyles.LineLeftUp,
                borderStyle,
                borderColor.ToArgb() & 0xFFFFFF);
    }
 
    /// <summary>
    /// Draws a box of the given BoxType around the current cells with the palette color form;
    /// unlike the line methods there is no IsValid() check here before WriteBox.
    /// </summary>
    public void Box(BorderStyle borderStyle, BoxType boxType, xlColor borderColor)
    {
      WriteBox(borderStyle,
               boxType,
               (int)borderColor | 0x70000000);
    }
 
    /// <summary>
    /// RGB form of Box, masked to 24 bits as in the line methods.
    /// </summary>
    public void Box(BorderStyle borderStyle, BoxType boxType, Color borderColor)
    {
      WriteBox(borderStyle,
               boxType,
               borderColor.ToArgb() & 0xFFFFFF);
    }
 
    /// <summary>
    /// Returns 0 both when the book is invalid or has no current sheet and when the sheet simply
    /// has no merged ranges, so 0 alone does not tell these apart.
    /// </summary>
    public int GetMergeCellCount()
    {
      if (false == IsValid()) {
        return 0;
      }
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return 0;
      }
      
      return xlsxBookInfo.xlsxSheetData.GetMergeCellCount();
    }    
 
    public System.Drawing.Rectangle[] GetMergeCellScope()
    {
      if (false == IsValid()) {
        return null;
      }
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return null;
      }
 
      // GetMergeCellCount repeats the validity checks; a count of zero returns null rather than an
      // empty array.
      int total = GetMergeCellCount();
      if (total == 0) {
        return null;
      }
 
      List<System.Drawing.Rectangle> wkMergeCell = new List<System.Drawing.Rectangle>();
      
      for (int i = 0; i < total; ++i) {
        int x1 = -1;
        int y1 = -1;
        int x2 = -1;
        int y2 = -1;
        xlsxBookInfo.xlsxSheetData.GetMergeCell(i, ref x1, ref y1, ref x2, ref y2); 
        // The Rectangle is built from two corners, so its Width and Height hold the end column and
        // row, not a size, just as CellToPosition returns them.
        System.Drawing.Rectangle rectCell = new System.Drawing.Rectangle(x1, y1, x2, y2);
        wkMergeCell.Add(rectCell);
      }
 
      return wkMergeCell.ToArray();
    }
 
    /// <summary>
    /// Anchors an image file as a picture drawing on the current cell scope, on sheet sheetNo or on
    /// the current sheet.
    /// </summary>
    public void AddImage(string fileName,
                         int sxOffset,
                         int syOffset,
                         int exOffset,
                         int eyOffset,
                         int width,
                         int height,
                         DrawValue drawValue,
                         int rowOffset,
                         int sheetNo,
                         string imageName)
    {
      if (false == IsValid()) {
        return;
      }
 
      if (String.IsNullOrEmpty(fileName)) {
        return;
      }
 
      XlsxSheetData xlsxSheetData = null;
      // Only indexes from 1 to count-1 select another sheet; 0, negative or too large indexes fall
      // back to the current sheet.
      if ((sheetNo > 0) && (sheetNo < xlsxBookInfo.xlsxBookData.GetSheetCount())) {
        xlsxSheetData = xlsxBookInfo.xlsxBookData.sheetDataList[sheetNo];
      } else {
        xlsxSheetData = xlsxBookInfo.xlsxSheetData;
      }
      if (xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return;
      }
 
      if (!File.Exists(fileName)) {
        SetError(ErrorNo.FileNotFound);
        return;
      }
 
      // All four coordinates of the cell scope must be set; a scope with any -1 gives IndexRange.
      Rectangle rectCell = GetCellScope();
      if ((rectCell.X == -1) || 
          (rectCell.Y == -1) || 
          (rectCell.Width == -1) || 
          (rectCell.Height == -1)) {
        SetError(ErrorNo.IndexRange);
        return;
      }
 
      XlsxDrawValue drawValueS = new XlsxDrawValue();
      if (!String.IsNullOrEmpty(imageName)) {
        // A name for which CheckImageName returns true is refused with ExpDefInvalid; with no
        // name, drawValueS.name keeps its default.
        if (xlsxSheetData.CheckImageName(imageName)) {
          SetError(ErrorNo.ExpDefInvalid);
          return; 
        }
        drawValueS.name = imageName;
      }
 
      // The color is masked to 24 bits and printed as six upper-case hex digits, so 0x00FF00
      // becomes "00FF00".
      string hexColor = String.Format("{0,0:X6}", drawValue.lineColor & 0xFFFFFF);
 
      drawValueS.ln.solidFill.srgbClr_val = hexColor;
      drawValueS.ln.w = drawValue.lineWeight;
 
      // The low nibble of lineStyle minus one indexes the dash names, so style 1 picks index 0;
      // the high bits, shifted right by 4, select the compound line type below.
      drawValueS.ln.prstDash = ST_PresetLineDashValues.GetName((drawValue.lineStyle & 0xf) - 1);
      //破線の場合は、プロパティ形式を変更
      if ((drawValue.lineStyle & 0xf) == 10) {
        drawValueS.ln.prstDash = ST_PresetLineDashValues.GetName(1);
        drawValueS.ln.cap = ST_LineCapValues.GetName(2);
      }
      //線の種類
      drawValueS.ln.cmpd = drawValue.lineStyle >> 4;
      drawValueS.ln.isNoFill = drawValue.islnNoFill;
 
      //イメージ配置
      bool isSheet = SetShapePosition(xlsxSheetData,
                                      ref drawValueS,
                                      rectCell,
                                      sxOffset, syOffset,
                                      exOffset, eyOffset,
                                      width, height);
      if (!isSheet) {
        SetError(ErrorNo.ExpDefInvalid);
        return;
      }
 
      // rowOffset moves both anchors by the same number of rows after placement, so the picture
      // keeps its height.
      drawValueS.from.row += rowOffset;
      drawValueS.to.row += rowOffset;
 
      drawValueS.ShapeType = ST_ShapeType.GetIndex("rect");
      drawValueS.DrawType = XlsxDrawType.Picture;
      drawValueS.fileName = fileName;
 
      // CreateDrawData is the only step that adds the drawing; every earlier return leaves the
      // sheet unchanged.
      xlsxSheetData.CreateDrawData(drawValueS, -1);
    }
 
    /// <summary>
    /// Returns null when the book is invalid or has no current sheet; otherwise it returns what the
    /// sheet's ImageNames gives.
    /// </summary>
    public string[] ImageNames()
    {
      if (false == IsValid()) {
        return null;
      }
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return null;
      }
 
      return xlsxBookInfo.xlsxSheetData.ImageNames();
    }
 
    /// <summary>
    /// Removes the named picture from the current sheet; an empty name returns silently, an unknown
    /// one sets ExpNameNot.
    /// </summary>
    public void DeleteImage(string name)
    {
      if (false == IsValid()) {
        return;
      }
 
      if (String.IsNullOrEmpty(name)) {
        return;
      }
 
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return;
      }
 
      ErrorNo errorNo = ErrorNo.Normal;
      if (!xlsxBookInfo.xlsxSheetData.DeleteImage(name)) {
        errorNo = ErrorNo.ExpNameNot;
      }
 
      SetError(errorNo);
    }
 
    /// <summary>
    /// Adds a line shape of the given shapeType, with the line settings of AddImage plus arrowheads
    /// at both ends.
    /// </summary>
    public void AddLine(int shapeType,
                        int sxOffset,
                        int syOffset,
                        int exOffset,
                        int eyOffset,
                        int width,
                        int height,
                        DrawValue drawValue,
                        int rowOffset)
    {
      if (false == IsValid()) {
        return;
      }
 
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return;
      }
 
      Rectangle rectCell = GetCellScope();
      if ((rectCell.X == -1) || 
          (rectCell.Y == -1) || 
          (rectCell.Width == -1) || 
          (rectCell.Height == -1)) {
        SetError(ErrorNo.IndexRange);
        return;
      }
 
      XlsxDrawValue drawValueS = new XlsxDrawValue();
 
      string hexColor = String.Format("{0,0:X6}", drawValue.lineColor & 0xFFFFFF);
 
      drawValueS.ln.solidFill.srgbClr_val = hexColor;
      drawValueS.ln.w = drawValue.lineWeight;
 
      drawValueS.ln.prstDash = ST_PresetLineDashValues.GetName((drawValue.lineStyle & 0xf) - 1);
      //破線の場合は、プロパティ形式を変更
      if ((drawValue.lineStyle & 0xf) == 10) {
        drawValueS.ln.prstDash = ST_PresetLineDashValues.GetName(1);
        drawValueS.ln.cap = ST_LineCapValues.GetName(2);   //丸
      }
      //線の種類
      drawValueS.ln.cmpd = drawValue.lineStyle >> 4;
      drawValueS.ln.isNoFill = drawValue.islnNoFill;
 
      //線の始点と終点
      drawValueS.ln.headEnd_type = ST_LineEndTypes.GetName(drawValue.arrowTypeS & 0xf);
      drawValueS.ln.headEnd_len = ST_LineEndSizes.GetName((drawValue.arrowTypeS & 0xc0) >> 6);
      drawValueS.ln.headEnd_w = ST_LineEndSizes.GetName((drawValue.arrowTypeS & 0x30) >> 4);
 
      // The tail end of the line is decoded from arrowTypeE in the same way as the head end from
      // arrowTypeS.
      drawValueS.ln.tailEnd_type = ST_LineEndTypes.GetName(drawValue.arrowTypeE & 0xf);
      drawValueS.ln.tailEnd_len = ST_LineEndSizes.GetName((drawValue.arrowTypeE & 0xc0) >> 6);
      drawValueS.ln.tailEnd_w = ST_LineEndSizes.GetName((drawValue.arrowTypeE & 0x30) >> 4);
 
      //終点位置
      bool isSheet = SetShapePosition(xlsxBookInfo.xlsxSheetData,
                                      ref drawValueS,
                                      rectCell,
                                      sxOffset, syOffset,
                                      exOffset, eyOffset,
                                      width, height);
      if (!isSheet) {
        SetError(ErrorNo.ExpDefInvalid);
        return;
      }
 
      drawValueS.from.row += rowOffset;
      drawValueS.to.row += rowOffset;
 
      drawValueS.ShapeType = shapeType;
      drawValueS.DrawType = XlsxDrawType.Shape;
      xlsxBookInfo.xlsxSheetData.CreateDrawData(drawValueS, -1);
    }
 
    /// <summary>
    /// Like AddLine but with no arrowheads, and with a solid fill color and a no-fill flag for the
    /// shape body as well as for its outline.
    /// </summary>
    public void AddShape(int shapeType,
                        int sxOffset,
                        int syOffset,
                        int exOffset,
                        int eyOffset,
                        int width,
                        int height,
                        DrawValue drawValue,
                        int rowOffset)
    {
      if (false == IsValid()) {
        return;
      }
 
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return;
      }
 
      Rectangle rectCell = GetCellScope();
      if ((rectCell.X == -1) || 
          (rectCell.Y == -1) || 
          (rectCell.Width == -1) || 
          (rectCell.Height == -1)) {
        SetError(ErrorNo.IndexRange);
        return;
      }
 
      XlsxDrawValue drawValueS = new XlsxDrawValue();
 
      string hexColor = String.Format("{0,0:X6}", drawValue.lineColor & 0xFFFFFF);
 
      drawValueS.ln.solidFill.srgbClr_val = hexColor;
      drawValueS.ln.w = drawValue.lineWeight;
 
      drawValueS.ln.prstDash = ST_PresetLineDashValues.GetName((drawValue.lineStyle & 0xf) - 1);
      //破線の場合は、プロパティ形式を変更
      if ((drawValue.lineStyle & 0xf) == 10) {
        drawValueS.ln.prstDash = ST_PresetLineDashValues.GetName(1);
        drawValueS.ln.cap = ST_LineCapValues.GetName(2);   //丸
      }
      //線の種類
      drawValueS.ln.cmpd = drawValue.lineStyle >> 4;
      drawValueS.ln.isNoFill = drawValue.islnNoFill;
 
      //塗りつぶし設定
      hexColor = String.Format("{0,0:X6}", drawValue.fillColor & 0xFFFFFF);
      drawValueS.solidFill.srgbClr_val = hexColor;
      drawValueS.isNoFill = drawValue.isNoFill;
 
      //終点位置
      bool isSheet = SetShapePosition(xlsxBookInfo.xlsxSheetData,
                                      ref drawValueS,
                                      rectCell,
                                      sxOffset, syOffset,
                                      exOffset, eyOffset,
                                      width, height);
      if (!isSheet) {
        SetError(ErrorNo.ExpDefInvalid);
        return;
      }
 
      drawValueS.from.row += rowOffset;
      drawValueS.to.row += rowOffset;
 
      drawValueS.ShapeType = shapeType;
      drawValueS.DrawType = XlsxDrawType.Shape;
      xlsxBookInfo.xlsxSheetData.CreateDrawData(drawValueS, -1);
    }
 
    /// <summary>
    /// Like AddShape but also fills the shape's text body with font, color, style, alignment and
    /// text, and marks the drawing as a text box.
    /// </summary>
    public void AddTextBox(int shapeType,
                           string text,
                           int sxOffset,
                           int syOffset,
                           int exOffset,
                           int eyOffset,
                           int width,
                           int height,
                           DrawValue drawValue,
                           int rowOffset)
    {
      if (false == IsValid()) {
        return;
      }
 
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return;
      }
 
      Rectangle rectCell = GetCellScope();
      if ((rectCell.X == -1) || 
          (rectCell.Y == -1) || 
          (rectCell.Width == -1) || 
          (rectCell.Height == -1)) {
        SetError(ErrorNo.IndexRange);
        return;
      }
 
      XlsxDrawValue drawValueS = new XlsxDrawValue();
 
      string hexColor = String.Format("{0,0:X6}", drawValue.lineColor & 0xFFFFFF);
 
      drawValueS.ln.solidFill.srgbClr_val = hexColor;
      drawValueS.ln.w = drawValue.lineWeight;
 
      drawValueS.ln.prstDash = ST_PresetLineDashValues.GetName((drawValue.lineStyle & 0xf) - 1);
      //破線の場合は、プロパティ形式を変更
      if ((drawValue.lineStyle & 0xf) == 10) {
        drawValueS.ln.prstDash = ST_PresetLineDashValues.GetName(1);
        drawValueS.ln.cap = ST_LineCapValues.GetName(2);   //丸
      }
      //線の種類
      drawValueS.ln.cmpd = drawValue.lineStyle >> 4;
      drawValueS.ln.isNoFill = drawValue.islnNoFill;
 
      //塗りつぶし設定
      hexColor = String.Format("{0,0:X6}", drawValue.fillColor & 0xFFFFFF);
      drawValueS.solidFill.srgbClr_val = hexColor;
      drawValueS.isNoFill = drawValue.isNoFill;
 
      //フォント情報
      if (!String.IsNullOrEmpty(drawValue.fontName)) {
        drawValueS.txBody.writeStringData.latin.typeface = drawValue.fontName;
        drawValueS.txBody.writeStringData.latin.charset = -128;
        drawValueS.txBody.writeStringData.latin.pitchFamily = 65;
        drawValueS.txBody.writeStringData.ea.typeface = drawValue.fontName;
        drawValueS.txBody.writeStringData.ea.charset = -128;
        drawValueS.txBody.writeStringData.ea.pitchFamily = 65;
      }
      // The size and color of the text are set whether or not a font name is given.
      drawValueS.txBody.writeStringData.sz = drawValue.fontPoint;
      
      hexColor = String.Format("{0,0:X6}", drawValue.fontColor & 0xFFFFFF);
      drawValueS.txBody.writeStringData.rPr_solidFill.srgbClr_val = hexColor;
      
      //太字、イタリック、下線
      if ((drawValue.fontStyle & 1) != 0) {
        drawValueS.txBody.writeStringData.b = 1;
      }
      if ((drawValue.fontStyle & 2) != 0) {
        drawValueS.txBody.writeStringData.i = 1;
      }
      drawValueS.txBody.writeStringData.u = ST_CompoundLine.GetName(drawValue.fontULine);
 
      //テキスト内容
      if (!String.IsNullOrEmpty(text)) {
        drawValueS.txBody.writeStringData.t = text;
      }
 
      drawValueS.txBody.vert = drawValue.textVertical;
 
      drawValueS.txBody.anchor = drawValue.textAnchor;
 
      //文字の配置はシート形式からプロパティ形式に変更
      drawValueS.txBody.writeStringData.align = ST_TextAlignType.GetName(drawValue.textAlign);
 
      //終点位置
      bool isSheet = SetShapePosition(xlsxBookInfo.xlsxSheetData,
                                      ref drawValueS,
                                      rectCell,
                                      sxOffset, syOffset,
                                      exOffset, eyOffset,
                                      width, height);
      if (!isSheet) {
        SetError(ErrorNo.ExpDefInvalid);
        return;
      }
 
      drawValueS.from.row += rowOffset;
      drawValueS.to.row += rowOffset;
 
      // isTextBox is what marks this drawing apart from the plain shapes built by AddShape.
      drawValueS.isTextBox = true;
      drawValueS.ShapeType = shapeType;
      drawValueS.DrawType = XlsxDrawType.Shape;
      xlsxBookInfo.xlsxSheetData.CreateDrawData(drawValueS, -1);
    }
 
    /// <summary>
    /// Fills attr from the cell format at index xfno; an invalid book or an unknown xfno returns
    /// with attr unchanged and no error set.
    /// </summary>
    public void GetAttr(int xfno, ref CellAttrInfo attr)
    {
      if (false == IsValid()) {
        return;
      }
      CT_xf xf = xlsxBookInfo.xlsxBookData.GetXf(xfno);
      if (xf == null) {
        return;
      }
 
      XFKey xfKey = xf.xfKey;
 
      // The stored horizontal and vertical alignments are one higher than the values returned,
      // except for 0: horizontal 3 gives 2, horizontal 0 stays 0, and vertical 0 gives 2.
      attr.alc = (xfKey.alignmentKey.horizontal == 0 ? (short)xfKey.alignmentKey.horizontal : (short)(xfKey.alignmentKey.horizontal - 1));
      attr.fWrap = (short)xfKey.alignmentKey.wrapText;
      // alcO is 1 only when the text rotation equals _MAX_FORMAT.
      attr.alcO = (xfKey.alignmentKey.textRotation == _MAX_FORMAT ? (short)1 : (short)0);
      attr.trot = (short)xfKey.alignmentKey.textRotation;
      attr.alcV = (xfKey.alignmentKey.vertical == 0 ? (short)2 : (short)(xfKey.alignmentKey.vertical - 1));
      attr.fMergeCell = (short)xfKey.alignmentKey.mergeCell;
      attr.ifmt = (short)xfKey.numFmtId;
      attr.ifnt = (short)xfKey.fontId;
 
      FillKey fillKey = xlsxBookInfo.xlsxBookData.GetFill(xfKey.fillId).fillKey;
 
      // fls is the pattern type minus one; the GetColor flag for the background and foreground
      // colors depends on whether fls is 1.
      attr.fls = (short)(fillKey.attr.patternType - 1);
      attr.icvBack = (int)GetColor(fillKey.attr.bgcol, ((attr.fls == 1) ? false : true));
      attr.icvFore = (int)GetColor(fillKey.attr.fgcol, ((attr.fls == 1) ? true : false));
 
      //(注意)bgcolとfgcolがエクセルと逆になる。
      if (attr.fls == 1) {
        int swtch = attr.icvBack;
        attr.icvBack = attr.icvFore;
        attr.icvFore = swtch;
      }
 
      attr.fShrinkToFit = (short)xfKey.alignmentKey.shrinkToFit;
      // Hidden and locked are first taken from the xf protection element when it is present and
      // valid.
      if (xf.protection != null) {
        if (XlsxBaseAttr.IsValid(xf.protection.hidden)) {
          attr.fHidden = (short)(XlsxBaseAttr.IsTrue(xf.protection.hidden) ? 1 : 0);
        }
        if (XlsxBaseAttr.IsValid(xf.protection.locked)) {
          attr.fLocked = (short)(XlsxBaseAttr.IsTrue(xf.protection.locked) ? 1 : 0);
        }
      }
      attr.cIndent = (short)xfKey.alignmentKey.indent;
      // Border slots are indexed 0 left, 1 right, 2 top, 3 bottom and 4 diagonal; each style
      // number is returned minus one.
      BorderKey borderKey = xlsxBookInfo.xlsxBookData.GetBorder(xfKey.borderId).borderKey;
      attr.icvLeft = (int)GetColor(borderKey.pos[0].col, false);
      attr.dgLeft = (short)(borderKey.pos[0].styleNo - 1);
      attr.icvTop = (int)GetColor(borderKey.pos[2].col, false);
      attr.dgTop = (short)(borderKey.pos[2].styleNo - 1);
      attr.icvRight = (int)GetColor(borderKey.pos[1].col, false);
      attr.dgRight = (short)(borderKey.pos[1].styleNo - 1);
      attr.icvBottom = (int)GetColor(borderKey.pos[3].col, false);
      attr.dgBottom = (short)(borderKey.pos[3].styleNo - 1);
      attr.icvDiag = (int)GetColor(borderKey.pos[4].col, false);
      attr.dgDiag = (short)(borderKey.pos[4].styleNo - 1);
      attr.grbitDiag = (short)borderKey.diagonal;
      // These two lines always run last, so fLocked and fHidden end up holding protectionKey
      // values, whatever the protection block above set.
      attr.fLocked = (short)xfKey.protectionKey.locked;
      attr.fHidden = (short)xfKey.protectionKey.hidden;
    }
 
    /// <summary>
    /// Returns paper size, scale, orientation and resolution of the current sheet's page setup; the
    /// fit width read along with them is discarded.
    /// </summary>
    public void GetPageMode2(ref int paperSize, ref int scale, ref int orientation, ref int resolution)
    {
      if (false == IsValid()) {
        return;
      }
 
      if (xlsxBookInfo.xlsxSheetData == null) {
        SetError(ErrorNo.ErrorRange);
        return;
      }
 
      int fitWidth = -1;
      xlsxBookInfo.xlsxSheetData.GetPageSetup(ref paperSize,
                                              ref scale,
                                              ref orientation,
                                              ref fitWidth);
      // A value of -1 from GetPageSetup means it was not set, so fixed defaults are substituted:
      // paper size 9, scale 100 and orientation 2.
      if (paperSize == -1) {
        paperSize = 9;
      }
      if (scale == -1) {
        scale = 100;
      }
      if (orientation == -1) {
        orientation = 2;
      }
      XlsxPrinterSettingsBin xlsxPrinterSettingsBin = new XlsxPrinterSettingsBin();
      xlsxBookInfo.xlsxSheetData.GetPrinterSettingsBin(ref xlsxPrinterSettingsBin);
      // resolution is only assigned when printer settings are present; otherwise it keeps the
      // value the caller passed in.
      if (xlsxPrinterSettingsBin.size != 0) {
        byte[] work = new byte[2] {0, 0};
        // Two bytes at offset 90 of the printer settings blob are copied out and read as a 16-bit
        // integer in the machine's byte order.
        Array.Copy(xlsxPrinterSettingsBin.data, 90, work, 0, 2);
        resolution = BitConverter.ToInt16(work, 0);
      }
    }
  }
}
