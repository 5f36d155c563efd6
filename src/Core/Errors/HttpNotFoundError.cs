/*
 * Error mirroring HTTP status 404, titled Not Found, for resources the server could not find.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class HttpNotFoundError : Error
    {
        public override int Code { get; set; } = 404;
        public override string Title { get; set; } = "Not Found";
        public override string Description { get; set; } = "The requested resource could not be found.";
    }
}
