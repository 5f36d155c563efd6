/*
 * Serializable camera setup for a course step: a pose, perspective or orthographic projection,
 * optional custom panning bounds, VR panel placements and the timing of animated moves.
 * CopyTransform takes the pose from an existing Transform in world space.
 */
using System;
using BriraDor.Unity.Elements.Runtime.Course;
using BriraDor.Unity.Elements.Runtime.Core.Config;
using BriraDor.Unity.Elements.Runtime.Core.Utilities;
using BriraDor.Unity.Elements.Runtime.VR.Tools;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace BriraDor.Unity.Elements.Runtime.Course
{
    [Serializable]
    public class CameraBounds
    {
        /// <summary>
        /// The panningBounds values are meant to be used only when this is checked.
        /// </summary>
        [Tooltip("Check To Define Custom Panning Bounds")]
        public bool customBounds;
        public Vector2 panningBounds;
}

    [Serializable]
    public class CameraStepSettings
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        /// <summary>
        /// Not shown in the Inspector, so it keeps 60 unless code sets it.
        /// </summary>
        [HideInInspector]
        public float fov = 60.0f;
        public bool orthographic;
        public float orthographicSize = 5.0f;

        public CameraBounds cameraBounds;

        public VRPanelTransform infoPanelTransform;
        public VRPanelTransform attachmentPanelTransform;
        public VRPanelTransform proctorPanelTransform;
        public float vrPanelLerpDuration = 1.0f;

        [Tooltip("Check to enable Automatic Camera Animations")]
        public bool shouldLerp = true;
        public float lerpDuration = 1.0f;

        public AnimationClip cameraClip;
        
        /// <summary>
        /// Copies world position and rotation only. Projection, bounds, panels and timing stay as
        /// they were.
        /// </summary>
        public void CopyTransform(Transform transform)
        {
            position = transform.position;
            rotation = transform.rotation;
        }
    }
}
