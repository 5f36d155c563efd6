/*
 * Holds the settings for one press-and-hold action on a step: a target collider, a TriggerAction,
 * separate UnityEvent and VectorEvent lists for the start, the ongoing hold and the end, and start
 * and end objective, animation and attachment indices with matching media and animation data. The
 * hidden step lists feed three dropdown builders that turn them into index-labelled choices.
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
    public class HoldInteraction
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
        /// Recomputed on every read, so it tracks Name; a null Name yields "Hold Action for ".
        /// </summary>
        public string Title => "Hold Action for " + Name;
        public bool VRTouchMode;
        public Collider target;
        public TriggerAction Action;
        /// <summary>
        /// Each phase has one UnityEvent list and one VectorEvent list; start and end also have
        /// their own index fields, while the ongoing hold has events only.
        /// </summary>
        public List<UnityEvent> ActionStartHoldEvent;
        public List<VectorEvent> ActionStartHoldVectorEvent;
        public List<UnityEvent> ActionHoldEvent;
        public List<VectorEvent> ActionHoldVectorEvent;
        public List<UnityEvent> ActionEndHoldEvent;
        public List<VectorEvent> ActionEndHoldVectorEvent;
        public int ActionStartObjective;
        public int ActionEndObjective;
        public int ActionStartAnimation;
        public int ActionEndAnimation;
        public int ActionStartAttachment;
        public int ActionEndAttachment;
        public ObjectiveAttachment ActionStartMedia;
        public ObjectiveAttachment ActionEndMedia;
        public CourseAnimationEvent ActionStartAnim;
        public CourseAnimationEvent ActionEndnAim;

        /// <summary>
        /// A null stepObjectiveList gives an empty dropdown instead of an exception. Otherwise each
        /// objective becomes "i: objectiveTitle" with value i, e.g. three objectives give values 0,
        /// 1 and 2.
        /// </summary>
        public ValueDropdownList<int> stepObjectives()
        {
            ValueDropdownList<int> objectiveDDL = new ValueDropdownList<int>();
            if (this.stepObjectiveList == null)
            {
                return objectiveDDL;
            }
            for (int i = 0; i < this.stepObjectiveList.Count; ++i)
            {
                objectiveDDL.Add(i + ": " + this.stepObjectiveList[i].objectiveTitle, i);
            }

            return objectiveDDL;
        }
        
        /// <summary>
        /// Null-guarded like stepObjectives; labels come from each animation attachment's
        /// textTitleText.
        /// </summary>
        public ValueDropdownList<int> stepAnimations()
        {
            ValueDropdownList<int> animationDDL = new ValueDropdownList<int>();
            if (this.stepAnimationAttachments == null)
            {
                return animationDDL;
            }
            for (int i = 0; i < this.stepAnimationAttachments.Count; ++i)
            {
                animationDDL.Add(i + ": " + this.stepAnimationAttachments[i].textTitleText, i);
            }

            return animationDDL;
        }
        
        /// <summary>
        /// Null-guarded the same way. Each value is a position in stepInteractiveAttachments, so an
        /// index taken from it follows that list's order.
        /// </summary>
        public ValueDropdownList<int> stepAttachments()
        {
            ValueDropdownList<int> attachmentDDL = new ValueDropdownList<int>();
            if (this.stepInteractiveAttachments == null)
            {
                return attachmentDDL;
            }
            for (int i = 0; i < this.stepInteractiveAttachments.Count; ++i)
            {
                attachmentDDL.Add(i + ": " + this.stepInteractiveAttachments[i].textTitleText, i);
            }

            return attachmentDDL;
        }
    }
}
