/*
 * Caches, per step ID, this object's active state and its local position, rotation and scale, and
 * restores them on request. The data sits in parallel lists where one index means one step in
 * stepIDs and in every state list. SaveStepCache adds or overwrites an entry, EraseStep removes
 * the same index from each list, and ReinstateCachedState applies one entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Tools
{
    public class VRStepPosition : MonoBehaviour
    {
        [HideInInspector]
        public List<string> stepIDs;
        [HideInInspector]
        public List<bool> rePosition;
        [HideInInspector]
        public List<Vector3> localpositionState;
        [HideInInspector]
        public List<Quaternion> localrotationState;
        [HideInInspector]
        public List<Vector3> localScaleState;
        [HideInInspector]
        public List<TeleportParameters> teleportParameters;

        public void SaveStepCache(string stepID)
        {
            // If any state list is null, every list, stepIDs included, is recreated, which
            // discards all previously cached steps.
            if (this.rePosition == null || this.localpositionState == null || this.localrotationState == null ||
                this.localScaleState == null  || this.teleportParameters == null)
            {
                this.rePosition = new List<bool>();
                this.localpositionState = new List<Vector3>();
                this.localrotationState = new List<Quaternion>();
                this.localScaleState = new List<Vector3>();
                this.teleportParameters = new List<TeleportParameters>();

                this.stepIDs = new List<string>();
            }

            // Known IDs are overwritten and new ones appended, but only while the four state lists
            // match stepIDs in length; teleportParameters is not counted. A new step gets a
            // default TeleportParameters, and an overwrite keeps the existing one.
            if (!this.stepIDs.Contains(stepID) && this.rePosition.Count == this.stepIDs.Count &&
                this.localpositionState.Count == this.stepIDs.Count &&
                this.localrotationState.Count == this.stepIDs.Count && this.localScaleState.Count == this.stepIDs.Count)
            {
                this.rePosition.Add(this.gameObject.activeSelf);
                this.localpositionState.Add(this.transform.localPosition);
                this.localrotationState.Add(this.transform.localRotation);
                this.localScaleState.Add(this.transform.localScale);
                this.teleportParameters.Add(default(TeleportParameters));
                
                this.stepIDs.Add(stepID);
            }
            else if (this.stepIDs.Contains(stepID) && this.rePosition.Count == this.stepIDs.Count &&
                     this.localpositionState.Count == this.stepIDs.Count &&
                     this.localrotationState.Count == this.stepIDs.Count &&
                     this.localScaleState.Count == this.stepIDs.Count)
            {
                int index = this.stepIDs.IndexOf(stepID);

                this.rePosition[index] = this.gameObject.activeSelf;
                this.localpositionState[index] = this.transform.localPosition;
                this.localrotationState[index] = this.transform.localRotation;
                this.localScaleState[index] = this.transform.localScale;
            } else {
                // Passing this as context lets the editor highlight the object when the log entry
                // is selected.
                Debug.LogError("Inconsistent cache", this);
            }
        }

        /// <summary>
        /// Assumes stepIDs is not null. teleportParameters loses the same entry, so it still lines
        /// up with stepIDs.
        /// </summary>
        public void EraseStep(string stepID)
        {
            // An unknown ID changes nothing. Removal shifts later entries down together: after
            // saving A and then B, erasing A leaves B at index 0 in every list.
            int stepToDelete = this.stepIDs.IndexOf(stepID);
            if (stepToDelete < 0)
            {
                return;
            }
            
            this.stepIDs.RemoveAt(stepToDelete);
            this.localpositionState.RemoveAt(stepToDelete);
            this.localrotationState.RemoveAt(stepToDelete);
            this.localScaleState.RemoveAt(stepToDelete);
            this.rePosition.RemoveAt(stepToDelete);
            this.teleportParameters.RemoveAt(stepToDelete);
        }

        public void ReinstateCachedState(string stepID)
        {
            // Does nothing when a state list is null, when the lengths disagree or when the ID was
            // never saved. teleportParameters is neither checked nor applied.
            if(this.rePosition == null || this.localpositionState == null || this.localrotationState == null ||
               this.localScaleState == null) {
                return;
            }

            if (this.rePosition.Count != this.stepIDs.Count ||
                this.localpositionState.Count != this.stepIDs.Count ||
                this.localrotationState.Count != this.stepIDs.Count ||
                this.localScaleState.Count != this.stepIDs.Count || !this.stepIDs.Contains(stepID))
            {
                return;
            }

            int index = this.stepIDs.IndexOf(stepID);

            // The transform values are written even when the stored state deactivates the object.
            this.gameObject.SetActive(this.rePosition[index]);
            this.transform.localPosition = this.localpositionState[index];
            this.transform.localRotation = this.localrotationState[index];
            this.transform.localScale = this.localScaleState[index];
        }
    }
}
