/*
 * Error mirroring HTTP status 503, for a server that is temporarily unable to serve requests
 * because of overload or maintenance.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class HttpServiceUnavailableError : Error
    {
        public override int Code { get; set; } = 503;
        public override string Title { get; set; } = "Service Unavailable";
        public override string Description { get; set; } = "The server is currently unable to handle the request due to a temporary overloading or maintenance of the server.";
    }
}
