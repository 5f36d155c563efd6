/*
 * Error preset to code 1001 whose message tells the user the session has expired and asks them to
 * sign in again.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class AuthenticationError : Error
    {
        public override int Code { get; set; } = 1001;
        public override string Title { get; set; } = "Authentication Error";
        public override string Description { get; set; } = "Your session has expired, please sign in again to continue using the app.";
    }
}
