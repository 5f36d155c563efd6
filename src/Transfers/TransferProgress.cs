/*
 * Immutable progress snapshot with an optional total.
 */
namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    public class TransferProgress
    {
        public TransferProgress(long bytesTransferred, long totalBytesTransferred, long? totalBytes)
        {
            BytesTransferred = bytesTransferred;
            TotalBytesTransferred = totalBytesTransferred;
            TotalBytes = totalBytes;
            // The percentage uses bytesTransferred, not the running total, and truncates. For
            // example, 1,500 of 4,000 gives 37. A null total leaves it at 0.
            if (totalBytes != null) ProgressPercentage = (int)((float)bytesTransferred / (float)totalBytes * 100);
        }

        public long BytesTransferred { get; private set; }

        public long TotalBytesTransferred { get; private set; }

        public int ProgressPercentage { get; private set; }
        
        public long? TotalBytes { get; private set; }

        public override string ToString()
        {
            return $"{ProgressPercentage}% ({BytesTransferred} / {TotalBytes})";
        }
    }
}
