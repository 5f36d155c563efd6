/*
 * Serializable resume state: the source URL, total size and byte-range parts. Complete is true
 * only when every part is flagged, and also when the array is empty.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    [Serializable]
    public class DownloadToken
    {
        public string Url;

        public long Size;

        public DownloadTokenPart[] Parts;

        public bool Complete()
        {
            bool complete = true;
            foreach (DownloadTokenPart part in Parts)
            {
                if (!part.complete)
                {
                    complete = false;
                    break;
                }
            }

            return complete;
        }
    }
}
