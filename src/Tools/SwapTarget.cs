/*
 * Serializable pair of a material and a GameObject list; it holds data and applies nothing itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Tools
{
    [Serializable]
    public class SwapTarget
    {
        [Tooltip("New Material to apply to Swap Targets list.")]
        public Material newMaterial;

        [Tooltip("List of Models to Apply New Material to.")]
        public List<GameObject> targets;
    }
}
