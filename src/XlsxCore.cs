/*
 * Holds the state of one open spreadsheet workbook and exposes it through properties. Almost every
 * member first calls IsValid, which needs the key passed to the constructor to match and book data
 * to be loaded; failures are recorded through SetError into errorNo instead of being thrown. Cell
 * members take the address held in cellString and turn it into a Rectangle with CellToPosition. If
 * the address names a variable, its offsets come from GetVarIndexPosition and GetVarNameDef.
 * Setters then loop over each address returned in refStr. A static constructor creates one named
 * mutex per process, and Dispose closes any open book and releases its data and zip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

using JalvoRia.Xlsx;

namespace JalvoRia.ExcelCreator.Xlsx
{
    public partial class XlsxCore : IDisposable
    {
        #region Enum, 構造体, 定数 定義

        /// <summary>
        /// Set by Dispose(bool) on its first run, so a second Dispose call does nothing.
        /// </summary>
        protected bool disposed;

        /// <summary>
        /// Win32 API の関数インポート
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GlobalLock")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll", EntryPoint = "GlobalUnlock")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll", EntryPoint = "GlobalFree")]
        private static extern IntPtr GlobalFree(IntPtr hMem);
        
        /// <summary>
        /// DC_PAPERNAMES and DC_PAPERS are capability selectors for this Win32 call: one requests
        /// paper names, the other paper identifiers.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DeviceCapabilities")]
        private static extern int DeviceCapabilities(string device, string port, int capability, IntPtr outputBuffer, IntPtr deviceMode);
        private const int DC_PAPERNAMES =16;
        private const int DC_PAPERS =2;

        /// <summary>
        /// パスの最大長
        /// </summary>
        private const int _MAX_PATH = 260;
        private const int _MAX_FNAME = 256;
        /// <summary>
        /// 最大シート数
        /// </summary>
        private const int _SHEET_MAX = 3;
        /// <summary>
        /// 不正アクセス
        /// </summary>
        private const int _ERROR_OPEN = -1;
        /// <summary>
        /// キーワードの最大長
        /// </summary>
        private const int _MAX_KEYWORD = 64;
        /// <summary>
        /// Mutex Lock 最大待ち時間
        /// 5秒
        /// </summary>
        private const int _MUTEX_WAIT_MSEC = 5 * 1000;
        /// <summary>
        /// 最大セル位置
        /// </summary>
        private const int _MAX_CELL_POSITION = (256);
        /// <summary>
        /// 最大行
        /// </summary>
        private const int _MAX_ROW = 1048576 - 1;
        /// <summary>
        /// 最大列
        /// </summary>
        private const int _MAX_COLUMN = 16384 -1;
        
        /// <summary>
        /// 書式定義の最大値
        /// </summary>
        private const int _MAX_FORMAT = 255;
        /// <summary>
        /// コンポーネントキー
        /// </summary>
        private const int _COMPONENT_KEY = 800912677;
        // 色パレットの最大値
        private const int _MAX_PALETTE = 64;
        // 標準定義書式の最大値
        private const int _MAX_BUILTINFMT = 58;

        /// <summary>
        /// Address text that ColWidth, RowHeight, Str and Long pass to CellToPosition. Initialize
        /// resets it to an empty string.
        /// </summary>
        private string cellString;
        /// <summary>
        /// Initialize resets this to CellMode.Cell.
        /// </summary>
        private CellMode cellMode;
        private VarInsertMode insertMode;
        VarNameMode varNameMode;
        /// <summary>
        /// Every field starts at -1, the same sentinel as _ERROR_OPEN, and Initialize restores that
        /// value.
        /// </summary>
        private System.Drawing.Rectangle cellRectangle = new Rectangle(-1,-1,-1,-1);

        // 処理対象Excel Book情報
        private XlsxBookInfo xlsxBookInfo;

        // 操作するExcel Book情報
        private XlsxBookInfo workBookInfo;

        /// <summary>
        /// Default keyword. The Keyword setter replaces it only with a non-empty value of at most
        /// _MAX_KEYWORD characters.
        /// </summary>
        private string keyword = "**";
        private bool clearVarNameFlg = true;
        /// <summary>
        /// Last status written by SetError and read through the ErrorNo property. Initialize(true)
        /// clears it.
        /// </summary>
        ErrorNo errorNo;
        /// <summary>
        /// Static, so every instance in the process shares it. It stays null if the static
        /// constructor catches UnauthorizedAccessException or ApplicationException.
        /// </summary>
        static Mutex mutex;
        DoubleCellValueMode doubleCellValueMode;
        /// <summary>
        /// Stays null until the TemporaryPath setter accepts a value.
        /// </summary>
        string temporaryPath = null;

        /// <summary>
        /// Stays 0 unless the constructor receives _COMPONENT_KEY. IsValid compares it, so an
        /// instance built with any other key fails every guarded member.
        /// </summary>
        int componentKey;
        /// <summary>
        /// Starts at _MUTEX_WAIT_MSEC, which is 5000 milliseconds. The WaitTimeout setter
        /// overwrites it with no range check.
        /// </summary>
        uint waitTimeout = _MUTEX_WAIT_MSEC;

        int defaultColWidth;
        int defaultCharWidth;

        private Color[] colorPalettes;
        /// <summary>
        /// When this is StreamMode.INCREMENT, the cell properties refuse variable-name addresses
        /// with ILLEGAL_MODE.
        /// </summary>
        StreamMode streamMode;

        // プロセス単位の Mutex を生成
        static XlsxCore()
        {
            bool createdNew = false;
            // The name joins a fixed prefix with the current process id, so instances in one
            // process share this mutex while other processes get their own.
            string mutexName = string.Format("XlsxCore8C{0}", Process.GetCurrentProcess().Id);
            try{
                MutexSecurity mutexSecurity = new MutexSecurity();
                // Gives the Everyone group (WorldSid) Modify and Synchronize rights, so code under
                // another identity can still wait on and release the mutex.
                MutexAccessRule accessRule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.Modify | MutexRights.Synchronize, AccessControlType.Allow);
                mutexSecurity.AddAccessRule(accessRule);
                // Created without initial ownership; callers must acquire it before it protects
                // anything.
                mutex = MutexAcl.Create(false, mutexName, out createdNew, mutexSecurity);
            }
            catch(NotSupportedException){
                // Where ACL-based creation throws NotSupportedException, this falls back to a
                // plain named mutex with the same name and no explicit security.
                mutex = new Mutex(false, mutexName);
            }
            catch(UnauthorizedAccessException){
            }
            catch(ApplicationException){
            }
        }

        /// <summary>
        /// リソースの解放。
        /// </summary>
        public void Dispose()
        {
            // Passing true lets Dispose(bool) release the book. SuppressFinalize then tells the
            // garbage collector that no finalizer run is needed for this object.
            this.Dispose(true/*disposing-explicitly*/);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose メソッド
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
			// Guards against a second disposal, which would otherwise close and release the same
			// book again.
			if(! this.disposed){
                // Only explicit disposal touches the book info. With disposing false, only the
                // flag is set.
                if (disposing && workBookInfo != null) {
                    if(workBookInfo.openMode != OpenMode.NotOpen){
                        // The book is closed only while openMode shows it open; a book that was
                        // never opened skips straight to release.
                        CloseBook(false, workBookInfo);
                    }
                    // Disposes the book data and the zip, then resets every field through
                    // InitBookInfo. If xlsxBookInfo still refers to this same object, its
                    // xlsxBookData is now null, so IsValid rejects later calls.
                    TermBookInfo(workBookInfo);
                    workBookInfo = null;
                }
                disposed = true;
            }
        }
        
        // コンストラクタ
        public XlsxCore(int setKey)
        {
            // ExcelCreatorであれば動作
            if(setKey != _COMPONENT_KEY){
                // With a wrong key, componentKey stays 0 and both book-info fields stay null, so
                // every member that calls IsValid reports NOT_EXISTS_BOOK.
                return;
            }

            componentKey = setKey;
            // workBookInfo and xlsxBookInfo are given the same object. InitBookInfo leaves it with
            // openMode NotOpen, no book data and an 11-point default font.
            workBookInfo = new XlsxBookInfo();
            InitBookInfo(workBookInfo);  // リソースの取得
            xlsxBookInfo = workBookInfo;
        }
                
        // 最大待ち時間設定
        public uint WaitTimeout{
            set{
                // Stored as given, in milliseconds.
                waitTimeout = value;
            }
        }

        // Stream Mode 設定
        public StreamMode StreamMode{
            set{
                streamMode = value;
            }
        }

        public ErrorNo ErrorNo{
            // Returns the status from the most recent SetError. Many getters also set it, for
            // example through IsValid when no book is loaded.
            get{return errorNo;}
        }

        // 倍精度浮動小数点数型のセル値の格納方法
        public DoubleCellValueMode DoubleCellValueMode{
            set{
                doubleCellValueMode = value;
            }
        }

        // オープンしているファイル名
        // シートが無い場合はEmptyを返却
        public string OpenFileName{
            get{
                // With no sheet selected, returns an empty string and records SHIET_NOT_EXIST
                // instead of returning the stored file name.
                if(xlsxBookInfo.xlsxSheetData==null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return "";
                }
                return xlsxBookInfo.fileName;
            }
        }

        public bool IsStream{
            get{
                // True exactly when the book info holds an output stream.
                if(xlsxBookInfo.outStream != null){
                    return true;
                }
                return false;
            }
        }
            
        // キーワード
        public string Keyword{
            set{
                // Null or empty input is ignored without touching the error code.
                if(string.IsNullOrEmpty(value)){
                    return;
                }
                // For example, a 65-character keyword is rejected and the previous keyword stays
                // in place.
                if(value.Length > _MAX_KEYWORD){
                    SetError(ErrorNo.ILLEGAL_FUNCTION_CALL);
                    return;
                }
                // Stored before the book check, so the instance keeps the value even if no book is
                // open.
                keyword = value;
                // When no book is loaded, IsValid records NOT_EXISTS_BOOK, so this branch leaves
                // that error code even though the keyword was stored.
                if(IsValid()){
                    xlsxBookInfo.xlsxBookData.SetKeyword(keyword);
                }
                else{
                    // オープンしていないときは共通のキーワードとして格納
                    if(varNameMode == VarNameMode.KEYWORD){
                        // Without an open book, the keyword becomes the shared default only in
                        // KEYWORD mode; in other modes it is kept in the field alone.
                        JalvoRia.Xlsx.XlsxBookData.SetSharedKeyword(keyword);
                    }
                }
            }
        }

        // 挿入方法
        public VarInsertMode VarInsertMode{
            set{
                // Kept in the field first; it is passed on as the enum's integer value to the open
                // book or, in KEYWORD mode, to the shared setting.
                insertMode = value;
                if(IsValid()){
                    xlsxBookInfo.xlsxBookData.SetInsertMode((int)(value));
                }
                else{
                    // オープンしていないときは共通の挿入モードとして格納
                    if(varNameMode == VarNameMode.KEYWORD){
                        JalvoRia.Xlsx.XlsxBookData.SetSharedInsertMode((int)(value));
                    }
                }
            }
        }

        // セル値の渡し方
        public VarNameMode VarNameMode{
            // Only stored here. The Keyword and VarInsertMode setters read it to decide whether to
            // update the shared settings.
            set{varNameMode=value;}
        }

        // 計算式の結果値の再計算
        public bool InitFormulaAnswer{
            set{
                if(!IsValid()){
                    return;
                }
                // Ignored when no book is loaded; only IsValid's error is recorded.
                xlsxBookInfo.initFormulaAnswer = value;
            }
        }

        // ブック読み込み時に全ての数式を再計算
        public bool FullCalcOnload{
            set{
                if(!IsValid()){
                    return;
                }
                // Ignored when no book is loaded; only IsValid's error is recorded.
                xlsxBookInfo.fullCalcOnLoad = value;
            }
        }

        // 画像ファイルを削除しないモード
        public bool ImageFileNonDeleteMode{
            set{
                if(! IsValid()){
                    return;
                }
                // Passed straight to the book data once a book is loaded.
                xlsxBookInfo.xlsxBookData.SetImageFileNonDeleteMode(value);
            }
        }

        // シートの表示状態
        public bool IsVisibleSheet{
            get{
                if(! IsValid()){
                    // Every failure path returns true, so a caller cannot tell "visible" from "no
                    // book" without checking ErrorNo.
                    return true;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return true;
                }

                // 非表示状態の判定
                string sheetState = xlsxBookInfo.xlsxSheetData.GetSheetState();
                if(sheetState != null){
                    // Both hidden states are compared case-insensitively; a null state or any
                    // other value counts as visible.
                    if(string.Compare("hidden", sheetState, true) == 0 || string.Compare("veryHidden", sheetState, true) == 0 ){
                        return false;
                    }
                    
                }
                return true;
            }
        }

        // シートの保護状態
        public bool IsProtectedSheet{
            get{
                if(! IsValid()){
                    // Unlike IsVisibleSheet, the error paths here report the sheet as protected
                    // (true).
                    return true;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return true;
                }
                return xlsxBookInfo.xlsxSheetData.GetProtectedSheet();
            }
        }

        // TEMPフォルダ変更
        public string TemporaryPath{
            set{
               // Empty input is ignored. Longer than _MAX_PATH (260) characters is rejected; the
               // path is not checked for existence.
               if(string.IsNullOrEmpty(value)){
                   return;
               }
               if(value.Length > _MAX_PATH){
                   SetError(ErrorNo.ILLEGAL_FUNCTION_CALL);
                   return;
               }
               temporaryPath = value;
               return;
            }
        }

        // 参照先のシートの変更有無
        public bool ChangeRefSheetAddress{
            get{
                if(! IsValid()){
                    // Without a book this returns false, but without a selected sheet it returns
                    // true; both cases also record an error.
                    return false;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return true;
                }
                return xlsxBookInfo.xlsxSheetData.GetChangeRefSheetFlg();
            }

            set{
                if(! IsValid()){
                    return;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }
                // Applies to the currently selected sheet only.
                xlsxBookInfo.xlsxSheetData.SetChangeRefSheetFlg(value);
                return;
            }            
        }

        // ブックが持つ名前のアドレスの変更有無
        public bool ChangeNameAddressMode{
            get{
                if(! IsValid()){
                    // The flag is book-level, yet the getter still requires a selected sheet; the
                    // setter below needs only a loaded book.
                    return false;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return true;
                }
                return xlsxBookInfo.xlsxBookData.isChangeName;
            }
            
            set{
                if(! IsValid()){
                    return;
                }
                xlsxBookInfo.xlsxBookData.isChangeName = value;
                return;
            }
        }

        // 指定SheetNoに対応するSheet選択
        public int SheetNo{
            set{
                if(! IsValid()){
                    return;
                }
                // Negative numbers are rejected before SelectSheet is asked.
                if(value < 0){
                    SetError(ErrorNo.ILLEGAL_FUNCTION_CALL);
                    return;
                }
                XlsxSheetData xlsxSheetData  = xlsxBookInfo.xlsxBookData.SelectSheet(value);
                if(xlsxSheetData == null){
                    // If SelectSheet finds no sheet, sheetNo and xlsxSheetData keep their previous
                    // selection.
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }
                // sheetNo and xlsxSheetData are updated together so that later cell members
                // operate on the sheet just chosen; on success the error code is cleared.
                xlsxBookInfo.sheetNo = value;
                xlsxBookInfo.xlsxSheetData = xlsxSheetData;
                SetError(ErrorNo.NONE);
                return;
            }
        }

        // Sheet名
        public string SheetName{
            get{
                if(! IsValid()){
                    return "";
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return "";
                }

                // Reads the name of the currently selected sheet.
                return xlsxBookInfo.xlsxSheetData.GetSheetName();
            }

            set{
                if(! IsValid()){
                    return;
                }
                if(string.IsNullOrEmpty(value)){
                    return;
                }
                // Names longer than 31 characters are rejected; empty input was already ignored
                // silently.
                if(value.Length > 31){
                    SetError(ErrorNo.ILLEGAL_FUNCTION_CALL);
                    return;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }

                xlsxBookInfo.xlsxSheetData.SetSheetName(value);
                return;
            }
        }

        // シート数
        public int SheetCount{
            get{
                if(! IsValid()){
                    // Returns _ERROR_OPEN (-1) when no book is loaded.
                    return _ERROR_OPEN;
                }
                return xlsxBookInfo.xlsxBookData.GetSheetCount();
            }
        }

        // アクティブ シート
        public int ActiveSheet{
            get{
                if(! IsValid()){
                    // Returns _ERROR_OPEN (-1) when no book is loaded.
                    return _ERROR_OPEN;
                }
                return xlsxBookInfo.xlsxBookData.GetActiveSheet();
            }
            set{
                if(! IsValid()){
                    return;
                }
                // SelectSheet is used here only to check the index and read its tab state; sheetNo
                // and xlsxSheetData are left unchanged.
                XlsxSheetData xlsxSheetData  = xlsxBookInfo.xlsxBookData.SelectSheet(value);
                if(xlsxSheetData == null){
                    SetError(ErrorNo.ILLEGAL_FUNCTION_CALL);
                    return;
                }
                // アクティブ シートのタブが複数選ばれている場合の対応
                if(! xlsxSheetData.GetTabSelected() && xlsxBookInfo.xlsxBookData.GetActiveSheet() != value){
                    int sheetCount = xlsxBookInfo.xlsxBookData.GetSheetCount();
                    for(int sheetIndex=0; sheetIndex<sheetCount; sheetIndex++){
                        xlsxSheetData  = xlsxBookInfo.xlsxBookData.SelectSheet(sheetIndex);
                        if(xlsxSheetData != null && xlsxSheetData.GetTabSelected()){
                            xlsxSheetData.SetTabSelected(false);
                        }
                    }
                 }
                
                // The result of SetActiveSheet alone decides between NONE and
                // ILLEGAL_FUNCTION_CALL.
                if(xlsxBookInfo.xlsxBookData.SetActiveSheet(value)){
                    SetError(ErrorNo.NONE);
                    return;
                }
                SetError(ErrorNo.ILLEGAL_FUNCTION_CALL);
                return;
            }
        }

        // タブ選択
        public bool TabSelected{
            set{
                if(! IsValid()){
                    return;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }
                // A refused change records ILLEGAL_FUNCTION_CALL; success leaves the earlier error
                // code untouched.
                if(!xlsxBookInfo.xlsxSheetData.SetTabSelected(value)){
                    SetError(ErrorNo.ILLEGAL_FUNCTION_CALL);
                    return;
                }
                return;
            }
        }
        
        // 書き込みに使用するフォント名
        public string DefaultFontName{
            get{
                if(! IsValid()){
                    return "";
                }
                string fontName = null;
                double fontSize = 0;
                // Returns whatever GetDefaultFont puts in fontName, which stays null if nothing is
                // filled in.
                bool result = xlsxBookInfo.xlsxBookData.GetDefaultFont(ref fontName, ref fontSize);
                return fontName;
            }
            set{

                if(! IsValid()){
                    return;
                }
                if(string.IsNullOrEmpty(value)){
                    return;
                }
                // Names longer than 32 characters are rejected.
                if(value.Length > 32){
                    SetError(ErrorNo.ILLEGAL_FUNCTION_CALL);
                    return;
                }
                // Passes 0.0 as the size, mirroring DefaultFontPoint, which passes a null name
                // through the same call.
                xlsxBookInfo.xlsxBookData.SetDefaultFont(value, 0.0d);
                xlsxBookInfo.defaultFontName = value;
                // Zeroes the cached column and character widths so they are not reused after the
                // font changes; only the row height is recomputed here.
                xlsxBookInfo.defaultColWidth = 0;
                xlsxBookInfo.defaultCharWidth = 0;
                SetDefaultRowHeight();
                return;
            }
        }

        // 書き込みに使用するフォントポイント
        public double DefaultFontPoint{
            get{
                if(! IsValid()){
                    return _ERROR_OPEN;
                }
                string fontName = null;
                double fontSize = 0;
                // Returns the size GetDefaultFont fills in, or 0 if it leaves fontSize unchanged.
                bool result = xlsxBookInfo.xlsxBookData.GetDefaultFont(ref fontName, ref fontSize);
                return fontSize;
            }
            set{
                if(! IsValid()){
                    return;
                }
                // Accepts 1 to 409 points inclusive; 0.5 or 410 is rejected.
                if(value < 1.0d || value > 409.0d){
                    SetError(ErrorNo.ILLEGAL_FUNCTION_CALL);
                    return;
                }
                xlsxBookInfo.xlsxBookData.SetDefaultFont(null, value);
                // Caches the point size, clears the cached widths, then recomputes the default
                // width before the row height.
                xlsxBookInfo.defaultFontPoint = value;
                xlsxBookInfo.defaultColWidth = 0;
                xlsxBookInfo.defaultCharWidth = 0;
                SetDefaultWidth();
                SetDefaultRowHeight();
                return;
            }
        }

        // シートのグリットの状態
        public bool ModeGrid{
            set{
                if(! IsValid()){
                    return;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }
                ErrorNo error = ErrorNo.NONE;
                // Any outcome resets the error code: NONE on success, ILLEGAL_FUNCTION_CALL if the
                // sheet refuses.
                if(! xlsxBookInfo.xlsxSheetData.SetShowGridLines(value)){
                    error = ErrorNo.ILLEGAL_FUNCTION_CALL;
                }
                SetError(error);
                return;
            }
        }

        // シートのズーム
        public int Zoom{
            set{
                if(! IsValid()){
                    return;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }
                ErrorNo error = ErrorNo.NONE;
                // The zoom range is not checked here; SetZoom decides, and a refusal becomes
                // ILLEGAL_FUNCTION_CALL.
                if(! xlsxBookInfo.xlsxSheetData.SetZoom(value)){
                    error = ErrorNo.ILLEGAL_FUNCTION_CALL;
                }
                SetError(error);
                return;
            }
        }

        // ヘッダ・フッタの自動挿入モード 
        public HeaderFooterMode HeaderFooterMode{
            set{
                // Unlike the other sheet setters, only the selected sheet is checked here, and the
                // enum is passed as its integer value.
                if (xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }
                xlsxBookInfo.xlsxSheetData.SetHeaderFooterMode((int)value);
            }
        }

        // 0の表示制御
        public bool IsDspZeros{
            get{
                if(! IsValid()){
                    // Both error paths return true.
                    return true;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return true;
                }
                return xlsxBookInfo.xlsxSheetData.GetShowZeros();
            }
        }
        
        // 指定セルの列幅
        public double ColWidth{
            get{
                if(! IsValid()){
                    return 0.0d;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return 0.0d;
                }
                string cellAddress = cellString;
                string refStr = null;
                string varName = "";
                // Only the first rectangle matters here; a remaining address list left in refStr
                // is not followed.
                Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, cellAddress, ref refStr, ref varName);
                // 変数名の場合は変数の位置を加算
                if(!String.IsNullOrEmpty(varName)){
                    // ストリームモードの禁止
                    if(streamMode == StreamMode.INCREMENT){
                        SetError(ErrorNo.ILLEGAL_MODE);
                        return 0.0d;
                    }

                    int varIndex= _ERROR_OPEN;
                    int singleVarCount = _ERROR_OPEN;
                    // For a variable, its first definition is found. The offsets sx and sy are
                    // added only when the definition does not belong to a text box.
                    bool ret = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref varIndex, ref singleVarCount);
                    if(ret){
                        XlsxVarNameDef varDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(varIndex);
                        // 変数がテキストボックスに属しているかどうか
                        if(varDef.txtBoxId == 0 && varDef.txBody == null){
                            rect.X += varDef.sx;
                            rect.Y += varDef.sy;
                        }
                    }
                    
                    // An unknown variable, or one with zero single definitions, records
                    // NO_INSERT_VARIABLE and returns 0.
                    if(!ret || singleVarCount == 0){
                        SetError(ErrorNo.NO_INSERT_VARIABLE);
                        return 0.0d;
                    }
                }
                // Fails only when both coordinates are -1; a partly valid rectangle still reaches
                // GetColWidth.
                if(rect.X == _ERROR_OPEN && rect.Y == _ERROR_OPEN){
                    SetError(ErrorNo.NO_REFERRING_AREA);
                    return 0.0d;
                }
                // Starting at -1 lets the code see when GetColWidth leaves the width unset.
                double width = -1;

                xlsxBookInfo.xlsxSheetData.GetColWidth(rect.X, ref width);
                // A stored width of exactly 0 is returned as is, without the conversion below.
                if(width == 0.0d){
                    return width;
                }
                // A negative result means the column has no width, so the sheet default is read
                // through column -1. If that is negative too, the standard width from
                // GetDefaultColWidth divided by 256 is used.
                if(width < 0.0 ){
                    // 指定列の幅が指定されていなければシートの既定値
                    xlsxBookInfo.xlsxSheetData.GetColWidth(_ERROR_OPEN, ref width);
                    if(width < 0 ){
                        // シートの既定値も無ければ標準の列幅
                        width = GetDefaultColWidth()/256;
                    }
                }
                double returnWidth = width;
                // 1.625以上のときは0.625を引く
                if(width >= 1.625){
                    returnWidth = width - 0.625;
                }
                // 1.625未満の正数は1.625で除す
                else if(width > 0){
                    returnWidth = width / 1.625;
                }
                // 小数点以下2桁に四捨五入
                width = (long)(returnWidth*100 + (width < 0 ? -0.5 : 0.5))/100.0;
                return width;
            }

            set{
                if(! IsValid()){
                    return;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }
                string cellAddress = cellString;
                string refStr = null;
                string varName = "";
                ErrorNo retError = ErrorNo.NONE;
                // CellToPosition may leave the rest of an address list in refStr. Each pass feeds
                // it back as cellAddress until it is empty or a write fails.
                do{
                    if(! string.IsNullOrEmpty(refStr)){
                        cellAddress = refStr;
                    }
                    Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, cellAddress, ref refStr, ref varName);

                    // 変数名
                    if(!String.IsNullOrEmpty(varName)){
                        // ストリームモードの禁止
                        if(streamMode == StreamMode.INCREMENT){
                            SetError(ErrorNo.ILLEGAL_MODE);
                            return;
                        }
                        int varIndex=-1;
                        int singleVarCount = -1;
                        bool ret = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref varIndex, ref singleVarCount);
                        if(ret){
                            XlsxVarNameDef varDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(varIndex);
                            // 変数がテキストボックスに属しているかどうか
                            if(varDef.txtBoxId == 0 && varDef.txBody == null){
                                rect.X += varDef.sx;
                                rect.Y += varDef.sy;
                            }
                        }
                        if(!ret || singleVarCount == 0){
                            SetError(ErrorNo.NO_INSERT_VARIABLE);
                            return;
                        }
                        // Cleared so the next pass starts with an empty name.
                        varName = "";
                    }
                    if(rect.X == _ERROR_OPEN && rect.Y == _ERROR_OPEN){
                        SetError(ErrorNo.NO_REFERRING_AREA);
                        return;
                    }
                    // 範囲指定でなければ単一列
                    if(rect.Width == _ERROR_OPEN){
                        // Width holds the last column index, not a count; -1 means a single
                        // column. For example, X=3 with Width -1 writes column 3 only.
                        rect.Width = rect.X;
                    }
                    // The inverse of the getter. A value of 9 is stored as 9.625, and 0.5 as 0.5 +
                    // 0.3125 = 0.8125. Zero and negative values are stored unchanged.
                    double colWidth = value;
                    // 1以上のときは0.625を足す
                    if(value >= 1.0){
                        colWidth += 0.625;
                    }
                    // 1未満の正数は0.625倍を足す
                    else if(value > 0){
                        colWidth += 0.625*value;
                    }
                        
                    for(int col = rect.X;  col <= rect.Width; col++){
                        // The first column the sheet refuses stops the loop with FILE_WRITE_ERROR,
                        // and the do-while ends too.
                        if(! xlsxBookInfo.xlsxSheetData.SetColWidth(col, colWidth)){
                            retError = ErrorNo.FILE_WRITE_ERROR;
                            break;
                        }
                    }
                }
                while(!string.IsNullOrEmpty(refStr) && retError==ErrorNo.NONE);

                // Success also resets the error code to NONE.
                SetError(retError);
                return;
            }
        }

        // 指定セルの行高
        public double RowHeight{
            get{
                if(! IsValid()){
                    return 0.0d;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return 0.0d;
                }
                string cellAddress = cellString;
                string refStr = null;
                string varName = "";
                // As in the ColWidth getter, only the first rectangle is used, with variable
                // offsets added for definitions outside text boxes.
                Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, cellAddress, ref refStr, ref varName);
                // 変数名の場合は変数の位置を加算
                if(!String.IsNullOrEmpty(varName)){
                    // ストリームモードの禁止
                    if(streamMode == StreamMode.INCREMENT){
                        SetError(ErrorNo.ILLEGAL_MODE);
                        return 0.0d;
                    }

                    int varIndex= _ERROR_OPEN;
                    int singleVarCount = _ERROR_OPEN;
                    bool ret = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref varIndex, ref singleVarCount);
                    if(ret){
                        XlsxVarNameDef varDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(varIndex);
                        // 変数がテキストボックスに属しているかどうか
                        if(varDef.txtBoxId == 0 && varDef.txBody == null){
                            rect.X += varDef.sx;
                            rect.Y += varDef.sy;
                        }
                    }
                    
                    if(!ret || singleVarCount == 0){
                        SetError(ErrorNo.NO_INSERT_VARIABLE);
                        return 0.0d;
                    }
                }

                if(rect.X == _ERROR_OPEN && rect.Y == _ERROR_OPEN){
                    SetError(ErrorNo.NO_REFERRING_AREA);
                    return 0.0d;
                }
                double height = 0;

                xlsxBookInfo.xlsxSheetData.GetRowHeight(rect.Y, ref height);
                // The fallback to the sheet default (row -1) is taken only when GetRowHeight
                // writes exactly -1. Unlike ColWidth, the height is returned without conversion.
                if(height == _ERROR_OPEN && height < 0){
                    xlsxBookInfo.xlsxSheetData.GetRowHeight(_ERROR_OPEN, ref height);
                }
                return height;
            }
            
            set{
                if(! IsValid()){
                    return;
                }
                // Negative heights are rejected before any address is resolved.
                if(value < 0){
                    SetError(ErrorNo.ILLEGAL_FUNCTION_CALL);
                    return;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }
                string cellAddress = cellString;
                string refStr = null;
                string varName = "";
                ErrorNo retError = ErrorNo.NONE;
                do{
                    if(! string.IsNullOrEmpty(refStr)){
                        cellAddress = refStr;
                    }

                    Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, cellAddress, ref refStr, ref varName);

                    if(!String.IsNullOrEmpty(varName)){
                        // ストリームモードの禁止
                        if(streamMode == StreamMode.INCREMENT){
                            SetError(ErrorNo.ILLEGAL_MODE);
                            return;
                        }
                        int varIndex=-1;
                        int singleVarCount = -1;
                        bool ret = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref varIndex, ref singleVarCount);
                        if(ret){
                            XlsxVarNameDef varDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(varIndex);
                            // 変数がテキストボックスに属しているかどうか
                            if(varDef.txtBoxId == 0 && varDef.txBody == null){
                                rect.X += varDef.sx;
                                rect.Y += varDef.sy;
                            }
                        }
                        if(!ret || singleVarCount == 0){
                            SetError(ErrorNo.NO_INSERT_VARIABLE);
                            return;
                        }
                        // Cleared so the next pass of the do-while starts with an empty name.
                        varName = "";
                    }
                    if(rect.X == _ERROR_OPEN && rect.Y == _ERROR_OPEN){
                        SetError(ErrorNo.NO_REFERRING_AREA);
                        return;
                    }
                    // 範囲指定でなければ単一行
                    if(rect.Height == _ERROR_OPEN){
                        // Height holds the last row index; -1 means only row Y. For example, Y=5,
                        // Height=7 writes rows 5, 6 and 7.
                        rect.Height = rect.Y;
                    }

                    for(int row = rect.Y;  row <= rect.Height; row++){
                        // The first failing row stops with FILE_WRITE_ERROR and ends the do-while.
                        if(! xlsxBookInfo.xlsxSheetData.SetRowHeight(row, value)){
                            retError = ErrorNo.FILE_WRITE_ERROR;
                            break;
                        }
                    }
                }
                while(!string.IsNullOrEmpty(refStr) && retError==ErrorNo.NONE);

                SetError(retError);
                return;
            }
        }

        // 指定セルの値の文字列値
        public string Str{
            get{
                if(! IsValid()){
                    return "";
                }

                string retStr = "";
                // シート存在チェック
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return retStr;
                }
                
                string cellAddress = cellString;
                string refStr = null;
                string varName = null;

                // セル位置を座標値に変換
                Rectangle rect= CellToPosition(xlsxBookInfo.xlsxBookData, cellAddress, ref refStr, ref varName);

                // セル取得
                CT_c cell= xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(rect.X, rect.Y);

                // セルが存在しなければ空文字列を返す
                if(cell == null){
                    // A missing cell gives an empty string and leaves the error code unchanged.
                    return retStr;
                }

                // セル内の値を取得
                XlsxCellValue xlsxCellValue = new XlsxCellValue();
                cell.GetCellValue(ref xlsxCellValue);

                try{
                    // Numbers are formatted by Convert.ToString, which uses the current culture,
                    // so the decimal separator of a Double depends on the thread culture.
                    if(xlsxCellValue.valueType == XlsxCellValueType.Int64){
                        retStr = Convert.ToString(xlsxCellValue.i64Val);                        
                    }
                    else if(xlsxCellValue.valueType == XlsxCellValueType.Long){
                        retStr = Convert.ToString(xlsxCellValue.lVal);
                    }
                    else if(xlsxCellValue.valueType == XlsxCellValueType.Double){
                        retStr = Convert.ToString(xlsxCellValue.dblVal);
                    }
                    else if(xlsxCellValue.valueType == XlsxCellValueType.Error){
                        // Booleans share the Error type. An lVal of -1 gives TRUE and 0 gives
                        // FALSE; codes 1 to 7 map to the error literals below, and any other code
                        // gives an empty string.
                        switch(xlsxCellValue.lVal){
                        case -1:
                            retStr = "TRUE";
                            break;
                        case 0:
                            retStr = "FALSE";
                            break;
                        case 1:
                            retStr = "#NULL!";
                            break;
                        case 2:
                            retStr = "#DIV/0!";
                            break;
                        case 3:
                            retStr = "#VALUE!";
                            break;
                        case 4:
                            retStr = "#REF!";
                            break;
                        case 5:
                            retStr = "#NAME?";
                            break;
                        case 6:
                            retStr = "#NUM!";
                            break;
                        case 7:
                            retStr = "#N/A";
                            break;
                        default:
                            retStr = "";
                            break;
                       }
                    }
                    else if(xlsxCellValue.valueType == XlsxCellValueType.String || xlsxCellValue.valueType == XlsxCellValueType.DateString){
                        // Plain and date strings both come from the s field; formula string
                        // results come from strVal.
                        retStr = xlsxCellValue.s;
                    }
                    else if(xlsxCellValue.valueType == XlsxCellValueType.FormulaS){
                        retStr = xlsxCellValue.strVal;
                    }
                }
                catch{
                    // A conversion failure records FILE_READ_ERROR, and the string assigned so far
                    // (normally empty) is returned. Types not listed above also return an empty
                    // string, without an error.
                    SetError(ErrorNo.FILE_READ_ERROR);
                }
                
                return retStr;
            }

            set{
                if(! IsValid()){
                    return;
                }
                // Null is ignored, but an empty string is written.
                if(value==null){
                    return;
                }

                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }

                // 先頭のアポストロフィは除く
                string pStr = ((value.Length >= 1) && (value[0]=='\'') ? value.Substring(1) : value);

                string cellAddress = cellString;
                string refStr = null;
                string varName = "";
                ErrorNo retError = ErrorNo.NONE;
                bool ret = false;
                do{
                    if(! string.IsNullOrEmpty(refStr)){
                        cellAddress = refStr;
                    }
                    Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, cellAddress, ref refStr, ref varName);

                    // 変数名
                    if(!String.IsNullOrEmpty(varName)){
                        // ストリームモードの禁止
                        if(streamMode == StreamMode.INCREMENT){
                            SetError(ErrorNo.ILLEGAL_MODE);
                            return;
                        }

                        int varIndex=-1;
                        int singleVarCount = -1;
                        // A variable can have several single definitions starting at varIndex;
                        // each receives the same text.
                        ret = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref varIndex, ref singleVarCount);
                        if(ret){
                            for(int c = 0;  c < singleVarCount; c++){
                                XlsxVarNameDef varDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(varIndex+c);
                                // 変数がテキストボックスに属しているかどうか
                                if(varDef.txtBoxId != 0 && varDef.txBody != null){
                                    ret = varDef.txBody.ChangeString(pStr);
                                }
                                else{
                                    // 改行を含むなら折り返し設定
                                    if(pStr.Contains("\n")){
                                        AlignmentKey alignmentKey = new AlignmentKey();
                                        // 既存の配置をコピー
                                        int cellInternals = 0;
                                        CT_c cell= xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(varDef.sx+rect.X, varDef.sy+rect.Y);
                                        if(cell != null && cell.internals != -1){
                                            cellInternals = cell.internals;
                                        }
                                        CT_xf cellXf = xlsxBookInfo.xlsxBookData.GetXf(cellInternals);
                                        if(cellXf != null && cellXf.xfKey.alignmentKey != null){
                                            cellXf.xfKey.alignmentKey.CopyTo(ref alignmentKey);
                                        }
                                        alignmentKey.wrapText = 1;
                                        xlsxBookInfo.xlsxSheetData.SetAlignment(varDef.sx+rect.X, varDef.sy+rect.Y, varDef.sx+rect.X, varDef.sy+rect.Y, alignmentKey);
                                    }
                                    // The string form of WriteValue: integer slot 0 and the text.
                                    // The Long setter uses the opposite pairing.
                                    ret = xlsxBookInfo.xlsxSheetData.WriteValue(varDef.sx+rect.X, varDef.sy+rect.Y, 0, pStr);
                                }
                                if(!ret){
                                    break;
                                }
                            }
                        }
                        // Any failed definition records NO_INSERT_VARIABLE, which also ends the
                        // do-while.
                        if(!ret){
                            retError = ErrorNo.NO_INSERT_VARIABLE;
                        }
                        varName = "";
                    }
                    else{
                        // Rejects a missing coordinate or one past the last zero-based column
                        // (16383) or row (1048575).
                        if(rect.X == _ERROR_OPEN || rect.Y == _ERROR_OPEN || rect.X > _MAX_COLUMN || rect.Y > _MAX_ROW){
                            SetError(ErrorNo.NO_REFERRING_AREA);
                            return;
                        }

                        // Walks the rectangle row by row. -1 in Height or Width means a single row
                        // or column; for example, X=0, Y=0, Width=2, Height=1 writes six cells.
                        for(int row = rect.Y; row <= (rect.Height == _ERROR_OPEN ? rect.Y : rect.Height); row++){
                            for(int col = rect.X; col <= (rect.Width == _ERROR_OPEN ? rect.X : rect.Width); col++){
                                // 改行を含むなら折り返し設定
                                if(pStr.Contains("\n")){
                                    AlignmentKey alignmentKey = new AlignmentKey();
                                    // 既存の配置をコピー
                                    int cellInternals = 0;
                                    CT_c cell= xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(col, row);
                                    if(cell != null && cell.internals != -1){
                                        cellInternals = cell.internals;
                                    }
                                    CT_xf cellXf = xlsxBookInfo.xlsxBookData.GetXf(cellInternals);
                                    if(cellXf != null && cellXf.xfKey.alignmentKey != null){
                                        cellXf.xfKey.alignmentKey.CopyTo(ref alignmentKey);
                                    }
                                    alignmentKey.wrapText = 1;
                                    // Applies the copied alignment with wrapping to this one cell
                                    // before its value is written.
                                    xlsxBookInfo.xlsxSheetData.SetAlignment(col, row, col, row, alignmentKey);
                                }
                                if(! xlsxBookInfo.xlsxSheetData.WriteValue(col, row, 0, pStr)){
                                    retError = ErrorNo.FILE_WRITE_ERROR;
                                    break;
                                }
                            }
                            // Carries an inner-loop failure out of the row loop; the while
                            // condition then ends the outer loop.
                            if(retError != ErrorNo.NONE){
                                break;
                            }
                        }
                    }
                }while(!string.IsNullOrEmpty(refStr) && retError==ErrorNo.NONE);

                SetError(retError);
                return;
            }
        }
        
        // 指定セルの整数値
        public int Long{
            get{
                // 失敗なら0を返す
                int retLong = 0;
                if(! IsValid()){
                    return retLong;
                }

                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return retLong;
                }

                string cellAddress = cellString;
                string refStr = null;
                string varName = null;

                // セル位置を座標値に変換
                Rectangle rect= CellToPosition(xlsxBookInfo.xlsxBookData, cellAddress, ref refStr, ref varName);

                // セル取得
                CT_c cell= xlsxBookInfo.xlsxSheetData.worksheet.sheetData.SelectCell(rect.X, rect.Y);

                // セルが存在しなければ0を返す
                if(cell == null){
                    return retLong;
                }

                // セル内の値を取得
                XlsxCellValue xlsxCellValue = new XlsxCellValue();
                cell.GetCellValue(ref xlsxCellValue);

                try{
                    if(xlsxCellValue.valueType == XlsxCellValueType.Int64){
                        // An Int64 outside the int range makes Convert.ToInt32 throw, which the
                        // catch turns into FILE_READ_ERROR with 0 returned.
                        retLong = Convert.ToInt32(xlsxCellValue.i64Val);
                    }
                    else if(xlsxCellValue.valueType == XlsxCellValueType.Long||  xlsxCellValue.valueType == XlsxCellValueType.Error){
                        // Error-typed cells return their code, so a TRUE cell reads as -1 and
                        // FALSE as 0.
                        retLong = xlsxCellValue.lVal;
                    }
                    else if(xlsxCellValue.valueType == XlsxCellValueType.Double){
                        // Doubles are rounded to the nearest integer, with ties going to the even
                        // value: 2.5 gives 2 and 3.5 gives 4.
                        retLong = Convert.ToInt32(xlsxCellValue.dblVal);
                    }
                    else if(xlsxCellValue.valueType == XlsxCellValueType.String){
                        // Strings must parse as whole numbers: "12" gives 12, while "12.5" throws
                        // and is reported as FILE_READ_ERROR. Date strings are not handled and
                        // return 0 with no error.
                        retLong = Convert.ToInt32(xlsxCellValue.s);
                    }
                    else if(xlsxCellValue.valueType == XlsxCellValueType.FormulaS){
                        retLong = Convert.ToInt32(xlsxCellValue.strVal);
                    }
                }
                catch{
                    // Conversion failures leave retLong at 0 and record FILE_READ_ERROR.
                    SetError(ErrorNo.FILE_READ_ERROR);
                }
                
                return retLong;
            }
            set{
                if(! IsValid()){
                    return;
                }
                if(xlsxBookInfo.xlsxSheetData == null){
                    SetError(ErrorNo.SHIET_NOT_EXIST);
                    return;
                }
                string cellAddress = cellString;
                string refStr = null;
                string varName = "";
                ErrorNo retError = ErrorNo.NONE;
                bool ret = false;
                do{
                    if(! string.IsNullOrEmpty(refStr)){
                        cellAddress = refStr;
                    }
                    Rectangle rect = CellToPosition(xlsxBookInfo.xlsxBookData, cellAddress, ref refStr, ref varName);

                    // 変数名
                    if(!String.IsNullOrEmpty(varName)){
                        // ストリームモードの禁止
                        if(streamMode == StreamMode.INCREMENT){
                            SetError(ErrorNo.ILLEGAL_MODE);
                            return;
                        }
                        int varIndex=-1;
                        int singleVarCount = -1;
                        ret = xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref varIndex, ref singleVarCount);
                        if(ret){
                            for(int c = 0;  c < singleVarCount; c++){
                                XlsxVarNameDef varDef = xlsxBookInfo.xlsxSheetData.GetVarNameDef(varIndex+c);
                                // 変数がテキストボックスに属しているかどうか
                                if(varDef.txtBoxId != 0 && varDef.txBody != null){
                                    // Text-box definitions receive the number's decimal text;
                                    // other definitions receive the integer itself.
                                    ret = varDef.txBody.ChangeString(value.ToString());
                                }
                                else{
                                    // The integer form of WriteValue: the value plus a null
                                    // string.
                                    ret = xlsxBookInfo.xlsxSheetData.WriteValue(varDef.sx+rect.X, varDef.sy+rect.Y, value, null);
                                }
                                if(!ret){
                                    break;
                                }
                            }
                            
                        }
                        if(!ret){
                            retError = ErrorNo.NO_INSERT_VARIABLE;
                        }
                        varName = "";
                    }
                    else{
                        // The same bounds as the Str setter: a missing coordinate, a column past
                        // 16383 or a row past 1048575 is rejected.
                        if(rect.X == _ERROR_OPEN || rect.Y == _ERROR_OPEN || rect.X > _MAX_COLUMN || rect.Y > _MAX_ROW){
                            SetError(ErrorNo.NO_REFERRING_AREA);
                            return;
                        }
                        for(int row = rect.Y; row <= (rect.Height == _ERROR_OPEN ? rect.Y : rect.Height); row++){
                            for(int col = rect.X; col <= (rect.Width == _ERROR_OPEN ? rect.X : rect.Width); col++){
                                // The first refused cell stops the inner loop with
                                // FILE_WRITE_ERROR.
                                if(! xlsxBookInfo.xlsxSheetData.WriteValue(col, row, value, null)){
                                    retError = ErrorNo.FILE_WRITE_ERROR;
                                    break;
                                }
                            }
                            if(retError != ErrorNo.NONE){
                                break;
                            }
                        }
                    }
                }while(!string.IsNullOrEmpty(refStr) && retError==ErrorNo.NONE);

                SetError(retError);
                return;
            }
        }
                #endregion

        #region ブック情報
        // ブックが開かれていて、コンポーネントキーで生成されているか
        private bool IsValid(){
            // All three conditions must hold. Failure records NOT_EXISTS_BOOK as a side effect, so
            // even a getter that only reads overwrites the error code when no book is loaded.
            if(componentKey != _COMPONENT_KEY || xlsxBookInfo == null || xlsxBookInfo.xlsxBookData == null){
                SetError(ErrorNo.NOT_EXISTS_BOOK);
                return false;
            }
            return true;
        }

        // ローカル変数の初期化(オープン時はエラーもクリア)
        private void Initialize(bool open){
            // Clears the current address, cell mode, rectangle and palette; the error code is
            // cleared only when open is true.
            cellString = "";
            cellMode = CellMode.Cell;
            cellRectangle = new Rectangle(-1,-1,-1,-1);
            colorPalettes = null;
            if(open){
                errorNo = ErrorNo.NONE;
            }
        }

        // ブック情報の初期化
        private void InitBookInfo(XlsxBookInfo bookInfo){
            // Returns the book info to its "not open" state. The constructor uses it on a new
            // object and TermBookInfo after releasing resources, so the same object can be reused.
            bookInfo.xlsxZip = null;
            bookInfo.xlsxBookData = null;
            bookInfo.xlsxSheetData = null;
            bookInfo.openMode = OpenMode.NotOpen;
            bookInfo.sheetNo = 0;
            bookInfo.fileName = null;
            bookInfo.embedName = null;
            bookInfo.defaultFontName = null;
            // The default font size starts at 11 points; the cached widths start at 0.
            bookInfo.defaultFontPoint = 11.0d;
            bookInfo.defaultColWidth = 0;
            bookInfo.defaultCharWidth = 0;
            bookInfo.outStream = null;
            bookInfo.initFormulaAnswer = false;
            bookInfo.fullCalcOnLoad = false;
        }

        // ブック情報の解放
        private void TermBookInfo(XlsxBookInfo bookInfo){
            // Disposes the book data before the zip, then resets every field through InitBookInfo
            // so that no disposed reference remains.
            if(bookInfo.xlsxBookData != null){
                bookInfo.xlsxBookData.Dispose();
            }
            if(bookInfo.xlsxZip != null){
                bookInfo.xlsxZip.Dispose();
            }
            InitBookInfo(bookInfo);
        }
        #endregion
    }
}
