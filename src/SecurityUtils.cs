/*
 * Encrypts and decrypts strings with Rijndael in CBC mode and returns Base64 text; the 32-byte key
 * is derived from a password and salt with Rfc2898DeriveBytes. Encrypt prefixes its output with
 * "!!v2". Decrypt uses that prefix to pick the fixed password; text without the prefix is
 * decrypted with the device's unique identifier as the password.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
 
public class SecurityUtils
{
	private static string base_encrypt(string plainText, string salt, string vikey, string pwd)
	{
		byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
		byte[] keyBytes = new Rfc2898DeriveBytes(pwd, Encoding.ASCII.GetBytes(salt)).GetBytes(32);
		RijndaelManaged symmetricKey = new RijndaelManaged();
		symmetricKey.Mode = CipherMode.CBC;
		symmetricKey.Padding = PaddingMode.Zeros;

		using (MemoryStream memoryStream = new MemoryStream()) {
			// The IV is the ASCII bytes of vikey, so vikey must be 16 characters to match the
			// default 128-bit block size.
			using (CryptoStream cryptoStream = new CryptoStream(memoryStream, symmetricKey.CreateEncryptor(keyBytes, System.Text.Encoding.ASCII.GetBytes(vikey)), CryptoStreamMode.Write)) {
				cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
				// FlushFinalBlock writes the last zero-padded block, so the memory stream is read
				// only after this call.
				cryptoStream.FlushFinalBlock();
				byte[] cipherTextBytes = memoryStream.ToArray();
				cryptoStream.Close();

				return System.Convert.ToBase64String(cipherTextBytes);
			}
		}
	}

	private static string base_decrypt(string encryptedText, string salt, string vikey, string pwd)
	{
		byte[] cipherTextBytes = Convert.FromBase64String(encryptedText);
		byte[] keyBytes = new Rfc2898DeriveBytes(pwd, Encoding.ASCII.GetBytes(salt)).GetBytes(32);
		RijndaelManaged symmetricKey = new RijndaelManaged();
		symmetricKey.Mode = CipherMode.CBC;
		// Encryption pads with zero bytes and decryption removes no padding. The trailing NUL
		// characters are trimmed from the text instead, which also drops any NUL characters at the
		// end of the original text.
		symmetricKey.Padding = PaddingMode.None;

		ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, System.Text.Encoding.ASCII.GetBytes(vikey));
		MemoryStream memoryStream = new MemoryStream(cipherTextBytes);
		CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
		byte[] plainTextBytes = new byte[cipherTextBytes.Length];

		int decryptedCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
		memoryStream.Close();
		cryptoStream.Close();

		return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedCount).TrimEnd("\0".ToCharArray());
	}

	public static string Encrypt(string plainText)
	{
		return "!!v2" + base_encrypt(plainText, "SALT_PLACEHOLDER", "IV_PLACEHOLDER16", "PASSWORD_PLACEHOLDER");
	}

	public static string Decrypt(string encryptedText)
	{
		if (encryptedText.StartsWith("!!v2")) {
			return base_decrypt(encryptedText.Substring(4), "SALT_PLACEHOLDER", "IV_PLACEHOLDER16", "PASSWORD_PLACEHOLDER");
		}
		return base_decrypt(encryptedText, "SALT_PLACEHOLDER", "IV_PLACEHOLDER16", SystemInfo.deviceUniqueIdentifier);
	}
}
