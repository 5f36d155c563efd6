/*
 * Holds a course's ordered list of steps and keeps it consistent. At Start it takes the course
 * name and ID from PlayerPrefs when they are non-empty. In the editor, OnValidate gives duplicate
 * step IDs fresh GUIDs and copies the previous step's camera settings into a newly appended step.
 * SetStepIndex numbers the steps by list position, pushes each index and the step's lists into its
 * interactions, then asks the scene's CachedStateSystem to refresh. Both of these look the state
 * system up with FindObjectOfType instead of using _stateSystem, which only Start fills.
 */
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Attributes;
using BriraDor.Unity.Elements.Runtime.Interactions;
using BriraDor.Unity.Elements.Runtime.Tools;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BriraDor.Unity.Elements.Runtime.Course
{
    [Serializable]
    [ExecuteInEditMode]
    [RequireComponent(typeof(CachedStateSystem))]
    public class Course : MonoBehaviour
    {
        public string courseName;
        [Tooltip("Check this box if you want a history of visited steps instead of a pre-populated linear table of contents.")]
        public bool openNavigation;
        [Tooltip("Check this box if you want to prevent teleportation on VR Platform")]
        public bool lockTeleportation;
        public string courseID;
        [HideInInspector]
        public bool versionUpgradeAvailable;
        public string editorVersion;
        [HideInInspector]
        public Guid id;
        [HideInInspector]
        public string categoryName;
        [Tutorial(0)]
        public List<Step> steps;
        /// <summary>
        /// Step count recorded at the end of the previous OnValidate; a current count larger than
        /// this is what marks a step as newly appended.
        /// </summary>
        private int lastStepCount;
        private CachedStateSystem _stateSystem;

        private void CourseFolderSelected()
        {
        }

        /// <summary>
        /// Builds a one-based label, so index 0 with slide text "Intro" becomes "1 : Intro".
        /// </summary>
        private void UpdateIndexLabel(int index)
        {
            var step = steps[index];

            step.displayIndex = (index + 1) + " : " + step.slideText;
        }

        private void Start()
        {
            // GetString returns an empty string for a missing key, so the serialized name and ID
            // are kept unless the keys hold a value.
            string nameFromSplash = PlayerPrefs.GetString("CourseName");
            string idFromSplash = PlayerPrefs.GetString("CourseGUID");
            if (!string.IsNullOrEmpty(nameFromSplash))
            {
                courseName = nameFromSplash;
            }

            if (!string.IsNullOrEmpty(idFromSplash))
            {
                courseID = idFromSplash;
            }

            EditorVersionCheck();

            _stateSystem = GetComponent<CachedStateSystem>();

            if (_stateSystem == null)
            {
                _stateSystem = gameObject.AddComponent<CachedStateSystem>();
            }

            HeatmapCheck();
        }

        public void HeatmapCheck()
        {
        }

        public void OnValidate()
        {
            if (steps == null)
            {
                return;
            }

            // On the first validation the baseline takes the current count, so steps already
            // present are not treated as new and do not have camera settings copied into them.
            if (lastStepCount == 0)
            {
                lastStepCount = steps.Count;
            }

            EditorVersionCheck();

            foreach (var step in steps)
            {
                // Finds every other step sharing this step's ID and renames it, so the earliest
                // holder keeps its ID; with IDs A, A, B the second step gets a new GUID during the
                // first pass, and later passes then find no match.
                var idCheck = steps.Where(s => step.idString.Equals(s.idString) && step != s);

                if (idCheck.Any())
                {
                    foreach (var match in idCheck)
                    {
                        if (match != step)
                        {
                            match.idString = Guid.NewGuid().ToString();
                        }
                    }
                }
            }

            var stateSystem = FindObjectOfType<CachedStateSystem>();
            if (stateSystem != null)
            {
                stateSystem.UpdateSteps();
            }

            // IF New Step Inherit Camera Settings
            if (steps.Count >= 2 && steps.Count > lastStepCount)
            {
                // Only an appended last step with no camera settings inherits values, copied field
                // by field from the step before it; growing from 3 to 4 steps copies step 3's
                // position, rotation, fov and bounds into step 4.
                if (steps[steps.Count - 1].cameraSettings == null)
                {
                    var lastSettings = new CameraStepSettings();
                    lastSettings.position = steps[steps.Count - 2].cameraSettings.position;
                    lastSettings.rotation = steps[steps.Count - 2].cameraSettings.rotation;
                    lastSettings.fov = steps[steps.Count - 2].cameraSettings.fov;

                    lastSettings.cameraBounds = new CameraBounds();
                    lastSettings.cameraBounds.customBounds =
                        steps[steps.Count - 2].cameraSettings.cameraBounds.customBounds;
                    lastSettings.cameraBounds.panningBounds =
                        steps[steps.Count - 2].cameraSettings.cameraBounds.panningBounds;

                    steps[steps.Count - 1].cameraSettings = lastSettings;
                }
            }

            // Recorded after every validation so the next call compares against the latest count.
            lastStepCount = steps.Count;
        }

        public void EditorVersionCheck()
        {
        }

        /// <summary>
        /// The index loop runs to completion first because SetInteractionSteps copies each step's
        /// stepIndex into its interactions.
        /// </summary>
        public void SetStepIndex()
        {
            if (steps == null)
            {
                return;
            }

            //Set Step Index
            for (int i = 0; i < steps.Count; i++)
            {
                steps[i].stepIndex = i;
            }

            //Assign Interactables To Steps
            for (int j = 0; j < steps.Count; j++)
            {
                steps[j].SetInteractionSteps();
            }

            var stateSystem = FindObjectOfType<CachedStateSystem>();
            if (stateSystem != null)
            {
                stateSystem.UpdateSteps();
            }
        }
    }
}
