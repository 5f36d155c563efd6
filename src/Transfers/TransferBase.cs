/*
 * Shared state and lifecycle for transfers: default chunk sizes, retries and parallelism, event
 * callbacks, the stop, cancel and error flags, and one cancellation source used by every request.
 * Stop and Cancel set their flag and cancel that source. The subclass then runs its transfer and
 * calls CallActions, which raises at most one of Stopped, Cancelled or Complete. In Download, a
 * stop keeps the partial file for resuming, while a cancel deletes it.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    public class TransferBase
    {
        private static long defaultChunkSizeDownload = 26214400; // 25 MB
        private static long defaultChunkSizeUpload = 5242880; // 5 MB
        private static int defaultMaxRetries = 5;
        private static int defaultMaxConcurrentConnections = 5;

        public Action Cancelled;
        public Action Complete;
        public Action Error;
        public Action<TransferBase, double> Progress;
        public Action Started;
        public Action Stopped;
        public Action<string> TokenUpdate;
        public bool IsComplete;
        public bool IsStopped => stop;
        public bool IsCancelled => cancel;
        public Statistics Statistics = new Statistics();

        /// <summary>
        /// Created once per instance. Its token goes to every request, so Stop and Cancel abort the
        /// requests in flight.
        /// </summary>
        public CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        protected int maxConcurrentConnections = defaultMaxConcurrentConnections;
        protected int maxRetries = defaultMaxRetries;
        protected int totalRetries;
        protected long chunkSizeUpload = defaultChunkSizeUpload;
        protected long chunkSizeDownload = defaultChunkSizeDownload;
        protected bool stop;
        protected bool cancel;
        protected bool error;
        /// <summary>
        /// Overall bytes written. Download updates it under a lock on Statistics.
        /// </summary>
        protected long bytesTransferred;
        protected string url;
        protected string filePath;
        protected ParallelOptions ParallelOptions;

        protected TransferBase()
        {
            // Field initializers run first, so this takes the default of 5 connections.
            ParallelOptions = new ParallelOptions {MaxDegreeOfParallelism = maxConcurrentConnections};
        }

        protected TransferBase(string filePath)
        {
            this.filePath = filePath;
            ParallelOptions = new ParallelOptions {MaxDegreeOfParallelism = maxConcurrentConnections};
        }

        protected TransferBase(string url, string filePath)
        {
            this.url = url;
            this.filePath = filePath;
            ParallelOptions = new ParallelOptions {MaxDegreeOfParallelism = maxConcurrentConnections};
        }

        protected TransferBase(string url, string filePath, int maxRetries, int maxConcurrentConnections)
        {
            this.url = url;
            this.filePath = filePath;
            this.maxRetries = maxRetries;
            this.maxConcurrentConnections = maxConcurrentConnections;
            // Built after the parameter is assigned, so the caller's limit caps how many parts run
            // at once.
            ParallelOptions = new ParallelOptions {MaxDegreeOfParallelism = maxConcurrentConnections};
        }

        /// <summary>
        /// Any failure to delete is swallowed.
        /// </summary>
        protected void DeleteFile()
        {
            try
            {
                if (File.Exists(filePath)) File.Delete(filePath);
            }
            catch
            {
                // ignored
            }
        }

        public void Stop()
        {
            stop = true;
            cancellationTokenSource.Cancel();
        }

        public void Cancel()
        {
            cancel = true;
            cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Stop takes precedence over cancel. Only when neither is set and no error came is
        /// IsComplete set and Complete raised.
        /// </summary>
        protected void CallActions()
        {
            if (stop)
            {
                Stopped?.Invoke();
                return;
            }

            if (cancel)
            {
                Cancelled?.Invoke();
                return;
            }

            if (error) return;

            IsComplete = true;
            Complete?.Invoke();
        }
    }
}
