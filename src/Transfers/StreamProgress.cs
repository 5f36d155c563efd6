/*
 * One progress report: the bytes in the latest chunk and the running total of the copy.
 */
namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    public class StreamProgress
    {
        public long BytesTransferred;
        public long TotalBytesTransferred;
    }
}
