/*
 * Error with code 1100 and the title Malformed API Data, plus a generic
 * retry-then-contact-an-administrator message; any instance may override these values.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class ApiMalformedDataError : Error
    {
        public override int Code { get; set; } = 1100;
        public override string Title { get; set; } = "Malformed API Data";
        public override string Description { get; set; } = "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
