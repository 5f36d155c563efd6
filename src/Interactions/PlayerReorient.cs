using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Interactions
{
    /// <summary>
    /// Component that holds only Inspector settings: a wait time, reorient and parent flags, and
    /// fade-in and fade-out durations.
    /// </summary>
    public class PlayerReorient : MonoBehaviour
    {
        public float waitime;
        public bool reorientPlayer;
        public bool parentPlayer;

        public bool fade;
        public float fadein = 1f;
        public float fadeout = 1f;
    }
}
