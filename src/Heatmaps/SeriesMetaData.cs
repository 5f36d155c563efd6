/*
 * Serializable class with no fields, kept alongside the other heatmap metadata types.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    [Serializable]
    public class SeriesMetaData
    {
    }
}
