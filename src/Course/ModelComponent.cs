/*
 * Caches its object's Collider and Renderer in Start and toggles them, and records a pivot at the
 * centre of the renderer's world bounds. FullEnable activates the object and its ancestors, and
 * re-enables descendants whose originalActiveState is set. FullDisable switches off the collider
 * and renderer before deactivating the object. The toggle and query methods use only the cache,
 * doing nothing or reporting false when a part is absent or Start has not run.
 */
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Tools;
using Newtonsoft.Json;
using System;
using UnityEngine;


namespace BriraDor.Unity.Elements.Runtime.Course
{
    [Serializable]
    [ExecuteInEditMode]
    public class ModelComponent : MonoBehaviour
    {
        public Vector3 hitPosition;
        public Vector3 pivotPosition;
        Collider _mCollider;
        Renderer _mMeshRenderer;
        /// <summary>
        /// Read during an ancestor's FullEnable to decide whether this object comes back on;
        /// defaults to false, so unflagged descendants are left as they are.
        /// </summary>
        public bool originalActiveState = false;

        void Start()
        {
            _mCollider = GetComponent<Collider>();
            _mMeshRenderer = GetComponent<Renderer>();
            if (_mMeshRenderer != null)
            {
                pivotPosition = _mMeshRenderer.bounds.center;
            }
        }

        /// <summary>
        /// Looks the renderer up fresh rather than using the cache, so it works before Start, as
        /// when ModelManager calls it right after adding this component.
        /// </summary>
        public void CalculatePivotPosition()
        {
            var meshRenderer = gameObject.GetComponent<Renderer>();
            if (meshRenderer != null)
            {
                pivotPosition = meshRenderer.bounds.center;
            }
        }

        public void FullEnable()
        {
            gameObject.SetActive(true);
            // For an object that has never been active, Start has not run yet, so the cache is
            // empty and only SetActive takes effect here.
            if (_mCollider != null)
            {
                _mCollider.enabled = true;
            }

            if (_mMeshRenderer != null)
            {
                _mMeshRenderer.enabled = true;
            }

            // Includes this object itself; every ancestor must be active, because an object under
            // an inactive parent stays inactive in the hierarchy.
            var parents = gameObject.GetComponentsInParent<Transform>(true);

            foreach (var p in parents)
            {
                p.gameObject.SetActive(true);
            }

            // Also returns this object, so its own originalActiveState flag is checked too.
            var children = gameObject.GetComponentsInChildren<Transform>(true);

            foreach (var c in children)
            {
                var modelComponent = c.gameObject.GetComponent<ModelComponent>();
                if (modelComponent != null && modelComponent.originalActiveState)
                {
                    modelComponent.gameObject.SetActive(true);
                    if (modelComponent._mMeshRenderer != null)
                    {
                        modelComponent._mMeshRenderer.enabled = true;
                    }

                    if (modelComponent._mCollider != null)
                    {
                        modelComponent._mCollider.enabled = true;
                    }
                }
            }
        }


        public void FullDisable()
        {
            if (_mCollider != null)
            {
                _mCollider.enabled = false;
            }

            if (_mMeshRenderer != null)
            {
                _mMeshRenderer.enabled = false;
            }

            // Deactivating last means the renderer and collider stay off if the object is
            // reactivated by anything other than FullEnable.
            gameObject.SetActive(false);
        }

        public bool IsRendererEnabled()
        {
            return _mMeshRenderer != null && _mMeshRenderer.enabled;
        }

        public bool IsColliderEnabled()
        {
            return _mCollider != null && _mCollider.enabled;
        }

        public void EnableVisibility()
        {
            if (_mMeshRenderer == null)
            {
                return;
            }

            _mMeshRenderer.enabled = true;
        }

        public void DisableVisibility()
        {
            if (_mMeshRenderer == null)
            {
                return;
            }

            _mMeshRenderer.enabled = false;
        }

        public void EnableCollider()
        {
            if (_mCollider == null)
            {
                return;
            }

            _mCollider.enabled = true;
        }

        public void DisableCollider()
        {
            if (_mCollider == null)
            {
                return;
            }

            _mCollider.enabled = false;
        }
    }
}
