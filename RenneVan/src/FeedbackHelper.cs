/*
 * Posts a feedback report as a single concatenated text body of prefixed, URL-encoded fields, sent
 * with a login-based Authorization header. The endpoint, the field prefixes, the content type and
 * the header parts are encrypted strings decrypted at call time. The server's reply is printed to
 * the console, and any failure is silently ignored.
 */
using System;
using System.IO;
using System.Net;
using RenneVan.Data_Classes;
using Newtonsoft.Json;

namespace RenneVan
{
    public class FeedbackHelper
    {
        public static void feedbackReportSend(Feedback feedbackReport, string licenseKey, string login)
        {
            ConversionHelper.Base64Encode(JsonConvert.SerializeObject(feedbackReport));

            try {
                // Each value is URL-encoded, so characters such as & or = inside a title or
                // description cannot be mistaken for separators.
                string feedbackRequest = StringDecryptor.Decrypt("e72wFNeUw5lWR6ObLv2V6vnYfYYEacj7") + WebUtility.UrlEncode(licenseKey);
                feedbackRequest += StringDecryptor.Decrypt("UibtEFTpZto=") + WebUtility.UrlEncode(feedbackReport.Title);
                feedbackRequest += StringDecryptor.Decrypt("JL23OfKz69xE86LfoRwCaA==") + WebUtility.UrlEncode(feedbackReport.Description);
                feedbackRequest += StringDecryptor.Decrypt("g0E3k3nEYOu8E2mMd32KkQ==") + WebUtility.UrlEncode(feedbackReport.Email);
                feedbackRequest += StringDecryptor.Decrypt("Kp6mhVAP6YG5TtzjcnfMKQ==") + WebUtility.UrlEncode(feedbackReport.TagItem);
                feedbackRequest += StringDecryptor.Decrypt("wHZGP2Y3hr1rVJDs19hcVw==") + WebUtility.UrlEncode(feedbackReport.Name);

                byte[] postData = System.Text.Encoding.UTF8.GetBytes(feedbackRequest);

                WebRequest request = WebRequest.Create(StringDecryptor.Decrypt("OlrdDxMdBXmYztN98g+VYAWW1z9Irm2TDyoQ9aOFQvBY4Bpid/xWvL8eJ6xE8iTu"));

                request.Method = "POST";
                request.ContentType = StringDecryptor.Decrypt("Yg0dy6nVqhQ7v/wsHkUavxyFd9CUEkVFSdeO9cPYfSRplY7VN15L2Q==");
                // The length is the UTF-8 byte count, not the character count; a description
                // containing é adds two bytes for that one character.
                request.ContentLength = postData.Length;
                // The header value is a decrypted prefix followed by the Base64 of the login
                // joined to another decrypted string.
                request.Headers.Add(HttpRequestHeader.Authorization, StringDecryptor.Decrypt("j8pZa/nOhRU=") + ConversionHelper.Base64Encode(login + StringDecryptor.Decrypt("yatKcGHTzhU=")));

                using (Stream requestStream = request.GetRequestStream())
                    requestStream.Write(postData, 0, postData.Length);

                using (WebResponse response = request.GetResponse())
                using (Stream responseStream = response.GetResponseStream())
                using (StreamReader streamReader = new StreamReader(responseStream))
                    Console.WriteLine(streamReader.ReadToEnd());
            }
            catch (Exception) { }
        }
    }
}
