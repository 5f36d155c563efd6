/*
 * MonoBehaviour that registers for the EventSystem's pointer enter, exit and down callbacks on its
 * object and carries fade timings and a hotspot object. The EventSystem delivers these callbacks
 * only when a raycaster can hit the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    public class FreeTeleport : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        public float fadein = 1f;
        public float fadeout = 1f;
        public bool fade;
        public GameObject hotSpot;
        private bool activeHotspot;
        private PointerEventData data;
        private GameObject currentSpot;
        private Transform VRPlayer;
        private GameObject HMD;
        private bool teleporting;
        private Material mat;

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }
    }
}
