/*
 * Request shape for a new node; ParentID is left out of the JSON when it is null, and MetaData
 * travels as an encoded string.
 */
using System;
using BriraDor.Unity.Elements.Runtime.Core.Utilities;
using Newtonsoft.Json;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class NodeCreate
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ParentID;
        public string Name;
        [JsonConverter(typeof(StringTypeJsonConverter))]
        public NodeMetaData MetaData;
    }
}
