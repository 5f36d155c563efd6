/*
 * Error mirroring HTTP status 403, with the Forbidden reason phrase as its title.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class HttpForbiddenError : Error
    {
        public override int Code { get; set; } = 403;
        public override string Title { get; set; } = "Forbidden";
        public override string Description { get; set; } = "Access the requested resource is forbidden.";
    }
}
