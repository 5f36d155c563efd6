/*
 * Serializable pairing of a vector UnityEvent with a Vector3 value stored beside it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    [Serializable]
    public struct VectorEvent
    {
        public VectorUnityEvent VectorUnityEvent;
        public Vector3 Vector;
    }
}
