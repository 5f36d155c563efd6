/*
 * Error preset to code 1300 and a title about a failed cache content provider refresh, with the
 * generic retry-then-contact message for users.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class CacheContentProviderRefreshFailedError : Error
    {
        public override int Code { get; set; } = 1300;
        public override string Title { get; set; } = "Cache Content Provider Refresh Failed";
        public override string Description { get; set; } = "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
