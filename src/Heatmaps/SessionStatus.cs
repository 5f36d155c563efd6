/*
 * States of a heatmap session; Ended, not Uninitialized, is value 0 and so the default.
 */
namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    public enum SessionStatus
    {
        Ended,
        Initialized,
        Paused,
        Recording,
        Stopped,
        Uninitialized
    }
}
