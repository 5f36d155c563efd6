/*
 * Error preset to code 1200, the first of the 1200-series cache codes, with the generic
 * retry-then-contact message shown to users.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class CacheFileIoError : Error
    {
        public override int Code { get; set; } = 1200;
        public override string Title { get; set; } = "Cache File IO Exception";
        public override string Description { get; set; } = "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
