/*
 * Error mirroring HTTP status 500, titled Internal Server Error, for unexpected conditions on the
 * server side.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class HttpInternalServerError : Error
    {
        public override int Code { get; set; } = 500;
        public override string Title { get; set; } = "Internal Server Error";
        public override string Description { get; set; } = "The server encountered an unexpected condition which prevented it from fulfilling the request.";
    }
}
