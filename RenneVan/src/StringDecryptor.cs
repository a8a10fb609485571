/*
 * Turns Base64 ciphertext into UTF-8 text with Triple DES in ECB mode and PKCS7 padding, keyed by
 * the MD5 hash of __k.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace RenneVan
{
	public class StringDecryptor
	{
		static string _L(string _l)
		{
			return _l;
		}
		private static string __k = "YOUR_STRING_DECRYPTION_KEY";
		public static string Decrypt(string __s)
		{
			int __st = 1;
			//1:md5;0:string;[3des-24bytes;des-8len]
			byte[] __ky=null;
			byte[] __db= Convert.FromBase64String(__s);
			if(__st!=0)
			{
				MD5CryptoServiceProvider __md5 = new MD5CryptoServiceProvider ();
				// The 16-byte MD5 digest serves as a two-part Triple DES key. Input that is not
				// Base64, or that fails padding, throws.
				__ky = __md5.ComputeHash (Encoding.UTF8.GetBytes (__k));
				__md5.Clear ();
			}
			else
				__ky = Encoding.UTF8.GetBytes (__k);
            
			TripleDESCryptoServiceProvider __3des = new TripleDESCryptoServiceProvider ();
			__3des.Key = __ky;
			__3des.Mode = CipherMode.ECB;
			
			__3des.Padding = PaddingMode.PKCS7;
			
			var __db1 = __3des.CreateDecryptor ().TransformFinalBlock (__db,0,__db.Length);

			__3des.Clear ();
			return Encoding.UTF8.GetString (__db1);
		}
		
	}
}
