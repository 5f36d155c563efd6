/*
 * Serializable record of an app's identity, its store listing and its latest version, with a flag
 * for whether an update is required.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    [Serializable]
    public class AppDetails
    {
        public int AppID;
        public string AppName;
        public string AppStoreName;
        public string AppStoreURL;

        public bool UpdateIsRequired;

        public int LatestVersionCode;
        public string LatestVersionName;
        public string LatestVersionNotes;
    }
}
