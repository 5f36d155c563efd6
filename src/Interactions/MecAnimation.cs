/*
 * Serializable pairing of an Animator and an AnimationClip, with a useMecAnimation flag hidden
 * from the inspector.
 */
using System;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    [Serializable]
    public class MecAnimation
    {
        [HideInInspector]
        public bool useMecAnimation;
        public UnityEngine.Animator animator;
        public AnimationClip animation;
    }
}
