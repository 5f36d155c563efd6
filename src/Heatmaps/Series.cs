/*
 * One recording span in a heatmap session: its scene, scene version, start and end times, and the
 * datapoints sampled during it.
 */
using System;
using System.Collections.Generic;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    [Serializable]
    public class Series
    {
        public string SceneID;
        public string SceneVersion;
        public DateTime BeganAt;
        public DateTime EndedAt;
        public MetaData MetaData;
        public List<DataPoint> DataPoints;
    }
}
