/*
 * Catch-all Error with code 1000 and a general retry message; like the other errors, its
 * overridden properties keep their setters, so callers can change any default.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class UnknownError : Error
    {
        public override int Code { get; set; } = 1000;

        public override string Title { get; set; } = "Unknown Error";

        public override string Description { get; set; } = "An unknown error has occurred, please attempt your request again and contact a system administrator if the issue persists.";
    }
}
