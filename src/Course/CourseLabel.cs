/*
 * Serializable pairing of a target object with label text.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Course
{
    [System.Serializable]
    public class CourseLabel
    {
        public GameObject target;

        [TextArea(1, 40)] public string text;

        /// <summary>
        /// Clears the target when it has moved and has no Collider; resetting transform.hasChanged
        /// afterwards means the check only runs again after the next transform change.
        /// </summary>
        private void ValidateLabelTarget()
        {
            if (target == null)
            {
                return;
            }

            if (target.transform.hasChanged)
            {
                var targetCollider = target.GetComponent<Collider>();
                if (targetCollider == null)
                {
                    target = null;
                    return;
                }

                target.transform.hasChanged = false;
            }
        }
    }
}
