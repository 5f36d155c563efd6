/*
 * Describes an animation on a target object, with Animation_Type deciding whether the blend-shape
 * or Mecanim settings are active. AnimationTypeChanged keeps the two use flags in step with the
 * type and clears the target for NONE and MECHANIM, so only blend-shape mode keeps a target.
 * AnimationTypeCheck reports whether the type is BLENDSHAPE and clears the target in the same way.
 */
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Interactions;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Course
{
    [System.Serializable]
    public class CourseAnimation
    {
        public GameObject target;
        public Animation_Type type;
        public BlendAnimation blendAnimation;
        public MecAnimation mecAnimation;

        [Tooltip("Should the animation loop.")]
        public bool loopAnimation = true;

        /// <summary>
        /// Returns true only for BLENDSHAPE; MECHANIM and NONE also drop the target as a side
        /// effect, and any value outside the switch returns false without touching it.
        /// </summary>
        private bool AnimationTypeCheck()
        {
            var valid = false;
            switch (type)
            {
                case Animation_Type.BLENDSHAPE:
                    valid = true;
                    break;
                case Animation_Type.MECHANIM:
                    target = null;
                    valid = false;
                    break;
                case Animation_Type.NONE:
                    target = null;
                    valid = false;
                    break;
            }

            return valid;
        }

        /// <summary>
        /// These two checks read the use flags that AnimationTypeChanged sets.
        /// </summary>
        private bool BlendCheck()
        {
            return blendAnimation.useBlendAnimation;
        }

        private bool MecCheck()
        {
            return mecAnimation.useMecAnimation;
        }

        public void AttachmentTargetChanged()
        {
            if (target == null)
            {
            }
        }

        public void AnimationTypeChanged()
        {
            switch (type)
            {
                case Animation_Type.NONE:
                    blendAnimation.useBlendAnimation = false;
                    mecAnimation.useMecAnimation = false;
                    target = null;
                    break;
                case Animation_Type.BLENDSHAPE:
                    mecAnimation.useMecAnimation = false;
                    blendAnimation.useBlendAnimation = true;
                    break;
                case Animation_Type.MECHANIM:
                    blendAnimation.useBlendAnimation = false;
                    mecAnimation.useMecAnimation = true;
                    target = null;
                    break;
            }
        }
    }
}
