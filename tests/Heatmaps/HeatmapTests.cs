/*
 * Drives heatmap Sessions through recording, pausing and ending, and checks what the backend's
 * heatmap endpoint receives and what stays in the on-disk cache. Each test starts its own Backend
 * and usually signs in. It then records a scripted tracked object stepped by StandInHost frames
 * and polls with Until, because uploads arrive some time after End. CacheFile and CacheLacks let a
 * test wait until the cache file has dropped an uploaded session. The last test calls the scene
 * API directly to create scenes and send obj files.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Caching;
using BriraDor.Unity.Elements.Runtime.Heatmaps;
using BriraDor.Unity.Elements.Runtime.Tests.Services;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using CoreAuth = BriraDor.Unity.Elements.Runtime.Core.Auth.Auth;
using HeatmapsAPI = BriraDor.Unity.Elements.Runtime.Heatmaps.API;

namespace BriraDor.Unity.Elements.Runtime.Tests.Heatmaps
{
    public class HeatmapTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test begins in a fresh StandInHost
        /// scene.
        /// </summary>
        public HeatmapTests()
        {
            StandInHost.NewScene();
        }

        /// <summary>
        /// The tests use one name while signed in and "Cache" before sign-in, which is where they
        /// expect the queue to write.
        /// </summary>
        private static string CacheFile(string identifier) => Constants.Paths.StoragePath + "/cache/database/" + identifier + ".json";

        private static async Task Until(Func<bool> condition)
        {
            // Polls at most 250 times 20 ms apart, about 5 seconds. It then asserts once more, so
            // a condition that turned true during the last delay still passes and one that never
            // did fails the test.
            for (int i = 0; i < 250 && !condition(); i++)
                await Task.Delay(20);
            Assert.True(condition());
        }

        /// <summary>
        /// Whether the cache file is there without the session; a file that the queue is writing
        /// at that moment cannot be read and counts as not yet.
        /// </summary>
        private static bool CacheLacks(string file, string sessionId)
        {
            try
            {
                return File.Exists(file) && !File.ReadAllText(file).Contains(sessionId);
            }
            catch (IOException)
            {
                // Returning false keeps Until polling instead of failing on a locked file.
                return false;
            }
        }

        /// <summary>
        /// Records five frames while the tracked object moves along x, then two paused frames.
        /// </summary>
        private static Session Record(string sessionId)
        {
            var tracked = new GameObject("Head");
            var session = new GameObject("Session").AddComponent<Session>();
            session.Initialize(new MetaData { NodeId = 2, UserId = 11 }, sessionId, tracked.transform, "v3");
            session.StartRecording("scene-1", null);
            for (int frame = 1; frame <= 5; frame++)
            {
                tracked.transform.position = new Vector3(frame, 1.5f, 0f);
                StandInHost.Frame(0.1f);
            }
            // The two frames after the pause must add neither points nor metered time.
            session.PauseRecording();
            StandInHost.Frame(0.1f);
            StandInHost.Frame(0.1f);
            // The session is returned still open, so each caller decides whether to continue, stop
            // or just End it.
            return session;
        }

        [Fact]
        public async Task RecordedSessionIsQueuedUploadedAndRemovedFromTheCache()
        {
            await using Backend backend = await Backend.StartAsync();
            Assert.True(await new CoreAuth().LoginAsync(Backend.Email, Backend.Password));
            string cacheFile = CacheFile("HeatmapCache_101_1");

            Session session = Record("session-a");
            session.ContinueRecording();
            // One more frame at x = 6 after continuing makes six points and 6 × 0.1 = 0.6 metered
            // seconds, with the paused frames not counted.
            session.TrackedObject.position = new Vector3(6f, 1.5f, 0f);
            StandInHost.Frame(0.1f);
            session.StopRecording();
            session.End();

            await Until(() => backend.Server.Heatmaps.Count == 1);
            JObject heatmap = backend.Server.Heatmaps[0];
            Assert.Equal("session-a", (string)heatmap["SessionId"]);
            Assert.Equal(0.6, (double)heatmap["MeteredSeconds"], 3);
            JArray points = (JArray)heatmap["Series"][0]["DataPoints"];
            // The points run 1 to 6 in order, with no entries for the paused frames.
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0, 5.0, 6.0 }, points.Select(p => (double)p["position"]["x"]));
            // The head is never rotated, so its forward direction is +z.
            Assert.Equal(1.0, (double)points[0]["direction"]["z"]);
            Assert.Equal("scene-1", (string)heatmap["Series"][0]["SceneID"]);
            // Once uploaded, the session must also be written out of the cache file.
            await Until(() => CacheLacks(cacheFile, "session-a"));
        }

        [Fact]
        public async Task SessionsEndedInOneFrameEachReachTheServerOnce()
        {
            await using Backend backend = await Backend.StartAsync();
            Assert.True(await new CoreAuth().LoginAsync(Backend.Email, Backend.Password));
            string cacheFile = CacheFile("HeatmapCache_101_1");
            // Three sessions share one id and are all ended with no frame in between, so the queue
            // receives them together.
            Session[] sessions = { Record("session-shared"), Record("session-shared"), Record("session-shared") };

            foreach (Session session in sessions)
                session.End();

            // Waiting for at least three and then asserting exactly three checks that none is
            // dropped or sent twice.
            await Until(() => backend.Server.Heatmaps.Count >= 3 && CacheLacks(cacheFile, "session-shared"));
            Assert.Equal(3, backend.Server.Heatmaps.Count);
        }

        [Fact]
        public async Task RefusedHeatmapStaysInTheCacheUntilALaterAddUploadsBoth()
        {
            await using Backend backend = await Backend.StartAsync();

            Session refused = Record("session-offline");
            refused.End();
            // Not signed in, the uploads are refused. The test waits for at least three refusals
            // and then 100 ms more, so the cache write has settled before the file is read.
            await Until(() => backend.Server.Refused >= 3);
            await Task.Delay(100);
            Assert.Contains("session-offline", File.ReadAllText(CacheFile("Cache")));
            Assert.Empty(backend.Server.Heatmaps);

            Assert.True(await new CoreAuth().LoginAsync(Backend.Email, Backend.Password));
            StandInHost.NewScene();
            // Ending a session once signed in sends the refused heatmap from the cache first and
            // the new one after it, in that order.
            Record("session-online").End();

            await Until(() => backend.Server.Heatmaps.Count == 2);
            Assert.Equal(new[] { "session-offline", "session-online" }, backend.Server.Heatmaps.Select(h => (string)h["SessionId"]));
        }

        [Fact]
        public async Task SessionWithoutIdCannotRecordAndAnEmptySessionQueuesNothing()
        {
            await using Backend backend = await Backend.StartAsync();
            Assert.True(await new CoreAuth().LoginAsync(Backend.Email, Backend.Password));
            var tracked = new GameObject("Head");

            var unnamed = new GameObject("Unnamed").AddComponent<Session>();
            unnamed.Initialize(new MetaData(), "", tracked.transform, "v1");
            // With an empty session id, StartRecording leaves the session Uninitialized.
            unnamed.StartRecording("scene-1", null);
            Assert.Equal(SessionStatus.Uninitialized, unnamed.Status);

            var empty = new GameObject("Empty").AddComponent<Session>();
            empty.Initialize(new MetaData(), "session-empty", tracked.transform, "v1");
            // Ending a session that never recorded marks it Ended. The 200 ms wait gives the queue
            // time to send anything, and nothing must arrive.
            empty.End();
            Assert.Equal(SessionStatus.Ended, empty.Status);
            await Task.Delay(200);
            Assert.Empty(backend.Server.Heatmaps);
        }

        [Fact]
        public async Task SceneIsCreatedAndItsObjFileSentThenDeleted()
        {
            await using Backend backend = await Backend.StartAsync();
            Assert.True(await new CoreAuth().LoginAsync(Backend.Email, Backend.Password));

            Scene scene = await HeatmapsAPI.CreateSceneAsync(new Scene { SceneID = "scene-1", DisplayName = "Pump room", SceneVersion = "v3" });
            Assert.False(string.IsNullOrEmpty(scene.ID));

            string objFile = Path.Combine(backend.Folder, "room.obj");
            File.WriteAllText(objFile, "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            // A successful upload sends the file's exact text and deletes the local file.
            Assert.True(await HeatmapsAPI.PutObjWithPathForScene(objFile, scene));
            Assert.Equal("v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n", backend.Server.SceneObj(scene.ID));
            Assert.False(File.Exists(objFile));

            Scene other = await HeatmapsAPI.CreateSceneAsync(new Scene { SceneID = "scene-2" });
            // The path no longer exists, so the call returns false. A file holding only "v" is
            // refused as well, and the second scene gets no obj.
            Assert.False(await HeatmapsAPI.PutObjWithPathForScene(objFile, other));
            File.WriteAllText(objFile, "v");
            Assert.False(await HeatmapsAPI.PutObjWithPathForScene(objFile, other));
            Assert.Null(backend.Server.SceneObj(other.ID));
        }
    }
}
