/*
 * Error whose default values describe HTTP 401 Unauthorized; the properties keep their setters, so
 * a caller can replace these defaults.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class HttpUnathorizedError : Error
    {
        public override int Code { get; set; } = 401;

        public override string Title { get; set; } = "Unauthorized";

        public override string Description { get; set; } = "You do not have permissions to access the requested resource.";
    }
}
