/*
 * Drives the CachedState components and the first VRStepPosition found under the scene Course's
 * parent: CacheStep saves each of them for a step, LoadStep restores them, and RemoveEmptySteps
 * drops entries whose step ID no longer exists in the course. Searches include inactive objects,
 * so hidden objects are cached and restored too.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Tools
{
    [ExecuteInEditMode]
    public class CachedStateSystem : MonoBehaviour
    {
        public delegate void OnDestroyDelegate();

        public event OnDestroyDelegate OnDestroyEvent;

        /// <summary>
        /// Maps step index to step ID; UpdateSteps rebuilds it from scratch.
        /// </summary>
        public Dictionary<int, string> stepIds;

        [SerializeField]
        public static string currentStepId;
        [SerializeField]
        public static int currentStepIndex;

        public void RemoveEmptySteps()
        {
            Course.Course course = UnityEngine.Object.FindObjectOfType<Course.Course>();
            // The search covers the whole hierarchy under the Course's parent, so the Course
            // object must have a parent.
            CachedState[] cacheStates = UnityEngine.Object.FindObjectOfType<Course.Course>().transform.parent.GetComponentsInChildren<CachedState>(true);
            for (int j = 0; j < cacheStates.Length; j++)
            {
                var cacheState = cacheStates[j];
                if (cacheState.stepIDs != null)
                {
                    // Walks backward because EraseStep shifts later entries down; removing index i
                    // then never moves an entry not yet visited.
                    for (int i = cacheState.stepIDs.Count - 1; i >= 0; i--)
                    {
                        if (!course.steps.Any(s => s.idString == cacheState.stepIDs[i]))
                        {
                            cacheState.EraseStep(cacheState.stepIDs[i]);
                        }
                    }
                }
            }

            var vrStepPosition = UnityEngine.Object.FindObjectOfType<Course.Course>().transform.parent.GetComponentInChildren<VRStepPosition>(true);
            if (vrStepPosition != null)
            {
                for (var i = vrStepPosition.stepIDs.Count - 1; i >= 0; i--)
                {
                    if (!course.steps.Any(s => s.idString == vrStepPosition.stepIDs[i]))
                    {
                        vrStepPosition.EraseStep(vrStepPosition.stepIDs[i]);
                    }
                }
            }
        }
        
        /// <summary>
        /// Does nothing without a Course or step list. IndexOf returns a step's first position, so
        /// one Step listed twice yields a duplicate key and Add throws ArgumentException.
        /// </summary>
        public void UpdateSteps()
        {
            var course = FindObjectOfType<Course.Course>();

            if (course == null || course.steps == null)
            {
                return;
            }

            stepIds = new Dictionary<int, string>();

            foreach (var step in course.steps)
            {
                stepIds.Add(course.steps.IndexOf(step), step.idString);
            }
        }

        /// <summary>
        /// Restores every cached object to its state saved under stepID; objects with no entry for
        /// it are left unchanged.
        /// </summary>
        public void LoadStep(string stepID)
        {
            UpdateSteps(); 
            
            var cachedStates = UnityEngine.Object.FindObjectOfType<Course.Course>().transform.parent.GetComponentsInChildren<CachedState>(true);
            foreach (var cachedState in cachedStates)
            {
                cachedState.ReinstateCachedState(stepID);
            }
            var vrStepPosition = UnityEngine.Object.FindObjectOfType<Course.Course>().transform.parent.GetComponentInChildren<VRStepPosition>(true);
            if (vrStepPosition != null)
            {
                vrStepPosition.ReinstateCachedState(stepID);
            }
        }

        /// <summary>
        /// Saves every cached object's current state under stepID, appending or overwriting its
        /// entry.
        /// </summary>
        public void CacheStep(string stepID)
        {
            UpdateSteps();

            var cachedStates = UnityEngine.Object
                .FindObjectOfType<Course.Course>()
                .transform.parent.GetComponentsInChildren<CachedState>(true);
            foreach (var cachedState in cachedStates)
            {
                cachedState.SaveStepCache(stepID);
            }
            var vrStepPosition = UnityEngine.Object.FindObjectOfType<Course.Course>().transform.parent
                .GetComponentInChildren<VRStepPosition>(true);
            if (vrStepPosition != null)
            {
                vrStepPosition.SaveStepCache(stepID);
            }
        }
        
        /// <summary>
        /// Lets subscribers react when this component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            OnDestroyEvent?.Invoke();
        }
    }
}
