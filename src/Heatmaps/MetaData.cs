/*
 * Serializable node and user identifiers attached to sessions, series and scenes.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    [Serializable]
    public class MetaData
    {
        public int NodeId;
        public int UserId;
    }
}
