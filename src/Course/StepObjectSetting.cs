/*
 * Serializable pairing of a target object with an animation clip for that object within a step.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace BriraDor.Unity.Elements.Runtime.Course
{
    [System.Serializable]
    public class StepObjectSetting
    {
        [Tooltip("Provide an animation clip used to animate the tracked object when the step loads.")]
        public GameObject target;

        public AnimationClip objectClip;
    }
}
