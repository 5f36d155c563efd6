/*
 * Measures transfer throughput by sampling. Start resets the interval counter and starts a timer
 * that closes a DataPoint every PollRate milliseconds from the bytes counted since the previous
 * sample. Callers add to BytesTransferred and set BytesTransferredTotal and ExpectedBytes
 * themselves. The current rate is the last point's rate and the average spans all points. The text
 * methods combine these rates with the totals and an estimate of the time left. Stop only disables
 * the timer, and Reset clears points but not counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace BriraDor.Unity.Elements.Runtime.Transfers
{
    public class Statistics
    {
        private DataPoint currentDataPoint = new DataPoint();
        private List<DataPoint> _dataPoints = new List<DataPoint>();
        private Timer Timer;
        private DateTime DataPointLastCollectedDateTime;

        public DateTime EndDateTime;
        public DateTime StartDateTime;
        /// <summary>
        /// Bytes in the current interval, zeroed by Start and by each CreateDataPoint.
        /// </summary>
        public long BytesTransferred;
        /// <summary>
        /// Running total for the whole transfer, compared with ExpectedBytes to detect completion.
        /// </summary>
        public long BytesTransferredTotal;
        public long ExpectedBytes;
        public long PollRate = 1000; // one second

        /// <summary>
        /// With no data points, Average throws InvalidOperationException, unlike the Current
        /// methods, which return defaults.
        /// </summary>
        public long AverageTransferRate()
        {
            return (long)_dataPoints.Select(dataPoint => dataPoint.TransferRate.Bytes).Average();
        }
        public string AverageTransferRateAsString()
        {
            return new ByteSize((long)_dataPoints.Select(dataPoint => dataPoint.TransferRate.Bytes).Average()).PrettySize();
        }
        public string CurrentTransferRateAsString()
        {
            if (_dataPoints == null || _dataPoints.Count == 0) return "";
            return _dataPoints.Last().TransferRate.PrettySize();
        }
        public long CurrentTransferRate()
        {
            if (_dataPoints == null || _dataPoints.Count == 0) return 0;
            return _dataPoints.Last().TransferRate.Bytes;
        }

        public void AddDataPoint(DataPoint dataPoint)
        {
            _dataPoints.Add(dataPoint);
        }

        /// <summary>
        /// Each call starts sampling afresh: the interval counter and its start time are reset,
        /// and the timer of an earlier call is released, before the new timer runs.
        /// </summary>
        public void Start()
        {
            BytesTransferred = 0;
            DataPointLastCollectedDateTime = DateTime.Now;

            Timer?.Dispose();
            Timer = new Timer(PollRate);
            Timer.Elapsed += (sender, e) => CreateDataPoint();
            Timer.Enabled = true;
        }

        public void CreateDataPoint()
        {
            DataPoint dataPoint = new DataPoint
            {
                EndDateTime = DateTime.Now,
                StartDateTime = DataPointLastCollectedDateTime,
                BytesTransferred = Math.Max(0, BytesTransferred)
            };

            AddDataPoint(dataPoint);

            // Zeroes the counter and moves the interval start, so the next point measures only
            // what follows.
            BytesTransferred = 0;
            DataPointLastCollectedDateTime = dataPoint.EndDateTime;
        }

        /// <summary>
        /// Start must have run first, because the timer is only created there.
        /// </summary>
        public void Stop()
        {
            Timer.Enabled = false;
        }

        public void Reset()
        {
            _dataPoints.Clear();
        }

        public string PrettyFormattedDetails()
        {
            string transferred = new ByteSize(BytesTransferredTotal).PrettySize();
            string expected = new ByteSize(ExpectedBytes).PrettySize();

            // The completion check comes before the sample check, so equal totals, including 0 of
            // 0, report completion even without data points.
            if (BytesTransferredTotal == ExpectedBytes) return "Transfer completed.";
            if (_dataPoints == null || _dataPoints.Count == 0) return "Calculating transfer speed and time remaining...";

            return $"{CurrentTransferRateAsString()}/s [ {transferred} of {expected} ] {TimeRemaining()}";
        }

        public string PrettyFormattedDetailsMultipleLines()
        {
            string transferred = new ByteSize(BytesTransferredTotal).PrettySize();
            string expected = new ByteSize(ExpectedBytes).PrettySize();

            if (BytesTransferredTotal == ExpectedBytes) return "Transfer completed.";
            if (_dataPoints == null || _dataPoints.Count == 0) return "Calculating transfer speed and time remaining...";

            return CurrentTransferRateAsString() + "/s" + Environment.NewLine +
                   transferred + " of " + expected + Environment.NewLine +
                   TimeRemaining();
        }

        public string TimeRemaining()
        {
            long bytesPerSecond = CurrentTransferRate();

            if (bytesPerSecond == 0) return "Unknown time remaining";

            // The division is on longs, so fractions of a second drop. For example, 5,000,000
            // bytes left at 2,000,000 B/s gives 2 seconds.
            var timeRemaining = TimeSpan.FromSeconds((double) ((ExpectedBytes - BytesTransferredTotal) / bytesPerSecond));
            return TimeSpanToReadableString(timeRemaining) + " remaining";
        }

        public string TimeSpanToReadableString(TimeSpan timeSpan)
        {
            // Each day, hour, minute and second part appears only when nonzero. For example, 1 day
            // and 5 minutes gives "1 day, 5 minutes, " before trimming.
            string output = $"{(timeSpan.Duration().Days > 0 ? string.Format("{0:0} day{1}, ", timeSpan.Days, timeSpan.Days == 1 ? string.Empty : "s") : string.Empty)}{(timeSpan.Duration().Hours > 0 ? string.Format("{0:0} hour{1}, ", timeSpan.Hours, timeSpan.Hours == 1 ? string.Empty : "s") : string.Empty)}{(timeSpan.Duration().Minutes > 0 ? string.Format("{0:0} minute{1}, ", timeSpan.Minutes, timeSpan.Minutes == 1 ? string.Empty : "s") : string.Empty)}{(timeSpan.Duration().Seconds > 0 ? string.Format("{0:0} second{1}", timeSpan.Seconds, timeSpan.Seconds == 1 ? string.Empty : "s") : string.Empty)}";

            if (output.EndsWith(", ")) output = output.Substring(0, output.Length - 2);

            // A zero span would otherwise return an empty string.
            if (string.IsNullOrEmpty(output)) output = "0 seconds";

            return output;
        }
    }
    
}
