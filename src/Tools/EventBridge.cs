/*
 * Keeps a static reference to the most recently awakened EventBridge, in edit mode and play mode.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Tools
{
    [ExecuteInEditMode]
    public class EventBridge : MonoBehaviour
    {
        private static EventBridge _Current;

        private static EventBridge Current
        {
            get
            {
                return _Current;
            }
        }
        /// <summary>
        /// Each Awake overwrites the reference.
        /// </summary>
        private void Awake()
        {
            _Current = this;
        }

        public void PerformReferenceCheckEvent()
        {
        }
    }
}
