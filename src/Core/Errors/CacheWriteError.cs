/*
 * Cache error preset to code 1205, the highest of these cache codes, titled for a failed write,
 * with the shared user message.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class CacheWriteError : Error
    {
        public override int Code { get; set; } = 1205;
        public override string Title { get; set; } = "Unable to write to cache";
        public override string Description { get; set; } = "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
