/*
 * Encrypts and decrypts strings with AES, deriving a 32-byte key and a 16-byte IV from
 * encryptionKey through Rfc2898DeriveBytes with a fixed salt, so the same key always gives the
 * same key and IV. Text is encoded as UTF-16 before encryption, and the ciphertext is carried as
 * Base64. A null or empty key makes both methods return their input unchanged.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class StringEncryption {
	public static string Encrypt(string clearText, string encryptionKey) {
		if ( string.IsNullOrEmpty(encryptionKey)) {
			return clearText;
		}
		byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);

		using (Aes encryptor = Aes.Create()) {
			Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(encryptionKey, new byte[] {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d});
			encryptor.Key = pdb.GetBytes(32);
			encryptor.IV = pdb.GetBytes(16);
			using (MemoryStream ms = new MemoryStream()) {
				using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write)) {
					cs.Write(clearBytes, 0, clearBytes.Length);
					cs.Close();
				}
				clearText = System.Convert.ToBase64String(ms.ToArray());
			}
		}
		return clearText;
	}

	public static string Decrypt(string cipherText, string encryptionKey) {
		if (string.IsNullOrEmpty(encryptionKey)) {
			return cipherText;
		}
		// Restores '+' characters that became spaces, as happens when Base64 text passes through
		// URL form decoding.
		cipherText = cipherText.Replace(" ", "+");
		byte[] cipherBytes = System.Convert.FromBase64String(cipherText);
		using (Aes encryptor = Aes.Create()) {
			Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes(encryptionKey, new byte[] {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d});	
			encryptor.Key = pdb.GetBytes(32);
			encryptor.IV = pdb.GetBytes(16);
			using (MemoryStream ms = new MemoryStream()) {
				using (CryptoStream cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write)) {
					cs.Write(cipherBytes, 0, cipherBytes.Length);
					cs.Close();
				}
				// Read back as UTF-16 to match the Encoding.Unicode used by Encrypt.
				cipherText = Encoding.Unicode.GetString(ms.ToArray());
			}
		}
		return cipherText;
	}
}
