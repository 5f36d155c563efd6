/*
 * Serializable teleport settings: whether to fade, plus fade-in and fade-out values.
 */
namespace BriraDor.Unity.Elements.Runtime.Tools
{
    [System.Serializable]
    public struct TeleportParameters
    {
        public bool fade;
        public float fadein;
        public float fadeout;
    }
}
