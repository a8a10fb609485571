/*
 * Holds stateless static conversions between WPF bitmaps and PNG bytes, Base64 and MD5 hex
 * strings, text and numbers, hex digits and ints, WPF and GDI+ colors, and several date encodings.
 * The methods barely depend on each other: PadTwoDigits serves both date formatters, and the
 * nullable DateTimeToDouble forwards to the plain overload. Most parse helpers absorb bad input
 * and return a default value rather than throwing. A caller therefore cannot tell a parsed zero,
 * an empty version or an empty Guid from a failure.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Globalization;
using System.Windows;

namespace RenneVan
{
    public class ConversionHelper
  {
        #region string to Image(WPF) and vice versa
        /// <summary>
        /// Encodes the bitmap as a single-frame PNG and returns the Base64 text of those bytes,
        /// which Base64ToBitmapImage can turn back into a bitmap.
        /// </summary>
        public static string BitmapImageToBase64(BitmapImage bi)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bi));
                enc.Save(outStream);
                return Convert.ToBase64String(outStream.ToArray());

            }
        }
        public static BitmapImage Base64ToBitmapImage(string base64String)
        {
            if (String.IsNullOrEmpty(base64String)) {
                return null;
            }

            // Only null or empty input takes the null return above; malformed Base64 makes
            // Convert.FromBase64String throw FormatException to the caller.
            byte[] imageBytes = Convert.FromBase64String(base64String);
            MemoryStream ms = new MemoryStream();

            BitmapImage bitmap = new BitmapImage();

            ms.Write(imageBytes, 0, imageBytes.Length);
            // Rewinds to position 0 after writing, otherwise the decoder would start reading at
            // the end of the stream and find no image data.
            ms.Position = 0;
            bitmap.BeginInit();
            bitmap.StreamSource = ms;
            bitmap.EndInit();

            return bitmap;
        }
        #endregion








        #region string to value and vice versa
        /// <summary>
        /// Round trip example: Base64Encode("hi") turns the UTF-8 bytes 0x68 0x69 into "aGk=", and
        /// Base64Decode("aGk=") gives "hi" back.
        /// </summary>
        public static string Base64Encode(string value)
        {
            byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(value);
            return Convert.ToBase64String(encbuff);
        }

        public static string Base64Decode(string value)
        {
            byte[] decbuff = Convert.FromBase64String(value);
            return System.Text.Encoding.UTF8.GetString(decbuff);
        }


        /// <summary>
        /// Each Parse helper returns 0 for null, empty or unparsable text, because TryParse sets
        /// its out value to 0 on failure and the bool result is ignored. Parsing uses the current
        /// culture, so decimal and group separators follow the user's locale.
        /// </summary>
        public static long ParseLong(string value)
        {
            long returnVal = 0;
            Int64.TryParse(value, out returnVal);
            return returnVal;
        }


        public static double ParseDouble(string value)
        {
            double returnVal = 0;
            Double.TryParse(value, out returnVal);
            return returnVal;
        }

        public static float ParseFloat(string value)
        {
            float returnVal = 0;
            Single.TryParse(value, out returnVal);
            return returnVal;
        }

        public static int ParseInt(string value)
        {
            Int32 returnVal = 0;
            Int32.TryParse(value, out returnVal);
            return returnVal;
        }
        #endregion

        #region encode string with UTF-8
        /// <summary>
        /// Gets the string's bytes in Encoding.Default and decodes them as UTF-8, so characters
        /// outside ASCII change whenever those two encodings differ.
        /// </summary>
        public static string DefaultToUtf8(string content)
        {
            byte[] utfContent = Encoding.Default.GetBytes(content);
            return Encoding.UTF8.GetString(utfContent);
        }
        #endregion

        /// <summary>
        /// Hashes the Encoding.Default bytes of the input and appends each of the 16 digest bytes
        /// using a format string from StringDecryptor, so the text form of the result depends on
        /// that string.
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            // encode string to md5 hash 
            byte[] inputStringByteArray = Encoding.Default.GetBytes(input);
            MD5 provider = MD5.Create();
            byte[] md5HashByteArray = provider.ComputeHash(inputStringByteArray);
            StringBuilder md5HashString = new StringBuilder();
            for (int i = 0; i < md5HashByteArray.Length; i++)
            {
                md5HashString.Append(md5HashByteArray[i].ToString(StringDecryptor.Decrypt("LGwWUR5okr4=")));
            }
            return md5HashString.ToString();
        }

        public static string BytesToUtf8String (Byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        public static Byte[] StringToUtf8Bytes(string input)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(input);
        }

        /// <summary>
        /// Only lowercase 'a' to 'f' map to 10–15; any other char goes through Int32.TryParse, so
        /// '7' gives 7 while 'A' or 'z' gives 0.
        /// </summary>
        public static int HexCharToInt(char hexChar)
        {
            if ('a' == hexChar)
            {
                return 10;
            }
            else if ('b' == hexChar)
            {
                return 11;
            }
            else if ('c' == hexChar)
            {
                return 12;
            }
            else if ('d' == hexChar)
            {
                return 13;
            }
            else if ('e' == hexChar)
            {
                return 14;
            }
            else if ('f' == hexChar)
            {
                return 15;
            }
            else
            {
                int digit = 0;
                Int32.TryParse(hexChar.ToString(), out digit);
                return digit;
            }
        }

        /// <summary>
        /// Inverse of HexCharToInt for 10–15; any other number comes back as its decimal text, so 9
        /// gives "9" and 16 gives "16".
        /// </summary>
        public static string IntToHexChar(int number)
        {
            switch (number)
            {
                case 10:
                    return "a";
                case 11:
                    return "b";
                case 12:
                    return "c";
                case 13:
                    return "d";
                case 14:
                    return "e";
                case 15:
                    return "f";
                default:
                    return number.ToString();
            }
        }

        /// <summary>
        /// Convert.ToInt64 rounds to the nearest integer with ties to even, so 2.5 gives 2 and 3.5
        /// gives 4. It throws OverflowException outside the long range.
        /// </summary>
        public static long DoubleToLong(double value)
        {
            return Convert.ToInt64(value);
        }

        /// <summary>
        /// Converts a long value to a double
        /// </summary>
        /// <param name="value">The long value</param>
        /// <returns>Converted double value</returns>
        public static double LongToDouble(long value)
        {
            return Convert.ToDouble(value);
        }

        /// <summary>
        /// Copies alpha, red, green and blue unchanged from the WPF color into a GDI+ color.
        /// </summary>
        public static System.Drawing.Color ToDrawingColor(System.Windows.Media.Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }


        #region string to any value, unparsable values will be converted into their default value
        /// <summary>
        /// Any exception from the Version constructor, such as null or text like "1.x", yields new
        /// Version(), which prints as 0.0.
        /// </summary>
        public static Version ParseVersionSafe(string value)
        {
            try
            {
                return new Version(value);
            }
            catch (Exception ex)
            {
            }

            return new Version();
        }
        #endregion





        #region DateTime Converter
        /// <summary>
        /// Packs the date as decimal digits yyyymmdd: the year times 10000, plus month 3 as 300,
        /// plus day 7 as 7. IntToDate reverses this.
        /// </summary>
        public static int DateToYyyymmdd(DateTime date)
        {
            return date.Year * 10000 + date.Month * 100 + date.Day;
        }

        /// <summary>
        /// A null date maps to 0; otherwise the call forwards to the non-nullable overload.
        /// </summary>
        public static double DateTimeToDouble(Nullable<DateTime> date)
        {
            if (!date.HasValue) {
                return 0;
            }
            return DateTimeToDouble((DateTime)date);
        }

        public static double DateTimeToDouble(DateTime date)
        {
            // The 14-digit yyyyMMddHHmmss text is read back as a number, so a later second gives a
            // larger value. A double holds integers of this size exactly.
            string timeString = date.ToString("yyyyMMddHHmmss");

            double result = 0;
            Double.TryParse(timeString, out result);
            return result;
        }

        /// <summary>
        /// Matches value exactly against formatString with the invariant culture; on any mismatch
        /// the current local time is returned instead of an error.
        /// </summary>
        public static DateTime ParseDateExact(string formatString, string value)
        {
            DateTime result;
            if (DateTime.TryParseExact(value, formatString, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            return DateTime.Now;
        }

        public static long DateToLongTimestamp(DateTime date)
        {
            // Uses the same digit layout as DateTimeToDouble, built arithmetically. The year term
            // is computed as long because its literal exceeds int range, while the other products
            // fit in int.
            return date.Year * 10000000000 +
                date.Month * 100000000 +
                date.Day * 1000000 +
                date.Hour * 10000 +
                date.Minute * 100 +
                date.Second;
        }

        public static DateTime IntToDate(int dateValue)
        {
            string dateString = dateValue.ToString();
            // Reads fixed positions 0–3, 4–5 and 6–7 of the decimal text, so the value needs eight
            // digits as DateToYyyymmdd produces. Fewer digits make Substring throw, and an invalid
            // month or day makes the DateTime constructor throw.
            return new DateTime(Int32.Parse(dateString.Substring(0, 4)),
                                Int32.Parse(dateString.Substring(4, 2)),
                                Int32.Parse(dateString.Substring(6, 2)));
        }

        /// <summary>
        /// Adds a leading zero to numbers up to 9, so 7 gives "07" and 12 stays "12".
        /// </summary>
        private static string PadTwoDigits(int number)
        {
            if (9 >= number) {
                return ("0" + number.ToString());
            }
            return number.ToString();
        }

        /// <summary>
        /// Builds MM/dd/ followed by the year; for example, month 3 and day 7 give "03/07/" and
        /// then the unpadded year.
        /// </summary>
        public static string FormatDateUs(DateTime date)
        {
            return PadTwoDigits(date.Month) + "/" +
                   PadTwoDigits(date.Day) + "/" +
                   date.Year.ToString();
        }

        /// <summary>
        /// Builds year-MM-dd in the same way; the year is not padded, so a year below 1000 prints
        /// with fewer than four digits.
        /// </summary>
        public static string FormatDateIso(DateTime date)
        {
            return date.Year.ToString() + "-" +
                   PadTwoDigits(date.Month) + "-" +
                   PadTwoDigits(date.Day); 
        }
        #endregion

        /// <summary>
        /// Uses the same single-frame PNG encoding as BitmapImageToBase64 but returns the raw
        /// bytes.
        /// </summary>
        public static byte[] BitmapImageToPngBytes(BitmapImage bitmapImage)
        {
            using (var stream = new MemoryStream())
            {
                BitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(stream);
                return stream.ToArray();
            }
        }

    
        /// <summary>
        /// Hashes the PNG re-encoding of the image rather than its original source bytes, writing
        /// each of the 16 digest bytes as two lowercase hex digits for 32 characters in all.
        /// </summary>
        public static string bitmapImageToMd5(BitmapImage bitmapImage)
        {
            string targetStringInMd5 = "";
            using (var stream = new MemoryStream())
            {
                BitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(stream);
                byte[] array = stream.ToArray();

                var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] md5ByteArray = md5.ComputeHash(array);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (byte ba in md5ByteArray)
                {
                    sb.Append(ba.ToString("x2").ToLower());
                }
                targetStringInMd5 = sb.ToString();
            }

            return targetStringInMd5;
        }

        /// <summary>
        /// Null or malformed text yields Guid.Empty, because TryParse sets its out value to
        /// Guid.Empty on failure.
        /// </summary>
        public static Guid stringToGuid(string guidAsString)
        {
            try
            {
                Guid rtnGuid;
                Guid.TryParse(guidAsString, out rtnGuid);
                return rtnGuid;
            }
            catch
            {
                return Guid.Empty;
            }

        }
    }
}
