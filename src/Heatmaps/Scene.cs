/*
 * Serializable scene description sent by API.CreateSceneAsync. Its ID forms the upload path for
 * scene files.
 */
using System;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    [Serializable]
    public class Scene
    {
        public string ID;
        public string SceneID;
        public string DisplayName;
        public string SceneVersion;
        public string FileName;
        public MetaData MetaData;
    }
}
