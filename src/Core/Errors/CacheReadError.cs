/*
 * Cache error preset to code 1203 and the title Unable to read from cache, with the generic
 * retry-then-contact message.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class CacheReadError : Error
    {
        public override int Code { get; set; } = 1203;
        public override string Title { get; set; } = "Unable to read from cache";
        public override string Description { get; set; } = "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
