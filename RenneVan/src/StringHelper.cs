/*
 * Static string utilities: marker-based extraction and replacement, random strings drawn from a
 * cryptographic generator, character escaping in a full and a reduced set, per-character
 * arithmetic with a key, and gzip-plus-Base64 packing. SubtractChars undoes AddChars with the same
 * key, and DecompressFromBase64 undoes CompressToBase64.
 */
using System;
using System.Text;
using System.IO;


namespace RenneVan
{
	public class StringHelper 
	{
		/// <summary>
		/// Returns the span from the first startStr to the first endStr after it, markers included,
		/// or "" if either is absent. For "a[b]c" with "[" and "]", start is 1, end becomes 4 and
		/// the result is "[b]".
		/// </summary>
		public static string ExtractBetween(string sourceString, string startStr, string endStr)
		{
			int startIndex = sourceString.IndexOf(startStr);
			if (startIndex == -1)
				return "";

			int endIndex = sourceString.IndexOf(endStr, startIndex + startStr.Length);
			if (endIndex == -1)
				return "";
			endIndex += endStr.Length;
			if (endIndex <= startIndex)
				return "";

			return sourceString.Substring(startIndex, endIndex - startIndex);
		}



		static System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();
		private static int nextRandom(int maxValue)
		{
			if (maxValue <= 0)
				return 0;
			byte[] buffer = new byte[4];
			random.GetBytes(buffer);
			// The 4 random bytes are read as a uint and reduced modulo maxValue, giving 0 to
			// maxValue-1. A maxValue of 0 or below gives 0.
			return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxValue);
		}
		public enum RandomGeneratorTypes { Standard = 0, Alternate = 1, Mixed = 2, Secure = 3, Extended = 4 }
		/// <summary>
		/// Picks an alphabet by type, three of them decrypted on each call, then draws each
		/// character independently. Characters can repeat, and a character listed twice in an
		/// alphabet is drawn more often. A length of 0 or less returns "".
		/// </summary>
		public static string GenerateRandomString(int length, RandomGeneratorTypes resultType = RandomGeneratorTypes.Extended)
		{
			string password = "";
			string ch = "";
			switch (resultType)
			{
				case RandomGeneratorTypes.Extended:
					ch = "RB_qt&B5kJ2mwJUVygYnLeQdGvWk-f(6yP-*YpChrXHe}U^JYAD,U@eW=,jaj@*9^_8kJ}#A^TqNDP<4)8{RN]_r6er<;E,,=-e)RE4:L@m(7RyU[3M<(~";
					break;
				case RandomGeneratorTypes.Mixed:
					ch = "O;gWQgtmU{BN<[_U=KWyhvdl|FKheNe?T!>iB~k,XXSZQ{qmvx@-[=lAIqvMS:U>FDAPjiUo-g.xR|u)-agZ!?bykN;HPm-=M*VxX:=FU<;LTbsThz{A^Uvs+";
					break;
				case RandomGeneratorTypes.Standard:
					ch = StringDecryptor.Decrypt(@"z+9wXNxFU6TQqa+SsZCgqbojraCkI1JhySackreSdn4jxvdNHt1eUqrelPukUjYc2xCF0JkHl2FDT3yqAbUESzLU6wUnJYc0/8KPc0+FnkaYycqCEip28PwrcH7BSyCGcd/ECq1560OMuFDPri53pcwL6ZEWDjSBthCJJZawjTrY0WxkgccYew==");
					break;
				case RandomGeneratorTypes.Secure:
					ch = StringDecryptor.Decrypt(@"XNc2nMkFNE+8qYKO9tJe3ha8Ao/9W+dmbUddrBXxr3B4o6Z/5KUHqW4CCeG2zNu/5uTiTTAIQ+d8ev2Wb/UwkU9BGEZmYYDXIv+gg1NKUsl8AtoUM3PPHdgNpLaoY+G/2BeCOe8UennOdt0TwZYyKvfdR07diwczj+3bmwJDymrY0WxkgccYew==");
					break;
				case RandomGeneratorTypes.Alternate:
					ch = StringDecryptor.Decrypt(@"yRsR5pyRrhM5W9LWFaGpHHbabE/H3Ll5vxtgj09SbJbZp17bUt+krahUG1tnFzlLflw9bOldryiazwlHHzloMSHOWI3WlVcdusBoX01gnW8wVyXXFXeklaaIlx6PSfVsLVE487O5zyxh1eKsMybv11pKnWje2DNvAwXiilSckVbY0WxkgccYew==");
					break;
			}
			for (int i = 0; i < length; i++)
				password += ch[nextRandom(ch.Length)];
			return password;
		}

