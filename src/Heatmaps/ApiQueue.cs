/*
 * Keeps a persistent queue of heatmaps waiting for upload, stored in a Cache whose identifier
 * differs for each authenticated user and organization. Add appends a heatmap, saves the queue and
 * starts Run. Run repeatedly goes through a snapshot of the queue and posts each item with
 * API.CreateHeatmapAsync. Items that succeed are removed, and the queue is saved again. The state
 * is shared through static fields, and Init loads the cache from storage once, before first use.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BriraDor.Unity.Elements.Runtime.Caching;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    public static class APIQueue
    {
        private static Cache _cache = new Cache();
        
        private static bool _isInitialized = false;
        private static bool _isRunning = false;
        /// <summary>
        /// A pass in which every item fails counts as a retry. After this many such passes, the
        /// loop stops until Run is called again.
        /// </summary>
        private static int _maxRetryCount = 3;
        private static int _retryCount = 0;
        private static int _failedCount = 0;

        private static async Task Init()
        {
            if (_isInitialized == true)
                return;

            await _cache.LoadAsync(CancellationToken.None);

            _isInitialized = true;
        }

        public static async Task Add(Heatmap heatmap)
        {
            if (_isInitialized == false)
                await Init();

            if (_cache.Contents == null)
                _cache.Contents = new List<Heatmap>();

            _cache.Contents.Add(heatmap);
            
            await _cache.SaveAsync(CancellationToken.None);
            
            // Run is not awaited, so Add returns once the item is saved and the upload goes on in
            // the background.
            Run();
        }

        public static async Task Remove(Heatmap heatmap)
        {
            _cache.Contents.Remove(heatmap);
            await _cache.SaveAsync(CancellationToken.None);
        }

        public static async Task Run()
        {
            if (_isInitialized == false)
                await Init();

            // A second caller returns at once while a loop is active. The active loop still picks
            // up new items, because each pass takes a fresh snapshot.
            if (_isRunning == true)
                return;

            _isRunning = true;
            _failedCount = 0;
            _retryCount = 0;

            await Task.Run(async () =>
            {
                while (_isRunning == true && _cache.Contents.Count > 0 && _retryCount < _maxRetryCount)
                {
                    _failedCount = 0;
                    int passCount = _cache.Contents.Count;
                    await ProcessQueue();

                    // Example: with 3 items queued, all 3 failing raises _retryCount, while 2
                    // failures leave it unchanged. The counter is never lowered during a run.
                    if (_failedCount == passCount)
                        _retryCount += 1;
                }

                _isRunning = false;
            });
        }

        public static async Task ProcessQueue()
        {
            // The loop iterates over a copy because ProcessItem removes successful items from
            // _cache.Contents.
            foreach (var item in new List<Heatmap>(_cache.Contents))
            {
                if (await ProcessItem(item) == false)
                    _failedCount += 1;
            }
        }

        public static async Task<bool> ProcessItem(Heatmap heatmap)
        {
            bool result = await API.CreateHeatmapAsync(heatmap);

            if (result == false)
                return false;

            await Remove(heatmap);

            return true;
        }

        /// <summary>
        /// This only clears the flag, so the loop ends after its current pass.
        /// </summary>
        public static void Stop()
        {
            _isRunning = false;
        }
    }
    
    public class Cache : CollectionCache<Heatmap>
    {
        public override string CacheStorageIdentifier()
        {
            // When authenticated, login and organization IDs are added to the identifier, so each
            // user keeps a separate queue. Otherwise the base identifier is used unchanged.
            if (Core.Auth.JwtFile.Authenticated)
            {
                return String.Format("Heatmap{0}_{1}_{2}", base.CacheStorageIdentifier(), Core.Auth.JwtFile.JwtClaims.LoginID, Core.Auth.JwtFile.JwtClaims.OrganizationID);
            }
            
            return base.CacheStorageIdentifier();
        }
    }
    
}
