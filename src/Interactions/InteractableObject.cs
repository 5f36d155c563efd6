/*
 * Serializable settings for one interactable: an InteractableType, a collider, a float range and a
 * return-to-origin flag.
 */
using System;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    [Serializable]
    public class InteractableObject
    {
        public InteractableType type;
        public Collider interactable;
        public float range;
        public bool returnToOrigin;
    }
}
