/*
 * Wraps WebRequest for calls that send form-encoded parameters and return the response body as a
 * string. The instance methods add an Authorization header derived from the stored AuthToken. The
 * static anyRequest takes the method, content type and headers from the caller. Each method
 * returns null when sending or reading fails, while an empty body gives an empty string, so
 * callers must tell null apart from empty.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace RenneVan
{
  public class HttpApiClient {
    public string AuthToken;
  

    public HttpApiClient(string authToken)
    {
      this.AuthToken = authToken;
    }

    /// <summary>
    /// Appends each pair as key=value&amp; after the "?" and then drops the last character.
    /// Parameters a=1 and b="x y" give url?a=1&amp;b=x+y, and with no parameters the "?" itself is
    /// removed, leaving the bare url.
    /// </summary>
    public string GetWithQuery(string url, NameValueCollection parameters)
    {
      string query;
      WebRequest request;
      string json;
      query = url + "?";

      foreach (string key in parameters.AllKeys)
      {
        query = query + WebUtility.UrlEncode(key) + "=" + WebUtility.UrlEncode(parameters[key]) + "&";
      }
      query = query.Substring(0, query.Length - 1);

      request = WebRequest.Create(query);
      request.Method = "GET";
      request.ContentType = StringDecryptor.Decrypt("Yg0dy6nVqhQ7v/wsHkUavxyFd9CUEkVFSdeO9cPYfSRplY7VN15L2Q==");
      request.Headers.Add(HttpRequestHeader.Authorization, StringDecryptor.Decrypt("j8pZa/nOhRU=") + ConversionHelper.Base64Encode(AuthToken + StringDecryptor.Decrypt("yatKcGHTzhU=")));

      json = "";
      // Only the response phase is guarded: exceptions from WebRequest.Create or the header setup
      // above reach the caller, while an error status or network failure returns null.
      try
      {
        using (WebResponse response = request.GetResponse())
        {
          using (Stream stream = response.GetResponseStream())
          {
            using (StreamReader reader = new StreamReader(stream))
            {
              json = reader.ReadToEnd();
            }
          }
        }
      }
      catch (Exception ex)
      {
        return null;
      }
      return json;
    }

    public string PostForm(string url, NameValueCollection parameters) {
      string param;
      byte[] byteArray;
      WebRequest request;
      string json;


      param = "";
      // Each pair gets a leading "&" that the next step strips, so a=1 and b=2 become a=1&b=2, and
      // no parameters give an empty body.
      foreach (string key in parameters.AllKeys)
      {
        param = param + "&" + WebUtility.UrlEncode(key) + "=" + WebUtility.UrlEncode(parameters[key]);
      }
      if (!String.IsNullOrEmpty(param) && 0 < param.Length)
      {
        param = param.Substring(1);
      }

      byteArray = Encoding.UTF8.GetBytes(param);

      request = WebRequest.Create(url);
      request.Method = "POST";
      request.ContentType = StringDecryptor.Decrypt("Yg0dy6nVqhQ7v/wsHkUavxyFd9CUEkVFSdeO9cPYfSRplY7VN15L2Q==");
      request.ContentLength = byteArray.Length;
      request.Headers.Add(HttpRequestHeader.Authorization, StringDecryptor.Decrypt("j8pZa/nOhRU=") + ConversionHelper.Base64Encode(AuthToken + StringDecryptor.Decrypt("yatKcGHTzhU=")));

      // Writing the body and reading the reply are guarded separately, and each returns null on
      // failure.
      try
      {
        using (Stream stream = request.GetRequestStream())
        {
          stream.Write(byteArray, 0, byteArray.Length);
        }
      }
      catch (Exception ex)
      {
        return null;
      }

      json = "";
      try
      {
        using (WebResponse response = request.GetResponse())
        {
          using (Stream stream = response.GetResponseStream())
          {
            using (StreamReader reader = new StreamReader(stream))
            {
              json = reader.ReadToEnd();
            }
          }
        }
      }
      catch (Exception ex)
      {
        return null;
      }
      return json;
    }

    public static string anyRequest(string url, string method, NameValueCollection parameters, NameValueCollection headers, string contentType = "application/x-www-form-urlencoded")
    {
      string param;
      byte[] byteArray;
      WebRequest request;
      string json;

      param = "";
      foreach (string key in parameters.AllKeys)
      {
        param = param + "&" + WebUtility.UrlEncode(key) + "=" + WebUtility.UrlEncode(parameters[key]);
      }
      if (!String.IsNullOrEmpty(param) && 0 < param.Length)
      {
        param = param.Substring(1);
      }
      byteArray = Encoding.UTF8.GetBytes(param);

      request = WebRequest.Create(url);
      request.Method = method;
      request.ContentType = contentType;
      // ContentLength and the request body are set only when the method equals one decrypted verb;
      // for any other method the encoded parameters are built but never sent.
      if (StringDecryptor.Decrypt("Xy1wFaq3qZo=") == method)
      {
        request.ContentLength = byteArray.Length;
      }

      // Of the caller's headers, only the one whose key matches a decrypted name is applied, as
      // the Authorization value; all others are ignored.
      if (0 < headers.Count)
      {
        foreach (string key in headers.AllKeys)
        {
          if (StringDecryptor.Decrypt("wndYPPmAbWUHeFVxWHxgvA==") == key)
          {
            request.Headers.Add(HttpRequestHeader.Authorization, headers[key]);
          }
        }
      }

      try
      {
        if (StringDecryptor.Decrypt("Xy1wFaq3qZo=") == method)
        {
          using (Stream stream = request.GetRequestStream())
          {
            stream.Write(byteArray, 0, byteArray.Length);
          }
        }
      }
      catch (Exception ex)
      {
        return null;
      }

      json = "";
      try
      {
        using (WebResponse response = request.GetResponse())
        {
          using (Stream stream = response.GetResponseStream())
          {
            using (StreamReader reader = new StreamReader(stream))
            {
              json = reader.ReadToEnd();
            }
          }
        }
      }
      catch (Exception ex)
      {
        return null;
      }
      return json;
    }
  }
}
