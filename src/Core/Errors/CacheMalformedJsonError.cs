/*
 * Cache error preset to code 1202 for malformed cache JSON; its user-facing text matches the other
 * cache errors word for word.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class CacheMalformedJsonError : Error
    {
        public override int Code { get; set; } = 1202;
        public override string Title { get; set; } = "Malformed Cache JSON";
        public override string Description { get; set; } = "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
