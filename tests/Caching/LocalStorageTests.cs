/*
 * Exercises the caching layer against real files on disk. The first test writes an Asset record
 * beside a bundle path, reads it back, and checks how CourseAsset judges IsExpired and IsLocal for
 * each pairing of a local and a remote asset. The second saves, loads and deletes RecordCache and
 * CollectionCache under the persistent data folder that TestRun points at, including a malformed
 * file, a missing file and a folder standing where the file should be. The third round-trips a
 * ViewerCache through Serialize and expects null from a broken file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Caching;
using BriraDor.Unity.Elements.Runtime.Core.Errors;
using BriraDor.Unity.Elements.Runtime.Core.Models;
using BriraDor.Unity.Elements.Runtime.Core.Utilities;
using UnityEngine;
using Xunit;

namespace BriraDor.Unity.Elements.Runtime.Tests.Caching
{
    public class LocalStorageTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the Guid gives every test its own empty
        /// folder and no files are shared between tests.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "elements-tests", Guid.NewGuid().ToString("N"));

        public LocalStorageTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete removes whatever the test wrote, including the record files
            // that sit beside the bundle path.
            Directory.Delete(folder, true);
        }

        [Fact]
        public async Task LocalAssetRecordReadsBackWholeAndCourseAssetComparesVersions()
        {
            string path = Path.Combine(folder, "bundle.bundle");
            // Every field that gets read back has a distinct value, so a field swapped or dropped
            // during the write or read shows up in the tuple compare.
            var asset = new Asset { Id = 7, Key = "k/7", Length = 1024, Name = "bundle", NodeId = 2, Version = 3, MetaData = new AssetMetaData { DataType = "BUNDLE_ANDROID" } };

            await asset.WriteLocalAssetAsync(path);
            Asset read = await Node.ReadLocalAssetAsync(path);

            Assert.Equal((7, "k/7", 1024L, 2, 3, "BUNDLE_ANDROID"), (read.Id, read.Key, read.Length, read.NodeId, read.Version, read.MetaData.DataType));
            // Reading a path that has no record gives null rather than throwing, and the next line
            // checks that the failed read leaves no record file behind.
            Assert.Null(await Node.ReadLocalAssetAsync(Path.Combine(folder, "none")));
            Assert.False(File.Exists(Path.Combine(folder, "none.asset_data~")));

            var newer = new Asset { Version = 4 };
            // The local read has Version 3 and the remote asset has Version 4, so the local copy
            // counts as expired; the same asset on both sides counts as current.
            Assert.True(new CourseAsset(read, newer, path).IsExpired);
            Assert.False(new CourseAsset(read, asset, path).IsExpired);
            // With no remote asset there is nothing to compare against, and the local copy is
            // kept. With neither side present the asset counts as expired. With only a remote
            // asset, IsExpired is false and IsLocal reports that nothing is on disk.
            Assert.False(new CourseAsset(read, null, path).IsExpired);
            Assert.True(new CourseAsset(null, null, path).IsExpired);
            Assert.False(new CourseAsset(null, newer, path).IsExpired);
            Assert.False(new CourseAsset(null, newer, path).IsLocal);
            Assert.True(new CourseAsset(read, null, path).IsLocal);
        }

        [Fact]
        public async Task CachesSaveLoadAndDeleteUnderThePersistentDataFolder()
        {
            var record = new RecordCache<Dictionary<string, int>> { Contents = new Dictionary<string, int> { ["steps"] = 4 } };
            // The expected prefix is joined with "/", so this check relies on the cache building
            // its path with forward slashes under the folder that TestRun sets.
            Assert.StartsWith(Application.persistentDataPath + "/cache/database/", record.CacheStorageFilePath);
            Assert.True((await record.SaveAsync(CancellationToken.None)).Result);
            // A fresh cache with no contents, so the values it holds after LoadAsync can only have
            // come from the file.
            var loaded = new RecordCache<Dictionary<string, int>>();
            Assert.Null((await loaded.LoadAsync(CancellationToken.None)).Error);
            Assert.Equal(4, loaded.Contents["steps"]);

            // Garbage JSON makes LoadAsync report CacheMalformedJsonError while loaded keeps its
            // earlier contents (steps is still 4) instead of being cleared.
            File.WriteAllText(record.CacheStorageFilePath, "{ not json");
            CacheTaskResult<Cache<Dictionary<string, int>>, bool> malformed = await loaded.LoadAsync(CancellationToken.None);
            Assert.IsType<CacheMalformedJsonError>(malformed.Error);
            Assert.Equal(4, loaded.Contents["steps"]);

            await record.DeleteAsync();
            Assert.False(File.Exists(record.CacheStorageFilePath));
            CacheTaskResult<Cache<Dictionary<string, int>>, bool> missing = await loaded.LoadAsync(CancellationToken.None);
            Assert.False(missing.Result);
            Assert.IsType<CacheFileIoError>(missing.Error);

            // A folder created at the file's path makes the write fail. It is removed before the
            // asserts so that a failing assert cannot leave it in place for later tests.
            Directory.CreateDirectory(record.CacheStorageFilePath);
            CacheTaskResult<Cache<Dictionary<string, int>>, bool> unwritable = await record.SaveAsync(CancellationToken.None);
            Directory.Delete(record.CacheStorageFilePath);
            Assert.False(unwritable.Result);
            Assert.IsType<CacheFileIoError>(unwritable.Error);

            var collection = new CollectionCache<string> { Contents = new List<string> { "a", "b" } };
            await collection.SaveAsync(CancellationToken.None);
            var collectionLoaded = new CollectionCache<string>();
            await collectionLoaded.LoadAsync(CancellationToken.None);
            Assert.Equal(new[] { "a", "b" }, collectionLoaded.Contents);
            // DeleteAsync empties Contents as well as removing the file. The file check goes
            // through the other instance, which for the same item type has the same path.
            await collectionLoaded.DeleteAsync();
            Assert.Empty(collectionLoaded.Contents);
            Assert.False(File.Exists(collection.CacheStorageFilePath));
        }

        [Fact]
        public async Task SerializeRoundTripsAndGivesDefaultForABadFile()
        {
            string path = Path.Combine(folder, "viewerCache.json");
            var cache = new ViewerCache { CategoryNodes = new List<Node> { new Node { Id = 1, Name = "Maintenance", MetaData = new NodeMetaData { DataType = "CATEGORY" } } } };

            Assert.True(await Serialize.WriteAsync(cache, path));
            Assert.Equal("Maintenance", (await Serialize.ReadAsync<ViewerCache>(path)).CategoryNodes[0].Name);
            Assert.Equal(1, Serialize.Read<ViewerCache>(path).CategoryNodes[0].Id);

            // "[1," is truncated JSON; both the async and the sync reader give null for it rather
            // than throwing.
            File.WriteAllText(path, "[1,");
            Assert.Null(await Serialize.ReadAsync<ViewerCache>(path));
            Assert.Null(Serialize.Read<ViewerCache>(path));
        }
    }
}
