/*
 * Cache error preset to code 1201 for cache data that is malformed, with the generic
 * retry-then-contact user message.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class CacheMalformedDataError : Error
    {
        public override int Code { get; set; } = 1201;
        public override string Title { get; set; } = "Malformed Cache Data";
        public override string Description { get; set; } = "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
