/*
 * Attribute that tags code with a tutorial step number, which its constructor stores in
 * stepTutorial.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Attributes
{
    public class TutorialAttribute : Attribute
    {
        public int stepTutorial;
        
        public TutorialAttribute(int step)
        {
            stepTutorial = step;
        }

    }
    
}
