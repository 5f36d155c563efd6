/*
 * Course action kinds; NONE is value 0 and so the default for an unset field.
 */
namespace BriraDor.Unity.Elements.Runtime.Course
{
    public enum ActionType
    {
        NONE,
        SELECTION
    }
}
