using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in's scene, Config, JwtFile and the cache folder are process-wide, so the tests
// run one at a time and each sets up its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BriraDor.Unity.Elements.Runtime.Tests
{
    internal static class TestRun
    {
        /// <summary>
        /// The caches read the persistent data folder once, so this run's own folder is set before
        /// any test.
        /// </summary>
        [ModuleInitializer]
        internal static void UseOwnPersistentDataFolder()
        {
            StandInHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "elements-tests", "persistent-" + Guid.NewGuid().ToString("N"));
        }
    }
}
