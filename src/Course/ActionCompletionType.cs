/*
 * Completion kinds for a course action; NONE is value 0 and so the default for an unset field.
 */
namespace BriraDor.Unity.Elements.Runtime.Course
{
    public enum ActionCompletionType
    {
        NONE,
        AUDIO,
        HIDE,
        SHOW,
        TEXT,
        MATERIAL_SWAP
    }
}
