/*
 * Sends one GET or POST request to a server with a bearer token and wraps the outcome in a small
 * status-and-body object. Get and Post only fix the method string and forward to MakeRequest.
 * MakeRequest builds a new HttpClient for each call, sets the base address and returns the status
 * code with either the response body or the exception message. No state is shared between calls.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace RenneVan
{
    public class ApiClient
    {
        /// <summary>
        /// Result carrier: code is the HTTP status, or 0 when the request failed before any
        /// response arrived; content is the body on success or the exception message on failure.
        /// </summary>
        public class HttpResponseData
        {
            public int    code { get; set; }
            public string content { get; set; }
        }
        
        public async Task<HttpResponseData> MakeRequest(string server,
                                                        string url,
                                                        string method,
                                                        string authorization,
                                                        object postContent = null)
        {
            using (HttpClient client = new HttpClient())
            {
                // Set before EnsureSuccessStatusCode so the catch block can report the real
                // status: a 404 returns code 404 with the error message, while a failure to
                // connect leaves it at 0.
                int statusCode = 0;
                try {
                    client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", authorization);
                    client.BaseAddress = new System.Uri(server);
                    // The comparison is exact and case-sensitive, so "get" or "PUT" matches
                    // neither branch and the call ends by returning null.
                    if ("GET" == method)
                    {
                        HttpResponseMessage response = await client.GetAsync(url);
                        statusCode = (int)response.StatusCode;
                        response.EnsureSuccessStatusCode();
                        string responseBody = await response.Content.ReadAsStringAsync();
                        return new HttpResponseData() {code=(int)response.StatusCode, content=responseBody};
                    }
                    else if ("POST" == method)
                    {
                        // The payload is serialized to JSON and sent as UTF-8; a null postContent
                        // is sent as the text null.
                        HttpContent content = new StringContent(JsonConvert.SerializeObject(postContent), Encoding.UTF8, "application/json");
                        HttpResponseMessage response = await client.PostAsync(url, content);
                        statusCode = (int)response.StatusCode;
                        response.EnsureSuccessStatusCode();
                        string responseBody = await response.Content.ReadAsStringAsync();
                        return new HttpResponseData() {code=(int)response.StatusCode, content=responseBody};
                    }

                } catch (HttpRequestException e) {
                    // Only HttpRequestException becomes a result; other exceptions, such as an
                    // invalid server string rejected by the Uri constructor, reach the caller.
                    return new HttpResponseData() {code=statusCode, content=e.Message};
                }
            }
            return null;
        }

        public async Task<HttpResponseData> Get(string server,
                                                string url,
                                                string authorization,
                                                object postContent = null) {
            return await MakeRequest(server, url, "GET", authorization, postContent);
        }

        public async Task<HttpResponseData> Post(string server,
                                                 string url,
                                                 string authorization,
                                                 object postContent) {
            return await MakeRequest(server, url, "POST", authorization, postContent);
        }
    }
}
