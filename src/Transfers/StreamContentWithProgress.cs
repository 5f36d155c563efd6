using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    /// <summary>
    /// Request body over a stream of known length, sent in buffers of bufferSize bytes; each
    /// buffer is reported with its own size, the running total and the stream length.
    /// </summary>
    public class StreamContentWithProgress : HttpContent
    {
        private readonly Stream content;
        private readonly int bufferSize;
        private readonly IProgress<TransferProgress> progress;

        public StreamContentWithProgress(Stream content, int bufferSize, IProgress<TransferProgress> progress)
        {
            this.content = content;
            this.bufferSize = bufferSize;
            this.progress = progress;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            byte[] buffer = new byte[bufferSize];
            long totalBytesTransferred = 0;
            int bytesRead;

            while ((bytesRead = await content.ReadAsync(buffer, 0, buffer.Length)) != 0)
            {
                await stream.WriteAsync(buffer, 0, bytesRead);
                totalBytesTransferred += bytesRead;
                progress?.Report(new TransferProgress(bytesRead, totalBytesTransferred, content.Length));
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = content.Length;
            return true;
        }
    }
}
