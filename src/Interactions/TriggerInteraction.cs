/*
 * Serializable setup for one trigger pairing between a receiver collider and a hitter collider. It
 * sets reactions for trigger enter, exit and stay. Enter and exit each have a TriggerAction
 * choice, lists of UnityEvents and VectorEvents, and integer indices into the step's objectives,
 * animations and attachments, plus media and animation references. Stay has event lists only. The
 * hidden step lists are not edited in the Inspector. They feed the three dropdown builders, which
 * let the indices be picked by title. VectorUnityEvent is a UnityEvent that carries a Vector3.
 */
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Course;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    [System.Serializable]
    public class TriggerInteraction
    {
       
        [HideInInspector]
        public int stepIndex;
        [HideInInspector]
        public List<Objective> stepObjectiveList;
        [HideInInspector]
        public List<AnimationAttachment> stepAnimationAttachments;
        [HideInInspector]
        public List<InteractiveAttachment> stepInteractiveAttachments;


        [HorizontalGroup("Title", LabelWidth = 50)]
        [LabelText("Trigger for")]
        public string Name;

        /// <summary>
        /// Built from Name each time it is read. For example, Name "Door" gives "Trigger for Door".
        /// </summary>
        public string Title
        {
            get { return "Trigger for " + Name; }
        }

        [HorizontalGroup("Title")]
        [LabelText("Receiver"), LabelWidth(50)]
        public Collider colliderReceiver;

        [HorizontalGroup("Title")]
        [LabelText("Hitter"), LabelWidth(50)]        
        public Collider target;


        // TriggerEnter
        [EnumToggleButtons] [LabelText("Trigger Enter")]
        public TriggerAction TriggerEnter;
        public List<UnityEvent> TriggerEnterEvent;
        public List<VectorEvent> TriggerEnterVectorEvent;

        /// <summary>
        /// These values are list positions in stepObjectiveList, stepAnimationAttachments and
        /// stepInteractiveAttachments, as returned by the dropdown builders.
        /// </summary>
        public int TriggerEnterObjective;
        public int TriggerEnterAnimation;
        public int TriggerEnterAttachment;

        public ObjectiveAttachment TriggerEntermedia;
        public CourseAnimationEvent TriggerEnterAnim;


        // TriggerExit
        [EnumToggleButtons] [LabelText("Trigger Exit")]
        public TriggerAction TriggerExit;
        public List<UnityEvent> TriggerExitEvent;
        public List<VectorEvent> TriggerExitVectorEvent;

        public int TriggerExitObjective;
        public int TriggerExitAnimation;
        public int TriggerExitAttachment;

        public ObjectiveAttachment TriggerExitmedia;
        public CourseAnimationEvent TriggerExitAnim;


        // TriggerStay
        public List<UnityEvent> TriggerStayEvent;
        public List<VectorEvent> TriggerStayVectorEvent;

        /// <summary>
        /// Builds entries labelled "index: title" whose value is the index. For example, position 2
        /// titled Open becomes "2: Open" with value 2. stepObjectiveList must be set first, because
        /// a null list throws at Count.
        /// </summary>
        public ValueDropdownList<int> stepObjectives()
        {
            ValueDropdownList<int> list = new ValueDropdownList<int>();

            for (int i = 0; i < stepObjectiveList.Count; i++)
            {
                list.Add(i.ToString() + ": " + stepObjectiveList[i].objectiveTitle, i);
            }


            return list;
        }

        /// <summary>
        /// Uses the same scheme over stepAnimationAttachments, with labels taken from
        /// textTitleText.
        /// </summary>
        public ValueDropdownList<int> stepAnimations()
        {
            ValueDropdownList<int> list = new ValueDropdownList<int>();

            for (int i = 0; i < stepAnimationAttachments.Count; i++)
            {
                list.Add(i.ToString() + ": " + stepAnimationAttachments[i].textTitleText, i);
            }

            return list;
        }

        /// <summary>
        /// Uses the same scheme over stepInteractiveAttachments, with labels taken from
        /// textTitleText.
        /// </summary>
        public ValueDropdownList<int> stepAttachments()
        {
            ValueDropdownList<int> list = new ValueDropdownList<int>();

            for (int i = 0; i < stepInteractiveAttachments.Count; i++)
            {
                list.Add(i.ToString() + ": " + stepInteractiveAttachments[i].textTitleText, i);
            }

            return list;
        }

    }

    /// <summary>
    /// A concrete subclass, so Unity can serialize an event with a Vector3 argument and show it in
    /// the Inspector.
    /// </summary>
    [System.Serializable]
    public class VectorUnityEvent : UnityEvent<Vector3>{}
}
