/*
 * Turns a password-protected workbook back into a plain package: the EncryptionInfo and
 * EncryptedPackage streams are read from the compound file, the version at the start of
 * EncryptionInfo picks the agile or standard path, and the chosen path derives a key from the
 * password by iterated hashing, checks it against the stored verifier, then decrypts the package
 * with AES. Either path returns null on a failed check, which DecryptToPackage reports as false
 * without writing anything. The helpers at the end are shared by both paths, and the class keeps
 * no state between calls.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using OpenMcdf;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Decrypts an ECMA-376 encrypted package (MS-OFFCRYPTO 2.3.4: standard and agile encryption)
	/// </summary>
	internal class Crypt
	{
		private const int SEGMENT_SIZE = 4096;		// agile: the package is encrypted in 4096-byte segments

		// agile: block keys (MS-OFFCRYPTO 2.3.4.13)
		private static readonly byte[] blockVerifierHashInput = { 0xfe, 0xa7, 0xd2, 0x76, 0x3b, 0x4b, 0x9e, 0x79 };
		/// <summary>
		/// Hashed after the password hash, each of these three arrays gives a separate key, one for
		/// each encrypted value of the password key encryptor.
		/// </summary>
		private static readonly byte[] blockVerifierHashValue = { 0xd7, 0xaa, 0x0f, 0x6d, 0x30, 0x61, 0x34, 0x4e };
		private static readonly byte[] blockEncryptedKeyValue = { 0x2B, 0x0c, 0x67, 0x8f, 0x8d, 0x98, 0xc0, 0xf7 };

		/// <summary>
		/// Decrypt the compound file's EncryptedPackage into a plain package file
		/// </summary>
		/// <param name="source">Encrypted book (compound file)</param>
		/// <param name="destination">File to write the decrypted package to</param>
		/// <param name="password">Password</param>
		/// <returns>false when the file cannot be read or the password is wrong</returns>
		internal bool DecryptToPackage(string source, string destination, string password)
		{
			byte[]	info;
			byte[]	package;
			try {
				// Both streams are read whole inside the using, so the compound file is closed
				// before any decryption starts; a failure to open or read either stream returns
				// false.
				using (RootStorage root = RootStorage.OpenRead(source)) {
					info = ReadStream(root, "EncryptionInfo");
					package = ReadStream(root, "EncryptedPackage");
				}
			}
			catch {
				return false;
			}

			byte[]	plain;
			// The first two 16-bit words of EncryptionInfo are its major and minor version: 4.4
			// selects agile, 3.2 or 4.2 standard, and any other pair returns false.
			int		major = BitConverter.ToUInt16(info, 0);
			int		minor = BitConverter.ToUInt16(info, 2);
			if (major == 4 && minor == 4) plain = DecryptAgile(info, package, password);
			else if ((major == 3 || major == 4) && minor == 2) plain = DecryptStandard(info, package, password);
			else return false;
			if (plain == null) return false;	// wrong password

			File.WriteAllBytes(destination, plain);
			return true;
		}

		private static byte[] ReadStream(RootStorage root, string name)
		{
			using (CfbStream stream = root.OpenStream(name)) {
				byte[]	data = new byte[stream.Length];
				stream.ReadExactly(data, 0, data.Length);
				return data;
			}
		}

		#region agile encryption (2.3.4.10 - 2.3.4.15)

		private byte[] DecryptAgile(byte[] info, byte[] package, string password)
		{
			// Version(4) Reserved(4), then the XML descriptor
			XmlDocument	doc = new XmlDocument();
			// The XML descriptor starts 8 bytes into EncryptionInfo, after the two version words
			// and the reserved field.
			using (MemoryStream ms = new MemoryStream(info, 8, info.Length - 8)) {
				doc.Load(ms);
			}
			XmlNamespaceManager	nsm = new XmlNamespaceManager(doc.NameTable);
			nsm.AddNamespace("e", "http://schemas.microsoft.com/office/2006/encryption");
			nsm.AddNamespace("p", "http://schemas.microsoft.com/office/2006/keyEncryptor/password");
			XmlElement	keyData = (XmlElement) doc.SelectSingleNode("/e:encryption/e:keyData", nsm);
			XmlElement	encryptedKey = (XmlElement) doc.SelectSingleNode("/e:encryption/e:keyEncryptors/e:keyEncryptor/p:encryptedKey", nsm);
			// A missing keyData or password key encryptor is reported as null, the same as a wrong
			// password.
			if (keyData == null || encryptedKey == null) return null;

			// password key encryptor
			HashAlgorithmName	hashName = new HashAlgorithmName(encryptedKey.GetAttribute("hashAlgorithm"));
			int		keyBytes = int.Parse(encryptedKey.GetAttribute("keyBits")) / 8;
			int		blockSize = int.Parse(encryptedKey.GetAttribute("blockSize"));
			int		spinCount = int.Parse(encryptedKey.GetAttribute("spinCount"));
			byte[]	salt = Convert.FromBase64String(encryptedKey.GetAttribute("saltValue"));
			// The salt, cut or padded with 0x36 to the block size, serves as IV for all three
			// key-encryptor values.
			byte[]	iv = FixSize(salt, blockSize, 0x36);

			byte[]	pwHash = HashPassword(hashName, salt, password, spinCount);

			byte[]	verifierInput = AesCbc(Hash(hashName, pwHash, blockVerifierHashInput), keyBytes, iv,
										Convert.FromBase64String(encryptedKey.GetAttribute("encryptedVerifierHashInput")));
			byte[]	verifierHash = AesCbc(Hash(hashName, pwHash, blockVerifierHashValue), keyBytes, iv,
										Convert.FromBase64String(encryptedKey.GetAttribute("encryptedVerifierHashValue")));
			byte[]	keyValue = AesCbc(Hash(hashName, pwHash, blockEncryptedKeyValue), keyBytes, iv,
										Convert.FromBase64String(encryptedKey.GetAttribute("encryptedKeyValue")));

			// verifier: hash of the (salt-sized) verifier input equals the decrypted verifier hash
			byte[]	inputHash = Hash(hashName, FixSize(verifierInput, salt.Length, 0), new byte[0]);
			// The decrypted input is cut to the salt length before hashing, and only
			// inputHash.Length bytes of the decrypted hash are compared, so bytes past those
			// lengths take no part in the check.
			if (!EqualBytes(inputHash, verifierHash, inputHash.Length)) return null;

			// package: keyData describes the cipher of the data
			HashAlgorithmName	dataHash = new HashAlgorithmName(keyData.GetAttribute("hashAlgorithm"));
			int		dataKeyBytes = int.Parse(keyData.GetAttribute("keyBits")) / 8;
			int		dataBlockSize = int.Parse(keyData.GetAttribute("blockSize"));
			byte[]	dataSalt = Convert.FromBase64String(keyData.GetAttribute("saltValue"));
			// The decrypted key value is cut or zero-padded to the data cipher's key size.
			byte[]	key = FixSize(keyValue, dataKeyBytes, 0);

			// The first 8 bytes of EncryptedPackage hold the plaintext size; the ciphertext starts
			// after them.
			long	size = BitConverter.ToInt64(package, 0);
			byte[]	plain = new byte[size];
			using (Aes aes = Aes.Create()) {
				aes.Key = key;
				int		offset = 8;
				uint	segment = 0;
				while (offset < package.Length && (offset - 8) < size) {
					int	length = Math.Min(SEGMENT_SIZE, package.Length - offset);
					// Each pass takes up to 4096 bytes, cut down to whole blocks: with 100 bytes
					// left and a 16-byte block, 96 are decrypted.
					length -= length % dataBlockSize;
					// The IV is the data hash of the salt followed by the segment index as the
					// four bytes BitConverter gives, fitted to the block size with 0x36.
					byte[]	segmentIv = FixSize(Hash(dataHash, dataSalt, BitConverter.GetBytes(segment)), dataBlockSize, 0x36);
					byte[]	data = aes.DecryptCbc(new ReadOnlySpan<byte>(package, offset, length), segmentIv, PaddingMode.None);
					// Copying stops at the stored size, so padding in the last segment never
					// reaches plain.
					Array.Copy(data, 0, plain, offset - 8, Math.Min(data.Length, size - (offset - 8)));
					offset += length;
					segment++;
				}
			}
			return plain;
		}

		/// <summary>
		/// H0 = H(salt + password), Hn = H(iterator + Hn-1) for spinCount iterations
		/// </summary>
		private static byte[] HashPassword(HashAlgorithmName hashName, byte[] salt, string password, int spinCount)
		{
			// The password is hashed as UTF-16LE text; with spinCount 0 the result is just H0.
			byte[]	hash = Hash(hashName, salt, Encoding.Unicode.GetBytes(password));
			for (int i = 0 ; i < spinCount ; i++) {
				hash = Hash(hashName, BitConverter.GetBytes(i), hash);
			}
			return hash;
		}

		private static byte[] AesCbc(byte[] key, int keyBytes, byte[] iv, byte[] data)
		{
			using (Aes aes = Aes.Create()) {
				// The derived hash is fitted to the key size: a 64-byte SHA-512 hash is cut to 32
				// bytes for AES-256, and a shorter one is padded with 0x36.
				aes.Key = FixSize(key, keyBytes, 0x36);
				// No padding is removed, so the result is as long as the ciphertext.
				return aes.DecryptCbc(data, iv, PaddingMode.None);
			}
		}

		#endregion

		#region standard encryption (2.3.4.5 - 2.3.4.9)

		private byte[] DecryptStandard(byte[] info, byte[] package, string password)
		{
			// Version(4) Flags(4) HeaderSize(4) EncryptionHeader(HeaderSize) EncryptionVerifier
			int		headerSize = BitConverter.ToInt32(info, 8);
			// The header starts at offset 12, and KeySize sits 16 bytes into it.
			int		keyBits = BitConverter.ToInt32(info, 12 + 16);		// EncryptionHeader.KeySize
			int		pos = 12 + headerSize;
			int		saltSize = BitConverter.ToInt32(info, pos);
			byte[]	salt = new byte[saltSize];
			Array.Copy(info, pos + 4, salt, 0, saltSize);
			pos += 4 + saltSize;
			byte[]	encryptedVerifier = new byte[16];
			Array.Copy(info, pos, encryptedVerifier, 0, 16);
			pos += 16;
			int		verifierHashSize = BitConverter.ToInt32(info, pos);
			// Everything after the hash size field is taken as the encrypted verifier hash,
			// whatever its length.
			byte[]	encryptedVerifierHash = new byte[info.Length - pos - 4];
			Array.Copy(info, pos + 4, encryptedVerifierHash, 0, encryptedVerifierHash.Length);

			// key: SHA-1 of salt + password iterated 50000 times, then block 0, then the 0x36/0x5C derivation
			byte[]	hash = HashPassword(HashAlgorithmName.SHA1, salt, password, 50000);
			hash = Hash(HashAlgorithmName.SHA1, hash, BitConverter.GetBytes(0));
			byte[]	x1 = Hash(HashAlgorithmName.SHA1, DeriveBuffer(hash, 0x36), new byte[0]);
			byte[]	x2 = Hash(HashAlgorithmName.SHA1, DeriveBuffer(hash, 0x5c), new byte[0]);
			byte[]	x3 = new byte[x1.Length + x2.Length];
			x1.CopyTo(x3, 0);
			x2.CopyTo(x3, x1.Length);

			using (Aes aes = Aes.Create()) {
				// x3 is 40 bytes, two SHA-1 hashes; for a 128-bit key only the first 16 bytes, all
				// from x1, are used.
				aes.Key = FixSize(x3, keyBits / 8, 0);

				// verifier: SHA-1 of the decrypted verifier equals the decrypted verifier hash
				byte[]	verifier = aes.DecryptEcb(encryptedVerifier, PaddingMode.None);
				byte[]	verifierHash = aes.DecryptEcb(encryptedVerifierHash, PaddingMode.None);
				byte[]	check = Hash(HashAlgorithmName.SHA1, verifier, new byte[0]);
				// Only verifierHashSize bytes are compared, for example 20 bytes of SHA-1 against
				// a 32-byte decrypted hash.
				if (!EqualBytes(check, verifierHash, verifierHashSize)) return null;

				long	size = BitConverter.ToInt64(package, 0);
				int		length = package.Length - 8;
				// ECB needs whole 16-byte blocks, so any trailing bytes are left out, and
				// Array.Copy below keeps just size bytes.
				length -= length % 16;
				byte[]	data = aes.DecryptEcb(new ReadOnlySpan<byte>(package, 8, length), PaddingMode.None);
				byte[]	plain = new byte[size];
				Array.Copy(data, plain, size);
				return plain;
			}
		}

		private static byte[] DeriveBuffer(byte[] hash, byte fill)
		{
			// A 20-byte SHA-1 hash fills the first 20 of the 64 bytes XORed with fill; the other
			// 44 are fill itself.
			byte[]	buffer = new byte[64];
			for (int i = 0 ; i < buffer.Length ; i++) {
				buffer[i] = (byte) (i < hash.Length ? hash[i] ^ fill : fill);
			}
			return buffer;
		}

		#endregion

		private static byte[] Hash(HashAlgorithmName hashName, byte[] first, byte[] second)
		{
			using (IncrementalHash h = IncrementalHash.CreateHash(hashName)) {
				h.AppendData(first);
				h.AppendData(second);
				return h.GetHashAndReset();
			}
		}

		/// <summary>
		/// Truncate or pad (with the given byte) to the given size
		/// </summary>
		private static byte[] FixSize(byte[] data, int size, byte pad)
		{
			// Example: data of 20 bytes and size 16 keeps the first 16; size 24 adds four pad
			// bytes.
			byte[]	result = new byte[size];
			for (int i = 0 ; i < size ; i++) {
				result[i] = i < data.Length ? data[i] : pad;
			}
			return result;
		}

		private static bool EqualBytes(byte[] a, byte[] b, int length)
		{
			if (a.Length < length || b.Length < length) return false;
			for (int i = 0 ; i < length ; i++) {
				if (a[i] != b[i]) return false;
			}
			return true;
		}
	}
}
