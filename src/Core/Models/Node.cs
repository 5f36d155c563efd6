/*
 * Describes a content node fetched from ContentURI and offers static lookups. Nodes are fetched by
 * their metadata DataType tag, and the single-node lookup is built on the list lookup. An asset's
 * sidecar metadata file can also be read back from disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Core.Config;
using BriraDor.Unity.Elements.Runtime.Core.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class Node
    {
        [HideInInspector] public DateTime CreatedAt;
        [HideInInspector] public int Id;

        /// <summary>
        /// MetaData arrives as a JSON string, and StringTypeJsonConverter parses it into
        /// NodeMetaData.
        /// </summary>
        [HideInInspector]
        [JsonConverter(typeof(StringTypeJsonConverter))]
        public NodeMetaData MetaData;
        [HideInInspector] public string Name;
        [HideInInspector] public int OrganizationId;
        [HideInInspector] public int? AccessID;
        [HideInInspector] public DateTime UpdatedAt;
        [HideInInspector] public int? ParentId;

        public override string ToString()
        {
            return Name ?? string.Empty;
        }

        /// <summary>
        /// Returns null for an empty tag, for unset URIs or when the request fails in any way; for
        /// example, the tag COURSE queries ContentURI plus /node-meta-query/datatype:COURSE.
        /// </summary>
        public static async Task<List<Node>> GetNodesByMetaDataAsync(string dataType)
        {
            if (string.IsNullOrEmpty(dataType) || Core.Config.Config.URIs == null)
            {
                return null;
            }
            try
            {
                return await API.GetAsync<List<Node>>($"{Core.Config.Config.URIs.ContentURI}/node-meta-query/datatype:{ dataType }");
            }
            catch
            {
                return null;
            }
        }

        public static async Task<Node> GetNodeByMetaDataAsync(string dataType)
        {
            if (string.IsNullOrEmpty(dataType) || Core.Config.Config.URIs == null)
            {
                return null;
            }
            try
            {
                List<Node> nodes = await GetNodesByMetaDataAsync(dataType);

                // An empty list becomes an Exception; the catch logs its message and throws a new
                // Exception that carries that message and the caught exception's InnerException.
                if (nodes.Count == 0)
                {
                    throw new Exception("Node not found");
                }

                return nodes.First();
            }
            catch(Exception error)
            {
                Debug.Log(error.Message);
                throw new Exception(error.Message, error.InnerException);
            }
        }


        public static async Task<Asset> ReadLocalAssetAsync(string path)
        {
            // Reads the sidecar written by Asset.WriteLocalAssetAsync; a missing file and an
            // unreadable one both give null.
            var metaFile = path + ".asset_data~";
            
            if (!File.Exists(metaFile))
            {
                return null;
            }

            return await Serialize.ReadAsync<Asset>(metaFile);
        }
    }
}
