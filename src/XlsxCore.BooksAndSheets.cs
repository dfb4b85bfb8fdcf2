/*
 * Public entry points for opening or creating a workbook and then querying and changing its
 * sheets, defined names and variable names. Two slots carry the state: workBookInfo holds the
 * single default book, and xlsxBookInfo points at whichever book later calls act on. Plain methods
 * refuse when workBookInfo already has book data, reset it and make it current. Ex methods build a
 * new XlsxBookInfo, make it current and return it as an object for SelectBook and CloseBookEx.
 * Stream variants work on a temporary file name and record outStream afterwards; Embed variants
 * first copy the template bytes to a temporary file.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using JalvoRia.Xlsx;

namespace JalvoRia.ExcelCreator.Xlsx
{
    public partial class XlsxCore : IDisposable
    {
        public int CreateBook(string fileName, int sheetMax, xlsxVersion fileVersion)
        {
            // A non-null xlsxBookData in workBookInfo means the default slot is in use; only the
            // plain variants check it, because the Ex variants never write to workBookInfo.
            if (workBookInfo.xlsxBookData != null)
            {
                SetError(ErrorNo.ALREADY_BOOK_OPEN);
                return -1;
            }

            // InitBookInfo runs only after the guard passes, so a rejected call leaves the open
            // book untouched.
            InitBookInfo(workBookInfo);

            int ec = CreateBook(fileName, sheetMax, fileVersion, ref workBookInfo);

            // The book becomes current whatever ec holds, so a failed create still points later
            // calls at workBookInfo.
            xlsxBookInfo = workBookInfo;

            return ec;
        }

        public int CreateBook(Stream outStream, int sheetMax, xlsxVersion fileVersion)
        {
            if (workBookInfo.xlsxBookData != null)
            {
                SetError(ErrorNo.ALREADY_BOOK_OPEN);           // <10>
                return -1;
            }

            // In stream mode the book is still built against a file, here under a temporary name;
            // outStream is attached only after CreateBook returns, so the inner call does not see
            // it.
            string fileName = GetTemporaryFileName();

            InitBookInfo(workBookInfo);

            int ec = CreateBook(fileName, sheetMax, fileVersion, ref workBookInfo);

            xlsxBookInfo = workBookInfo;

            // strem mode
            xlsxBookInfo.outStream = outStream;

            return ec;
        }

        /// <summary>
        /// No open-book guard here: each call allocates a separate XlsxBookInfo, so several books
        /// can be open at once. The new book becomes current at once, and the returned object is
        /// the handle for SelectBook and CloseBookEx.
        /// </summary>
        public int CreateBookEx(string fileName, int sheetMax, xlsxVersion fileVersion, out object bookInfo)
        {
            XlsxBookInfo newBookInfo = new XlsxBookInfo();

            InitBookInfo(newBookInfo);

            int ec = CreateBook(fileName, sheetMax, fileVersion, ref newBookInfo);

            xlsxBookInfo = newBookInfo;

            bookInfo = newBookInfo;

            return ec;
        }

        public int CreateBookEx(Stream outStream, int sheetMax, xlsxVersion fileVersion, out object bookInfo)
        {
            // outStream is set on the new info itself, so the returned handle is the one that
            // carries the stream.
            string fileName = GetTemporaryFileName();

            XlsxBookInfo newBookInfo = new XlsxBookInfo();

            InitBookInfo(newBookInfo);

            int ec = CreateBook(fileName, sheetMax, fileVersion, ref newBookInfo);

            // strem mode
            newBookInfo.outStream = outStream;

            xlsxBookInfo = newBookInfo;

            bookInfo = newBookInfo;

            return ec;
        }

        /// <summary>
        /// Same guard-then-initialize pattern as CreateBook, delegating to the ReadBook overload
        /// that fills workBookInfo by reference.
        /// </summary>
        public int ReadBook(string fileName)
        {
            if (workBookInfo.xlsxBookData != null)
            {
                SetError(ErrorNo.ALREADY_BOOK_OPEN);             // <10>
                return -1;
            }
            InitBookInfo(workBookInfo);

            int ec = ReadBook(fileName, ref workBookInfo);

            xlsxBookInfo = workBookInfo;

            return ec;
        }

        /// <summary>
        /// Reads into a fresh XlsxBookInfo and returns it; workBookInfo is neither checked nor
        /// changed.
        /// </summary>
        public int ReadBookEx(string fileName, out object bookInfo)
        {
            XlsxBookInfo newBookInfo = new XlsxBookInfo();

            InitBookInfo(newBookInfo);

            int ec = ReadBook(fileName, ref newBookInfo);

            xlsxBookInfo = newBookInfo;

            bookInfo = newBookInfo;

            return ec;
        }

        public int OpenBook(string fileName, string templateName)
        {
            // The two-argument overloads pass a null password; the (string) cast gives the null a
            // string type for overload resolution.
            return OpenBook(fileName, templateName, (string)null);
        }

        public int OpenBook(string fileName, string templateName, string password)
        {
            if (workBookInfo.xlsxBookData != null)
            {
                SetError(ErrorNo.ALREADY_BOOK_OPEN);             // <10>
                return -1;
            }
            InitBookInfo(workBookInfo);

            int ec = OpenBook(fileName, templateName, password, ref workBookInfo);

            xlsxBookInfo = workBookInfo;

            return ec;
        }

        public int OpenBook(Stream outStream, string templateName)
        {
            return OpenBook(outStream, templateName, (string)null);
        }

        public int OpenBook(Stream outStream, string templateName, string password)
        {
            if (workBookInfo.xlsxBookData != null)
            {
                SetError(ErrorNo.ALREADY_BOOK_OPEN);             // <10>
                return -1;
            }
            // The temporary name becomes the book's file name for the open call, and outStream is
            // recorded afterwards, as in the stream CreateBook.
            string fileName = GetTemporaryFileName();

            InitBookInfo(workBookInfo);

            int ec = OpenBook(fileName, templateName, password, ref workBookInfo);

            xlsxBookInfo = workBookInfo;

            // stream mode
            xlsxBookInfo.outStream = outStream;

            return ec;
        }

        public int OpenBookEx(string fileName, string templateName, out object bookInfo)
        {
            return OpenBookEx(fileName, templateName, (string)null, out bookInfo);
        }

        public int OpenBookEx(string fileName, string templateName, string password, out object bookInfo)
        {
            XlsxBookInfo newBookInfo = new XlsxBookInfo();

            InitBookInfo(newBookInfo);

            int ec = OpenBook(fileName, templateName, password, ref newBookInfo);

            xlsxBookInfo = newBookInfo;

            bookInfo = newBookInfo;

            return ec;
        }

        public int OpenBookEx(Stream outStream, string templateName, out object bookInfo)
        {
            return OpenBookEx(outStream, templateName, (string)null, out bookInfo);
        }

        public int OpenBookEx(Stream outStream, string templateName, string password, out object bookInfo)
        {
            string fileName = GetTemporaryFileName();

            XlsxBookInfo newBookInfo = new XlsxBookInfo();

            InitBookInfo(newBookInfo);

            int ec = OpenBook(fileName, templateName, password, ref newBookInfo);

            // strem mode
            newBookInfo.outStream = outStream;

            xlsxBookInfo = newBookInfo;

            bookInfo = newBookInfo;

            return ec;
        }

        public int OpenBookEmbed(string fileName, byte[] bytes)
        {
            return OpenBookEmbed(fileName, bytes, (string)null);
        }

        public int OpenBookEmbed(string fileName, byte[] bytes, string password)
        {
            if (workBookInfo.xlsxBookData != null)
            {
                SetError(ErrorNo.ALREADY_BOOK_OPEN);             // <10>
                return -1;
            }
            // A null byte array is reported with the same NULL_TEMPLATE_STREAM error as a null
            // template stream.
            if (bytes == null)
            {
                SetError(ErrorNo.NULL_TEMPLATE_STREAM);    // <10>
                return -1;
            }

            // The template bytes go to a fresh temporary file first. Any exception while creating
            // or writing it turns into STREAM_COPY_ERROR and -1, and at that point workBookInfo
            // has not yet been reset.
            string templateName = GetTemporaryFileName();

            try
            {
                using (FileStream embedStream = new FileStream(templateName, FileMode.Create))
                {
                    embedStream.Write(bytes, 0, bytes.Length);
                    embedStream.Close();
                }
            }
            catch (Exception)
            {
                SetError(ErrorNo.STREAM_COPY_ERROR);  // <10>
                return -1;
            }

            InitBookInfo(workBookInfo);
            // embedName records the temporary template path on the book info, and OpenBook
            // receives its template path from that same field.
            workBookInfo.embedName = templateName;

            int ec = OpenBook(fileName, workBookInfo.embedName, password, ref workBookInfo);

            xlsxBookInfo = workBookInfo;

            return ec;
        }

        public int OpenBookEmbed(string fileName, Stream templateStream)
        {
            return OpenBookEmbed(fileName, templateStream, (string)null);
        }

        public int OpenBookEmbed(string fileName, Stream templateStream, string password)
        {
            if (workBookInfo.xlsxBookData != null)
            {
                SetError(ErrorNo.ALREADY_BOOK_OPEN);             // <10>
                return -1;
            }
            if (templateStream == null)
            {
                SetError(ErrorNo.NULL_TEMPLATE_STREAM);    // <10>
                return -1;
            }

            string templateName = GetTemporaryFileName();

            // copy stream to file
            long oldpos = templateStream.Position;

            // The whole stream is copied from its start, not from the current position, and the
            // position is restored afterwards: a 500-byte stream read at position 100 gives a
            // 500-byte copy and ends at position 100 again. The stream must support Length and
            // Seek, and ReadExactly throws if fewer bytes arrive. These reads are outside the try
            // block, so their exceptions reach the caller instead of becoming STREAM_COPY_ERROR.
            byte[] bytes = new byte[templateStream.Length];
            templateStream.Seek(0, SeekOrigin.Begin);
            templateStream.ReadExactly(bytes, 0, (int)templateStream.Length);

            templateStream.Seek(oldpos, SeekOrigin.Begin);

            try
            {
                using (FileStream embedStream = new FileStream(templateName, FileMode.Create))
                {
                    embedStream.Write(bytes, 0, bytes.Length);
                    embedStream.Close();
                }
            }
            catch (Exception)
            {
                SetError(ErrorNo.STREAM_COPY_ERROR);  // <10>
                return -1;
            }

            InitBookInfo(workBookInfo);
            workBookInfo.embedName = templateName;

            int ec = OpenBook(fileName, workBookInfo.embedName, password, ref workBookInfo);

            xlsxBookInfo = workBookInfo;

            return ec;
        }

        public int OpenBookEmbed(Stream outStream, byte[] bytes)
        {
            return OpenBookEmbed(outStream, bytes, (string)null);
        }

        public int OpenBookEmbed(Stream outStream, byte[] bytes, string password)
        {
            if (workBookInfo.xlsxBookData != null)
            {
                SetError(ErrorNo.ALREADY_BOOK_OPEN);             // <10>
                return -1;
            }
            if (bytes == null)
            {
                SetError(ErrorNo.NULL_TEMPLATE_STREAM);    // <10>
                return -1;
            }

            string templateName = GetTemporaryFileName();

            try
            {
                using (FileStream embedStream = new FileStream(templateName, FileMode.Create))
                {
                    embedStream.Write(bytes, 0, bytes.Length);
                    embedStream.Close();
                }
            }
            catch (Exception)
            {
                SetError(ErrorNo.STREAM_COPY_ERROR);  // <10>
                return -1;
            }

            // A second temporary name is taken for the book file itself, separate from the copied
            // template, because the output is recorded as outStream.
            string fileName = GetTemporaryFileName();

            InitBookInfo(workBookInfo);
            workBookInfo.embedName = templateName;

            int ec = OpenBook(fileName, workBookInfo.embedName, password, ref workBookInfo);

            xlsxBookInfo = workBookInfo;

            // stream mode
            xlsxBookInfo.outStream = outStream;
            return ec;
        }

        public int OpenBookEmbed(Stream outStream, Stream templateStream)
        {
            return OpenBookEmbed(outStream, templateStream, (string)null);
        }

        public int OpenBookEmbed(Stream outStream, Stream templateStream, string password)
        {
            if (workBookInfo.xlsxBookData != null)
            {
                SetError(ErrorNo.ALREADY_BOOK_OPEN);             // <10>
                return -1;
            }
            if (templateStream == null)
            {
                SetError(ErrorNo.NULL_TEMPLATE_STREAM);    // <10>
                return -1;
            }

            string templateName = GetTemporaryFileName();

            // copy stream to file
            long oldpos = templateStream.Position;

            byte[] bytes = new byte[templateStream.Length];
            templateStream.Seek(0, SeekOrigin.Begin);
            templateStream.ReadExactly(bytes, 0, (int)templateStream.Length);

            templateStream.Seek(oldpos, SeekOrigin.Begin);

            try
            {
                using (FileStream embedStream = new FileStream(templateName, FileMode.Create))
                {
                    embedStream.Write(bytes, 0, bytes.Length);
                    embedStream.Close();
                }
            }
            catch (Exception)
            {
                SetError(ErrorNo.STREAM_COPY_ERROR);  // <10>
                return -1;
            }

            string fileName = GetTemporaryFileName();

            InitBookInfo(workBookInfo);
            workBookInfo.embedName = templateName;

            int ec = OpenBook(fileName, workBookInfo.embedName, password, ref workBookInfo);

            xlsxBookInfo = workBookInfo;

            // stream mode
            xlsxBookInfo.outStream = outStream;

            return ec;
        }

        public int OpenBookEmbedEx(string fileName, byte[] bytes, out object bookInfo)
        {
            return OpenBookEmbedEx(fileName, bytes, (string)null, out bookInfo);
        }

        public int OpenBookEmbedEx(string fileName, byte[] bytes, string password, out object bookInfo)
        {
            // bookInfo is cleared first, so both early error returns leave the out parameter null.
            bookInfo = null;

            if (bytes == null)
            {
                SetError(ErrorNo.NULL_TEMPLATE_STREAM);    // <10>
                return -1;
            }

            string templateName = GetTemporaryFileName();

            try
            {
                using (FileStream embedStream = new FileStream(templateName, FileMode.Create))
                {
                    embedStream.Write(bytes, 0, bytes.Length);
                    embedStream.Close();
                }
            }
            catch (Exception)
            {
                SetError(ErrorNo.STREAM_COPY_ERROR);  // <10>
                return -1;
            }

            XlsxBookInfo newBookInfo = new XlsxBookInfo();

            InitBookInfo(newBookInfo);
            newBookInfo.embedName = templateName;

            int ec = OpenBook(fileName, newBookInfo.embedName, password, ref newBookInfo);

            xlsxBookInfo = newBookInfo;

            bookInfo = newBookInfo;

            return ec;
        }

        public int OpenBookEmbedEx(string fileName, Stream templateStream, out object bookInfo)
        {
            return OpenBookEmbedEx(fileName, templateStream, (string)null, out bookInfo);
        }

        public int OpenBookEmbedEx(string fileName, Stream templateStream, string password, out object bookInfo)
        {
            bookInfo = null;
            if (templateStream == null)
            {
                SetError(ErrorNo.NULL_TEMPLATE_STREAM);    // <10>
                return -1;
            }

            string templateName = GetTemporaryFileName();

            // copy stream to file
            long oldpos = templateStream.Position;

            byte[] bytes = new byte[templateStream.Length];
            templateStream.Seek(0, SeekOrigin.Begin);
            templateStream.ReadExactly(bytes, 0, (int)templateStream.Length);

            templateStream.Seek(oldpos, SeekOrigin.Begin);

            try
            {
                using (FileStream embedStream = new FileStream(templateName, FileMode.Create))
                {
                    embedStream.Write(bytes, 0, bytes.Length);
                    embedStream.Close();
                }
            }
            catch (Exception)
            {
                SetError(ErrorNo.STREAM_COPY_ERROR);  // <10>
                return -1;
            }

            XlsxBookInfo newBookInfo = new XlsxBookInfo();

            InitBookInfo(newBookInfo);
            newBookInfo.embedName = templateName;

            int ec = OpenBook(fileName, newBookInfo.embedName, password, ref newBookInfo);

            xlsxBookInfo = newBookInfo;

            bookInfo = newBookInfo;

            return ec;
        }

        public int OpenBookEmbedEx(Stream outStream, byte[] bytes, out object bookInfo)
        {
            return OpenBookEmbedEx(outStream, bytes, (string)null, out bookInfo);
        }

        /// <summary>
        /// Same flow as the file-name variant, with a second temporary name for the book and
        /// outStream set on the returned handle.
        /// </summary>
        public int OpenBookEmbedEx(Stream outStream, byte[] bytes, string password, out object bookInfo)
        {
            bookInfo = null;
            if (bytes == null)
            {
                SetError(ErrorNo.NULL_TEMPLATE_STREAM);    // <10>
                return -1;
            }

            string templateName = GetTemporaryFileName();

            try
            {
                using (FileStream embedStream = new FileStream(templateName, FileMode.Create))
                {
                    embedStream.Write(bytes, 0, bytes.Length);
                    embedStream.Close();
                }
            }
            catch (Exception)
            {
                SetError(ErrorNo.STREAM_COPY_ERROR);  // <10>
                return -1;
            }

            string fileName = GetTemporaryFileName();

            XlsxBookInfo newBookInfo = new XlsxBookInfo();

            InitBookInfo(newBookInfo);
            newBookInfo.embedName = templateName;

            int ec = OpenBook(fileName, newBookInfo.embedName, password, ref newBookInfo);

            // stream mode
            newBookInfo.outStream = outStream;

            xlsxBookInfo = newBookInfo;

            bookInfo = newBookInfo;

            return ec;
        }

        public int OpenBookEmbedEx(Stream outStream, Stream templateStream, out object bookInfo)
        {
            return OpenBookEmbedEx(outStream, templateStream, (string)null, out bookInfo);
        }

        public int OpenBookEmbedEx(Stream outStream, Stream templateStream, string password, out object bookInfo)
        {
            bookInfo = null;
            if (templateStream == null)
            {
                SetError(ErrorNo.NULL_TEMPLATE_STREAM);    // <10>
                return -1;
            }

            string templateName = GetTemporaryFileName();

            // copy stream to file
            long oldpos = templateStream.Position;

            byte[] bytes = new byte[templateStream.Length];
            templateStream.Seek(0, SeekOrigin.Begin);
            templateStream.ReadExactly(bytes, 0, (int)templateStream.Length);

            templateStream.Seek(oldpos, SeekOrigin.Begin);

            try
            {
                using (FileStream embedStream = new FileStream(templateName, FileMode.Create))
                {
                    embedStream.Write(bytes, 0, bytes.Length);
                    embedStream.Close();
                }
            }
            catch (Exception)
            {
                SetError(ErrorNo.STREAM_COPY_ERROR);  // <10>
                return -1;
            }

            string fileName = GetTemporaryFileName();

            XlsxBookInfo newBookInfo = new XlsxBookInfo();

            InitBookInfo(newBookInfo);
            newBookInfo.embedName = templateName;

            int ec = OpenBook(fileName, newBookInfo.embedName, password, ref newBookInfo);

            // stream mode
            newBookInfo.outStream = outStream;

            xlsxBookInfo = newBookInfo;

            bookInfo = newBookInfo;

            return ec;
        }

        /// <summary>
        /// Always closes the book in workBookInfo, even when SelectBook made another book current;
        /// a book from an Ex method is closed with CloseBookEx and its handle.
        /// </summary>
        public void CloseBook(bool closeMode)
        {
            CloseBook(closeMode, workBookInfo);
        }

        public void CloseBookEx(bool closeMode, object bookInfo)
        {
            // The handle is cast back to XlsxBookInfo; an object of another type makes the cast
            // throw InvalidCastException.
            CloseBook(closeMode, (XlsxBookInfo)bookInfo);
        }

        public void SelectBook(object bookInfo)
        {
            // A null handle switches back to the default book in workBookInfo; when that slot is
            // itself null, NOT_EXISTS_BOOK is set and the current book does not change.
            if (bookInfo == null)
            {
                if (workBookInfo == null)
                {
                    SetError(ErrorNo.NOT_EXISTS_BOOK);
                    return;
                }
                xlsxBookInfo = workBookInfo;
            }
            else
            {
                // Any non-null handle is cast and made current without a check on its book data.
                xlsxBookInfo = (XlsxBookInfo)bookInfo;
            }
        }

        // ページ設定のパターン番号を設定
        public void PageMode(int pageMode, int scale, int orientation, int headerMargin, int footerMargin)
        {
            if (IsValid() == false) return;

            // Negative arguments pick defaults: pageMode 9, scale 100 and 13 for each margin;
            // orientation is passed through unchanged.
            if (pageMode < 0)
            {
                pageMode = 9;
            }
            if (scale < 0)
            {
                scale = 100;
            }
            if (headerMargin < 0)
            {
                headerMargin = 13;
            }
            if (footerMargin < 0)
            {
                footerMargin = 13;
            }

            // Defaults are applied before this check, but nothing is written when no sheet is
            // current.
            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return;
            }

            if (xlsxBookInfo.xlsxSheetData.SetPageSetup(pageMode, scale, orientation, 0) == false)
            {
                SetError(ErrorNo.PAGEMODE_BAD_STYLE);             // <10>
                return;
            }

            // Header and footer margins are divided by 25.4, the millimetre-to-inch ratio: the
            // default 13 becomes about 0.512. The first four margins go through as -1.0, and a
            // failure here sets PAGEMODE_BAD_STYLE as the last step.
            if (xlsxBookInfo.xlsxSheetData.SetPageMargins(-1.0, -1.0, -1.0, -1.0, (double)headerMargin / 25.4, (double)footerMargin / 25.4) == false)
            {
                SetError(ErrorNo.PAGEMODE_BAD_STYLE);             // <10>
            }
        }

        // シートの追加
        public void AddSheet(int sheetCount, int insertPosition)
        {
            if (IsValid() == false) return;

            // A count of zero or less is rejected before any sheet is created.
            if (sheetCount <= 0)
            {
                SetError(ErrorNo.SHEETSET_BAD_STYLE);  // <10>
                return;
            }

            // Any negative position becomes -1, and a position past the end is clamped to the
            // sheet count: with 3 sheets, 10 becomes 3.
            if (insertPosition < 0) insertPosition = -1;

            if (xlsxBookInfo.xlsxBookData.GetSheetCount() < insertPosition)
            {
                insertPosition = xlsxBookInfo.xlsxBookData.GetSheetCount();
            }

            ErrorNo ec = ErrorNo.NONE;
            bool flgSheet = false;
            // With a fixed position each new sheet takes the next slot, insertPosition + i, so
            // adding 2 at position 3 uses 3 and then 4; with -1 every call passes -1. The loop
            // stops at the first failure, keeps the sheets already created and reports
            // PAGEMODE_BAD_STYLE.
            for (int i = 0; i < sheetCount; i++)
            {
                flgSheet = xlsxBookInfo.xlsxBookData.CreateNewSheet(null, ((insertPosition == -1) ? insertPosition : insertPosition + i), null);
                if (flgSheet == false) break;
            }
            if (flgSheet == false) ec = ErrorNo.PAGEMODE_BAD_STYLE;         // <10>

            // SetError is also called on success, with ErrorNo.NONE.
            SetError(ec);
            return;
        }

        // シートの削除
        public void DeleteSheet(int sheetNo, int deleteCount)
        {
            if (IsValid() == false) return;

            int sheetCount = xlsxBookInfo.xlsxBookData.GetSheetCount();

            if (sheetNo < 0 || sheetNo >= sheetCount)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return;
            }

            // A deleteCount of zero or less means one sheet.
            if (deleteCount <= 0) deleteCount = 1;

            // Deleting every sheet, or a range that runs past the end, is refused: with 5 sheets,
            // sheetNo 3 allows deleteCount 2 but not 3, and deleteCount 5 is refused at any
            // position.
            if (sheetCount == deleteCount || sheetNo + deleteCount > sheetCount)
            {
                SetError(ErrorNo.SHEETSET_BAD_STYLE);      // <10>
                return;
            }

            deleteCount = Math.Min(sheetCount - sheetNo, deleteCount);

            ErrorNo ec = ErrorNo.NONE;
            // After a successful delete the same index is used again; sheetNo advances only when
            // SelectSheet finds no sheet there. A failed delete stops the loop, and earlier
            // deletions remain.
            for (int i = 0; i < deleteCount; ++i)
            {
                XlsxSheetData xlsxSheetData = xlsxBookInfo.xlsxBookData.SelectSheet(sheetNo);
                if (xlsxSheetData == null)
                {
                    ++sheetNo;
                    continue;
                }

                if (xlsxBookInfo.xlsxBookData.DeleteSheet(sheetNo, 1) == false)
                {
                    ec = ErrorNo.SHEETSET_BAD_STYLE;
                    break;
                }
            }

            // The current sheet is selected again because the sheet list has changed. If its index
            // is now past the last remaining sheet it moves to the last one: with 5 sheets, 2
            // deleted and current index 4, it becomes 2. Index 0 is the fallback when that
            // selection fails; otherwise the same index is selected again.
            if (xlsxBookInfo.sheetNo >= sheetCount - deleteCount)
            {
                xlsxBookInfo.sheetNo = sheetCount - deleteCount - 1;
                XlsxSheetData newXlsxSheetData = xlsxBookInfo.xlsxBookData.SelectSheet(xlsxBookInfo.sheetNo);
                if (newXlsxSheetData == null)
                {
                    xlsxBookInfo.sheetNo = 0;
                    newXlsxSheetData = xlsxBookInfo.xlsxBookData.SelectSheet(xlsxBookInfo.sheetNo);
                }
                xlsxBookInfo.xlsxSheetData = newXlsxSheetData;
            }
            else
            {
                xlsxBookInfo.xlsxSheetData = xlsxBookInfo.xlsxBookData.SelectSheet(xlsxBookInfo.sheetNo);
            }

            SetError(ec);
            return;
        }

        // シートのコピー
        public void CopySheet(int sheetNo, int insertPosition, string sheetName)
        {
            if (IsValid() == false) return;

            // Refused when streamMode is StreamMode.CREATE, the same rule MaxData, MaxArea,
            // VarCheck, VarNameCount and GetVarNames follow.
            if (streamMode == StreamMode.CREATE)
            {
                SetError(ErrorNo.COPYSHEET_BAD_FUNC);    // <10>
                return;
            }

            if (sheetNo < 0)
            {
                SetError(ErrorNo.SHEETSET_BAD_STYLE);       // <10>
                return;
            }

            XlsxSheetData srcSheetData = xlsxBookInfo.xlsxBookData.SelectSheet(sheetNo);
            if (srcSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);          // <10>
                return;
            }

            ErrorNo ec = ErrorNo.NONE;

            // The copy is requested by the source sheet's name rather than its index, and
            // insertPosition goes through unchanged; a null or empty new name passes null to
            // CopySheet.
            string sheetNameOld = srcSheetData.GetSheetName();
            if (string.IsNullOrEmpty(sheetName) == true)
            {
                if (xlsxBookInfo.xlsxBookData.CopySheet(sheetNameOld, null, insertPosition) == false)
                {
                    ec = ErrorNo.SHEETCOPY_BAD_STYLE;
                }
                SetError(ec);
                return;
            }

            // Names longer than 31 characters are rejected, the sheet-name length limit Excel
            // uses.
            if (sheetName.Length > 31)
            {
                SetError(ErrorNo.SHEETSET_BAD_STYLE);
                return;
            }
            if (xlsxBookInfo.xlsxBookData.CopySheet(sheetNameOld, sheetName, insertPosition) == false)
            {
                ec = ErrorNo.SHEETCOPY_BAD_STYLE;
            }

            SetError(ec);
        }

        // シート名を位置から取得
        public string SheetName2(int sheetNo)
        {
            // An empty string signals failure, with NULL_SHEET_DATA set when the index selects no
            // sheet.
            if (IsValid() == false) return "";

            XlsxSheetData xlsxSheetData = xlsxBookInfo.xlsxBookData.SelectSheet(sheetNo);
            if (xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return "";
            }

            return xlsxSheetData.GetSheetName();
        }

        // シート番号をシート名から取得
        public int SheetNo2(string sheetName)
        {
            if (IsValid() == false) return -1;

            // Empty names and names over 31 characters return -1 at once, without setting an
            // error.
            if (string.IsNullOrEmpty(sheetName)) return -1;
            if (sheetName.Length > 31) return -1;

            int sheetCount = xlsxBookInfo.xlsxBookData.GetSheetCount();
            // The list is scanned in order and the first match wins; string.Compare with
            // ignoreCase true treats "Sheet1" and "SHEET1" as equal, and null entries are skipped.
            for (int i = 0; i < sheetCount; ++i)
            {
                XlsxSheetData xlsxSheetData = xlsxBookInfo.xlsxBookData.sheetDataList[i];
                if (xlsxSheetData == null || string.Compare(xlsxSheetData.GetSheetName(), sheetName, true) != 0)
                {
                    continue;
                }
                return i;
            }

            return -1;
        }

        public Point MaxData(MaxEndPoint maxEndPoint)
        {
            if (IsValid() == false) return new Point(-1, -1);

            if (streamMode == StreamMode.CREATE)
            {
                SetError(ErrorNo.COPYSHEET_BAD_FUNC);             // <10>
                return new Point(-1, -1);
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return new Point(-1, -1);
            }

            // MaxData and MaxArea differ only in the third GetLastPos argument, true here and
            // false there. The first call always runs and fills maxX and maxY. For
            // MaxEndPoint.CURRENT a second call with the last argument true works on the same
            // variables by reference, and its values are returned.
            int maxX = 0, maxY = 0;
            if (xlsxBookInfo.xlsxSheetData.GetLastPos(ref maxX, ref maxY, true, false) == false)
            {
                SetError(ErrorNo.UNKNOWN_XML_STRUCT);           // <10>
                return new Point(-1, -1);
            }

            if ((maxEndPoint == MaxEndPoint.CURRENT) && (xlsxBookInfo.xlsxSheetData.GetLastPos(ref maxX, ref maxY, true, true) == false))
            {
                SetError(ErrorNo.UNKNOWN_XML_STRUCT);           // <10>
                return new Point(-1, -1);
            }

            return new Point(maxX, maxY);
        }

        public Point MaxArea(MaxEndPoint maxEndPoint)
        {
            if (IsValid() == false) return new Point(-1, -1);

            if (streamMode == StreamMode.CREATE)
            {
                SetError(ErrorNo.COPYSHEET_BAD_FUNC);             // <10>
                return new Point(-1, -1);
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return new Point(-1, -1);
            }

            // Same two-step GetLastPos sequence as MaxData, with the third argument false.
            int maxX = 0, maxY = 0;
            if (xlsxBookInfo.xlsxSheetData.GetLastPos(ref maxX, ref maxY, false, false) == false)
            {
                SetError(ErrorNo.UNKNOWN_XML_STRUCT);           // <10>
                return new Point(-1, -1);
            }

            if ((maxEndPoint == MaxEndPoint.CURRENT) && (xlsxBookInfo.xlsxSheetData.GetLastPos(ref maxX, ref maxY, false, true) == false))
            {
                SetError(ErrorNo.UNKNOWN_XML_STRUCT);           // <10>
                return new Point(-1, -1);
            }

            return new Point(maxX, maxY);
        }

        // 横変数名の座標を取得
        public Point VarNamePos(string varName, int index)
        {
            if (IsValid() == false) return new Point(-1, -1);

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return new Point(-1, -1);
            }

            int no = -1, count = -1;
            // GetVarIndexPosition gives the first definition number and how many definitions share
            // this name, and index must lie in 0..count-1. With no 4 and count 3, index 2 reads
            // definition 6, while index 3 or -1 sets NULL_VARIABLE_NAME.
            if (xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref no, ref count) == false || count == 0 || count <= index || index < 0)
            {
                SetError(ErrorNo.NULL_VARIABLE_NAME);             // <10>
                return new Point(-1, -1);
            }

            XlsxVarNameDef def = xlsxBookInfo.xlsxSheetData.GetVarNameDef(no + index);
            if (def == null)
            {
                SetError(ErrorNo.NULL_VARIABLE_NAME);             // <10>
                return new Point(-1, -1);
            }

            return new Point(def.sx, def.sy);
        }

        // 名前データの座標を取得
        public Point NamePos(string cellName)
        {
            if (IsValid() == false) return new Point(-1, -1);

            if (string.IsNullOrEmpty(cellName)) return new Point(-1, -1);

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return new Point(-1, -1);
            }

            // key data
            DefinedNameKey nKey = new DefinedNameKey();
            // The search runs twice: first for a name scoped to the current sheet, using its
            // position sheetNo as localSheetId, then for a workbook-wide name with localSheetId
            // -1. The loop ends after the -1 pass.
            nKey.name = cellName;
            nKey.createMode = false;

            // first old 20110208
            nKey.localSheetId = xlsxBookInfo.sheetNo;

            // search
            while (true)
            {
                int targetNo = xlsxBookInfo.xlsxBookData.SearchDefinedNameNo(nKey);
                if (targetNo >= 0)
                {
                    CT_definedName def = xlsxBookInfo.xlsxBookData.GetDefinedName(targetNo);
                    if (def != null)
                    {
                        int no = 1, x = -1, y = -1, sx = -1, sy = -1;
                        FormulaCtrl formaCtrl = new FormulaCtrl();
                        // Only the first address in the name's formula is examined. It counts only
                        // when its sheet number equals the current sheet's sheetId attribute;
                        // otherwise the search moves on to the workbook-wide pass. A non-numeric
                        // sheetId makes TryParse leave 0 in sheetId.
                        formaCtrl.AnalysString(def.nodeValue, null, xlsxBookInfo.xlsxBookData);
                        bool found = formaCtrl.GetFirstAddress(ref no, ref x, ref y, ref sx, ref sy);
                        int sheetId = -1;
                        int.TryParse(xlsxBookInfo.xlsxSheetData.sheet.sheetId.value, out sheetId);
                        if (found && sheetId == no) return new Point(x, y);
                    }
                }

                // local search
                if (nKey.localSheetId == -1) break;

                nKey.localSheetId = -1;
            }

            return new Point(-1, -1);
        }

        // 変数名の存在チェック
        public bool VarCheck(string varName)
        {
            // An empty name gives false without SetError being called here.
            if (IsValid() == false || string.IsNullOrEmpty(varName)) return false;

            if (streamMode == StreamMode.CREATE)
            {
                SetError(ErrorNo.COPYSHEET_BAD_FUNC);    // <10>
                return false;
            }

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return false;
            }

            int no = -1, count = -1;
            // The name counts as present only when at least one definition exists; a missing name
            // also gives false without an error.
            if (xlsxBookInfo.xlsxSheetData.GetVarIndexPosition(varName, ref no, ref count) == false || count == 0) return false;

            return true;
        }

        // 横変数名の数を取得
        public int VarNameCount()
        {
            // Uses the position of the current sheet.
            return VarNameCount(xlsxBookInfo.sheetNo);
        }

        public int VarNameCount(int sheetNo)
        {
            if (IsValid() == false) return 0;

            if (streamMode == StreamMode.CREATE)
            {
                SetError(ErrorNo.COPYSHEET_BAD_FUNC);    // <10>
                return 0;
            }

            XlsxSheetData xlsxSheetData = xlsxBookInfo.xlsxBookData.SelectSheet(sheetNo);
            if (xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return 0;
            }

            // The count is the number of entries in the sheet's varName.searchTable.
            return xlsxSheetData.varName.searchTable.Count;
        }

        // 変数名一覧を得る
        public CellPosition[] GetVarNames()
        {
            return GetVarNames(xlsxBookInfo.sheetNo);
        }

        public CellPosition[] GetVarNames(int sheetNo)
        {
            if (IsValid() == false) return null;

            if (streamMode == StreamMode.CREATE)
            {
                SetError(ErrorNo.COPYSHEET_BAD_FUNC);    // <10>
                return null;
            }

            XlsxSheetData xlsxSheetData = xlsxBookInfo.xlsxBookData.SelectSheet(sheetNo);
            if (xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return null;
            }

            int count = xlsxSheetData.varName.searchTable.Count;
            // An empty table yields null rather than an empty array.
            if (count == 0)
            {
                return null;
            }

            List<CellPosition> list = new List<CellPosition>();

            // Each entry becomes a CellPosition at its sx and sy with VarName set, in search-table
            // order.
            for (int i = 0; i < count; i++)
            {
                XlsxVarNameDef varNameDef = xlsxSheetData.varName.searchTable[i];
                CellPosition cellPosBuf = new CellPosition(varNameDef.sx, varNameDef.sy);
                cellPosBuf.VarName = varNameDef.name;
                list.Add(cellPosBuf);
            }

            return list.ToArray();
        }

        // 名前の一覧を得る
        public string[] RangeNames()
        {
            if (IsValid() == false) return null;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return null;
            }

            int cnt = 0;
            CT_workbook workbook = xlsxBookInfo.xlsxBookData.workbook;
            if (workbook != null && workbook.definedNames != null)
            {
                cnt = workbook.definedNames.GetMainChildCount();
            }

            if (cnt == 0)
            {
                return null;
            }

            // The result has one slot per defined name in the workbook, in mainNodeList order;
            // names that do not apply to the current sheet stay null, so callers must skip nulls.
            // With three names of which only the second applies, the array is {null, name, null}.
            string[] retval = new string[cnt];

            // base
            for (int i = 0; i < cnt; ++i)
            {
                CT_definedName def = (CT_definedName)(object)workbook.definedNames.mainNodeList[i];
                int localNo = 0;
                localNo = xlsxBookInfo.xlsxSheetData.GetLocalSheetId();
                // A name whose internalLocalSheetId equals the current sheet's local id is
                // included at once.
                if (localNo == def.internalLocalSheetId)
                {
                    retval[i] = def.name.value;
                }
                else
                {
                    // A workbook-wide name, marked by -1, is included when any area of its formula
                    // lies on the current sheet, compared through the sheetId attribute; the first
                    // matching area is enough.
                    if (def.internalLocalSheetId == -1)
                    {
                        CT_definedName newDef = xlsxBookInfo.xlsxBookData.GetDefinedName(i);
                        if (def != null)
                        {
                            int no = 1, x = -1, y = -1, sx = -1, sy = -1;
                            FormulaCtrl formaCtrl = new FormulaCtrl();
                            formaCtrl.AnalysString(newDef.nodeValue, null, xlsxBookInfo.xlsxBookData);

                            int num = 0, seq = 0;
                            // The first GetAreaAddress call, with seq 0, also reports the area
                            // count in num; inside the loop, later areas are fetched only for seq
                            // above 0.
                            bool flag = formaCtrl.GetAreaAddress(seq, ref num, ref no, ref x, ref y, ref sx, ref sy);
                            if (flag && num > 0)
                            {
                                for (seq = 0; seq < num; seq++)
                                {
                                    if (seq > 0) flag = formaCtrl.GetAreaAddress(seq, ref num, ref no, ref x, ref y, ref sx, ref sy);

                                    localNo = 0;
                                    int.TryParse(xlsxBookInfo.xlsxSheetData.sheet.sheetId.value, out localNo);

                                    if (flag && localNo == no)
                                    {
                                        retval[i] = def.name.value;     //range name var check
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return retval;
        }

        // 名前データの範囲を取得
        public Rectangle[] NameRangePos(string cellName)
        {
            // Convenience overload: the sheet numbers collected go into a local list that is then
            // dropped, and areas on other sheets come back as placeholder rectangles.
            List<int> sheetNoList = new List<int>();

            return NameRangePos(cellName, false, ref sheetNoList);
        }

        // 名前データの範囲を取得
        public Rectangle[] NameRangePos(string cellName, bool allSheet, ref List<int> sheetNoList)
        {
            if (IsValid() == false) return null;

            if (xlsxBookInfo.xlsxSheetData == null)
            {
                SetError(ErrorNo.NULL_SHEET_DATA);             // <10>
                return null;
            }

            // key data
            DefinedNameKey nKey = new DefinedNameKey();
            // Two passes as in NamePos: first a name scoped to the current sheet position, then
            // the workbook-wide name.
            nKey.name = cellName;
            nKey.createMode = false;

            // first old 20110208
            nKey.localSheetId = xlsxBookInfo.sheetNo;

            // search
            while (true)
            {
                int targetNo = xlsxBookInfo.xlsxBookData.SearchDefinedNameNo(nKey);
                if (targetNo >= 0)
                {
                    CT_definedName def = xlsxBookInfo.xlsxBookData.GetDefinedName(targetNo);
                    if (def != null)
                    {
                        int number = 1, x = -1, y = -1, sx = -1, sy = -1;
                        FormulaCtrl formaCtrl = new FormulaCtrl();
                        formaCtrl.AnalysString(def.nodeValue, null, xlsxBookInfo.xlsxBookData);

                        int num = 0, seq = 0, count = 0;
                        bool flag = formaCtrl.GetAreaAddress(seq, ref num, ref number, ref x, ref y, ref sx, ref sy);
                        if (flag && num > 0)
                        {
                            List<Rectangle> retList = new List<Rectangle>();
                            for (seq = 0; seq < num; seq++)
                            {
                                if (seq > 0) flag = formaCtrl.GetAreaAddress(seq, ref num, ref number, ref x, ref y, ref sx, ref sy);

                                int sheetId = 0;
                                int.TryParse(xlsxBookInfo.xlsxSheetData.sheet.sheetId.value, out sheetId);

                                // Each area on the current sheet gives Rectangle(x, y, sx, sy).
                                // Areas elsewhere give Rectangle(-1, -1, -1, -1) when allSheet is
                                // false, which keeps the result aligned with the area order, or
                                // their real coordinates when it is true. For a name with two
                                // areas, the first here and the second elsewhere, allSheet false
                                // yields {area1, (-1,-1,-1,-1)}.
                                if (flag && sheetId == number)
                                {
                                    Rectangle rect = new Rectangle(x, y, sx, sy);
                                    retList.Add(rect);
                                    count++;
                                }
                                else
                                {
                                    if (allSheet == false)
                                    {
                                        Rectangle rect = new Rectangle(-1, -1, -1, -1);
                                        retList.Add(rect);
                                    }
                                    else
                                    {
                                        Rectangle rect = new Rectangle(x, y, sx, sy);
                                        retList.Add(rect);
                                        count++;
                                    }
                                }

                                // Every area's sheet number is appended to sheetNoList, even when
                                // the pass later returns nothing, so a pass that falls through
                                // leaves entries before the workbook-wide pass adds more.
                                sheetNoList.Add(number);
                            }

                            // A pass succeeds only if at least one real rectangle was added; with
                            // allSheet true any area counts. Otherwise the search goes on to the
                            // next pass, and null means neither pass matched.
                            if (count > 0) return retList.ToArray();
                        }
                    }
                }

                // local search
                if (nKey.localSheetId == -1) break;

                nKey.localSheetId = -1;
            }

            return null;
        }
    }
}
