/*
 * Field-only shapes named after the multipart upload stages: the initiate result carrying an
 * upload id, the ETag and number of each part listed on completion, and the completion reply.
 */
namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    internal class AWSUploadInitiateMultipartUploadResult
    {
        public string Bucket;
        public string Key;
        public string UploadId;
    }

    internal class AWSUploadCompleteMultipartRequestPart
    {
        public string ETag;
        public int PartNumber;
    }

    internal class AWSUploadCompleteMultipartRequest
    {
        public AWSUploadCompleteMultipartRequestPart[] Part;
    }

    internal class AWSUploadCompleteMultipartResponse
    {
        public string Bucket;
        public string ETag;
        public string Key;
        public string Location;
    }
}
