/*
 * Uploads a local file to object storage in chunks through presigned URLs, and lets the transfer
 * resume later from a JSON token. Start asks the API for presigned init, complete and per-part
 * URLs, then starts a multipart upload. It then runs passes of parallel part uploads until every
 * part is done or the retry budget runs out. Each finished part and a 100 ms timer push a
 * serialized UploadToken to the caller, and Continue can rebuild state from that token. Cleanup
 * then completes, aborts or reports an error depending on the stop, cancel and error flags.
 */
namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    using Newtonsoft.Json;
    using Sirenix.OdinInspector;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Xml.Linq;
    using UnityEngine;

    public class Upload : TransferBase
    {
        protected API api;
        protected string fileKey;
        private UploadToken uploadToken;

        public Upload(API api, string fileKey, string filePath)
            : base(filePath)
        {
            this.api = api;
            this.fileKey = fileKey;
        }
        public Upload(API api, string fileKey, string filePath, long chunkSize, int maxRetries, int maxConcurrentConnections)
        : base(fileKey, filePath, maxRetries, maxConcurrentConnections)
        {
            this.api = api;
            this.chunkSizeUpload = chunkSize;
            this.fileKey = fileKey;
        }

        public async Task Start(Action<string> tokenAction)
        {
            this.TokenUpdate = tokenAction;
            this.error = false;
            this.uploadToken = await CreateUploadToken();

            this.Started?.Invoke();

            // The retry counter only rises after a pass that leaves parts unfinished, so with
            // maxRetries 2 there are at most three passes. Each pass skips parts already marked
            // complete.
            while (!this.uploadToken.Complete() && this.totalRetries <= this.maxRetries)
            {
                await ProcessParts(uploadToken, tokenAction);
                if (!this.uploadToken.Complete()) { this.totalRetries++; }
            }
            if (!this.uploadToken.Complete()) { this.error = true; }

            // Cleanup runs whether or not the upload finished, and it decides between completing,
            // aborting and raising Error.
            await Cleanup(uploadToken);

            CallActions();
        }

        public async Task Continue(String token, Action<string> tokenAction)
        {
            this.TokenUpdate = tokenAction;
            this.error = false;
            this.stop = false;

            // The token is the JSON handed out earlier through tokenAction or TokenUpdate, so the
            // stored UploadId and presigned URLs are reused and no new ones are requested.
            this.uploadToken = JsonConvert.DeserializeObject<UploadToken>(token);
            this.Started?.Invoke();

            // Set bytes transferred of unfinished parts to zero.
            foreach (var part in this.uploadToken.Parts.Where(i => !i.Complete)) { part.BytesTransferred = 0; }
            // Progress restarts from the sizes of finished parts only. With parts of 4, 4 and 2
            // bytes and the first two complete, the count starts at 8.
            this.bytesTransferred = this.uploadToken.Parts.Where(i => i.Complete).Sum(i => i.Size);

            this.Statistics.StartDateTime = DateTime.Now;
            this.Statistics.ExpectedBytes = this.uploadToken.Size;
            this.Statistics.BytesTransferredTotal = this.bytesTransferred;

            while (!this.uploadToken.Complete() && this.totalRetries <= this.maxRetries)
            {
                // Unlike Start, the counter rises before every pass, so a resumed upload gets one
                // pass fewer for the same maxRetries.
                this.totalRetries++;
                await ProcessParts(this.uploadToken, tokenAction);
            }
            if (!this.uploadToken.Complete()) { this.error = true; }

            await Cleanup(uploadToken);

            CallActions();
        }

        public double GetProgress()
        {
            // Returns a percentage of the token's total size. For example, 5 of 20 bytes gives
            // 25.0, so uploadToken must be set before any progress is read.
            return (double)this.bytesTransferred / this.uploadToken.Size * 100.0;
        }

        private async Task Cleanup(UploadToken uploadToken)
        {
            this.Statistics.EndDateTime = DateTime.Now;

            // A stopped upload is left open on the server, so it can later be resumed with
            // Continue.
            if (this.stop) { return; }

            if (this.cancel) { await Abort(); }
            else if (this.error) { this.Error?.Invoke(); }
            else { await Finish(); }
        }

        private async Task<UploadToken> CreateUploadToken()
        {
            // The order matters: the upload must be initiated to get an UploadId before the
            // complete URL and each part URL can be presigned for it.
            PresignDetails presignInit = await this.api.PresignedUploadInit(this.fileKey);
            AWSUploadInitiateMultipartUploadResult initiateResponse = await AwsUploadInit(presignInit.url);
            PresignDetails presignComplete = await this.api.PresignedUploadComplete(this.fileKey, initiateResponse.UploadId);

            var fileInfo = new System.IO.FileInfo(this.filePath);
            // For example, a 10-byte file with 4-byte chunks gives 10 / 4 + 1 = 3 parts.
            var numberofparts = fileInfo.Length / this.chunkSizeUpload + 1;

            var parts = new UploadTokenPart[numberofparts];
            for (int i = 0; i < parts.Length; i++)
            {
                long start = i * this.chunkSizeUpload;
                int part = i + 1;
                // Part numbers start at 1 while the array index starts at 0. The part URLs are
                // presigned one at a time, in order.
                PresignDetails presignPart = await this.api.PresignedUploadPartCreate(this.fileKey, initiateResponse.UploadId, part);
                parts[i] = new UploadTokenPart
                {
                    Complete = false,
                    Part = part,
                    Start = start,
                    Size = start + this.chunkSizeUpload < fileInfo.Length ? this.chunkSizeUpload : fileInfo.Length - start,
                    Url = presignPart.url,
                };
            }

            UploadToken uploadToken = new UploadToken
            {
                UrlComplete = presignComplete.url,
                UrlInit = presignInit.url,
                UploadId = initiateResponse.UploadId,
                Size = fileInfo.Length,
                Parts = parts
            };

            this.Statistics.StartDateTime = DateTime.Now;
            this.Statistics.ExpectedBytes = uploadToken.Size;

            return uploadToken;
        }

        private async Task<string> AwsXmlPostAsync(string url, HttpContent httpContent)
        {
            using (HttpClient client = new HttpClient())
            {
                // A non-success status throws here. The response body is XML and is turned into
                // JSON without its root element, so callers can deserialize it into the result
                // types.
                HttpResponseMessage response = await client.PostAsync(url, httpContent, this.cancellationTokenSource.Token);
                response.EnsureSuccessStatusCode();

                string body = await response.Content.ReadAsStringAsync();
                XElement xml = XElement.Parse(body);

                return JsonConvert.SerializeXNode(xml, Formatting.None, true);
            }
        }

        private async Task<AWSUploadCompleteMultipartResponse> AwsUploadComplete(string url)
        {
            AWSUploadCompleteMultipartRequest completeRequest = new AWSUploadCompleteMultipartRequest();
            // The completion body lists every part in token order with the ETag recorded when that
            // part's PUT succeeded.
            completeRequest.Part = new AWSUploadCompleteMultipartRequestPart[this.uploadToken.Parts.Length];

            for (int i = 0; i < this.uploadToken.Parts.Length; i++)
            {
                UploadTokenPart uploadTokenPart = this.uploadToken.Parts[i];
                completeRequest.Part[i] = new AWSUploadCompleteMultipartRequestPart
                {
                    ETag = uploadTokenPart.ETag,
                    PartNumber = uploadTokenPart.Part,
                };
            }

            // The request object is serialized to JSON and then converted to XML under a
            // CompleteMultipartUpload root element, because the endpoint expects XML.
            HttpContent httpContent = new StringContent(JsonConvert.DeserializeXNode(JsonConvert.SerializeObject(completeRequest), "CompleteMultipartUpload").ToString(), Encoding.UTF8, "text/xml");
            return JsonConvert.DeserializeObject<AWSUploadCompleteMultipartResponse>(await AwsXmlPostAsync(url, httpContent));
        }

        private async Task<AWSUploadInitiateMultipartUploadResult> AwsUploadInit(string url)
        {
            return JsonConvert.DeserializeObject<AWSUploadInitiateMultipartUploadResult>(await AwsXmlPostAsync(url, null));
        }

        private async Task ProcessParts(UploadToken uploadToken, Action<string> tokenAction)
        {
            // System.Timers fires on pool threads, so while parts upload the caller gets progress
            // and a fresh token snapshot about every 100 ms.
            Timer timer = new Timer(100);
            timer.Elapsed += new ElapsedEventHandler((object sender, ElapsedEventArgs e) =>
            {
                if (this.error || this.stop || this.cancel) { return; }

                double progress = this.GetProgress();
                this.Progress?.Invoke(this, progress);

                string json = JsonConvert.SerializeObject(uploadToken);
                this.TokenUpdate?.Invoke(json);
            });
            timer.Enabled = true;

            await Task.Run(() =>
            {
                this.Statistics.Start();
                // Parts run concurrently within the limits of ParallelOptions. Each worker blocks
                // on its part's request with Result, so one pool thread is held per part in
                // flight.
                Parallel.ForEach(uploadToken.Parts, this.ParallelOptions, (part, state) =>
                {
                    if (this.error || this.stop || this.cancel) { state.Break(); }

                    if (!part.Complete && SendRequest(uploadToken.UploadId, part).Result)
                    {
                        // If the transfer was stopped, cancelled or failed meanwhile, the part
                        // stays incomplete, so a later pass or Continue sends it again.
                        if (this.error || this.stop || this.cancel) { return; }

                        part.Complete = true;
                        string json = JsonConvert.SerializeObject(uploadToken);
                        // The token is serialized right after the part is marked, so a saved token
                        // never claims an unfinished part.
                        tokenAction?.Invoke(json);

                        double progress = this.GetProgress();
                        this.Progress?.Invoke(this, progress);
                    }
                });
            });

            // The timer is only switched off after every worker has returned, so its last snapshot
            // can't run after the final report below.
            timer.Enabled = false;
            timer.Dispose();
            this.Statistics.Stop();

            if (uploadToken.Complete())
            {
                // Once all parts are done, the statistics total is forced to the exact file size
                // and the bytes not yet counted are added to the last data point.
                this.Statistics.BytesTransferred += uploadToken.Size - this.Statistics.BytesTransferredTotal;
                this.Statistics.BytesTransferredTotal = uploadToken.Size;
                this.Statistics.CreateDataPoint();

                double progress = this.GetProgress();
                this.Progress?.Invoke(this, progress);
            }
        }

        private async Task<bool> SendRequest(String identifier, UploadTokenPart part)
        {
            using (var httpClient = new HttpClient())
            {
                // The file is opened inside the try, so a missing or locked file fails the part.
                try
                {
                    // Each part opens its own read-only handle with shared read access, so
                    // parallel parts can read the same file at different offsets.
                    using (var fileStream = System.IO.File.Open(this.filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    using (var memoryStream = new System.IO.MemoryStream())
                    {
                        fileStream.Seek(part.Start, System.IO.SeekOrigin.Begin);
                        // The part's bytes are copied from its start offset into memory, with
                        // chunkSizeUpload as the length limit, before the PUT begins.
                        await fileStream.CopyFromLengthAsync(memoryStream, 4096, this.chunkSizeUpload, ((long bytesTransferred) => { return; }), cancellationTokenSource.Token);
                        memoryStream.Position = 0; // Reset stream position.

                        var progressReporter = new Progress<TransferProgress>();
                        progressReporter.ProgressChanged += ((object sender, TransferProgress progress) =>
                        {
                            // Only the difference since the previous report is added, so the
                            // shared counter stays correct across repeated reports for the same
                            // part. Reports run on pool threads, so they take the lock in turn.
                            lock (this.Statistics)
                            {
                                this.bytesTransferred += progress.TotalBytesTransferred - part.BytesTransferred;
                                part.BytesTransferred = progress.TotalBytesTransferred;
                                this.Statistics.BytesTransferred += progress.BytesTransferred;
                                this.Statistics.BytesTransferredTotal = this.bytesTransferred;
                            }
                        });
                        StreamContentWithProgress content = new StreamContentWithProgress(memoryStream, 4096, progressReporter);
                        var response = await httpClient.PutAsync(part.Url, content, cancellationTokenSource.Token);
                        response.EnsureSuccessStatusCode();
                        // The ETag from the PUT response is kept on the part, because the
                        // completion request needs it for every part.
                        part.ETag = response.Headers.ETag.Tag;

                        return true;
                    }
                }
                catch (Exception)
                {
                    // The bytes this attempt had counted are taken back out of the shared total,
                    // so a retry of the part counts from zero instead of twice.
                    this.bytesTransferred -= part.BytesTransferred;
                    part.BytesTransferred = 0;
                    return false;
                }
            }
        }

        private async Task Finish()
        {
            await AwsUploadComplete(uploadToken.UrlComplete);
        }

        private async Task Abort()
        {
            // The abort goes through the API with the file key and UploadId rather than a stored
            // presigned URL.
            await api.PresignedUploadAbort(fileKey, uploadToken.UploadId);
        }
    }

    /// <summary>
    /// This is the resumable state of one upload: it is serialized to JSON for the caller and read
    /// back by Continue. Parts carry their own completion flags and byte counts.
    /// </summary>
    [Serializable]
    public class UploadToken
    {
        /// <summary>
        /// Total size in bytes of the parts.
        /// </summary>
        public long Size;
        /// <summary>
        /// Presigned URL to use to complete the upload.
        /// </summary>
        public string UrlComplete;
        /// <summary>
        /// Presigned URL to use to initiate an upload.
        /// </summary>
        public string UrlInit;
        /// <summary>
        /// AWS upload identifier.
        /// </summary>
        public string UploadId;
        /// <summary>
        /// List of parts.
        /// </summary>
        public UploadTokenPart[] Parts;

        /// <summary>
        /// Returns true if the file is completed.
        /// </summary>
        /// <returns>Boolean indicating if the file transfer is completed.</returns>
        public bool Complete()
        {
            // Completion is true only when no part is left unfinished, so an empty Parts array
            // also counts as complete.
            bool complete = true;

            foreach (UploadTokenPart part in this.Parts)
            {
                if (!part.Complete)
                {
                    complete = false;
                    break;
                }
            }

            return complete;
        }
    }

    /// <summary>
    /// Part state that is changed by upload workers while it is being serialized. Start and Size
    /// give the byte range read from the file, and ETag is filled only after a successful PUT.
    /// </summary>
    [Serializable]
    public class UploadTokenPart
    {
        /// <summary>
        /// Indicates if the part is processed.
        /// </summary>
        public bool Complete;
        /// <summary>
        /// Part number of the part.
        /// </summary>
        public int Part;
        /// <summary>
        /// AWS response identifier of the part.
        /// </summary>
        public string ETag;
        /// <summary>
        /// Presigned URL to use to upload the part.
        /// </summary>
        public string Url;
        /// <summary>
        /// Number of bytes processed until now.
        /// </summary>
        public long BytesTransferred;
        /// <summary>
        /// Size of the part in bytes.
        /// </summary>
        public long Size;
        /// <summary>
        /// Byte index at which this part starts.
        /// </summary>
        public long Start;
    }
}
