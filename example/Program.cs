// Plays the host's part for the runtime code: the app that signs in and talks to the services,
// and the engine that holds a course scene and runs its frames.
// Settings (environment): ELEMENTS_CONFIG_URL and ELEMENTS_DEPLOYMENT_KEY name another viewer config
// address and key; without them the backend stand-in starts on 127.0.0.1 in this process.
// ELEMENTS_EMAIL and ELEMENTS_PASSWORD name the user (default: one from stubs/Backend/data.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BackendStandIn;
using BriraDor.Unity.Elements.Runtime.Auth;
using BriraDor.Unity.Elements.Runtime.Core.Auth;
using BriraDor.Unity.Elements.Runtime.Core.Config;
using BriraDor.Unity.Elements.Runtime.Core.Lobby;
using BriraDor.Unity.Elements.Runtime.Core.Models;
using BriraDor.Unity.Elements.Runtime.Course;
using BriraDor.Unity.Elements.Runtime.Heatmaps;
using BriraDor.Unity.Elements.Runtime.Tools;
using BriraDor.Unity.Elements.Runtime.Transfers;
using UnityEngine;
using CoreAuth = BriraDor.Unity.Elements.Runtime.Core.Auth.Auth;
using CourseComponent = BriraDor.Unity.Elements.Runtime.Course.Course;
using HeatmapMetaData = BriraDor.Unity.Elements.Runtime.Heatmaps.MetaData;

namespace BriraDor.Unity.Elements.Example
{
    /// <summary>
    /// The app's own Config: it fills the deployment placeholders.
    /// </summary>
    internal class AppConfig : Config
    {
        /// <summary>
        /// Sets the static viewer config address and deployment key that AppConfig inherits from
        /// Config. Main calls it just before Config.InitViewerAsync, so the config load uses
        /// whichever pair Main picked: the environment's pair, or the local backend's.
        /// </summary>
        public static void Use(string configUri, string deploymentKey)
        {
            viewerConfigUri = configUri;
            viewerDeploymentKey = deploymentKey;
        }
    }

    public static class Program
    {
        /// <summary>
        /// Names the stage now running. Each stage sets it first, so the catch can report which
        /// stage failed, for example "Failed to sign in: wrong email or password".
        /// </summary>
        private static string step;

