/*
 * Stream copy helpers that read into one buffer and write each chunk out as it arrives, reporting
 * progress per chunk. CopyFromLengthAsync caps the total at maxLength and reports each chunk's
 * size to a callback. CopyToAsync validates its arguments, copies to the end of the source, and
 * reports each chunk's size and the running total through IProgress.
 * HttpClientExtensions.DownloadAsync uses CopyToAsync with an 81920-byte buffer.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Each read asks for no more than is left of maxLength, so at most maxLength bytes are
        /// copied. With a 4096-byte buffer and maxLength 5000, the reads take 4096 and 904 bytes.
        /// </summary>
        internal static async Task CopyFromLengthAsync(this System.IO.Stream fromStream, System.IO.Stream toStream, int bufferSize, long maxLength, Action<long> bytesTransferred, CancellationToken cancellationToken)
        {
            byte[] buffer = new byte[bufferSize];
            int totalCopied = 0;
            int byteCount;

            // Stops at maxLength or when a read returns 0 at the end of the source.
            while (totalCopied < maxLength && (byteCount = await fromStream.ReadAsync(buffer, 0, (int)Math.Min(buffer.Length, maxLength - totalCopied), cancellationToken)) != 0)
            {
                await toStream.WriteAsync(buffer, 0, byteCount, cancellationToken);
                totalCopied += byteCount;
                bytesTransferred?.Invoke(byteCount);
            }
        }

        //CopyToAsync Optimized version with BufferSize limiting
        public static async Task CopyToAsync(this System.IO.Stream source, System.IO.Stream destination,
            int bufferSize,
            IProgress<StreamProgress> progress = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (!source.CanRead)
                throw new ArgumentException("Source must be readable.", nameof(source));
            if (destination == null)
                throw new ArgumentNullException(nameof(destination));
            if (!destination.CanWrite)
                throw new ArgumentException("Destination must be writable.", nameof(destination));
            if (bufferSize <= 0)
                throw new ArgumentOutOfRangeException(nameof(bufferSize));
            byte[] copyBuffer = new byte[bufferSize];
            long totalBytesRead = 0;
            int bytesRead;

            // ConfigureAwait(false) keeps the continuations off the caller's context.
            while ((bytesRead = await source.ReadAsync(copyBuffer, 0, copyBuffer.Length, cancellationToken).ConfigureAwait(false)) != 0)
            {
                await destination.WriteAsync(copyBuffer, 0, bytesRead, cancellationToken).ConfigureAwait(false);
                totalBytesRead += bytesRead;
                // For example, a 200,000-byte source whose reads fill an 81920-byte buffer reports
                // (81920, 81920), then (81920, 163840), then (36160, 200000). Reads may return
                // fewer bytes than asked.
                progress?.Report(new StreamProgress()
                {
                    BytesTransferred = bytesRead,
                    TotalBytesTransferred = totalBytesRead
                });
            }
        }
    }
}
