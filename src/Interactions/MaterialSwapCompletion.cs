/*
 * Serializable pair of a GameObject list and a SwapTarget, which holds a material and a target
 * list of its own.
 */
using System;
using System.Collections.Generic;
using BriraDor.Unity.Elements.Runtime.Tools;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    [Serializable]
    public class MaterialSwapCompletion
    {
        public List<GameObject> targets;
        public SwapTarget materialSwap;
    }
}
