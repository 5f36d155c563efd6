/*
 * Serializable course step holding text and audio, visibility targets, labels, highlights,
 * animations, attachments, objectives, interactions, camera settings and transform values. Each
 * new step gets a GUID idString, which Objective uses to refer to it and which Course renames when
 * duplicated. SetInteractionSteps runs from Course.SetStepIndex after stepIndex is assigned. It
 * hands each trigger, click and hold interaction the step's index and its objective and attachment
 * lists.
 */
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Interactions;
using Newtonsoft.Json;
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using BriraDor.Unity.Elements.Runtime.Tools;

namespace BriraDor.Unity.Elements.Runtime.Course
{
    [Serializable]
    public class Step
    {
        /// <summary>
        /// String GUID that Objective.stepIDstring is matched against.
        /// </summary>
        public string idString;
        [TextArea(1, 40)] public string slideText;

        [TextArea(1, 40)] public string titleText;
        [TextArea(5, 40)] public string stepInstructions;

        [Tooltip("Double Click The Audio Clip Below To Play")]
        public AudioClip audioClip;
        [HideInInspector]
        public bool recordHeatmap;
        /// <summary>
        /// Position in Course.steps, written by Course.SetStepIndex, so it is only accurate once
        /// that has run after the list last changed.
        /// </summary>
        [HideInInspector]
        public int stepIndex;

        [HideInInspector]
        public GameObject[] visibility_show_targets;
        [HideInInspector]
        public GameObject[] visibility_hide_targets;

        public List<CourseLabel> labels;
        public List<CourseHighlight3D> highLights;
        public List<CourseAnimation> animations;

        [HideInInspector]
        public Vector3 _position;
        [HideInInspector]
        public Vector3 _rotation;
        [HideInInspector]
        public Vector3 _scale = Vector3.one;
        [HideInInspector]
        public float _zoomScale = 1f;
        [HideInInspector]
        public Presets.PresetType _preset;

        [Tooltip("This toggle allows the user to select an object and pull it to their hands in VR.")]
        public bool allowExamination;

        [Tooltip("Supporting Model Materials (i.e. Video Files, Images, Text")]
        public List<InteractiveAttachment> interactiveAttachments;

        public List<AnimationAttachment> animationAttachments;

        [Tooltip("Step Level Objectives (i.e. Actions like selecting a model)")]
        public List<Objective> objectives;

        public List<TriggerInteraction> triggerInteractions;
        public List<ClickInteraction> clickInteractions;
        public List<HoldInteraction> holdInteractions;

        public List<InteractableObject> interactables;

        /// <summary>
        /// Set by Course to a one-based label such as "2 : slide text".
        /// </summary>
        [HideInInspector]
        public string displayIndex;
        /// <summary>
        /// The only list initialised here, so a freshly constructed Step has it empty rather than
        /// null.
        /// </summary>
        [HideInInspector]
        public List<SwapTarget> swapTargets = new List<SwapTarget>();

        public bool disableNextNavigation;

        public bool _CameraFocus;
        /// <summary>
        /// When a step is appended in the editor without these settings, Course copies the previous
        /// step's values in.
        /// </summary>
        public CameraStepSettings cameraSettings;
        public List<StepObjectSetting> objectSettings;

        public enum TransformPreset
        {
            None,
            Left,
            Right,
            Up,
            Down
        }

        public Step()
        {
            // Gives each newly constructed Step a random GUID; copies of a step that carry the
            // same ID are renamed by Course.OnValidate.
            if (string.IsNullOrEmpty(idString))
            {
                idString = Guid.NewGuid().ToString();
            }
        }

        public void SetInteractionSteps()
        {
            // Each interaction list may be null and is then skipped.
            if (triggerInteractions != null)
            {
                foreach (var interaction in triggerInteractions)
                {
                    interaction.stepIndex = stepIndex;
                    interaction.stepObjectiveList = objectives;
                    interaction.stepAnimationAttachments = animationAttachments;
                    interaction.stepInteractiveAttachments = interactiveAttachments;
                }
            }

            if (clickInteractions != null)
            {
                foreach (var interaction in clickInteractions)
                {
                    interaction.stepIndex = stepIndex;
                    interaction.stepObjectiveList = objectives;
                    interaction.stepAnimationAttachments = animationAttachments;
                    interaction.stepInteractiveAttachments = interactiveAttachments;
                }
            }

            if (holdInteractions != null)
            {
                foreach (var interaction in holdInteractions)
                {
                    interaction.stepIndex = stepIndex;
                    interaction.stepObjectiveList = objectives;
                    interaction.stepAnimationAttachments = animationAttachments;
                    interaction.stepInteractiveAttachments = interactiveAttachments;
                }
            }
        }
    }
}
