using BriraDor.Unity.Elements.Runtime.Attachments;
using Newtonsoft.Json;
using System;
using UnityEngine;


namespace BriraDor.Unity.Elements.Runtime.Course
{
    [Serializable]
    [ExecuteInEditMode]
    public class PivotGroup : MonoBehaviour
    {
        public Vector3 pivotPosition;
        public bool allowRotation = true;
        public bool blockHorizontalRotation;
        public bool BlockVerticalRotation;

        public void UpdatePivotGroupWithObject(GameObject obj)
        {
            // The pivot is the bounds centre, and those bounds include the origin, so a model
            // placed far from the origin gets its pivot pulled toward zero.
            Bounds bounds = GetCollectedModelsBounds(obj);
            pivotPosition = bounds.center;
        }

        public static Bounds GetCollectedModelsBounds(GameObject obj)
        {
            Bounds bounds = new Bounds();
            var modes = obj.GetComponentsInChildren<Renderer>(true);

            foreach (var mode in modes)
            {
                bounds.Encapsulate(mode.bounds);
            }

            return bounds;
        }
    }
}
