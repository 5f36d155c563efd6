namespace BriraDor.Unity.Elements.Runtime.Caching
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Sirenix.OdinInspector;
    using UnityEngine;
    using Core.Errors;
    using Core.Utilities;
    using Newtonsoft.Json;

    /// <summary>
    /// `Cache` is the abstract base class of all caches.
    /// Do not attach caches to GameObjects.
    /// </summary>
    /// <typeparam name="T">The type to cache.</typeparam>
    public abstract class Cache<T>
    {
        /// <summary>
        /// The cached contents.
        /// </summary>
        public virtual T Contents { get; set; }

        /// <summary>
        /// Returns the default cache storege file path.
        /// </summary>
        public virtual string CacheStorageFilePath
        {
            // Each concrete cache type gets its own file, named after its type, under
            // cache/database.
            get { return Constants.Paths.StoragePath + Constants.Paths.CacheRootPath + Constants.Paths.CacheDatabasePath + "/" + CacheStorageIdentifier() + ".json"; }
        }

        /// <summary>
        /// `Cache` cannot be instantiated directly.
        /// </summary>
        protected Cache()
        {
        }

        /// <summary>
        /// GetType().Name is never null, so each subclass name maps to exactly one file. A generic
        /// type adds its type arguments, so CollectionCache&lt;A&gt; and CollectionCache&lt;B&gt; differ.
        /// Two caches of the same type share a file.
        /// </summary>
        public virtual string CacheStorageIdentifier()
        {
            return GetType().Name + string.Concat(Array.ConvertAll(GetType().GetGenericArguments(), t => "_" + t.Name));
        }

        /// <summary>
        /// Encodes the `Cache` into a JSON string on a background thread.
        /// </summary>
        /// <returns>Returns a `CacheTaskResult`. `Result` is the JSON string.</returns>
        public virtual async Task<CacheTaskResult<Cache<T>, string>> ContentsToJsonStringAsync()
        {
            // Serialization errors come back in the result instead of being thrown.
            return await Task.Run(() =>
                                  {
                                      string json = null;
                                      Error error = null;
                                      try
                                      {
                                          json = JsonConvert.SerializeObject(Contents);
                                      }
                                      catch
                                      {
                                          error = new CacheSerializationError();
                                      }

                                      return new CacheTaskResult<Cache<T>, string>(
                                          this,
                                          json,
                                          error);
                                  });
        }

        /// <summary>
        /// Parses the JSON string into `Contents` on a background thread.
        /// </summary>
        /// <param name="jsonString">The JSON string.</param>
        /// <returns>Returns a `CacheTaskResult`. `Result` is the deserialized `Contents`.</returns>
        public virtual async Task<CacheTaskResult<Cache<T>, T>> ContentsFromJsonStringAsync(string jsonString)
        {
            return await Task.Run(() =>
                                  {
                                      T contents = default(T);
                                      Error error = null;
                                      try
                                      {
                                          // An empty string or "null" deserializes to default(T)
                                          // without an error.
                                          contents = JsonConvert.DeserializeObject<T>(jsonString);
                                      }
                                      catch
                                      {
                                          error = new CacheMalformedJsonError();
                                      }

                                      return new CacheTaskResult<Cache<T>, T>(
                                          this,
                                          contents,
                                          error);
                                  });
        }

        /// <summary>
        /// Deletes cache from local file storage.
        /// </summary>
        /// <returns>Returns a `CacheTaskResult`.</returns>
        public virtual async Task<CacheTaskResult<Cache<T>, bool>> DeleteAsync()
        {
            // Set Contents to default.
            Contents = default(T);

            // Contents is already reset before the delete, even if deleting the file fails.
            var result = true;
            Error error = null;
            try
            {
                await FileIO.DeleteFileAtPathAsync(CacheStorageFilePath);
            }
            catch
            {
                result = false;
                error = new CacheFileIoError();
            }

            return new CacheTaskResult<Cache<T>, bool>(
                this,
                result,
                error);
        }

        /// <summary>
        /// Loads Contents from JSON encoded cache text file.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token to cancel.</param>
        /// <returns>Returns a `CacheTaskResult`.</returns>
        public virtual async Task<CacheTaskResult<Cache<T>, bool>> LoadAsync(CancellationToken cancellationToken)
        {
            // A missing or unreadable file is reported as CacheFileIoError, not thrown.
            string jsonString;
            try
            {
                jsonString = await FileIO.ReadStringFromPathAsync(CacheStorageFilePath, cancellationToken) ?? throw new System.IO.IOException(CacheStorageFilePath);
            }
            catch
            {
                return new CacheTaskResult<Cache<T>, bool>(
                    this,
                    false,
                    new CacheFileIoError());
            }

            // Cancellation throws instead of returning a result, and Contents stays unchanged.
            cancellationToken.ThrowIfCancellationRequested();

            var decodeTask = await ContentsFromJsonStringAsync(jsonString);

            cancellationToken.ThrowIfCancellationRequested();

            if (decodeTask.Error != null)
                return new CacheTaskResult<Cache<T>, bool>(
                    this,
                    false,
                    decodeTask.Error);

            // Contents is replaced only after a successful decode, so a bad file keeps the current
            // values.
            Contents = decodeTask.Result;
            return new CacheTaskResult<Cache<T>, bool>(
                this,
                true,
                null);
        }

        /// <summary>
        /// Saves Contents to JSON encoded cache text file.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token to cancel.</param>
        /// <returns>Returns a `CacheTaskResult`.</returns>
        public virtual async Task<CacheTaskResult<Cache<T>, bool>> SaveAsync(CancellationToken cancellationToken)
        {
            // Encoding happens before the cancellation check, so a cancelled save never touches
            // the file.
            var encodeTask = await ContentsToJsonStringAsync();

            cancellationToken.ThrowIfCancellationRequested();

            if (encodeTask.Error != null)
                return new CacheTaskResult<Cache<T>, bool>(
                    this,
                    false,
                    encodeTask.Error);

            try
            {
                if (!await FileIO.WriteStringToPathAsync(encodeTask.Result, CacheStorageFilePath, cancellationToken)) throw new System.IO.IOException(CacheStorageFilePath);
            }
            catch
            {
                return new CacheTaskResult<Cache<T>, bool>(
                    this,
                    false,
                    new CacheFileIoError());
            }

            return new CacheTaskResult<Cache<T>, bool>(
                this,
                true,
                null);
        }
    }

    /// <summary>
    /// A task encapsulation for cache provider results.
    /// </summary>
    public class CacheProviderTaskResult<CacheProviderT, CacheT, ResultT>
    {
        /// <summary>
        /// The underlying cache provider.
        /// </summary>
        public CacheProviderT CacheProvider;

        /// <summary>
        /// The underlying `Cache` instance.
        /// </summary>
        public CacheT Cache;

        /// <summary>
        /// The task Error.  `null` if the task was successful.
        /// </summary>
        public Error Error;

        /// <summary>
        /// The result of the call.
        /// </summary>
        public ResultT Result;

        public CacheProviderTaskResult(
            CacheProviderT cacheProvider,
            CacheT cache,
            ResultT result,
            Error error)
        {
            CacheProvider = cacheProvider;
            Cache = cache;
            Error = error;
            Result = result;
        }
    }

    /// <summary>
    /// An task encapsulation for `Cache` instances.
    /// </summary>
    public class CacheTaskResult<CacheT, ResultT>
    {
        /// <summary>
        /// The underlying `Cache` instance.
        /// </summary>
        public CacheT Cache;

        /// <summary>
        /// The task Error.  `null` if the task was successful.
        /// </summary>
        public Error Error;

        /// <summary>
        /// The result of the call.
        /// </summary>
        public ResultT Result;

        public CacheTaskResult(CacheT cache, ResultT result, Error error)
        {
            Cache = cache;
            Error = error;
            Result = result;
        }
    }

    /// <summary>
    /// `CollectionCache` is the base class of all caches holding a collection of `T`s.
    /// </summary>
    public class CollectionCache<T> : Cache<System.Collections.Generic.List<T>>
    {
        /// <summary>
        /// Starts with an empty list rather than null.
        /// </summary>
        public CollectionCache()
        {
            Initialize();
        }

        public void Initialize()
        {
            Contents = new System.Collections.Generic.List<T>();
        }

        /// <summary>
        /// The base call sets Contents to null, so Initialize restores an empty list, and its result
        /// is passed on. 'new' hides the base method: calls through a Cache&lt;List&lt;T&gt;&gt;
        /// reference skip the reset.
        /// </summary>
        public new async Task<CacheTaskResult<Cache<System.Collections.Generic.List<T>>, bool>> DeleteAsync()
        {
            var result = await base.DeleteAsync();
            Initialize();
            return result;
        }
    }
}
