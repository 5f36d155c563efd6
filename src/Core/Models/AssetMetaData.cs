/*
 * Asset metadata holding a single DataType string, carried inside Asset and AssetCreate.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class AssetMetaData
    {
        public string DataType;
    }
}
