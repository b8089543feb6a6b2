/*
 * Encrypts and decrypts text with DES in the provider's default mode and padding, using a fixed
 * key and IV, each taken from an eight-character ASCII string. Encrypto turns UTF-8 text into
 * Base64 ciphertext, and Decrypto reverses each step. ApplicationConfiguration relies on Decrypto
 * throwing for input that is not valid Base64 or not validly padded ciphertext.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SystemFramework
{
	/// <summary>
	/// DES 加密/解密：web.config 连接串中的 uid/pwd、注册信息等都以此加密，结果为 Base64 文本。
	/// </summary>
	public class des
	{
		private static readonly byte[] Key = Encoding.ASCII.GetBytes("cAlD3r0k");
		private static readonly byte[] IV = Encoding.ASCII.GetBytes("g4lV@d0r");

		public string Encrypto(string source)
		{
			DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
			byte[] bytes = Encoding.UTF8.GetBytes(source);
			using (MemoryStream ms = new MemoryStream())
			{
				using (CryptoStream cs = new CryptoStream(ms, provider.CreateEncryptor(Key, IV), CryptoStreamMode.Write))
				{
					cs.Write(bytes, 0, bytes.Length);
				}
				// ms is read only after the CryptoStream has been disposed, because disposal
				// writes the final padded block.
				return Convert.ToBase64String(ms.ToArray());
			}
		}

		/// <summary>
		/// 解密；不是本类加密的文本抛出异常（调用者据此把它当作明文）。
		/// </summary>
		public string Decrypto(string source)
		{
			DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
			byte[] bytes = Convert.FromBase64String(source);
			using (MemoryStream ms = new MemoryStream())
			{
				using (CryptoStream cs = new CryptoStream(ms, provider.CreateDecryptor(Key, IV), CryptoStreamMode.Write))
				{
					cs.Write(bytes, 0, bytes.Length);
				}
				// Disposing the CryptoStream first flushes and checks the last block, so bad
				// padding throws there, before any text is returned.
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}
	}
}
