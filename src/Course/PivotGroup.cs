/*
 * Holds a pivot point and rotation permissions for a group of models, placing the pivot at the
 * centre of a model's combined renderer bounds.
 */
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
            // The pivot is the centre of the bounds of the model's renderers.
            Bounds bounds = GetCollectedModelsBounds(obj);
            pivotPosition = bounds.center;
        }

        public static Bounds GetCollectedModelsBounds(GameObject obj)
        {
            var renderers = obj.GetComponentsInChildren<Renderer>(true);
            // Starting from the first renderer's bounds keeps the world origin out of the box;
            // inactive children count, and with no renderers the result is an empty box at the
            // origin, giving a zero pivot.
            Bounds bounds = renderers.Length > 0 ? renderers[0].bounds : new Bounds();

            foreach (var renderer in renderers)
            {
                bounds.Encapsulate(renderer.bounds);
            }

            return bounds;
        }
    }
}
