/*
 * MonoBehaviour holding hotspot settings only: fade durations, reorient, parent and fade flags,
 * and a highlight material.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BriraDor.Unity.Elements.Runtime.Tools
{
    public class TeleportHotSpot : MonoBehaviour
    {
        public float fadein = 1f;
        public float fadeout = 1f;
        public bool reorientPlayer;
        public bool parentPlayer;
        public bool fade;
        public Material highlightMaterial;
    }
}
