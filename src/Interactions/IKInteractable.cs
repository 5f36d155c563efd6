/*
 * MonoBehaviour that gives its object one assignable IKTarget GameObject reference.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    public class IKInteractable : MonoBehaviour
    {
        public GameObject IKTarget;
    }
}
