/*
 * Error preset to code 1004 telling the user the course has not been published for this platform.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Errors
{
    public class CourseNotPublishedError : Error
    {
        public override int Code { get; set; } = 1004;
        public override string Title { get; set; } = "Course Not Published Error";
        public override string Description { get; set; } = "This course has not been published for this platform.";
    }
}
