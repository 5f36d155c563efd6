/*
 * Pairs the local and remote copies of an asset with the local file path, and works out from them
 * whether the local copy is stale.
 */
namespace BriraDor.Unity.Elements.Runtime.Core.Models
{
    public class CourseAsset
    {
        public Asset LocalAsset;
        public Asset RemoteAsset;
        public string LocalFullFilePath;

        /// <summary>
        /// True when both assets are null, or when the local version is lower, as with local 3 and
        /// remote 5; false when only one side exists or the versions are equal.
        /// </summary>
        public bool IsExpired
        {
            get
            {
                if (LocalAsset == null)
                {
                    return RemoteAsset == null;
                }

                if (RemoteAsset == null)
                {
                    return false;
                }

                return LocalAsset.Version < RemoteAsset.Version;
            }
        }

        public bool IsLocal
        {
            get { return LocalAsset != null; }
        }

        public CourseAsset(Asset localAsset, Asset remoteAsset, string localFullFilePath)
        {
            LocalAsset = localAsset;
            RemoteAsset = remoteAsset;
            LocalFullFilePath = localFullFilePath;
        }
    }
}
