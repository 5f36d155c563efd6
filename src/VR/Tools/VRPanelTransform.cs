/*
 * Serializable record of a panel's world position, rotation and local scale, plus a layout height.
 * CopyTransform fills these fields from a live Transform.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BriraDor.Unity.Elements.Runtime.VR.Tools
{
    [Serializable]
    public class VRPanelTransform
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 scale = Vector3.one;

        [HideInInspector]
        public float layoutElementPrefHeight = 600f;

        public void CopyTransform(Transform transform, LayoutElement element)
        {
            position = transform.position;
            rotation = transform.rotation;
            scale = transform.localScale;
            // A null element leaves the earlier height, 600 by default. Otherwise the element's
            // minHeight is stored.
            if (element != null )
                layoutElementPrefHeight = element.minHeight;
        }
    }
}
