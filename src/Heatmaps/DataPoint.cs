/*
 * One timestamped sample of a tracked object's position and forward direction.
 */
using System;
using BriraDor.Unity.Elements.Runtime.Heatmaps.Data;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    [Serializable]
    public class DataPoint
    {
        public DateTime OccuredAt;
        public Position position;
        public Direction direction;
    }
}
