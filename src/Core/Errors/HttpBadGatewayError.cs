/*
 * Error whose code is HTTP status 502, with the standard reason phrase as its title and the usual
 * explanatory text.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class HttpBadGatewayError : Error
    {
        public override int Code { get; set; } = 502;
        public override string Title { get; set; } = "Bad Gateway";
        public override string Description { get; set; } = "The server, while acting as a gateway or proxy, received an invalid response from the upstream server it accessed in attempting to fulfill the request.";
    }
}
