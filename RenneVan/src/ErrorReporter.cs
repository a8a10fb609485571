/*
 * Sends an ErrorReport to a remote endpoint as a single form-encoded POST, authenticated with a
 * header built from the supplied token. The whole report is serialized to JSON and Base64-encoded,
 * and the exception message, OS text and app version also travel as separate fields. Every failure
 * inside the try block is caught and ignored, including a null exceptionData, in which case
 * nothing is sent. The reply is only written to the console.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Windows;

namespace RenneVan
{
    public class ErrorReporter
  {
        public static void SendErrorReport (ErrorReport report, string appId, string authToken)
        {
            // Serialization runs before the try block, so a JsonConvert failure reaches the caller
            // instead of being swallowed.
            var reportJson = ConversionHelper.Base64Encode(JsonConvert.SerializeObject(report));

            try {
                // ex data
                var param = StringDecryptor.Decrypt("e71bFBkKv3iQR8AjWx9R2tjRbGSBxxh7") + WebUtility.UrlEncode(appId);
                // The message, OS text and version are each Base64-encoded, and every value is
                // URL-encoded before it is joined into the form.
                param += StringDecryptor.Decrypt("HkDn0cHoGPO5TtzjcnfMKQ==") + WebUtility.UrlEncode(ConversionHelper.Base64Encode(report.exceptionData.Exception.Message));
                param += StringDecryptor.Decrypt("eWln9GpGFII=") + WebUtility.UrlEncode(ConversionHelper.Base64Encode(report.osInfo));
                param += StringDecryptor.Decrypt("g0E3k3nEYOu8E2mMd32KkQ==") + WebUtility.UrlEncode(ConversionHelper.Base64Encode(report.appVersion));
                param += StringDecryptor.Decrypt("p4Qxz0p5y+4=") + WebUtility.UrlEncode(reportJson);

                var postData = System.Text.Encoding.UTF8.GetBytes(param);
                WebRequest clientPost = WebRequest.Create(StringDecryptor.Decrypt("OlrdDxMdBXmYztN98g+VYAWW1z9Irm2TDyoQ9aOFQvCDRLEbSzzhQgrblkuGkcG7"));
                clientPost.Method = "POST";
                clientPost.ContentType = StringDecryptor.Decrypt("Yg0dy6nVqhQ7v/wsHkUavxyFd9CUEkVFSdeO9cPYfSRplY7VN15L2Q==");
                clientPost.ContentLength = postData.Length;
                // The Authorization value is a decrypted scheme prefix followed by the Base64 of
                // the token joined with a decrypted suffix; HttpApiClient builds the same header.
                clientPost.Headers.Add(HttpRequestHeader.Authorization, StringDecryptor.Decrypt("j8pZa/nOhRU=") + ConversionHelper.Base64Encode(authToken + StringDecryptor.Decrypt("yatKcGHTzhU=")));

                using (Stream stream = clientPost.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }
                using (WebResponse response = clientPost.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            Console.WriteLine(reader.ReadToEnd());
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
    }

}
