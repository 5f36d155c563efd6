/*
 * Serializable question record holding its assessment id, a correct choice id, a display order and
 * text.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Assessments
{
    [Serializable]
    public class Question
    {
        public long id;
        public long assessmentID;
        public long correctChoiceID;

        public int displayOrder;
        public string text;
    }
}
