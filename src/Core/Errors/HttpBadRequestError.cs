/*
 * Error mirroring HTTP status 400, titled Bad Request, for requests the server could not parse.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class HttpBadRequestError : Error
    {
        public override int Code { get; set; } = 400;
        public override string Title { get; set; } = "Bad Request";
        public override string Description { get; set; } = "The request could not be understood by the server due to malformed syntax.";
    }
}
