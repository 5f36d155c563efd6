/*
 * Serializable struct wrapping a Material array, so an array of these holds one material list per
 * entry.
 */
using System;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Tools
{
    [Serializable]
    public struct MaterialArray
    {
        public Material[] materials;
    }
}
