/*
 * Error preset to code 1002 with a course load title and a message that reports an unknown failure
 * while loading and asks the user to retry.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class CourseLoadError : Error
    {
        public override int Code { get; set; } = 1002;
        public override string Title { get; set; } = "Course Load Error";
        public override string Description { get; set; } = "An unknown error has occurred while loading this course. Please try again and contact a system administrator if the issue persists.";
    }
}
