using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    public static class HttpClientExtensions
    {
        /// <summary>
        /// Only headers are awaited before reading, so the body is streamed into destination rather
        /// than buffered whole.
        /// </summary>
        public static async Task DownloadAsync(this HttpClient client, string requestUri,
            System.IO.Stream destination, IProgress<StreamProgress> progress = null,
            CancellationToken cancellationToken = default)
        {
            // Get the http headers first
            using (var response = await client.GetAsync(requestUri, HttpCompletionOption.ResponseHeadersRead, cancellationToken))
            {
                using (var download = await response.Content.ReadAsStreamAsync())
                {
                    // The body is copied whole even when the content length is unknown, as with
                    // chunked or compressed replies.
                    // Ignore progress reporting when no progress reporter was passed
                    if (progress == null)
                    {
                        await download.CopyToAsync(destination);
                        return;
                    }

                    // Each report is re-wrapped before passing it on. Progress<T> posts its
                    // callbacks asynchronously, so some may still run after this method returns.
                    var relativeProgress = new Progress<StreamProgress>(streamProgress =>
                    {
                        progress.Report(new StreamProgress
                        {
                            BytesTransferred = streamProgress.BytesTransferred,
                            TotalBytesTransferred = streamProgress.TotalBytesTransferred
                        });
                    });
                    // Use extension method to report progress while downloading
                    await download.CopyToAsync(destination, 81920, relativeProgress, cancellationToken);
                }
            }
        }
    }
}
