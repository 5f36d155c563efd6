/*
 * MonoBehaviour holding a target GameObject, an InterctionType value and an integer
 * rotationDegrees.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    public class Interaction : MonoBehaviour
    {
        public GameObject target;
        public InterctionType type;
        public int rotationDegrees;
    }
}
