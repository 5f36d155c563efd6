/*
 * Error mirroring HTTP status 408, the timeout given when the server stops waiting for the
 * client's request.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class HttpRequestTimeOutError : Error
    {
        public override int Code { get; set; } = 408;
        public override string Title { get; set; } = "Request Timeout";
        public override string Description { get; set; } = "The client did not product a request within the time that the server was prepared to wait.";
    }
}
