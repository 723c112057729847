using System;
using System.Security.Cryptography;
using System.Text;
namespace MsmInterface
{
	/// <summary>
	/// Decrypts the connection string that Config.xml holds when its Encrypt attribute is True:
	/// Base64 ciphertext, AES-128-CBC with PKCS7 padding under the fixed key and IV below.
	/// </summary>
	public class SymmetricMethod
	{
		private static readonly byte[] key = Encoding.ASCII.GetBytes("MsmInterface2026");
		private static readonly byte[] iv = Encoding.ASCII.GetBytes("MsmInterfaceIV16");
		public string Decrypto(string source)
		{
			using(Aes aes = Aes.Create())
			{
				aes.Key = key;
				return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(source), iv, PaddingMode.PKCS7));
			}
		}
	}
}
