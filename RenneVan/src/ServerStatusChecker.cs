/*
 * Queries a fixed status endpoint and returns true only when the reply is JSON whose result field
 * equals exactly OK.
 */
using System;
using System.Collections.Specialized;
using Newtonsoft.Json;

namespace RenneVan
{
    public class ServerStatusChecker
    {
        public class StatusResponse
        {
            public String result { get; set; }
        }

        public static bool CheckServerStatus()
        {
            HttpApiClient client = new HttpApiClient("");
            NameValueCollection queryParameters = new NameValueCollection();
            // The tick count changes on every call, so no two request URLs are the same.
            queryParameters["d"] = DateTime.Now.Ticks.ToString();
            queryParameters["info"] = StringDecryptor.Decrypt("qC0vA4IXdZs6Y1mreq1suw==");

            string response = client.GetWithQuery(StringDecryptor.Decrypt("OlrdDxMdBXmYztN98g+VYAWW1z9Irm2TDyoQ9aOFQvC5YbxTUV67VITbDuKUU8jP"), queryParameters);

            // Unparseable text or an empty JSON body ends in the catch or fails the comparison,
            // and the method returns false.
            try
            {
                StatusResponse status = JsonConvert.DeserializeObject<StatusResponse>(response);
                if ("OK" == status.result)
                {
                    return true;
                }
            }
            catch
            { }

            return false;
        }
    }
}
