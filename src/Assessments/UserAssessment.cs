/*
 * Serializable record of one user's attempt at an assessment, with its score and start and end
 * times.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Assessments
{
    [Serializable]
    public class UserAssessment
    {
        public int? guid;
        public long id;
        public long assessmentID;
        public long userID;
        public int score;

        public DateTime start;
        public DateTime end;
    }
}