		/// <summary>
		/// Replaces every occurrence of the extracted span, markers included, and not just the
		/// first. If no span is found, the source comes back unchanged.
		/// </summary>
		public static string ReplaceBetween(string sourceString, string startStr, string endStr, string newString)
		{
            string targetString = ExtractBetween(sourceString, startStr, endStr);
            if (string.IsNullOrEmpty(targetString))
            {
                return sourceString;
            }
			return sourceString.Replace(targetString, newString);
		}

		public static string CapitalizeFirst(string str)
        {
            if (str == null)
                return null;

            if (str.Length > 1)
                return char.ToUpper(str[0]) + str.Substring(1);

            return str.ToUpper();
        }

		public static string EscapeSpecialChars(string str)
		{
			if (str == null)
            {	
				return "";
			}
			else
			{
				// Tokens are built only from letters, underscores and braces, none of which are
				// escaped, so later replacements never alter tokens made earlier.
				return str.Replace("\'", "{_quot_}").Replace("\"", "{_dquot_}").Replace(":", "{_dp_}").Replace("\r", "{_r_}").Replace("\\", "{_sl1_}").Replace("/", "{_sl2_}").Replace("\n", "{_n_}").Replace(";", "{_pc_}").Replace("\r", "{_r_}").Replace("\n", "{_n_}").Replace("*", "{_star_}").Replace("%", "{_prcnt_}").Replace("&", "{_amp_}").Replace("+", "{_plus_}").Replace(")", "{_clbr_}").Replace("(", "{_opbr_}");
			}
		}

		public static string UnescapeSpecialChars(string str)
		{
			if (str == null)
			{	
				return "";
			}
			else
			{
				// Text that already held token text such as "{_amp_}" before escaping also comes
				// back as the plain character.
				return str.Replace("{_sl1_}", "\\").Replace("{_sl2_}", "/").Replace("{_quot_}", "\'").Replace("{_dquot_}", "\"").Replace("{_dp_}", ":").Replace("{_r_}", "\r").Replace("{_n_}", "\n").Replace("{_pc_}", ";").Replace("{_r_}", "\r").Replace("{_n_}", "\n").Replace("{_star_}", "*").Replace("{_prcnt_}", "%").Replace("{_amp_}", "&").Replace("{_plus_}", "+").Replace("{_clbr_}", ")").Replace("{_opbr_}", "(");
			}
		}


		public static string EmptyIfNull(string str)
		{
			if (!string.IsNullOrEmpty(str))
            {
                return str;
            }
            return "";
        }

		private static char charAtOrLast (string str, int index)
		{
			int i = index;
			// This branch runs only when index >= Length, so (Length - 1) % index always equals
			// Length - 1. For example, "abc" at index 5 gives 'c'.
			if (str.Length <= i) i = (str.Length - 1) % index;
			return str [i];
		}

		/// <summary>
		/// Adds code units position by position, reusing key's last character once key runs out.
		/// Key "ab" with str "xyz" gives 97+120=217, 98+121=219 and 98+122=220. A sum above 65535
		/// makes ToChar throw.
		/// </summary>
		public static string AddChars(string key, string str)
		{
			if (string.IsNullOrEmpty(key)
				|| string.IsNullOrEmpty(str))
			{
				return str;
			}
			string s = "";
			for (int i = 0; i < str.Length; i++)
			{
				uint a = System.Convert.ToUInt32(charAtOrLast(key, i));
				uint b = System.Convert.ToUInt32(charAtOrLast(str, i));
				uint r = a + b;
				s += System.Convert.ToChar(r);
			}
			return s;
		}

		public static string SubtractChars(string key, string str)
		{
			if (string.IsNullOrEmpty(key)
				|| string.IsNullOrEmpty(str))
			{
				return str;
			}
			string s = "";
			for (int i = 0; i < str.Length; i++)
			{
				uint a = System.Convert.ToUInt32(charAtOrLast(key, i));
				uint b = System.Convert.ToUInt32(charAtOrLast(str, i));
				// The absolute difference undoes AddChars with the same key: 217 - 97 gives 120,
				// which is 'x' again.
				uint r = a>b? a-b : b-a;
				s += System.Convert.ToChar(r);
			}
			return s;
		}

