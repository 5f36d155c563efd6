/*
 * One byte range of a download: its start offset, its length, the bytes already written and a
 * completion flag.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    [Serializable]
    public class DownloadTokenPart
    {
        public long bytesTransferred;

        public long start;

        public long size;

        public bool complete;
    }
}
