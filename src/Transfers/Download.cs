/*
 * Downloads a URL into a local file as parallel byte ranges, and can resume from a serialized
 * token. Start deletes any old file, reads the content length from a GET taken only up to its
 * headers, recreates the file and splits the length into parts. Continue instead rebuilds the
 * parts from a token. Both run ProcessParts in rounds until every part is complete or the retry
 * limit is passed, then Cleanup and CallActions raise the closing events. Within a round,
 * Parallel.ForEach sends one Range request per incomplete part and writes it at that part's
 * offset. A 100 ms timer and each finished part publish progress and the JSON token, so the token,
 * bytesTransferred and Statistics are shared across threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Timers;
using Newtonsoft.Json;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    public class Download : TransferBase
    {
        private DownloadToken downloadToken;

        public Download(string url, string filePath) : base(url, filePath)
        {
        }

        /// <summary>
        /// The chunk size sets only the download part size; retries and parallelism go to the base.
        /// </summary>
        public Download(string url, string filePath, long chunkSize, int maxRetries,
            int maxConcurrentConnections) : base(url, filePath, maxRetries, maxConcurrentConnections)
        {
            chunkSizeDownload = chunkSize;
        }

        public async Task Start(Action<string> tokenAction)
        {
            TokenUpdate = tokenAction;
            error = false;
            // Removes any earlier file so CreateDownloadToken starts from a new one.
            DeleteFile();
            downloadToken = await CreateDownloadToken();
            Started?.Invoke();
            // totalRetries counts rounds that left parts incomplete. With maxRetries 5, at most 6
            // rounds run.
            while (!downloadToken.Complete() && totalRetries <= maxRetries)
            {
                await ProcessParts(downloadToken, tokenAction);
                if (!downloadToken.Complete()) totalRetries++;
            }


            if (!downloadToken.Complete())
                error = true;

            Cleanup();
            CallActions();
        }

        /// <summary>
        /// Resumes from a token string. The file must still exist, because parts open it with
        /// FileMode.Open. The sizes of completed parts and the bytes already written to the others
        /// seed the byte count.
        /// </summary>
        public async Task Continue(string token, Action<string> tokenAction)
        {
            TokenUpdate = tokenAction;
            error = false;
            stop = false;

            downloadToken = JsonConvert.DeserializeObject<DownloadToken>(token);
            Started?.Invoke();
            bytesTransferred = downloadToken.Parts.Sum(i => i.complete ? i.size : i.bytesTransferred);
            Statistics.StartDateTime = DateTime.Now;
            Statistics.ExpectedBytes = downloadToken.Size;
            Statistics.BytesTransferredTotal = bytesTransferred;
            while (!downloadToken.Complete() && totalRetries <= maxRetries)
            {
                // Here the count rises before every round, including one that finishes, but the
                // round limit is still maxRetries + 1.
                totalRetries++;
                await ProcessParts(downloadToken, tokenAction);
            }

            if (!downloadToken.Complete())
                error = true;

            Cleanup();
            CallActions();
        }

        //Method that returns the progress of the file completion
        public double GetProgress()
        {
            // Percentage of the token size written so far. For example, 5 MB of 20 MB gives 25. A
            // size of 0 does not give a finite number.
            return bytesTransferred / (double)downloadToken.Size * 100;
        }

        /// <summary>
        /// A stop keeps the partial file so Continue can resume from it. A cancel deletes the file.
        /// Only when neither is set does an error raise Error.
        /// </summary>
        private void Cleanup()
        {
            Statistics.EndDateTime = DateTime.Now;
            if (stop) return;
            if (cancel)
            {
                DeleteFile();
                return;
            }

            if (error) Error?.Invoke();
        }

        private async Task<DownloadToken> CreateDownloadToken()
        {
            HttpClient client = new HttpClient();
            HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationTokenSource.Token);
            
            response.EnsureSuccessStatusCode();
            // A reply without Content-Length counts as 0, which yields one part of size 0.
            var contentLength = response.Content.Headers.ContentLength.GetValueOrDefault();
            // Integer division plus one. For example, 60 MB with 25 MB chunks gives 3 parts of 25,
            // 25 and 10 MB. An exact multiple such as 50 MB also gives 3 parts, the last of size
            // 0, which SendRequest treats as done at once.
            var parts = new DownloadTokenPart[(contentLength / chunkSizeDownload) + 1];
            for (var i = 0; i < parts.Length; i++)
            {
                var chunkStart = i * chunkSizeDownload;
                parts[i] = new DownloadTokenPart
                {
                    start = chunkStart,
                    size = chunkStart + chunkSizeDownload < contentLength ? chunkSizeDownload : contentLength - chunkStart,
                    complete = false
                };
            }

            DownloadToken downloadToken = new DownloadToken
            {
                Parts = parts,
                Size = contentLength,
                Url = url
            };
            Statistics.StartDateTime = DateTime.Now;
            Statistics.ExpectedBytes = downloadToken.Size;
            
            // Creates the file, truncating any existing one, because SendRequest opens it with
            // FileMode.Open and needs it to exist.
            var fileStream = File.Create(filePath);
            fileStream.Seek(contentLength, SeekOrigin.Begin);
            fileStream.Close();
            
            return downloadToken;
        }

        private async Task ProcessParts(DownloadToken downloadToken, Action<string> tokenAction)
        {
            Timer updateTimer = new Timer(100);
            // Runs on a timer thread every 100 ms, publishing progress and token state even while
            // no part has finished.
            updateTimer.Elapsed += (sender, e) =>
            {
                if (error || stop || cancel) return;
                var progressPercentage = GetProgress();
                Progress?.Invoke(this, progressPercentage);
                var jsonToken = JsonConvert.SerializeObject(downloadToken);
                TokenUpdate?.Invoke(jsonToken);
            };
            updateTimer.Enabled = true;
            await Task.Run(() =>
            {
                this.Statistics.Start();
                Parallel.ForEach(downloadToken.Parts, ParallelOptions, (part, state) =>
                {
                    if (error || stop || cancel) state.Break();
                    // Result blocks the worker thread until that part's request ends. A false
                    // result leaves the part for the next round.
                    if (!part.complete && SendRequest(part).Result)
                    {
                        // A stop or cancel during the request leaves the part incomplete, and its
                        // recorded bytesTransferred lets a resume pick up mid-part.
                        if (error || stop || cancel) return;
                        part.complete = true;
                        var jsonToken = JsonConvert.SerializeObject(downloadToken);
                        tokenAction?.Invoke(jsonToken);
                        var progressPercentage = GetProgress();
                        Progress?.Invoke(this, progressPercentage);
                    }
                });
            });
            updateTimer.Enabled = false;
            updateTimer.Dispose();
            this.Statistics.Stop();

            if (downloadToken.Complete())
            {
                // Tops the statistics up to the full size so the final data point includes the
                // remainder. For example, size 100 with 95 counted adds 5 and sets the total to
                // 100.
                this.Statistics.BytesTransferred += downloadToken.Size - this.Statistics.BytesTransferredTotal;
                this.Statistics.BytesTransferredTotal = downloadToken.Size;
                this.Statistics.CreateDataPoint();
                var progressPercentage = GetProgress();
                Progress?.Invoke(this, progressPercentage);
            }
        }

        private async Task<bool> SendRequest(DownloadTokenPart part)
        {
            try
            {
                // Resumes after the bytes this part already wrote.
                long fromPosition = part.start + part.bytesTransferred;
                long maxBytes = part.size - part.bytesTransferred;
                if (maxBytes <= 0) return true;
                using (var client = new HttpClient())
                {
                    // The Range end is inclusive. For example, a 25 MB part at 0 with 1000 bytes
                    // done asks for bytes=1000-26214399.
                    client.DefaultRequestHeaders.Range = new RangeHeaderValue(fromPosition, fromPosition + maxBytes - 1);
                    client.Timeout = TimeSpan.FromMinutes(5);

                    // FileShare.ReadWrite lets several parts hold the same file open at once. Each
                    // part writes only from its own offset.
                    using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 4096, true))
                    {
                        stream.Seek(fromPosition, SeekOrigin.Begin);

                        // Each reported chunk advances the part offset, the overall count and the
                        // statistics interval counter together, under one lock, as reports run on
                        // pool threads.
                        var progressReporter = new Progress<StreamProgress>(progress =>
                        {
                            lock (Statistics)
                            {
                                part.bytesTransferred += progress.BytesTransferred;
                                bytesTransferred += progress.BytesTransferred;
                                Statistics.BytesTransferred += progress.BytesTransferred;
                                Statistics.BytesTransferredTotal = bytesTransferred;
                            }
                        });

                        await client.DownloadAsync(url, stream, progressReporter, cancellationTokenSource.Token);
                    }
                }

                return true;
            }
            catch
            {
                // Any exception, including cancellation through the shared token, marks the
                // attempt as failed rather than ending the round.
                return false;
            }
        }
    }
}
