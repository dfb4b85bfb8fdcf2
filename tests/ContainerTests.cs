/*
 * Round-trips the xlsx container and checks what a new Strict book contains. A zip built with
 * ZipArchive is loaded by XlsxZip and saved again, and each entry must come back with the same
 * bytes and the same choice between stored and deflated. A file that is not a zip must make
 * LoadXmlx return false. A book created as Strict must contain no transitional namespace URI in
 * any part, and its workbook must declare strict conformance. xUnit builds a new instance for each
 * test, so each test gets its own temp folder from the constructor, and Dispose deletes it.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using JalvoRia.Xlsx;
using Xunit;

namespace JalvoRia.ExcelCreator.Xlsx.Tests
{
    /// <summary>
    /// The xlsx container: XlsxZip over Zip/UnZip, and the parts of a new book (XlsxInitial)
    /// </summary>
    public class ContainerTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format makes the folder name unique, so tests running in parallel never
        /// share files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ContainerTests_" + Guid.NewGuid().ToString("N"));

        public ContainerTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The recursive flag also removes every file the test left in the folder, which a
            // plain delete of a non-empty folder would refuse to do.
            Directory.Delete(dir, true);
        }

        [Fact]
        public void SavedPackageKeepsEveryPartByteForByteAndItsMethod()
        {
            // Random with seed 1 gives the same 70000 bytes on every run, and random data barely
            // shrinks when deflated.
            byte[] image = new byte[70000];
            new Random(1).NextBytes(image);
            StringBuilder sheet = new StringBuilder("<a>");
            // The 8000 near-identical elements make a large part that would deflate well, so
            // storing it uncompressed is easy to tell apart from deflating it.
            for (int i = 0; i < 8000; i++) sheet.Append("<b n=\"" + i + "\"/>");
            sheet.Append("</a>");
            (string name, byte[] data, CompressionLevel level)[] parts =
            {
                ("[Content_Types].xml", Encoding.UTF8.GetBytes("<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"xml\" ContentType=\"application/xml\"/><Default Extension=\"png\" ContentType=\"image/png\"/></Types>"), CompressionLevel.Optimal),
                ("xl/workbook.xml", Encoding.UTF8.GetBytes(sheet.ToString()), CompressionLevel.NoCompression),
                ("xl/media/image1.png", image, CompressionLevel.Optimal),
            };
            string source = Path.Combine(dir, "source.xlsx");
            using (ZipArchive archive = ZipFile.Open(source, ZipArchiveMode.Create))
            {
                foreach (var part in parts)
                {
                    using (Stream s = archive.CreateEntry(part.name, part.level).Open()) s.Write(part.data);
                }
            }

            string saved = Path.Combine(dir, "saved.xlsx");
            // temporaryPath points XlsxZip at the per-test folder, which Dispose removes.
            using (XlsxZip zip = new XlsxZip { temporaryPath = dir })
            {
                Assert.True(zip.LoadXmlx(source, null));
                Assert.True(zip.SaveXmlx(saved));
            }

            using (ZipArchive archive = ZipFile.OpenRead(saved))
            {
                // The equal count shows that saving neither adds nor drops an entry.
                Assert.Equal(parts.Length, archive.Entries.Count);
                foreach (var part in parts)
                {
                    ZipArchiveEntry entry = archive.GetEntry(part.name);
                    MemoryStream data = new MemoryStream();
                    using (Stream s = entry.Open()) s.CopyTo(data);
                    Assert.Equal(part.data, data.ToArray());
                    // a stored part stays stored, a deflated one deflated (ZipArchive tells them apart by size only)
                    Assert.Equal(part.level == CompressionLevel.NoCompression, entry.CompressedLength == entry.Length);
                }
            }
        }

        [Fact]
        public void LoadFailsOnAFileThatIsNotAZip()
        {
            string path = Path.Combine(dir, "text.xlsx");
            File.WriteAllText(path, "not a zip");
            using (XlsxZip zip = new XlsxZip())
            {
                // The test fails if LoadXmlx throws, so a bad file must be reported only through
                // the false return.
                Assert.False(zip.LoadXmlx(path, null));
            }
        }

        [Fact]
        public void NewStrictBookHasOnlyStrictNamespaces()
        {
            string path = Path.Combine(dir, "strict.xlsx");
            using (XlsxCore x = new XlsxCore(Books.Key))
            {
                // CreateBook returns 0 on success; the 1 is passed as is.
                Assert.Equal(0, x.CreateBook(path, 1, xlsxVersion.ExcelCreator2016Strict));
                x.Cell("A1").Str = "strict";
                x.CloseBook(true);
                Assert.Equal(ErrorNo.NONE, x.ErrorNo);
            }

            using (ZipArchive archive = ZipFile.OpenRead(path))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    XmlDocument part = new XmlDocument();
                    // Every entry is parsed as XML, so each part of a new Strict book must be
                    // well-formed XML or Load throws.
                    using (Stream s = entry.Open()) part.Load(s);
                    // Strict names the main, relationship and drawing namespaces under purl.oclc.org/ooxml
                    Assert.DoesNotContain("schemas.openxmlformats.org/spreadsheetml", part.OuterXml);
                    Assert.DoesNotContain("schemas.openxmlformats.org/officeDocument", part.OuterXml);
                    Assert.DoesNotContain("schemas.openxmlformats.org/drawingml", part.OuterXml);
                    if (entry.FullName == "xl/workbook.xml")
                    {
                        // conformance sits on the workbook's root element, so only xl/workbook.xml
                        // is checked for it.
                        Assert.Equal("strict", part.DocumentElement.GetAttribute("conformance"));
                    }
                }
            }
        }
    }
}
