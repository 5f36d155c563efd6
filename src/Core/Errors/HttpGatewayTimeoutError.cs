/*
 * Error mirroring HTTP status 504; its description says the gateway or proxy got no timely answer
 * from an upstream or auxiliary server such as DNS.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class HttpGatewayTimeoutError : Error
    {
        public override int Code { get; set; } = 504;
        public override string Title { get; set; } = "Gateway Timeout";
        public override string Description { get; set; } = "The server, while acting as a gateway or proxy, did not receive a timely response from the upstream server specified by the URI (e.g. HTTP, FTP, LDAP) or some other auxiliary server (e.g. DNS) it needed to access in attempting to complete the request.";
    }
}
