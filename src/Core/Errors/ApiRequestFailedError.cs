/*
 * Error preset to code 1002 whose message asks the user to check their internet connection and
 * retry before contacting an administrator.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class ApiRequestFailedError : Error
    {
        public override int Code { get; set; } = 1002;
        public override string Title { get; set; } = "API Request Failed";
        public override string Description { get; set; } = "An error has occurred, please check your internet connection and attempt your request again. Please contact a system administrator if the issue persists.";
    }
}
