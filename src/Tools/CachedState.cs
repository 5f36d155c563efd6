/*
 * Records, per course step, a snapshot of one GameObject's active flag, local transform, parent
 * and renderer materials, and restores it when that step is loaded. The snapshots live in seven
 * parallel lists where index i of each list belongs to stepIDs[i]: SaveStepCache appends or
 * overwrites an entry, ReinstateCachedState reads one back and EraseStep removes one from all
 * lists. The other methods edit the scene's Course, finding a step by ID and looking up or adding
 * a highlight, hold interaction, label or interactable that targets this object. Each Remove
 * method returns an Action that performs the removal only when it is invoked.
 */
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Course;
using BriraDor.Unity.Elements.Runtime.Interactions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Tools
{

    /// <summary>
    /// Sits on the object whose state it caches; transform, gameObject and GetComponent all refer
    /// to that host object.
    /// </summary>
    public class CachedState : MonoBehaviour
    {

        /// <summary>
        /// Step IDs in save order; the position of an ID here is the index used in every other
        /// state list. Serialized by Unity but hidden in the Inspector.
        /// </summary>
        [HideInInspector]
        public List<string> stepIDs;

        /// <summary>
        /// Holds activeSelf, not activeInHierarchy, so a parent's active state is not part of the
        /// snapshot.
        /// </summary>
        [HideInInspector]
        public List<bool> activeState;

        /// <summary>
        /// Stored in local space, so these values reproduce the same placement only when applied
        /// under the parent saved at the same index.
        /// </summary>
        [HideInInspector]
        public List<Vector3> localpositionState;

        [HideInInspector]
        public List<Quaternion> localrotationState;

        [HideInInspector]
        public List<Vector3> localScaleState;

        /// <summary>
        /// Each entry wraps one renderer's material array, since Unity serialization does not
        /// handle a list of arrays directly.
        /// </summary>
        [HideInInspector]
        public List<MaterialArray> materialState;

        /// <summary>
        /// A null entry means the object was at the scene root when saved.
        /// </summary>
        [HideInInspector]
        public List<Transform> parentState;

        /// <summary>
        /// Applies the snapshot saved for stepID. Returns without changing anything if a core list
        /// is null, if list lengths disagree with stepIDs, or if the ID was never saved.
        /// </summary>
        public void ReinstateCachedState(string stepID)
        {
            if (activeState == null ||
                localpositionState == null ||
                localrotationState == null ||
                localScaleState == null ||
                stepIDs == null ||
                parentState == null)
            {
                return;
            }

            if (activeState.Count != stepIDs.Count ||
                localpositionState.Count != stepIDs.Count ||
                localrotationState.Count != stepIDs.Count ||
                localScaleState.Count != stepIDs.Count ||
                !stepIDs.Contains(stepID))
            {
                return;
            }

            // Contains was checked above, so the index here is never -1.
            int i = stepIDs.IndexOf(stepID);

            gameObject.SetActive(activeState[i]);

            // The parent is restored before the local values because those values are relative to
            // the parent; SetParent keeps the world pose by rewriting local values, which the next
            // three assignments then replace.
            if (transform.parent != parentState[i])
            {
                transform.SetParent(parentState[i]);
            }

            transform.localPosition = localpositionState[i];
            transform.localRotation = localrotationState[i];
            transform.localScale = localScaleState[i];

            Renderer targetRenderer = GetComponent<Renderer>();

            if (targetRenderer != null)
            {
                // Assigning sharedMaterials avoids creating per-renderer material copies; objects
                // without a Renderer skip this step.
                targetRenderer.sharedMaterials = materialState[i].materials;
            }


        }

        /// <summary>
        /// Captures the current state under stepID. For example, with stepIDs [a, b], saving c
        /// writes index 2 in every list, while saving a again rewrites index 0.
        /// </summary>
        public void SaveStepCache(string stepID)
        {

            // If any state list is missing, all seven lists, stepIDs included, are replaced by
            // empty ones, which discards every entry saved before.
            if (activeState == null ||
                localpositionState == null ||
                localrotationState == null ||
                localScaleState == null ||
                materialState == null ||
                parentState == null)
            {
                activeState = new List<bool>();
                localpositionState = new List<Vector3>();
                localrotationState = new List<Quaternion>();
                localScaleState = new List<Vector3>();
                materialState = new List<MaterialArray>();
                parentState = new List<Transform>();
                stepIDs = new List<string>();
            }

            // New ID: each value is appended, so it lands at the same index as the ID appended
            // last.
            if (!stepIDs.Contains(stepID) &&
                activeState.Count == stepIDs.Count &&
                localpositionState.Count == stepIDs.Count &&
                localrotationState.Count == stepIDs.Count &&
                localScaleState.Count == stepIDs.Count &&
                materialState.Count == stepIDs.Count)
            {
                activeState.Add(gameObject.activeSelf);
                localpositionState.Add(transform.localPosition);
                localrotationState.Add(transform.localRotation);
                localScaleState.Add(transform.localScale);
                parentState.Add(transform.parent);
                // Without a Renderer an entry with a null array is still added, keeping the lists
                // the same length.
                Material[] sharedMaterials = null;
                var targetRenderer = GetComponent<Renderer>();
                if (targetRenderer != null)
                {
                    sharedMaterials = targetRenderer.sharedMaterials;
                }
                materialState.Add(new MaterialArray { materials = sharedMaterials });

                stepIDs.Add(stepID);
            }
            else if (stepIDs.Contains(stepID) && 
                activeState.Count == stepIDs.Count &&
                localpositionState.Count == stepIDs.Count &&
                localrotationState.Count == stepIDs.Count &&
                localScaleState.Count == stepIDs.Count &&
                materialState.Count == stepIDs.Count)
            {

                int j = stepIDs.IndexOf(stepID);

                activeState[j] = gameObject.activeSelf;
                localpositionState[j] = transform.localPosition;
                localrotationState[j] = transform.localRotation;
                parentState[j] = transform.parent;
                localScaleState[j] = transform.localScale;
                Material[] sharedMaterials = null;
                var targetRenderer = GetComponent<Renderer>();
                if (targetRenderer != null)
                {
                    sharedMaterials = targetRenderer.sharedMaterials;
                }
                materialState[j] = new MaterialArray {  materials = sharedMaterials };

            }
            else
            {
                // Reached when list lengths no longer match; nothing is saved.
                Debug.LogError("Inconsistent cache", this);
            }
        }

        /// <summary>
        /// Removes the same index from all seven lists so later entries shift down together. The ID
        /// must be present: IndexOf returns -1 otherwise and the first RemoveAt throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void EraseStep(string stepID)
        {
            int i = stepIDs.IndexOf(stepID);
            stepIDs.RemoveAt(i);
            activeState.RemoveAt(i);
            localpositionState.RemoveAt(i);
            localrotationState.RemoveAt(i);
            localScaleState.RemoveAt(i);
            materialState.RemoveAt(i);
            parentState.RemoveAt(i);
        }

        /// <summary>
        /// Returns the step's highlight that targets this object, or creates and registers one.
        /// Needs a Course in the scene and a step with this ID; otherwise a null reference is
        /// dereferenced and NullReferenceException is thrown.
        /// </summary>
        public CourseHighlight3D Add3DHighlight(string stepID)
        {
            Step step = UnityEngine.Object.FindObjectOfType<Course.Course>().steps.FirstOrDefault(x => x.idString == stepID);
            // A missing list is created so the step can take the new highlight.
            if (step.highLights == null) {
                step.highLights = new List<CourseHighlight3D>();
            }

            foreach (var highLight in step.highLights)
            {
                if (highLight.target != null)
                {
                    if (highLight.target == gameObject)
                    {
                        return highLight;
                    }
                }
            }

            CourseHighlight3D newHighLight = new CourseHighlight3D
            {
                target = this.gameObject,
            };

            step.highLights.Add(newHighLight);
            return newHighLight;
        }

        /// <summary>
        /// The closure looks the step up again when it runs and removes the first highlight in that
        /// step whose target is this object.
        /// </summary>
        public Action Remove3DHighlight(CourseHighlight3D highLight, string stepID) {
            return () => {
                Step step = UnityEngine.Object.FindObjectOfType<Course.Course>().steps.FirstOrDefault(x => x.idString == stepID);
                if (step.highLights == null)
                {
                    step.highLights = new List<CourseHighlight3D>();
                }

                foreach (var h in step.highLights)
                {
                    if (h.target != null)
                    {
                        if (h.target == gameObject)
                        {
                            // Returning right after Remove leaves the foreach before it advances
                            // over the changed list, which would throw InvalidOperationException.
                            step.highLights.Remove(h);
                            return;
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Returns the animation event of an existing ANIMATION hold interaction on this object's
        /// collider, or builds one with fresh MecAnimation and BlendAnimation and registers it on
        /// the step.
        /// </summary>
        public CourseAnimationEvent AddAnimAttachment(String stepID) {

            Step step = UnityEngine.Object.FindObjectOfType<Course.Course>().steps.FirstOrDefault(x => x.idString == stepID);
            if (step.holdInteractions == null)
            {
                step.holdInteractions = new List<HoldInteraction>();
            }

            var collider = GetComponent<Collider>();

            foreach (var holdInteraction in step.holdInteractions)
            {

              // A null collider never matches because of the target check, so an object without a
              // collider always gets a new interaction.
              if (holdInteraction.target != null && holdInteraction.target == collider && holdInteraction.Action == TriggerAction.ANIMATION)
              {
                  if (holdInteraction.ActionStartAnim != null)
                  {
                    return holdInteraction.ActionStartAnim;
                  }
              }
            }

            // A BoxCollider is added only after the search, giving the new interaction a collider
            // to target.
            if ( collider == null) {
                collider = gameObject.AddComponent<BoxCollider>();
            }

            var animAttachment = new CourseAnimationEvent()
            {
                mecAnimation = new MecAnimation(),
                blendAnimation = new BlendAnimation()
            };

            // Places the attachment's panel one world unit above this object.
            animAttachment.VRPaneltransform.position = transform.position + Vector3.up;

            var newHoldInteraction = new HoldInteraction
            {
                target = collider,
                Action = TriggerAction.ANIMATION,
                ActionStartAnim = animAttachment
            };

            step.holdInteractions.Add(newHoldInteraction);

            return animAttachment;

        }

        /// <summary>
        /// The closure removes the ANIMATION hold interaction on this object's collider whose event
        /// is this exact animAttachment instance, stopping at the first match.
        /// </summary>
        public Action RemoveAnimAttachment(CourseAnimationEvent animAttachment, String stepID) {
            return () => {
                Step step = UnityEngine.Object.FindObjectOfType<Course.Course>().steps.FirstOrDefault(x => x.idString == stepID);
                if (step.holdInteractions == null)
                {
                    step.holdInteractions = new List<HoldInteraction>();
                }

                foreach (var holdInteraction in step.holdInteractions)
                {
                    // GetComponent runs when the closure executes, so it compares against the
                    // collider present at that time.
                    if (holdInteraction.target == GetComponent<Collider>() && holdInteraction.Action == TriggerAction.ANIMATION)
                    {
                        if (holdInteraction.ActionStartAnim != null)
                        {
                            if (holdInteraction.ActionStartAnim == animAttachment)
                            {
                                step.holdInteractions.Remove(holdInteraction);
                                return;
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Same look-up-or-create flow as AddAnimAttachment, keyed on MEDIA interactions carrying
        /// an ObjectiveAttachment.
        /// </summary>
        public ObjectiveAttachment AddMediaAttachment(String stepID)
        {

            Step step = UnityEngine.Object.FindObjectOfType<Course.Course>().steps.FirstOrDefault(x => x.idString == stepID);
            if (step.holdInteractions == null)
            {
                step.holdInteractions = new List<HoldInteraction>();
            }

            var collider = GetComponent<Collider>();

            foreach (var holdInteraction in step.holdInteractions)
            {
                if (holdInteraction.target != null)
               {
                  if (holdInteraction.target == collider && holdInteraction.Action == TriggerAction.MEDIA)
                  {
                      if (holdInteraction.ActionStartMedia != null)
                      {
                        return holdInteraction.ActionStartMedia;
                      }
                  }
               }
            }

            if ( collider == null) {
                collider = gameObject.AddComponent<BoxCollider>();
            }

            var mediaAttachment = new ObjectiveAttachment();

            // Places the media panel one world unit above this object.
            mediaAttachment.VRPaneltransform.position = transform.position + Vector3.up;

            var newHoldInteraction = new HoldInteraction
            {
                target = collider,
                Action = TriggerAction.MEDIA,
                ActionStartMedia = mediaAttachment
            };

            step.holdInteractions.Add(newHoldInteraction);

            return mediaAttachment;

        }

        /// <summary>
        /// The closure removes the MEDIA hold interaction on this object's collider that holds this
        /// exact mediaAttachment, stopping at the first match.
        /// </summary>
        public Action RemoveMediaAttachment(ObjectiveAttachment mediaAttachment, String stepID) {
            return () => {
                Step step = UnityEngine.Object.FindObjectOfType<Course.Course>().steps.FirstOrDefault(x => x.idString == stepID);

                if (step.holdInteractions == null) {
                    step.holdInteractions = new List<HoldInteraction>();
                }

                foreach (var holdInteraction in step.holdInteractions)
                {
                    if (holdInteraction.target == GetComponent<Collider>() && holdInteraction.Action == TriggerAction.MEDIA)
                    {
                        if (holdInteraction.ActionStartMedia != null)
                        {
                            if (holdInteraction.ActionStartMedia == mediaAttachment)
                            {
                                step.holdInteractions.Remove(holdInteraction);
                                return;
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Returns the step's first label targeting this object, or adds a new one, so repeated
        /// calls yield one label per object.
        /// </summary>
        public CourseLabel AddLabel(String stepID) {
            Step step = UnityEngine.Object.FindObjectOfType<Course.Course>().steps.FirstOrDefault(x => x.idString == stepID);
            if (step.labels == null) {
                step.labels = new List<CourseLabel>();
            }

            foreach (var label in step.labels)
            {
                if (label.target == gameObject)
                {
                    return label;
                }
            }

            CourseLabel newLabel = new CourseLabel
            {
                target = gameObject,
            };

            step.labels.Add(newLabel);

            return newLabel;

        }

        /// <summary>
        /// The closure removes this label instance; List.Remove returns false and changes nothing
        /// if it is absent.
        /// </summary>
        public Action RemoveLabel(CourseLabel label, String stepID) {
            return () => {
              Step step = UnityEngine.Object.FindObjectOfType<Course.Course>().steps.FirstOrDefault(x => x.idString == stepID);

              step.labels.Remove(label);

              return;
            };
        }


        /// <summary>
        /// Interactables are matched by this object's collider, not the GameObject; without a
        /// collider nothing can match, so a BoxCollider is added and a new entry created.
        /// </summary>
        public InteractableObject AddInteractable(String stepID)
        {
            Step step = UnityEngine.Object.FindObjectOfType<Course.Course>().steps.FirstOrDefault(x => x.idString == stepID);
            if (step.interactables == null)
            {
                step.interactables = new List<InteractableObject>();
            }

            foreach (var interactable in step.interactables)
            {
                if ( GetComponent<Collider>() != null ) {
                    if (interactable.interactable == GetComponent<Collider>())
                    {
                        return interactable;
                    }
                }
            }

            if (GetComponent<Collider>() == null)
            {
                gameObject.AddComponent<BoxCollider>();
            }

            // Every interactable created here starts with returnToOrigin set to true.
            InteractableObject newInteractable = new InteractableObject
            {
                interactable = GetComponent<Collider>(),
                returnToOrigin = true,
            };

            step.interactables.Add(newInteractable);

            return newInteractable;

        }

        /// <summary>
        /// The closure looks the step up when it runs and removes this exact interactable instance.
        /// </summary>
        public Action RemoveInteractible(InteractableObject interactable, String stepID)
        {
            return () => {
            Step step = UnityEngine.Object.FindObjectOfType<Course.Course>().steps.FirstOrDefault(x => x.idString == stepID);

                step.interactables.Remove(interactable);

                return;
            };
        }
    }
}
