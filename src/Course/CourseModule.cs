/*
 * Empty MonoBehaviour with no fields or methods, so attaching it adds nothing beyond its presence
 * as a component.
 */
using BriraDor.Unity.Elements.Runtime.Attachments;
using BriraDor.Unity.Elements.Runtime.Attributes;
using BriraDor.Unity.Elements.Runtime.Interactions;
using UnityEngine;
using UnityEngine.Video;
using Object = UnityEngine.Object;
using Camera = UnityEngine.Camera;
using System;

namespace BriraDor.Unity.Elements.Runtime.Course
{
    public class CourseModule : MonoBehaviour
    {
    }
}
