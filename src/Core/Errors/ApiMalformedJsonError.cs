/*
 * Error preset to code 1101 with a JSON-specific title and the same retry-then-contact message as
 * the API data error.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class ApiMalformedJsonError : Error
    {
        public override int Code { get; set; } = 1101;
        public override string Title { get; set; } = "Malformed API JSON";
        public override string Description { get; set; } = "An error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
