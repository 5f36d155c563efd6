/*
 * Places the scene object named "Room" using either hand-entered position, rotation and scale or a
 * named preset. ApplyTransformClicked uses the fields directly when the preset is None. Otherwise
 * it copies the preset's values onto both the Room transform and these fields, so the inspector
 * shows what was applied. ResetTransformClicked returns both to the origin, zero rotation and unit
 * scale. A BoxCollider is required and, if roomBounds is missing at Awake, is taken from this
 * object.
 */
using BriraDor.Unity.Elements.Runtime.Tools;
using Newtonsoft.Json;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections;

namespace BriraDor.Unity.Elements.Runtime.Course
{
    [Serializable]
    [ExecuteInEditMode]
    [RequireComponent(typeof(BoxCollider))]
    public class CourseRoom : MonoBehaviour
    {

        /// <summary>
        /// Filled by GeneratePresets and keyed by the local TransformPreset enum, with one preset
        /// instance per direction and no entry for None.
        /// </summary>
        Hashtable presets;
        [Tooltip("World Position - Use to overwrite default Vector3.zero")]
        public Vector3 _position;
        [Tooltip("Rotation - Use to overwrite default Vector3.zero")]
        public Vector3 _rotation;
        [Tooltip("World Scale - Use to overwrite default Vector3.zero")]
        public Vector3 _scale = Vector3.one;
        public Presets.PresetType _preset;
        public Bounds modelsBounds;
        [HideInInspector]
        public BoxCollider roomBounds = new BoxCollider();

        public GameObject stepInformationAnchorObj;
        public GameObject stepAttachmentsAnchorObj;
        public GameObject proctoringAnchorObj;

        public enum TransformPreset
        {
            None,
            Left,
            Right,
            Up,
            Down
        }


        void ApplyTransformClicked()
        {
            // GameObject.Find only returns active objects, so an inactive or missing Room is left
            // untouched.
            if (GameObject.Find("Room") != null)
            {
                GameObject room = GameObject.Find("Room");
                var preset = Presets.CreateInstance(_preset);

                // With None the typed-in values are used as they are; for example, a _rotation of
                // (0, 90, 0) turns the Room a quarter turn about the vertical axis.
                if (_preset == Presets.PresetType.None)
                {
                    room.transform.position = _position;
                    room.transform.rotation = Quaternion.Euler(_rotation);
                    room.transform.localScale = _scale;
                }
                else
                {
                    room.transform.position = preset._position;
                    room.transform.rotation = Quaternion.Euler(preset._rotation);
                    room.transform.localScale = preset._scale;
                    _position = preset._position;
                    _rotation = preset._rotation;
                    _scale = preset._scale;
                }
            }
        }

        void ResetTransformClicked()
        {
            if (GameObject.Find("Room") != null)
            {
                GameObject room = GameObject.Find("Room");
                room.transform.position = Vector3.zero;
                room.transform.rotation = Quaternion.Euler(Vector3.zero);
                room.transform.localScale = Vector3.one;
            }
            // These fields are reset even when no Room is found, unlike the transform.
            _position = Vector3.zero;
            _rotation = Vector3.zero;
            _scale = Vector3.one;
        }

        void GeneratePresets()
        {
            presets = new Hashtable
            {
                { TransformPreset.Left, Presets.CreateInstance(Presets.PresetType.Left) },
                { TransformPreset.Right, Presets.CreateInstance(Presets.PresetType.Right) },
                { TransformPreset.Up, Presets.CreateInstance(Presets.PresetType.Up) },
                { TransformPreset.Down, Presets.CreateInstance(Presets.PresetType.Down) },
            };
        }



        void Awake()
        {
            // Falls back to the BoxCollider that RequireComponent keeps on this object.
            if (roomBounds == null)
            {
                roomBounds = GetComponent<BoxCollider>();
            }
        }
    }
}
