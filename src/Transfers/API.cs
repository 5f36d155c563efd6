/*
 * Wraps the transfer service's HTTP endpoints for presigned file access, each returning data
 * deserialized from a JSON body with Newtonsoft. Every public method gets a fresh authorized
 * client from GetClient and sends a GET to ServiceUrl plus a path built from the key, and for
 * uploads the upload id and part number. EnsureSuccessStatusCode turns any non-success reply into
 * an exception before the body is read. The upload calls hit endpoints named init, part, complete
 * and abort, and GetSize reads the file details endpoint. Only the auth object and base URL are
 * kept between calls.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Auth;
using Newtonsoft.Json;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    public class API
    {
        /// <summary>
        /// Base address that every request path is appended to, with no separator added beyond the
        /// leading slash of each path.
        /// </summary>
        private string ServiceUrl;
        private ApiAuth ApiAuth;

        public API(ApiAuth apiAuth, string serviceUrl)
        {
            ApiAuth = apiAuth;
            ServiceUrl = serviceUrl;
        }

        /// <summary>
        /// Checks auth validity before anything else and throws on failure. A token that reads back
        /// as null still yields a client, just one without an Authorization header. Each call makes
        /// a new HttpClient.
        /// </summary>
        private async Task<HttpClient> GetClient()
        {
            HttpClient client = new HttpClient();

            if (!await ApiAuth.IsAuthValid())
                throw new System.Exception("Authentication Failed");

            AuthToken authToken = ApiAuth.ReadAuthToken();

            if (authToken != null)
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken.AccessToken);
            }


            return client;
        }

        /// <summary>
        /// Returns the service's presigned download details for the key. The key is placed in the
        /// path as given.
        /// </summary>
        public async Task<PresignDetails> GetPresignedDownload(string key)
        {
            var httpClient = await GetClient();
            var response = await httpClient.GetAsync(ServiceUrl + $"/file/{key}/presign-download");
            response.EnsureSuccessStatusCode();
            var responseContent = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<PresignDetails>(responseContent);
        }


        public async Task<PresignDetails> PresignedUploadAbort(string key, string uploadId)
        {
            var httpClient = await GetClient();
            var response = await httpClient.GetAsync(ServiceUrl + $"/presign-upload/abort/{key}/{uploadId}");
            response.EnsureSuccessStatusCode();
            var responseContent = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<PresignDetails>(responseContent);
        }

        /// <summary>
        /// The part number goes into the path as a plain integer, one call per part of an upload.
        /// </summary>
        public async Task<PresignDetails> PresignedUploadPartCreate(string key, string uploadId, int partNumber)
        {
            var httpClient = await GetClient();
            var response = await httpClient.GetAsync($"{ServiceUrl}/presign-upload/part/{key}/{uploadId}/{partNumber}");
            response.EnsureSuccessStatusCode();
            var responseContent = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<PresignDetails>(responseContent);
        }

        public async Task<PresignDetails> PresignedUploadComplete(string key, string uploadId)
        {
            var httpClient = await GetClient();
            var response = await httpClient.GetAsync(ServiceUrl + $"/presign-upload/complete/{key}/{uploadId}");
            response.EnsureSuccessStatusCode();
            var responseContent = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<PresignDetails>(responseContent);
        }


        public async Task<PresignDetails> PresignedUploadInit(string key)
        {
            var httpClient = await GetClient();
            var response = await httpClient.GetAsync(ServiceUrl + $"/presign-upload/init/{key}");
            response.EnsureSuccessStatusCode();
            var responseContent = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<PresignDetails>(responseContent);
        }
        /// <summary>
        /// Deserializes the details reply as FileDetails and returns only its contentLength. A
        /// reply without that field yields 0.
        /// </summary>
        public async Task<long> GetSize(string key)
        {
            var httpClient = await GetClient();
            var response = await httpClient.GetAsync(ServiceUrl + $"/file/{key}/details");
            response.EnsureSuccessStatusCode();
            var responseContent = await response.Content.ReadAsStringAsync();
            var fileDetails = JsonConvert.DeserializeObject<FileDetails>(responseContent);
            return fileDetails.contentLength;
        }
    }
}
