/*
 * Cache error preset to code 1204, titled for a failure to serialize the cache, with the generic
 * retry-then-contact message.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class CacheSerializationError : Error
    {
        public override int Code { get; set; } = 1204;
        public override string Title { get; set; } = "Unable serialize cache";
        public override string Description { get; set; } = "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
