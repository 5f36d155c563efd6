/*
 * Serializable record for one answer option, tied to a question by assessmentQuestionID and
 * ordered by displayOrder.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Assessments
{
    [Serializable]
    public class Choice
    {
        public long id;
        public long assessmentQuestionID;

        public int displayOrder;
        public string text;
    }
}
