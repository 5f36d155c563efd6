/*
 * Base of the error types: a code, a title and a user-facing description, each overridable and
 * settable.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public abstract class Error
    {
        public virtual int Code { get; set; }
        public virtual string Title { get; set; }
        public virtual string Description { get; set; }
    }
}
