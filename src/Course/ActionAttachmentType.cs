/*
 * Media kinds an objective attachment can use; NONE is value 0 and so the default.
 */
namespace BriraDor.Unity.Elements.Runtime.Course
{
    public enum ActionAttachmentType
    {
        NONE,
        TEXT,
        AUDIO,
        IMAGE,
        VIDEO
    }
}
