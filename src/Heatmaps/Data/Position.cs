/*
 * Serializable copy of a Vector3 position as plain x, y and z floats, used in heatmap datapoints.
 */
using System;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps.Data
{
    [Serializable]
    public class Position {
        public float x;
        public float y;
        public float z;
        public Position(Vector3 position) { x = position.x; y = position.y; z = position.z; }
    }
}
