/*
 * Builds file and folder paths for course content under a Resources directory. The constructor
 * computes every instance path once, from the given data path and the course node's id string. The
 * static helpers instead read Config.DataPath or Config.StoragePath when called, so Config must be
 * initialized before them. Every returned path has its backslashes replaced with forward slashes,
 * so results look the same on each platform. The existence properties check the file system on
 * each call and do not cache the answer.
 */
using System;
using System.IO;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Core.Config
{
    using BriraDor.Unity.Elements.Runtime.Core.Models;

    /// <summary>
    /// Constants are static, so only the instance path fields belong to each object.
    /// </summary>
    [Serializable]
    public class ConfigPaths
    {
        // general
        public static string ASSETS_DIR_NAME = "Assets";
        public static string RESOURCE_DIR_NAME = "Resources";
        public static string CATEGORY_DIR_NAME = "Categories";
        public static string COURSE_DIR_NAME = "Courses";
        public static string BUNDLE_DIR_NAME = "Bundles";

        // bundles
        public static string BUNDLE_ANDROID_DIR_NAME = "Android";
        public static string BUNDLE_IOS_DIR_NAME = "iOS";
        public static string BUNDLE_STANDALONE_MAC_DIR_NAME = "StandaloneMac";
        public static string BUNDLE_STANDALONE_WIN_DIR_NAME = "StandaloneWin";

        // content
        public static string PREFABS_DIR_NAME = "Prefabs";
        public static string MEDIA_DIR_NAME = "Media";
        public static string PREFABS_FILE_NAME = "Prefabs.tmp";
        public static string MEDIA_FILE_NAME = "Media.tmp";

        public static string EDITOR_OVERVIEW_FILE_NAME = "overview.bundle";
        public static string EDITOR_CONTENT_FILE_NAME = "bundle.bundle";

        public static string VIEWER_OVERVIEW_FILE_NAME = "overview.bundle";
        public static string VIEWER_CONTENT_FILE_NAME = "bundle.bundle";
        /// <summary>
        /// The .tmp names sit next to the final bundle files in the same folder.
        /// </summary>
        public static string VIEWER_OVERVIEW_FILE_NAME_TEMP = "overview.bundle.tmp";
        public static string VIEWER_CONTENT_FILE_NAME_TEMP = "bundle.bundle.tmp";

        // cache
        public static string VIEWER_CACHE_SERIALIZATION_FILE = "viewerCache.json";
        public static string VIEWER_CACHE_ANALYTICS_FILE = "analyticsCache.json";

        // dataPath
        string DataPath;

        // public
        public string FullCategoryDirPath;
        public string FullCourseDirPath;
        public string FullPrefabsDirPath;
        public string FullMediaDirPath;
        public string FullPrefabsFilePath;
        public string FullMediaFilePath;
        public string FullBundleDirPath;
        public string FullEditorBundleAndroidOverviewPath;
        public string FullEditorBundleAndroidContentPath;
        public string FullEditorBundleIOSOverviewPath;
        public string FullEditorBundleIOSContentPath;
        public string FullEditorBundleStandaloneMacOverviewPath;
        public string FullEditorBundleStandaloneMacContentPath;
        public string FullEditorBundleStandaloneWinOverviewPath;
        public string FullEditorBundleStandaloneWinContentPath;
        public string FullViewerBundleOverviewFilePath;
        public string FullViewerBundleContentFilePath;
        public string FullViewerBundleOverviewFilePathTemp;
        public string FullViewerBundleContentFilePathTemp;
        public string LocalCourseDirPath;

        /// <summary>
        /// The course id string from the node's metadata names the course folder and prefixes the
        /// editor bundle file names.
        /// </summary>
        public ConfigPaths(string dataPath, Node courseNode)
        {
            DataPath = dataPath;
            InitPaths(courseNode.MetaData.IdString);
        }

        private void InitPaths(string courseStringID)
        {
            // With DataPath "/data" this gives "/data/Resources/Categories".
            FullCategoryDirPath = GetFullPath(CATEGORY_DIR_NAME);
            FullCourseDirPath = GetFullPath(COURSE_DIR_NAME, courseStringID);
            // Path.Combine drops earlier segments when a later one is rooted, so passing the
            // already full course path does not repeat the prefix; for example,
            // "/data/Resources/Courses/abc" plus "Prefabs" gives
            // "/data/Resources/Courses/abc/Prefabs". This relies on DataPath being an absolute
            // path.
            FullPrefabsDirPath = GetFullPath(FullCourseDirPath, PREFABS_DIR_NAME);
            FullMediaDirPath = GetFullPath(FullCourseDirPath, MEDIA_DIR_NAME);
            FullPrefabsFilePath = GetFullPath(FullCourseDirPath, PREFABS_FILE_NAME);
            FullMediaFilePath = GetFullPath(FullCourseDirPath, MEDIA_FILE_NAME);
            FullBundleDirPath = GetFullPath(FullCourseDirPath, BUNDLE_DIR_NAME);
            // Editor bundles go in one subfolder per platform; all four overview files share the
            // name overview.bundle and differ only by folder.
            FullEditorBundleAndroidOverviewPath = GetFullPath(FullBundleDirPath, BUNDLE_ANDROID_DIR_NAME, EDITOR_OVERVIEW_FILE_NAME);
            // For course "abc": "/data/Resources/Courses/abc/Bundles/Android/abc_Android.bundle";
            // the other platforms use their own suffixes.
            FullEditorBundleAndroidContentPath = GetFullPath(FullBundleDirPath, BUNDLE_ANDROID_DIR_NAME, $"{courseStringID}_Android.bundle");
            FullEditorBundleIOSOverviewPath = GetFullPath(FullBundleDirPath, BUNDLE_IOS_DIR_NAME, EDITOR_OVERVIEW_FILE_NAME);
            FullEditorBundleIOSContentPath = GetFullPath(FullBundleDirPath, BUNDLE_IOS_DIR_NAME, $"{courseStringID}_iOS.bundle");
            FullEditorBundleStandaloneMacOverviewPath = GetFullPath(FullBundleDirPath, BUNDLE_STANDALONE_MAC_DIR_NAME, EDITOR_OVERVIEW_FILE_NAME);
            FullEditorBundleStandaloneMacContentPath = GetFullPath(FullBundleDirPath, BUNDLE_STANDALONE_MAC_DIR_NAME, $"{courseStringID}_StandaloneOSX.bundle");
            FullEditorBundleStandaloneWinOverviewPath = GetFullPath(FullBundleDirPath, BUNDLE_STANDALONE_WIN_DIR_NAME, EDITOR_OVERVIEW_FILE_NAME);
            FullEditorBundleStandaloneWinContentPath = GetFullPath(FullBundleDirPath, BUNDLE_STANDALONE_WIN_DIR_NAME, $"{courseStringID}_StandaloneWindows64.bundle");
            // Viewer bundles sit directly in the Bundles folder, with no platform subfolder.
            FullViewerBundleOverviewFilePath = GetFullPath(FullBundleDirPath, VIEWER_OVERVIEW_FILE_NAME);
            FullViewerBundleContentFilePath = GetFullPath(FullBundleDirPath, VIEWER_CONTENT_FILE_NAME);
            FullViewerBundleOverviewFilePathTemp = GetFullPath(FullBundleDirPath, VIEWER_OVERVIEW_FILE_NAME_TEMP);
            FullViewerBundleContentFilePathTemp = GetFullPath(FullBundleDirPath, VIEWER_CONTENT_FILE_NAME_TEMP);
            // Relative form, for example "Resources/Courses/abc", with no data path in front.
            LocalCourseDirPath = GetLocalPath(COURSE_DIR_NAME, courseStringID);
        }

        /// <summary>
        /// Path.Combine throws if Config.StoragePath is null, so this needs a config init to have
        /// set StoragePath first.
        /// </summary>
        public static string GetAnalyticsCachePath()
        {
            return Path.Combine(Config.StoragePath, VIEWER_CACHE_ANALYTICS_FILE).Replace('\\', '/');
        }

        public static string GetVeiwerCachePath()
        {
            return Path.Combine(Config.StoragePath, VIEWER_CACHE_SERIALIZATION_FILE).Replace('\\', '/');
        }

        /// <summary>
        /// Path.Combine with no arguments returns an empty string, so calling this with nothing
        /// yields the Categories folder itself.
        /// </summary>
        public static string GetFullCategoriesDirPath(params string[] args)
        {
            var joinedPath = Path.Combine(args);
            return Path.Combine(Config.DataPath, RESOURCE_DIR_NAME, CATEGORY_DIR_NAME, joinedPath).Replace('\\', '/');
        }

        /// <summary>
        /// Gives a project-relative path such as "Assets/Resources/Categories/x", independent of
        /// Config.DataPath.
        /// </summary>
        public static string GetLocalCategoriesPath(params string[] args)
        {
            var joinedPath = Path.Combine(args);
            return Path.Combine(ASSETS_DIR_NAME, RESOURCE_DIR_NAME, CATEGORY_DIR_NAME, joinedPath).Replace('\\', '/');
        }

        public static string GetFullCouresDirPath(params string[] args)
        {
            var joinedPath = Path.Combine(args);
            return Path.Combine(Config.DataPath, RESOURCE_DIR_NAME, COURSE_DIR_NAME, joinedPath).Replace('\\', '/');
        }

        /// <summary>
        /// With Config.DataPath "/data", courseIdString "abc" and args "Media":
        /// "/data/Resources/Courses/abc/Media".
        /// </summary>
        public static string GetFullCoursePath(string courseIdString, params string[] args)
        {
            var joinedPath = Path.Combine(args);
            return Path.Combine(Config.DataPath, RESOURCE_DIR_NAME, COURSE_DIR_NAME, courseIdString, joinedPath).Replace('\\', '/');
        }

        public static string GetAssetsCoursePath(string courseIdString, params string[] args)
        {
            var joinedPath = Path.Combine(args);
            return Path.Combine(ASSETS_DIR_NAME, RESOURCE_DIR_NAME, COURSE_DIR_NAME, courseIdString, joinedPath).Replace('\\', '/');
        }

        /// <summary>
        /// Takes no extra segments; it returns the same folder the instance field FullBundleDirPath
        /// holds when DataPath matches Config.DataPath.
        /// </summary>
        public static string GetFullCourseBundlePath(string courseIdString)
        {
            return Path.Combine(Config.DataPath, RESOURCE_DIR_NAME, COURSE_DIR_NAME, courseIdString, BUNDLE_DIR_NAME).Replace('\\', '/');
        }

        public static string GetAssetsCourseBundlePath(string courseIdString, params string[] args)
        {
            var joinedPath = Path.Combine(args);
            return Path.Combine(ASSETS_DIR_NAME, RESOURCE_DIR_NAME, COURSE_DIR_NAME, courseIdString, BUNDLE_DIR_NAME, joinedPath).Replace('\\', '/');
        }

        /// <summary>
        /// Uses the instance DataPath, not Config.DataPath, so it can differ from the static
        /// helpers if the two paths differ.
        /// </summary>
        public string GetFullPath(params string[] args)
        {
            var joinedPath = Path.Combine(args);
            return Path.Combine(DataPath, RESOURCE_DIR_NAME, joinedPath).Replace('\\', '/');
        }

        /// <summary>
        /// Like GetFullPath but relative, with no data path in front.
        /// </summary>
        public string GetLocalPath(params string[] args)
        {
            var joinedPath = Path.Combine(args);
            return Path.Combine(RESOURCE_DIR_NAME, joinedPath).Replace('\\', '/');
        }

        /// <summary>
        /// Checks the disk on every read; the result is not cached.
        /// </summary>
        public bool PrefabFileExists
        {
            get { return File.Exists(FullPrefabsFilePath); }
        }

        public bool MediaFileExists
        {
            get { return File.Exists(FullMediaFilePath); }
        }

        public bool PrefabsDirExists
        {
            get { return Directory.Exists(FullPrefabsDirPath); }
        }

        public bool MediaDirExists
        {
            get { return Directory.Exists(FullMediaDirPath); }
        }
    }
}
