/*
 * Checks how Config.InitViewerAsync loads deployment URIs from the server, from its stored copy or
 * not at all, by recording which begin, end and error callbacks fire. It also checks the course
 * and category paths that ConfigPaths builds.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Core.Config;
using BriraDor.Unity.Elements.Runtime.Core.Models;
using Xunit;

namespace BriraDor.Unity.Elements.Runtime.Tests.Services
{
    public class ConfigTests
    {
        [Fact]
        public async Task InitViewerDownloadsThenFallsBackToTheStoredCopyThenReportsTheError()
        {
            await using Backend backend = await Backend.StartAsync();
            var events = new List<string>();
            Config.GetConfigBegin = () => events.Add("begin");
            Config.GetConfigEnd = () => events.Add("end");
            Config.GetConfigError = message => events.Add("error");

            // The first call downloads the config and stores it as deploymentData.json in the
            // given folder.
            await Config.InitViewerAsync("app", backend.Folder, Config.SERVER_ENVIROMENT.SERVER_CONFIG_STAGING);

            Assert.Equal(new[] { "begin", "end" }, events);
            Assert.Equal(backend.Server.BaseUrl + "/auth", Config.URIs.AuthURI);
            Assert.Equal(backend.Server.BaseUrl + "/transfer", Config.URIs.TransferURI);
            Assert.Equal("staging", Config.Environment);
            Assert.Equal("app", Config.DataPath);
            Assert.True(File.Exists(Path.Combine(backend.Folder, "deploymentData.json")));

            // With a wrong key the download fails. URIs are nulled first, so finding them set
            // again shows they came from the stored copy, with no error reported.
            LocalConfig.PointAt(backend.Server, "wrong-key");
            Config.URIs = null;
            events.Clear();
            await Config.InitViewerAsync("app", backend.Folder, Config.SERVER_ENVIROMENT.SERVER_CONFIG_STAGING);
            Assert.Equal(new[] { "begin", "end" }, events);
            Assert.Equal(backend.Server.BaseUrl + "/auth", Config.URIs.AuthURI);

            // With the server stopped, the stored copy still serves, here for production.
            await backend.Server.StopAsync();
            Config.URIs = null;
            events.Clear();
            await Config.InitViewerAsync("app", backend.Folder, Config.SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION);
            Assert.Equal(new[] { "begin", "end" }, events);
            Assert.Equal(backend.Server.BaseUrl + "/heatmap", Config.URIs.HeatmapURI);

            ConfigDeploymentURIs earlier = Config.URIs;
            string empty = Path.Combine(backend.Folder, "empty");
            Directory.CreateDirectory(empty);
            events.Clear();
            // An empty folder has no stored copy and the server is down, so only the error fires.
            // The URIs object and the environment stay as the last call left them.
            await Config.InitViewerAsync("app", empty, Config.SERVER_ENVIROMENT.SERVER_CONFIG_LOCAL);
            Assert.Equal(new[] { "begin", "error" }, events);
            Assert.Same(earlier, Config.URIs);
            Assert.Equal("production", Config.Environment);
        }

        [Fact]
        public void ConfigPathsGiveTheCourseFoldersAndBundleFiles()
        {
            var paths = new ConfigPaths("/data", new Node { MetaData = new NodeMetaData { IdString = "c1" } });
            // The static helpers take no data path, so Config.DataPath is set to the value the
            // instance was built with.
            Config.DataPath = "/data";

            Assert.Equal("/data/Resources/Categories", paths.FullCategoryDirPath);
            Assert.Equal("/data/Resources/Courses/c1/Prefabs", paths.FullPrefabsDirPath);
            Assert.Equal("/data/Resources/Courses/c1/Media.tmp", paths.FullMediaFilePath);
            Assert.Equal("/data/Resources/Courses/c1/Bundles", paths.FullBundleDirPath);
            // Editor bundle paths add a platform folder, and the Windows content file is named
            // after the course id.
            Assert.Equal("/data/Resources/Courses/c1/Bundles/Android/overview.bundle", paths.FullEditorBundleAndroidOverviewPath);
            Assert.Equal("/data/Resources/Courses/c1/Bundles/StandaloneWin/c1_StandaloneWindows64.bundle", paths.FullEditorBundleStandaloneWinContentPath);
            Assert.Equal("/data/Resources/Courses/c1/Bundles/bundle.bundle.tmp", paths.FullViewerBundleContentFilePathTemp);
            Assert.Equal("Resources/Courses/c1", paths.LocalCourseDirPath);
            Assert.Equal(paths.FullBundleDirPath, ConfigPaths.GetFullCourseBundlePath("c1"));
            Assert.Equal("/data/Resources/Courses/c1/Media", ConfigPaths.GetFullCoursePath("c1", "Media"));
            // The Assets paths are relative and do not use the data path.
            Assert.Equal("Assets/Resources/Courses/c1/Bundles/iOS", ConfigPaths.GetAssetsCourseBundlePath("c1", "iOS"));
            Assert.Equal("Assets/Resources/Categories/a/b", ConfigPaths.GetLocalCategoriesPath("a", "b"));
        }
    }
}
