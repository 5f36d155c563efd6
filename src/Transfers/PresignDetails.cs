/*
 * JSON reply holding one presigned URL, returned by each presign call of API.
 */
using System;
namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    [Serializable]
    public class PresignDetails
    {
        public string url;
    }
}
