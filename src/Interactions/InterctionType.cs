/*
 * Two interaction kinds; ROTATION is value 0 and so the default.
 */
namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    public enum InterctionType
    {
        ROTATION,
        DISSECTION
    }
}
