/*
 * One sampling interval: the bytes moved between two times, with a per-second rate derived from
 * them and floored at zero.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    public class DataPoint
    {
        public DateTime EndDateTime;
        public DateTime StartDateTime;
        public long BytesTransferred;
        public TimeSpan Duration => EndDateTime - StartDateTime;
        public ByteSize TransferRate => new ByteSize((long)Math.Max(0, BytesTransferred / Duration.TotalSeconds));
    }
}
