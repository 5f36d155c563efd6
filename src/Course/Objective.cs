/*
 * Serializable objective within a step: title and instructions, an action target, and optional
 * effects each gated by a display flag. These effects are showing or hiding objects, playing
 * audio, an attachment, an animation, a material swap, or moving to another step after a delay.
 * The destination step is stored as a step idString, and StepValues builds the inspector dropdown
 * from the scene's Course, labelling each step by its slide text.
 */
using BriraDor.Unity.Elements.Runtime.Attachments;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;

namespace BriraDor.Unity.Elements.Runtime.Course
{
    [Serializable]
    public class Objective
    {
        [TextArea(1, 40)]
        public string objectiveTitle;

        [TextArea(5, 40)]
        public string objectiveInstruction;

        public GameObject actionTarget;

        [Tooltip("Check box for an audio prompt on Objective completion.")]
        public bool playCompletionAudio = true;
        public bool displayShowSpot;
        public List<GameObject> showTargets;

        public bool displayHideSpot;
        public List<GameObject> hideTargets;

        public bool displayAudioClip;
        public AudioClip audioClip;

        public bool displayAttachment;
        public ObjectiveAttachment attachment;

        public bool displayAnimation;
        public CourseAnimationEvent triggerAnimation;

        public bool displayMaterialSwap;
        public Material material;
        public List<GameObject> materialSwapTargets;

        public bool changeStep;
        public float delayChangeStep;


        [HideInInspector]
        public int stepNumber;

        public string stepIDstring;


        [Tooltip("Check box if you do not want this action listed under 'Objectives'.")]
        public bool hideObjective;

        [HideInInspector]
        public bool completed;

        /// <summary>
        /// A stored stepIDstring that matches no step is replaced by "Missing Step" and changeStep
        /// is switched off, so a deleted destination disables the jump; with no Course in the scene
        /// the list comes back empty.
        /// </summary>
        IList<ValueDropdownItem<string>> StepValues()
        {
            Course course = GameObject.FindObjectOfType<Course>();
            ValueDropdownList<string> stepValues = new ValueDropdownList<string>();
            if (course != null)
            {
                if (!string.IsNullOrEmpty(stepIDstring) && course.steps.FirstOrDefault(step => step.idString == stepIDstring) == null)
                {
                    changeStep = false;
                    stepIDstring = "Missing Step";
                }

                for (var index = 0; index < course.steps.Count; index++)
                {
                    var step = course.steps[index];
                    stepValues.Add(step.slideText, step.idString);
                }
            }
            return stepValues;
        }

        public override string ToString()
        {
            return objectiveTitle;
        }
    }
}
