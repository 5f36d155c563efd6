/*
 * Error preset to code 1003 with a message that reports an unknown failure while uninstalling a
 * course and asks the user to retry.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class CourseUninstallError : Error
    {
        public override int Code { get; set; } = 1003;
        public override string Title { get; set; } = "Course Uninstall Error";
        public override string Description { get; set; } = "An unknown error has occurred while uninstalling this course. Please try again and contact a system administrator if the issue persists.";
    }
}
