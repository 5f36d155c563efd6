/*
 * Serializable highlight settings for a target object: colour (by default translucent red),
 * flashing, period and delay.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;


namespace BriraDor.Unity.Elements.Runtime.Course
{
    [Serializable]
    public class CourseHighlight3D
    {
        public GameObject target;
        public bool flashing;
        public float timePeriod = 0f;
        public float delay = 0f;
        public Color hightlightColor = new Color(1f, 0f, 0f, .2f);
    }
}
