using System.IO;
using System.Runtime.CompilerServices;
using JalvoRia.ExcelCreator;
using JalvoRia.ExcelCreator.Xlsx;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
	// Data/encrypted.xlsx (agile, SHA-512) and Data/encrypted_standard.xlsx (standard, AES-128) were made once by
	// hand from a small plain book (Sheet1!A1 = shared string "secret") with the npm package officecrypto-tool
	// (encrypt(input, {password: 'pass'}) and encrypt(input, {password: 'pass', type: 'standard'})). Password: "pass".
	public class CryptTests
	{
		private const int ComponentKey = 800912677;

		/// <summary>
		/// CallerFilePath is filled in when this file is compiled, so Data is found next to the
		/// test sources, not the build output.
		/// </summary>
		private static string DataFile(string name, [CallerFilePath] string source = "")
		{
			return Path.Combine(Path.GetDirectoryName(source), "Data", name);
		}

		[Theory]
		[InlineData("encrypted.xlsx")]
		[InlineData("encrypted_standard.xlsx")]
		public void OpenBook_RightPassword_ReadsCell(string file)
		{
			using (XlsxCore book = new XlsxCore(ComponentKey)) {
				// The first path is where the decrypted book is written, the second the encrypted
				// file it is read from.
				Assert.Equal(0, book.OpenBook(Path.Combine(Path.GetTempPath(), "crypt_out.xlsx"), DataFile(file), "pass"));
				Assert.Equal("secret", book.Cell("A1").Str);
				book.CloseBook(false);
			}
		}

		[Fact]
		public void OpenBook_WrongPassword_SetsError()
		{
			using (XlsxCore book = new XlsxCore(ComponentKey)) {
				// A wrong password gives -1 and FILEOPEN_ERROR_OBJECT, the same error as a file
				// that cannot be opened.
				Assert.Equal(-1, book.OpenBook(Path.Combine(Path.GetTempPath(), "crypt_out.xlsx"), DataFile("encrypted.xlsx"), "wrong"));
				Assert.Equal(ErrorNo.FILEOPEN_ERROR_OBJECT, book.ErrorNo);
			}
		}
	}
}
