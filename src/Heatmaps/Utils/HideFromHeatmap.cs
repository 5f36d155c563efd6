/*
 * Marker component with no behavior beyond returning its type name from ToString.
 */
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps.Utils
{
    public class HideFromHeatmap : MonoBehaviour
    {
        public override string ToString()
        {
            return "HideFromHeatmap";
        }
    }
}
