/*
 * Shape of the file details reply. GetSize reads only its contentLength.
 */
using System;
namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    [Serializable]
    public class FileDetails
    {
        public long contentLength;
        public string contentType;
        public DateTime lastModified;
    }
}
