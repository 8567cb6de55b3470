/*
 * Decrypts Base64 AES-CBC text with a key and IV that come as ANSI strings from the native
 * library. Init must run before Decrypt, so that the two fields hold the native values. The key is
 * first forced to a fixed length by FmtPassword. The IV is used as given.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace WbAESLibrary
{
    public class AesTool
    {
        /// <summary>
        /// Init reads the returned pointer as an ANSI string.
        /// </summary>
        [DllImport("NativeCode")]
        public static extern IntPtr GetPkey();

        [DllImport("NativeCode")]
        public static extern IntPtr GetIVkey();
		
		/// <summary>
		/// Keys are forced to 32 characters. That gives a 32-byte AES-256 key only if every
		/// character is one byte in UTF-8.
		/// </summary>
		private static int AESKeyLength = 32;
		
		private static char AESFillChar = 'Y';

		private static string Pkey = "";

		private static string IVkey = "";

		public static void Init()
		{
			Pkey = Marshal.PtrToStringAnsi(GetPkey());
			IVkey = Marshal.PtrToStringAnsi(GetIVkey());
		}

		/// <summary>
		/// aes解密
		/// </summary>
		/// <param name="str">被解密的字符串</param>
		/// <returns></returns>
		public static string Decrypt(string str)
		{
			// Any exception here, such as bad Base64, a wrong key or IV size or bad padding, is
			// swallowed, and an empty string is returned.
			try
			{
				string s = FmtPassword(Pkey);
				s = FmtPassword(s);
				byte[] bytes = Encoding.UTF8.GetBytes(s);
				byte[] array = Convert.FromBase64String(str);
				RijndaelManaged rijndaelManaged = new RijndaelManaged();
				rijndaelManaged.Key = bytes;
				// The IV is not padded like the key, so its UTF-8 bytes must already be 16 long or
				// the catch returns "".
				rijndaelManaged.IV = Encoding.UTF8.GetBytes(IVkey);
				rijndaelManaged.Mode = CipherMode.CBC;
				rijndaelManaged.Padding = PaddingMode.PKCS7;
				byte[] bytes2 = rijndaelManaged.CreateDecryptor().TransformFinalBlock(array, 0, array.Length);
				return Encoding.UTF8.GetString(bytes2);
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// 密码规范化
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static string FmtPassword(string s)
		{
			// Null counts as empty. For example, "abc" becomes "abc" followed by 29 'Y'
			// characters, and a 40-character string is cut to its first 32.
			string text = s ?? "";
			if (text.Length < AESKeyLength)
			{
				text += new string(AESFillChar, AESKeyLength - text.Length);
			}
			else if (text.Length > AESKeyLength)
			{
				text = text.Substring(0, AESKeyLength);
			}
			return text;
		}
	}
}