        /// <summary>
        /// Runs the stages in order, and each one leans on earlier ones: config before sign-in,
        /// sign-in before the lobby, content and heatmap calls. It returns 0 when every stage
        /// passes and 1 on the first exception. Either way, the finally stops a local backend and
        /// deletes the temp folder.
        /// </summary>
        public static async Task<int> Main()
        {
            // The Guid in "N" format gives 32 hex digits without hyphens, so each run gets its own
            // folder. The finally removes the folder with everything in it.
            string folder = Path.Combine(Path.GetTempPath(), "elements-example-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Keeps the engine host's persistent data under the temp folder, so it is deleted with
            // that folder at the end.
            StandInHost.PersistentDataPath = Path.Combine(folder, "persistent");
            // Stays null when ELEMENTS_CONFIG_URL is set. The heatmap check and the finally test
            // for null, so they touch only a backend this process started.
            BackendServer server = null;
            try
            {
                step = "start the backend";
                string configUri = Environment.GetEnvironmentVariable("ELEMENTS_CONFIG_URL");
                string key = Environment.GetEnvironmentVariable("ELEMENTS_DEPLOYMENT_KEY");
                // A local backend starts only when no config address is given. In that case the
                // key read above is replaced by the server's viewer key, so
                // ELEMENTS_DEPLOYMENT_KEY on its own has no effect.
                if (string.IsNullOrEmpty(configUri))
                {
                    server = await BackendServer.StartAsync();
                    configUri = server.BaseUrl + "/api/v1/deployment/viewer";
                    key = server.ViewerDeploymentKey;
                    Console.WriteLine($"Backend stand-in on {server.BaseUrl}");
                }

                step = "load the deployment config";
                AppConfig.Use(configUri, key);
                string configError = null;
                // Stores any message that Config reports in configError. The Check after the await
                // turns it into an exception; if several messages arrive, only the last one is
                // kept.
                Config.GetConfigError = message => configError = message;
                await Config.InitViewerAsync(folder, folder, Config.SERVER_ENVIROMENT.SERVER_CONFIG_PRODUCTION);
                Check(configError == null, configError);
                Console.WriteLine($"Config ({Config.Environment}): auth at {Config.URIs.AuthURI}");

                step = "sign in";
                // The ?? fallback replaces only a variable that is not set at all (null).
                string email = Environment.GetEnvironmentVariable("ELEMENTS_EMAIL") ?? "zoe.weiss@harbour.test";
                string password = Environment.GetEnvironmentVariable("ELEMENTS_PASSWORD") ?? "valve-7-open";
                // Must run before the login. API.SendAsync adds a Bearer header from
                // JwtFile.JwtToken, and this points its store at the temp folder.
                JwtFile.Init(folder);
                var auth = new CoreAuth();
                Check(await auth.LoginAsync(email, password), "wrong email or password");
                // The accounts are fetched with the refresh token that the login just stored.
                List<Account> accounts = await auth.GetAccounts(auth.RefreshToken);
                Console.WriteLine($"Signed in as {auth.FirstName} {auth.LastName}; accounts: {string.Join(", ", accounts)}");

                step = "use the lobby";
                var lobby = new BaseLobby();
                RemoteRoom room = await lobby.CreateRemoteRoomAsync(new RemoteRoom { Name = "Example room", MaxPlayers = 4, Creator = auth.FirstName });
                // Uses the ID from the room that the create call returned, so it must come after
                // that call. The signed-in user joins as host.
                await lobby.AddRemoteUserAsync(new RemoteUser { RoomID = room.ID, UserID = auth.UserID, Name = auth.FirstName, IsHost = true });
                // With the local backend this prints "Example room (1/4)", because the server
                // counts the one member added above.
                Console.WriteLine("Rooms: " + string.Join(", ", (await lobby.GetAllRemoteRoomsAsync()).Select(r => $"{r.Name} ({r.CurrentPlayers}/{r.MaxPlayers})")));

                step = "list the courses";
                // A null result means the query failed, and the Check below stops the run. An
                // empty list still passes.
                List<Node> courses = await Node.GetNodesByMetaDataAsync(CourseMetaData.DataType);
                Check(courses != null, "the content query failed");
                Console.WriteLine("Courses: " + string.Join(", ", courses.Select(c => $"{c.Name} [{c.MetaData.IdString}]")));

                step = "upload and download a file";
                // The transfer service gets its own sign-in, with the token kept in a separate
                // file in the temp folder.
                var apiAuth = new ApiAuth(Config.URIs.AuthURI, Path.Combine(folder, "transfer-token.json"));
                Check(await apiAuth.Login(email, password), "the transfer sign-in failed");
                var transfers = new BriraDor.Unity.Elements.Runtime.Transfers.API(apiAuth, Config.URIs.TransferURI);
                var bytes = new byte[300000];
                // Seeding with 1 makes the 300000 bytes the same on every run.
                new System.Random(1).NextBytes(bytes);
                string file = Path.Combine(folder, "generated.bin");
                File.WriteAllBytes(file, bytes);
                var upload = new Upload(transfers, "example-generated.bin", file, 100000, 5, 2);
                await upload.Start(token => { });
                Check(upload.IsComplete, "the upload did not complete");
                string downloaded = Path.Combine(folder, "downloaded.bin");
                // The presigned address is asked for under the same name the upload used, so the
                // file comes back from where it was stored.
                var download = new Download((await transfers.GetPresignedDownload("example-generated.bin")).url, downloaded, 100000, 5, 2);
                await download.Start(token => { });
                // Compares the round trip byte for byte, so any lost or reordered chunk shows up
                // as "bytes differ".
                bool same = File.ReadAllBytes(downloaded).SequenceEqual(bytes);
                Console.WriteLine($"Uploaded {bytes.Length} bytes ({upload.Statistics.PrettyFormattedDetails()}), downloaded them back: {(same ? "bytes match" : "bytes differ")}");
                Check(same, "the downloaded bytes differ");

                step = "cache and load step states";
                StandInHost.NewScene();
                var root = new GameObject("Scene root");
                var courseObject = new GameObject("Course");
                courseObject.transform.SetParent(root.transform);
                var course = courseObject.AddComponent<CourseComponent>();
                course.steps = new List<Step> { new Step { slideText = "Open the valve" }, new Step { slideText = "Check the pump" } };
                var valve = new GameObject("Valve");
                valve.transform.SetParent(root.transform);
                valve.AddComponent<CachedState>();
                // GetComponent returns null unless adding Course also put a CachedStateSystem on
                // the same object; nothing here adds one directly.
                var states = courseObject.GetComponent<CachedStateSystem>();
                StandInHost.Frame(0.02f);
                course.SetStepIndex();
                valve.transform.position = new Vector3(0f, 1f, 0f);
                // Step 1 is cached with the valve at (0, 1, 0) and step 2 with it at (2, 0.5, 1).
                // Loading step 1 must then move the valve back to (0, 1, 0), which the Check
                // confirms.
                states.CacheStep(course.steps[0].idString);
                valve.transform.position = new Vector3(2f, 0.5f, 1f);
                states.CacheStep(course.steps[1].idString);
                states.LoadStep(course.steps[0].idString);
                Console.WriteLine($"Step 1 loaded: the valve is at {valve.transform.position}");
                Check(valve.transform.position == new Vector3(0f, 1f, 0f), "the valve was not restored");

                step = "record a heatmap";
                var head = new GameObject("Head");
                var session = new GameObject("Heatmap session").AddComponent<Session>();
                // NodeId falls back to 0 when no course came back. Each run gets a fresh session
                // ID from a new Guid.
                session.Initialize(new HeatmapMetaData { NodeId = courses.FirstOrDefault()?.Id ?? 0, UserId = auth.UserID }, Guid.NewGuid().ToString(), head.transform, "1");
                session.StartRecording("pump-room", null);
                // Ten frames of 1/30 s each, about 0.33 s in total. The head moves along x from 0
                // to 0.9 at a height of 1.7, so the session has movement to record.
                for (int frame = 0; frame < 10; frame++)
                {
                    head.transform.position = new Vector3(frame * 0.1f, 1.7f, 0f);
                    StandInHost.Frame(1f / 30f);
                }
                session.End();
                if (server != null)
                {
                    // The session arrives after End returns, so this polls every 20 ms for at most
                    // 250 rounds, about 5 s. Only a backend started in this process exposes the
                    // received list, hence the null test.
                    for (int i = 0; i < 250 && server.Heatmaps.Count == 0; i++)
                        await Task.Delay(20);
                    Check(server.Heatmaps.Count == 1, "the heatmap did not arrive");
                    var received = server.Heatmaps[0];
                    Console.WriteLine($"Heatmap received: session {received["SessionId"]}, {received["Series"][0]["DataPoints"].Count()} points over {received["MeteredSeconds"]} s");
                }

                Console.WriteLine("All steps worked.");
                return 0;
            }
            catch (Exception e)
            {
                // Reports the stage name and the exception message only, and turns any failure
                // into exit code 1.
                Console.Error.WriteLine($"Failed to {step}: {e.Message}");
                return 1;
            }
            finally
            {
                // Stops the server before the folder goes, since the server was started while the
                // folder existed and may still be handling requests.
                if (server != null)
                    await server.StopAsync();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Turns a false condition into an exception carrying the message, which the catch in Main
        /// prints after the stage name.
        /// </summary>
        private static void Check(bool condition, string message)
        {
            if (!condition)
                throw new Exception(message);
        }
    }
}
