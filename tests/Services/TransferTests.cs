/*
 * Uploads and downloads a generated file through the Transfers API against the test Backend,
 * checking chunking, resuming from a saved token, stopping and cancelling. SignedInAsync signs in
 * with ApiAuth and writes the file. Each transfer reports its state as JSON tokens through the
 * action given to Start or Continue, and the tests count the completed parts in those tokens.
 * HaltAfterFirstPart stops or cancels a transfer from inside that action, and a later transfer
 * resumes from the last token it kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Auth;
using BriraDor.Unity.Elements.Runtime.Core.Config;
using BriraDor.Unity.Elements.Runtime.Transfers;
using Newtonsoft.Json;
using Xunit;
using TransfersAPI = BriraDor.Unity.Elements.Runtime.Transfers.API;

namespace BriraDor.Unity.Elements.Runtime.Tests.Services
{
    public class TransferTests
    {
        private const long ChunkSize = 10000;

        private static async Task<(TransfersAPI Api, string File, byte[] Bytes)> SignedInAsync(Backend backend)
        {
            var apiAuth = new ApiAuth(Config.URIs.AuthURI, Path.Combine(backend.Folder, "token.json"));
            Assert.True(await apiAuth.Login(Backend.Email, Backend.Password));
            // 4 × 10000 + 1234 = 41234 bytes make four full chunks and a short fifth, so a
            // transfer has five parts. The fixed seed gives the same content on each run.
            var bytes = new byte[4 * ChunkSize + 1234];
            new Random(7).NextBytes(bytes);
            string file = Path.Combine(backend.Folder, "model.bin");
            File.WriteAllBytes(file, bytes);
            return (new TransfersAPI(apiAuth, Config.URIs.TransferURI), file, bytes);
        }

        /// <summary>
        /// A token action that stops or cancels the transfer once a part is done, and keeps the
        /// last token.
        /// </summary>
        private static Action<string> HaltAfterFirstPart(Func<TransferBase> transfer, bool cancel, Func<string, int> completeParts, List<string> tokens)
        {
            // Every token is kept. The first one with a completed part halts the transfer, and the
            // IsStopped and IsCancelled checks keep later tokens from halting it again.
            return token =>
            {
                tokens.Add(token);
                if (completeParts(token) >= 1 && !transfer().IsStopped && !transfer().IsCancelled)
                {
                    if (cancel)
                        transfer().Cancel();
                    else
                        transfer().Stop();
                }
            };
        }

        /// <summary>
        /// Answers with the given body and no Content-Length, as a chunked or compressed reply does.
        /// </summary>
        private sealed class UnknownLengthHandler : HttpMessageHandler
        {
            private readonly byte[] body;

            public UnknownLengthHandler(byte[] body)
            {
                this.body = body;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(body) };
                // Clearing ContentLength leaves the response without a length, so the reader must
                // copy until the stream ends.
                response.Content.Headers.ContentLength = null;
                return Task.FromResult(response);
            }
        }

        /// <summary>
        /// Upload and download tokens spell their completion flag differently, Complete and
        /// complete, so each has its own counter.
        /// </summary>
        private static int UploadedParts(string token) => JsonConvert.DeserializeObject<UploadToken>(token).Parts.Count(p => p.Complete);

        private static int DownloadedParts(string token) => JsonConvert.DeserializeObject<DownloadToken>(token).Parts.Count(p => p.complete);

        [Fact]
        public async Task UploadSendsTheFileInChunksAndResumesFromAStoppedToken()
        {
            await using Backend backend = await Backend.StartAsync();
            var (api, file, bytes) = await SignedInAsync(backend);
            var events = new List<string>();
            var progress = new List<double>();
            var upload = new Upload(api, "manual.bin", file, ChunkSize, 5, 2);
            upload.Started = () => events.Add("started");
            upload.Complete = () => events.Add("complete");
            upload.Progress = (transfer, percent) => progress.Add(percent);
            var tokens = new List<string>();

            await upload.Start(tokens.Add);

            // Once Start has been awaited, both the started and complete callbacks have fired in
            // that order.
            Assert.Equal(new[] { "started", "complete" }, events);
            // Progress<T> posts each report to the thread pool, so the last percentages may lag.
            Assert.InRange(progress.Max(), 1.0, 100.0);
            Assert.Equal(5, UploadedParts(tokens.Last()));
            Assert.Equal("Transfer completed.", upload.Statistics.PrettyFormattedDetails());
            // GetSize reports the stored object's full length.
            Assert.Equal(bytes.LongLength, await api.GetSize("manual.bin"));
            // This API reads a token file that was never written, so its calls fail with an
            // Exception whose message is Authentication Failed.
            var signedOut = new TransfersAPI(new ApiAuth(Config.URIs.AuthURI, Path.Combine(backend.Folder, "none.json")), Config.URIs.TransferURI);
            Assert.Equal("Authentication Failed", (await Assert.ThrowsAsync<Exception>(() => signedOut.GetSize("manual.bin"))).Message);
            // Fetching the presigned URL must return the uploaded bytes unchanged.
            using (var client = new HttpClient())
                Assert.Equal(bytes, await client.GetByteArrayAsync((await api.GetPresignedDownload("manual.bin")).url));

            Upload stopped = null;
            var stoppedTokens = new List<string>();
            stopped = new Upload(api, "resumed.bin", file, ChunkSize, 5, 1);
            await stopped.Start(HaltAfterFirstPart(() => stopped, false, UploadedParts, stoppedTokens));
            Assert.True(stopped.IsStopped);
            Assert.False(stopped.IsComplete);
            // At least one part and at most four were done when the transfer stopped, so the
            // upload is partial.
            Assert.InRange(UploadedParts(stoppedTokens.Last()), 1, 4);

            var errors = new List<string>();
            var missing = new Upload(api, "resumed.bin", Path.Combine(backend.Folder, "gone.bin"), ChunkSize, 0, 1) { Error = () => errors.Add("error") };
            // Continuing from a saved token with a missing source file reports Error.
            await missing.Continue(stoppedTokens.Last(), token => { });
            Assert.Equal(new[] { "error" }, errors);

            var resumed = new Upload(api, "resumed.bin", file, ChunkSize, 5, 1);
            // A new Upload given the stopped token finishes the object, and the stored bytes match
            // the whole file.
            await resumed.Continue(stoppedTokens.Last(), token => { });
            Assert.True(resumed.IsComplete);
            using (var client = new HttpClient())
                Assert.Equal(bytes, await client.GetByteArrayAsync((await api.GetPresignedDownload("resumed.bin")).url));
        }

        [Fact]
        public async Task CancelledUploadIsAbortedAndStoresNothingAndContinuingItEndsInError()
        {
            await using Backend backend = await Backend.StartAsync();
            var (api, file, bytes) = await SignedInAsync(backend);
            Upload upload = null;
            bool cancelled = false;
            var tokens = new List<string>();
            upload = new Upload(api, "cancelled.bin", file, ChunkSize, 5, 1) { Cancelled = () => cancelled = true };

            await upload.Start(HaltAfterFirstPart(() => upload, true, UploadedParts, tokens));

            Assert.True(cancelled);
            // A cancelled upload is aborted, so its key has no object and the presigned URL
            // answers 404.
            using (var client = new HttpClient())
                Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync((await api.GetPresignedDownload("cancelled.bin")).url)).StatusCode);

            var events = new List<string>();
            var resumed = new Upload(api, "cancelled.bin", file, ChunkSize, 0, 1);
            resumed.Error = () => events.Add("error");
            resumed.Complete = () => events.Add("complete");
            // The aborted upload's token cannot be continued: only Error fires and the upload is
            // not complete.
            await resumed.Continue(tokens.Last(), token => { });
            Assert.Equal(new[] { "error" }, events);
            Assert.False(resumed.IsComplete);
        }

        [Fact]
        public async Task DownloadFetchesRangesInParallelResumesAndCancelDeletesTheFile()
        {
            await using Backend backend = await Backend.StartAsync();
            var (api, file, bytes) = await SignedInAsync(backend);
            await new Upload(api, "course.bin", file, ChunkSize, 5, 2).Start(token => { });
            string url = (await api.GetPresignedDownload("course.bin")).url;
            string target = Path.Combine(backend.Folder, "course.bin");

            var download = new Download(url, target, ChunkSize, 5, 3);
            var finished = new List<string>();
            await download.Start(finished.Add);
            Assert.True(download.IsComplete);
            Assert.Equal(bytes, File.ReadAllBytes(target));
            // Progress reports may lag behind completion, so the test polls up to 100 × 20 ms for
            // 100 percent.
            for (int i = 0; i < 100 && download.GetProgress() < 100.0; i++)
                await Task.Delay(20);
            Assert.Equal(100.0, download.GetProgress());
            var unknownLength = new MemoryStream();
            // DownloadAsync must also copy a body whose length is not known in advance.
            using (var client = new HttpClient(new UnknownLengthHandler(bytes)))
                await client.DownloadAsync(url, unknownLength);
            Assert.Equal(bytes, unknownLength.ToArray());

            // The finished token as the settled download holds it, with one part that holds all
            // its bytes set back to incomplete.
            var token = JsonConvert.DeserializeObject<DownloadToken>(finished.Last());
            foreach (var part in token.Parts)
                part.bytesTransferred = part.size;
            token.Parts[1].complete = false;
            var events = new List<string>();
            var finishedTokens = new List<string>();
            var again = new Download(url, target, ChunkSize, 0, 1) { Error = () => events.Add("error"), Complete = () => events.Add("complete") };
            // Continuing must settle the part marked incomplete without an error and leave the
            // file as it was. It must also end with every part complete at full size.
            await again.Continue(JsonConvert.SerializeObject(token), finishedTokens.Add);
            Assert.Equal(new[] { "complete" }, events);
            Assert.Equal(bytes, File.ReadAllBytes(target));
            Assert.All(JsonConvert.DeserializeObject<DownloadToken>(finishedTokens.Last()).Parts, part => Assert.True(part.complete && part.bytesTransferred == part.size));

            Download stopped = null;
            var tokens = new List<string>();
            stopped = new Download(url, target, ChunkSize, 5, 1);
            await stopped.Start(HaltAfterFirstPart(() => stopped, false, DownloadedParts, tokens));
            Assert.True(stopped.IsStopped);
            // The stopped download has one to four of its five parts done.
            Assert.InRange(DownloadedParts(tokens.Last()), 1, 4);
            var resumed = new Download(url, target, ChunkSize, 5, 1);
            // Resuming into the same target completes the file byte for byte.
            await resumed.Continue(tokens.Last(), token => { });
            Assert.True(resumed.IsComplete);
            Assert.Equal(bytes, File.ReadAllBytes(target));

            Download cancelled = null;
            cancelled = new Download(url, target, ChunkSize, 5, 1);
            await cancelled.Start(HaltAfterFirstPart(() => cancelled, true, DownloadedParts, new List<string>()));
            Assert.True(cancelled.IsCancelled);
            // Cancelling a download deletes its target file.
            Assert.False(File.Exists(target));
        }
    }
}
