using System;
using System.Collections.Generic;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    [Serializable]
    public class Heatmap
    {
        /// <summary>
        /// Sessions sharing this ID are grouped by the server.
        /// </summary>
        public string SessionId; //You may set the same ID for multiple sessions if you are grouping them together into a collective "session". Otherwise, simply have each session generate a unique ID (GUID) on its own.
        public DateTime BeganAt; //The start time of the session recording; first datapoint occurs after this time
        public DateTime EndedAt; // The end time of the session recording; last datapoint occurs before this time
        public float MeteredSeconds; //The total "active" amount of time spent in the session (not equivalent to EndedAt minus BeganAt)
        public MetaData MetaData; //MetaData for the session itself, not an individual datapoint
        public List<Series> Series; //See Series.cs, Series handles datapoints for each heatmap (makes it more readable for coders)
    }
}