		/// <summary>
		/// Removes from str1 every character that occurs in str. For example, str "ab" with str1
		/// "cabbage" gives "cge".
		/// </summary>
		public static string RemoveChars(string str, string str1)
		{
            for (var i = 0; i < str.Length; i++)//以key字符串为参照物进行遍历
            {
                while (str1.IndexOf(str[i]) > -1)//如果str1中有key中的该字符
                {
                    //替换这些字符串
                    str1 = str1.Replace(str[i].ToString(), "");
                }
            }
            return str1;
        }

		public static string PadTwoDigits(int t)
		{
			// Values up to 9 gain a leading "0", negatives included, so 7 gives "07" and -5 gives
			// "0-5".
			if(t<=9)
				return "0"+t.ToString();
			return t.ToString();
		}


		#region serializable
		public static string CompressToBase64(string sourceString)
		{
            // Encodes the text as UTF-16 bytes. The output is a 4-byte uncompressed length from
            // BitConverter, then the gzip data, all Base64-encoded.
            var sourceBytes = Encoding.Unicode.GetBytes(sourceString);
            MemoryStream ms = new MemoryStream();
            // leaveOpen keeps ms readable after the GZipStream is disposed, and that disposal
            // flushes the final gzip bytes before ms is read.
            using (var zip = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Compress, true))
                zip.Write(sourceBytes, 0, sourceBytes.Length);

            ms.Position = 0;

            byte[] compressed = new byte[ms.Length];
            ms.Read(compressed, 0, compressed.Length);

            byte[] gzBuffer = new byte[compressed.Length + 4];
            System.Buffer.BlockCopy(compressed, 0, gzBuffer, 4, compressed.Length);
            System.Buffer.BlockCopy(System.BitConverter.GetBytes(sourceBytes.Length), 0, gzBuffer, 0, 4);
			return System.Convert.ToBase64String(gzBuffer);
		}
        public static string DecompressFromBase64(string compressedText)
        {
            byte[] gzBuffer = System.Convert.FromBase64String(compressedText);
            using (MemoryStream ms = new MemoryStream())
            {
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];

                ms.Position = 0;
                using (var zip = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress))
                {
                    // Read may return fewer bytes than asked for, so it is called until the buffer
                    // is full or the data ends.
                    int read = 0;
                    int count;
                    while (read < buffer.Length && (count = zip.Read(buffer, read, buffer.Length - read)) > 0)
                        read += count;
                }

                // The buffer is sized from the stored length, so if the gzip data ends early the
                // unfilled bytes decode as '\0' characters.
                return Encoding.Unicode.GetString(buffer, 0, buffer.Length);
            }
        }
		#endregion

        public static string StripHtml(string str)
        {
            // Tags become spaces so words on either side stay apart, and the later collapse merges
            // the runs: "<p>a</p><p>b</p>" ends as "a b".
            str = System.Text.RegularExpressions.Regex.Replace(str, "<.*?>", " ");
            str = System.Text.RegularExpressions.Regex.Replace(str, @"\&nbsp;", " ");
            str = System.Text.RegularExpressions.Regex.Replace(str, @"\s{2,}", " ");
            return str.Trim();
        }

		/// <summary>
		/// Escapes only quotes, backslash and parentheses, using the same tokens as
		/// EscapeSpecialChars. stringFromSqLiteV2 undoes it.
		/// </summary>
		public static string stringForSqLiteV2(string str)
		{
			if (str == null)
			{	
				return "";
			}
			else
			{
				return str.Replace("\'", "{_quot_}").Replace("\"", "{_dquot_}").Replace("\\", "{_sl1_}").Replace(")", "{_clbr_}").Replace("(", "{_opbr_}");
			}
		}
		
		public static string stringFromSqLiteV2(string str)
		{
			if (str == null)
			{	
				return "";
			}
			else
			{
				return str.Replace("{_sl1_}", "\\").Replace("{_quot_}", "\'").Replace("{_dquot_}", "\"").Replace("{_clbr_}", ")").Replace("{_opbr_}", "(");
			}
		}
	}
}
