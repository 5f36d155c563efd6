/*
 * Serializable record of a stored asset. Its MetaData travels as a JSON string, and the asset can
 * save itself as JSON beside a local file.
 */
using System;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Core.Utilities;
using Newtonsoft.Json;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class Asset
    {
        public DateTime CreatedAt;
        public int Id;
        public string Key;
        public long Length;

        [JsonConverter(typeof(StringTypeJsonConverter))]
        public AssetMetaData MetaData;

        public string Name;
        public int NodeId;
        public DateTime UpdatedAt;
        public int Version;

        public async Task WriteLocalAssetAsync(string path)
        {
            // For a file at a/b the sidecar is a/b.asset_data~, which is the path
            // Node.ReadLocalAssetAsync reads.
            var metaFile = path + ".asset_data~";
            await Serialize.WriteAsync(this, metaFile);
        }
    }
}
