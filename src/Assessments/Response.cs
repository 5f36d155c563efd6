/*
 * Serializable record of one answer a user gave, linking the user assessment, the question and the
 * chosen choice, with start and end times.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Assessments
{
    [Serializable]
    public class Response
    {
        /// <summary>
        /// Nullable, so a response can exist before any guid is assigned.
        /// </summary>
        public int? userAssessmentGuid;
        public long userAssessmentID;
        public long assessmentQuestionID;
        public long assessmentChoiceID;

        public DateTime start;
        public DateTime end;
    }
}
