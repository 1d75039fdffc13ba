using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Decrypts the values the server sends encrypted (profile photo URLs): Base64 text of AES-CBC with
/// PKCS7 padding under the client's key.
/// </summary>
public static class Crypto
{
	public static class AES
	{
		// Key and IV shared with the server for these values.
		static readonly byte[] _key = Encoding.UTF8.GetBytes("ProfileImageUrlKey0123456789abcd");
		static readonly byte[] _iv = new byte[16];

		public static string Decrypt(string cipherText)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = _key;
				aes.IV = _iv;
				byte[] data = Convert.FromBase64String(cipherText);
				return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
			}
		}
	}
}
