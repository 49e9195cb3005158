using System;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace TORVINIA.WELTENO.Crypt
{
	/// <summary>
	/// Blowfish for the secrets the console stores (account, WMI, FTP and mail passwords, connection
	/// strings): Encrypt gives Base64 text and Decrypt reads it back.
	/// </summary>
	public class CryptPassword
	{
		private static readonly byte[] Key = Encoding.ASCII.GetBytes("WELTENO50-password");

		public static string Encrypt(string plainText)
		{
			return Convert.ToBase64String(BlowfishCipher.Run(true, Key, Encoding.UTF8.GetBytes(plainText)));
		}

		public static string Decrypt(string cipherText)
		{
			return Encoding.UTF8.GetString(BlowfishCipher.Run(false, Key, Convert.FromBase64String(cipherText)));
		}
	}

	/// <summary>
	/// Blowfish for a licence key sent to the activation server: upper-case hex, safe in a URL.
	/// </summary>
	public class CryptLicenseKey
	{
		private static readonly byte[] Key = Encoding.ASCII.GetBytes("WELTENO50-license");

		public static string Encrypt(string licenseKey)
		{
			byte[] data = BlowfishCipher.Run(true, Key, Encoding.ASCII.GetBytes(licenseKey));
			return BitConverter.ToString(data).Replace("-", "");
		}
	}

	internal class BlowfishCipher
	{
		internal static byte[] Run(bool encrypt, byte[] key, byte[] input)
		{
			PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new BlowfishEngine(), new Pkcs7Padding());
			cipher.Init(encrypt, new KeyParameter(key));
			return cipher.DoFinal(input);
		}
	}
}
