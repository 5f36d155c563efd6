/*
 * Serializable copy of a Vector3 direction as plain x, y and z floats, used in heatmap datapoints.
 */
using System;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps.Data
{
    [Serializable]
    public class Direction {
        public float x;
        public float y;
        public float z;
        public Direction(Vector3 direction) { x = direction.x; y = direction.y; z = direction.z; }
    }
}
