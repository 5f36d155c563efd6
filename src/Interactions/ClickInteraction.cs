/*
 * Holds the settings for one click action on a step: a target collider, a TriggerAction,
 * UnityEvent and VectorEvent lists, objective, animation and attachment indices, and media and
 * animation data. The three hidden step lists are not set by this class; they only feed the
 * dropdown builders, which turn each list into index-labelled choices.
 */
using System;
using System.Collections.Generic;
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Course;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    [Serializable]
    public class ClickInteraction
    {
        [HideInInspector]
        public int stepIndex;
        
        [HideInInspector]
        public List<Objective> stepObjectiveList;

        [HideInInspector]
        public List<AnimationAttachment> stepAnimationAttachments;

        [HideInInspector]
        public List<InteractiveAttachment> stepInteractiveAttachments;

        public string Name;
        /// <summary>
        /// Recomputed on every read, so it follows later changes to Name; a null Name yields
        /// "Action for ".
        /// </summary>
        public string Title => "Action for " + Name;
        public bool VRTouchMode;
        public Collider target;
        public TriggerAction Action;
        public List<UnityEvent> ActionEvent;
        public List<VectorEvent> ActionVectorEvent;
        public int ActionObjective;
        public int ActionAnimation;
        public int ActionAttachment;
        public ObjectiveAttachment Media;
        public CourseAnimationEvent Animation;

        /// <summary>
        /// Each entry pairs the label "i: objectiveTitle" with i, e.g. titles A and B give "0: A" →
        /// 0 and "1: B" → 1. The list must be assigned first, since Count on a null list throws.
        /// </summary>
        public ValueDropdownList<int> stepObjectives()
        {
            ValueDropdownList<int> objectiveDDL = new ValueDropdownList<int>();
            
            for (int i = 0; i < this.stepObjectiveList.Count; ++i)
            {
                objectiveDDL.Add(i + ": " + this.stepObjectiveList[i].objectiveTitle, i);
            }

            return objectiveDDL;
        }
        
        /// <summary>
        /// Same pattern over the animation attachments, labelled by textTitleText. The stored value
        /// is a list position, so reordering the list changes what a saved index points at.
        /// </summary>
        public ValueDropdownList<int> stepAnimations()
        {
            ValueDropdownList<int> animationDDL = new ValueDropdownList<int>();
            
            for (int i = 0; i < this.stepAnimationAttachments.Count; ++i)
            {
                animationDDL.Add(i + ": " + this.stepAnimationAttachments[i].textTitleText, i);
            }

            return animationDDL;
        }
        
        /// <summary>
        /// Same pattern again, labelled by each interactive attachment's textTitleText.
        /// </summary>
        public ValueDropdownList<int> stepAttachments()
        {
            ValueDropdownList<int> attachmentDDL = new ValueDropdownList<int>();
            
            for (int i = 0; i < this.stepInteractiveAttachments.Count; ++i)
            {
                attachmentDDL.Add(i + ": " + this.stepInteractiveAttachments[i].textTitleText, i);
            }

            return attachmentDDL;
        }
    }
}
