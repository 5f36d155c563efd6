/*
 * Serializable class with no fields, passed as per-datapoint metadata to Session.StartRecording.
 */
using System;
using BriraDor.Unity.Elements.Runtime.Core.Utilities;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    [Serializable]
    public class DataPointMetaData
    {
    }
}
