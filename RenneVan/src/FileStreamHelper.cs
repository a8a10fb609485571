/*
 * Reads and writes a length-prefixed record format on file streams, and reads or writes raw bytes
 * at an offset in a file. OpenLockedFile gives a fresh, locked stream. WriteText and WriteImage
 * append framed records that ReadPrefixedText and ReadImage parse back in the same order. All of
 * these work from the stream's current position, so the caller must seek back before reading what
 * was written. The offset helpers open and close their own file and swallow errors.
 */
using System;
using System.Net.NetworkInformation;
using System.IO;

namespace RenneVan
{
	public class FileStreamHelper
	{
		public static FileStream OpenLockedFile (string fileName)
		{
			// The path joins this environment variable's value, a decrypted fragment and fileName.
			string tempD = Environment.GetEnvironmentVariable(StringDecryptor.Decrypt(@"35TyQjhfXgU="));

			// Any leftover file is deleted first. Failures, such as a lock held elsewhere, are
			// ignored.
			try
			{
				File.Delete (tempD + StringDecryptor.Decrypt(@"mRPi+BJ0TCs=") + fileName);
			}
			catch(Exception)
			{
			}

			FileStream fsSource = new FileStream(tempD + StringDecryptor.Decrypt(@"mRPi+BJ0TCs=") + fileName,
				FileMode.OpenOrCreate, FileAccess.ReadWrite );

            // Locks the first 1048576 bytes so other processes cannot use that range until the
            // caller disposes the returned stream.
            fsSource.Lock(0,1048576); 
			return fsSource;
		}

		public static string ReadText(FileStream stream)
        {
            byte[] data = new byte[stream.Length];
            stream.Read (data, 0, data.Length);
            return ConversionHelper.BytesToUtf8String (data);
        }
        public static string ReadText(FileStream stream, int maxLength)
        {
        	// Clamps the read to the stream's length: length 10 with maxLength 4 reads 4 bytes,
        	// and length 3 reads 3.
        	maxLength = stream.Length>maxLength? maxLength : (int)stream.Length;
            byte[] data = new byte[maxLength];
            stream.Read (data, 0, maxLength);
            return ConversionHelper.BytesToUtf8String (data);
        }

        /// <summary>
        /// Frame layout is one byte giving the number of length digits, then the payload length as
        /// decimal UTF-8 digits, then the payload. A 6-byte payload writes 0x01, '6' and the 6
        /// bytes.
        /// </summary>
        public static void WriteText (FileStream storeStream, string data)
        {
            byte[] d  = ConversionHelper.StringToUtf8Bytes(data);

            byte[] len = ConversionHelper.StringToUtf8Bytes(d.Length.ToString());
            byte lenLen = (byte)len.Length;
            storeStream.WriteByte (lenLen); 
            storeStream.Write(len, 0, len.Length);
            storeStream.Write (d, 0, d.Length);
        }
        public static void WriteImage (FileStream storeStream, System.Windows.Media.Imaging.BitmapImage image)
        {
            // Same framing as WriteText, with PNG bytes as the payload.
            byte[] d  = ConversionHelper.BitmapImageToPngBytes(image);

            byte[] len = ConversionHelper.StringToUtf8Bytes(d.Length.ToString());
            byte lenLen = (byte)len.Length;
            storeStream.WriteByte (lenLen); 
            storeStream.Write(len, 0, len.Length);
            storeStream.Write (d, 0, d.Length);
        }

        public static System.Windows.Media.Imaging.BitmapImage ReadImage (FileStream stream)
        {
         	System.Windows.Media.Imaging.BitmapImage imagesource = new System.Windows.Media.Imaging.BitmapImage(); 
            var lenLen = stream.ReadByte();
            byte[] lenByte = new byte[lenLen];
            stream.Read (lenByte, 0, lenLen);
            var lengthText = ConversionHelper.BytesToUtf8String(lenByte);
            int len;
            // A length that does not parse leaves len at 0, so an empty payload is read.
            int.TryParse(lengthText, out len);

            byte[] data = new byte[len];
            stream.Read (data, 0, len);
         
		    System.Windows.Media.ImageSourceConverter _imageSourceConverter = new  System.Windows.Media.ImageSourceConverter();

		    System.Windows.Media.Imaging.BitmapSource bm = (System.Windows.Media.Imaging.BitmapSource)_imageSourceConverter.ConvertFrom(data);
         
		    imagesource.BeginInit();
		    // OnLoad decodes the image fully during EndInit, so the image does not depend on the
		    // MemoryStream afterwards.
		    imagesource.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
			imagesource.StreamSource = new MemoryStream(data);
            imagesource.EndInit();

			return imagesource;
         }

  		/// <summary>
  		/// Reads back one frame written by WriteText.
  		/// </summary>
  		public static string ReadPrefixedText (FileStream stream)
        {
            var lenLen = stream.ReadByte();
            byte[] lenByte = new byte[lenLen];
            stream.Read (lenByte, 0, lenLen);
            var lengthText = ConversionHelper.BytesToUtf8String(lenByte);
            int len;
            int.TryParse(lengthText, out len);

            byte[] data = new byte[len];
            stream.Read (data, 0, len);
         
            return ConversionHelper.BytesToUtf8String (data);
        }

        /// <summary>
        /// Writes UTF-8 bytes with no length prefix, so this text is not in the framed format the
        /// prefixed readers parse.
        /// </summary>
        public static void WriteRawText (FileStream storeStream, string data)
        {
            byte[] d = ConversionHelper.StringToUtf8Bytes (data);
            storeStream.Write (d, 0, d.Length);
        }
        /// <summary>
        /// Copies from workingFile's current position to its end, 1000 bytes at a time, until Read
        /// returns 0.
        /// </summary>
        public static void CopyStream (FileStream workingFile, FileStream storeStream)
        {
            byte[] b = new byte[1000];
            int temp = 0;
            
            while (0 < (temp = workingFile.Read (b, 0, b.Length)))
            {
                storeStream.Write (b, 0, temp);
            }
        }
        

		 /// <summary>
		 /// Returns null if the file is missing. Otherwise it returns a countBytes-long array whose
		 /// bytes past the end of the file, or after an ignored error, stay zero.
		 /// </summary>
		 public static byte[] readBytesFromFile(string sourceFilePath, int offsetBytes, int countBytes)
        {
           if(!System.IO.File.Exists(sourceFilePath))return null;
            byte[] bytes = new byte[countBytes];
            try
            {
                //初始化文件流
                using (FileStream file = System.IO.File.OpenRead(sourceFilePath))
                { //截取一段字符创转化成二进制数据并赋予buffer
                    file.Seek(offsetBytes, SeekOrigin.Begin);
                    file.Read(bytes, 0, countBytes);
                    //关闭流
                    file.Close();
                }
            }
            catch
            {
            }
            return bytes;
        }
        /// <summary>
        /// OpenWrite does not truncate, so this overwrites bytes in place starting at offsetBytes.
        /// A missing file means nothing is written, and errors are ignored.
        /// </summary>
        public static void writeBytesToFile(string sourceFilePath,int offsetBytes,byte[] dataBytes)
        {
            if(!System.IO.File.Exists(sourceFilePath))return ;
            try
            {
                //初始化文件流
                using (FileStream file = System.IO.File.OpenWrite(sourceFilePath))
                {
                    file.Seek(offsetBytes, SeekOrigin.Begin);
                    file.Write(dataBytes, 0, dataBytes.Length);
                    //关闭流
                    file.Close();
                }
            }
            catch
            {
            }
        }
    }
}
