/*
 * Request shape for a new asset: node id, name and length, with MetaData sent as a JSON-encoded
 * string through StringTypeJsonConverter.
 */
using System;
using BriraDor.Unity.Elements.Runtime.Core.Utilities;
using Newtonsoft.Json;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class AssetCreate
    {
        public int NodeID;
        public string Name;
        public long Length;

        [JsonConverter(typeof(StringTypeJsonConverter))]
        public AssetMetaData MetaData;
    }
}
