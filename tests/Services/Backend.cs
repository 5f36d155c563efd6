/*
 * Starts a BackendServer for one test, points the deployment config at it and runs Config and
 * JwtFile against a fresh temporary folder. DisposeAsync deletes the JWT, stops the server and
 * removes the folder.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using BackendStandIn;
using BriraDor.Unity.Elements.Runtime.Core.Auth;
using BriraDor.Unity.Elements.Runtime.Core.Config;

namespace BriraDor.Unity.Elements.Runtime.Tests.Services
{
    /// <summary>
    /// The caller's part: the program's own Config subclass fills the deployment placeholders.
    /// </summary>
    internal class LocalConfig : Config
    {
        /// <summary>
        /// Sets the deployment URIs and keys on Config. Passing viewerKey lets a test use a key the
        /// server does not accept.
        /// </summary>
        public static void PointAt(BackendServer server, string viewerKey = null)
        {
            viewerConfigUri = server.BaseUrl + "/api/v1/deployment/viewer";
            viewerDeploymentKey = viewerKey ?? server.ViewerDeploymentKey;
            editorConfigUri = server.BaseUrl + "/api/v1/deployment/editor";
            editorDeploymentKey = server.EditorDeploymentKey;
        }
    }

    /// <summary>
    /// A backend stand-in of a test's own, with Config initialised against it and the token file
    /// in a fresh folder.
    /// </summary>
    internal sealed class Backend : IAsyncDisposable
    {
        public const string Email = "zoe.weiss@harbour.test";
        public const string Password = "valve-7-open";

        public BackendServer Server;
        /// <summary>
        /// A new GUID per Backend gives each test its own folder.
        /// </summary>
        public string Folder = Path.Combine(Path.GetTempPath(), "elements-tests", Guid.NewGuid().ToString("N"));

        public static async Task<Backend> StartAsync()
        {
            var backend = new Backend { Server = await BackendServer.StartAsync() };
            Directory.CreateDirectory(backend.Folder);
            // These callbacks are static, so clearing them keeps one test's handlers from firing
            // in the next.
            Config.GetConfigBegin = null;
            Config.GetConfigEnd = null;
            Config.GetConfigError = null;
            // The config must point at this server before InitViewerAsync fetches from it.
            LocalConfig.PointAt(backend.Server);
            await Config.InitViewerAsync(backend.Folder, backend.Folder, Config.SERVER_ENVIROMENT.SERVER_CONFIG_LOCAL);
            JwtFile.Init(backend.Folder);
            return backend;
        }

        public async ValueTask DisposeAsync()
        {
            // The JWT is deleted before the folder holding it is removed.
            JwtFile.DeleteJWT();
            await Server.StopAsync();
            Directory.Delete(Folder, true);
        }
    }
}
