/*
 * Because of ExecuteInEditMode, Awake also runs in the editor and sets targetCamera to this
 * object's Camera, replacing any inspector assignment.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Tools
{
    [ExecuteInEditMode]
    public class PreviewCamera : MonoBehaviour
    {
        public Camera targetCamera;

        private void Awake()
        {
            targetCamera = GetComponent<Camera>();
        }
    }
}
