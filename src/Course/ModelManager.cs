using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Interactions;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BriraDor.Unity.Elements.Runtime.Course
{
    [Serializable]
    [ExecuteInEditMode]
    public class ModelManager : MonoBehaviour
    {
        /// <summary>
        /// Ensures every rendered descendant has a ModelComponent and refreshes its pivot. Inactive
        /// children are skipped.
        /// </summary>
        public void NewModelImported(GameObject obj)
        {
            UpdateCalculatedPivotPositionsWith(obj);
        }

        public void UpdateCalculatedPivotPositionsWith(GameObject obj)
        {
            foreach (var renderer in obj.GetComponentsInChildren<Renderer>())
            {
                var renderedObj = renderer.gameObject;
                var comp = renderedObj.GetComponent<ModelComponent>();
                if (comp == null)
                {
                    comp = renderedObj.AddComponent<ModelComponent>();
                }

                comp.CalculatePivotPosition();
            }
        }

        public static Bounds GetCollectedModelsBounds(GameObject obj)
        {
            // Grown from the first renderer's bounds, so the origin is held only when a renderer
            // reaches it. Renderers all near (10,0,0) with unit size give a box from 9.5 to 10.5
            // on x.
            var renderers = obj.GetComponentsInChildren<Renderer>(true);
            Bounds bounds = renderers.Length > 0 ? renderers[0].bounds : new Bounds();

            foreach (var renderer in renderers)
            {
                bounds.Encapsulate(renderer.bounds);
            }

            return bounds;
        }
    }
}
