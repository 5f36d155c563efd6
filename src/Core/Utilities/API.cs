/*
 * Every public method passes its verb, address and optional body to SendAsync, which all requests
 * go through on one shared HttpClient. SendAsync adds a Bearer header when JwtFile holds an access
 * token and reads the whole response as text. It then raises ApiResponseOK and either throws on a
 * failure status or turns the text into the caller's type with Json.NET. Bodies go out as UTF-8
 * JSON, except in StreamPutAsync, which sends plain text and discards the parsed reply.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Core.Auth;
using Newtonsoft.Json;

namespace BriraDor.Unity.Elements.Runtime.Core.Utilities
{
    /// <summary>
    /// Static JSON client for the backend services. Requests carry the stored access token when
    /// JwtFile holds one, and a response that is not a success throws.
    /// </summary>
    public static class API
    {
        /// <summary>
        /// One client is shared by all requests. No timeout is set here, so HttpClient's default
        /// applies.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Raised after each response, before the caller's await returns, with whether it
        /// succeeded.
        /// </summary>
        public static event EventHandler<bool> ApiResponseOK;

        public static async Task<T> GetAsync<T>(string uri)
        {
            return await SendAsync<T>(HttpMethod.Get, uri, null);
        }

        public static async Task<T> DeleteAsync<T>(string uri)
        {
            return await SendAsync<T>(HttpMethod.Delete, uri, null);
        }

        public static async Task<T> PostAsync<T>(string uri, object body)
        {
            return await SendAsync<T>(HttpMethod.Post, uri, JsonContent(body));
        }

        /// <summary>
        /// Overload resolution picks this one when the body has the result type, as in
        /// PostAsync&lt;Room&gt;(uri, room). It serializes the body the same way as the object
        /// overload.
        /// </summary>
        public static async Task<T> PostAsync<T>(string uri, T body)
        {
            return await SendAsync<T>(HttpMethod.Post, uri, JsonContent(body));
        }

        public static async Task<T> PutAsync<T>(string uri, object body)
        {
            return await SendAsync<T>(HttpMethod.Put, uri, JsonContent(body));
        }

        public static async Task StreamPutAsync(string uri, string content)
        {
            await SendAsync<object>(HttpMethod.Put, uri, new StringContent(content, Encoding.UTF8, "text/plain"));
        }

        private static HttpContent JsonContent(object body)
        {
            return new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        private static async Task<T> SendAsync<T>(HttpMethod method, string uri, HttpContent content)
        {
            using (var request = new HttpRequestMessage(method, uri) { Content = content })
            {
                // Without a stored access token, the request goes out with no Authorization
                // header.
                if (JwtFile.JwtToken?.AccessToken != null)
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", JwtFile.JwtToken.AccessToken);

                using (var response = await Client.SendAsync(request))
                {
                    string responseString = await response.Content.ReadAsStringAsync();
                    // Fires before the status check, so listeners also hear of failures whose
                    // calls then throw.
                    ApiResponseOK?.Invoke(null, response.IsSuccessStatusCode);

                    // The exception message holds the verb, the address, the numeric status and
                    // the raw body, for example "GET …/lobby/remote-room failed: 401 ".
                    if (!response.IsSuccessStatusCode)
                        throw new HttpRequestException($"{method} {uri} failed: {(int)response.StatusCode} {responseString}");

                    return JsonConvert.DeserializeObject<T>(responseString);
                }
            }
        }
    }
}
