/*
 * A MonoBehaviour that samples the position and forward direction of a tracked Transform every
 * frame while recording, building up a heatmap. Initialize must be called first; it fixes the
 * session ID, metadata, tracked object and scene version. StartRecording then opens a new Series,
 * and PauseRecording, ContinueRecording and StopRecording move between states. Every status change
 * goes through SetStatus, which raises StatusChanged. End closes any open series and packs all
 * series into a Heatmap for APIQueue to upload. If no recording was ever started, End discards the
 * session instead.
 */
using System;
using BriraDor.Unity.Elements.Runtime.Heatmaps.Data;
using UnityEngine;

namespace BriraDor.Unity.Elements.Runtime.Heatmaps
{
    /// <summary>
    /// Carries both the old and the new status, so listeners can react to specific transitions.
    /// </summary>
    public class StatusChangedArgs : EventArgs
    {
        public SessionStatus PreviousStatus;
        public SessionStatus Status;
    }

    public class Session : MonoBehaviour
    {
        private SessionStatus _previousStatus = SessionStatus.Uninitialized;
        private SessionStatus _status = SessionStatus.Uninitialized;
        
        /// <summary>
        /// Time totals kept by Update. Only _secondsRecorded goes into the heatmap, as
        /// MeteredSeconds.
        /// </summary>
        private float _secondsRecorded;
        private float _secondsPaused;
        private float _secondsIdle;
        private float _secondsLifetime;

        private string sceneID;
        private String _sceneVersion;
        private Series _series;
        private DataPointMetaData _dataPointMetaData;

        private DateTime _beganAt;
        /// <summary>
        /// Every series of this session, in the order they were started. It stays null until
        /// Initialize succeeds.
        /// </summary>
        private System.Collections.Generic.List<Series> Series;
        private MetaData _metaData;

        private String _sessionId;

        public event EventHandler<StatusChangedArgs> StatusChanged;

        public Transform TrackedObject;

        public MetaData MetaData
        {
            get { return _metaData; }
        }

        public SessionStatus Status
        {
            get { return _status; }
        }

        public string SessionId
        {
            get { return _sessionId; }
        }

        private void Update()
        {
            // Counts every frame, whatever the status.
            _secondsLifetime += Time.deltaTime;

            // Only a Recording status passes this check. In that state, each frame adds its delta
            // time and records one datapoint.
            if (_status == SessionStatus.Recording)
            {
                switch (_status)
                {
                    case SessionStatus.Ended:
                        break;
                    case SessionStatus.Uninitialized:
                        break;
                    case SessionStatus.Initialized:
                        _secondsIdle += Time.deltaTime;
                        break;
                    case SessionStatus.Paused:
                        _secondsPaused += Time.deltaTime;
                        break;
                    case SessionStatus.Recording:
                        _secondsRecorded += Time.deltaTime;
                        RecordDataPoint();
                        break;
                    case SessionStatus.Stopped:
                        _secondsIdle += Time.deltaTime;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public void Initialize(MetaData metaData, string sessionId, Transform trackedObject, string sceneVersion)
        {
            if (_status != SessionStatus.Uninitialized)
            {
                Debug.LogWarning("Session has already been initialized. Create a new session if you wish to change the configuration.");
                return;
            }
            if (metaData == null)
            {
                Debug.LogWarning("Session MetaData must not be null");
            }
            if (sessionId == null)
            {
                Debug.LogWarning("sessionId parameter must not be null.");
            }
            if (trackedObject == null)
            {
                Debug.LogWarning("trackedObject parameter must not be null.");
            }
            // The checks above only log. This check is the one that rejects the call, and it also
            // rejects an empty session ID. The status stays Uninitialized, so Initialize can be
            // called again.
            if (string.IsNullOrEmpty(sessionId) || trackedObject == null || metaData == null)
            {
                Debug.LogWarning("SessionID  Or Tracked Object must not be null");
                return;
            }

            // Local clock time. It becomes Heatmap.BeganAt.
            _beganAt = DateTime.Now;
            
            this.Series = new System.Collections.Generic.List<Series>();
            
            _sceneVersion = sceneVersion;
            
            _sessionId = sessionId;
            _metaData = metaData;
            TrackedObject = trackedObject;

            SetStatus(SessionStatus.Initialized);
        }

        public void End()
        {
            if (_status == SessionStatus.Ended)
            {
                Debug.LogWarning("Session has already ended. Create a new session if you wish to record more data.");
                return;
            }

            // Closes the open series. StopRecording stamps EndedAt on a recording series. A paused
            // series is stamped directly, because StopRecording refuses the Paused status.
            if (_status == SessionStatus.Recording)
                StopRecording();
            else if (_status == SessionStatus.Paused)
                _series.EndedAt = DateTime.Now;

            // Ending without any StartRecording, or without Initialize, discards the session
            // without queuing anything.
            if (Series == null || Series.Count < 1)
            {
                Debug.LogWarning("No data has been recorded, discarding session..");
                SetStatus(SessionStatus.Ended);
                return;
            }

            // MeteredSeconds holds only the time spent recording. It is not EndedAt minus BeganAt,
            // because paused time is excluded.
            var datum = new Heatmap
            {
                SessionId = _sessionId,
                BeganAt = _beganAt,
                EndedAt = DateTime.Now,
                MeteredSeconds = _secondsRecorded,
                MetaData = _metaData,
                Series = Series
            };

            // The status becomes Ended before queuing, so a second End call only logs.
            // APIQueue.Add is not awaited, so saving and upload continue after End returns.
            SetStatus(SessionStatus.Ended);
            APIQueue.Add(datum);
        }

        public void StartRecording(string sceneId, DataPointMetaData dataPointMetaData)
        {
            if (_status == SessionStatus.Uninitialized)
            {
                Debug.LogWarning("Session must be initialized before recording can be started.");
                return;
            }

            // Only Initialized and Stopped get past these checks. Each start adds a new series, so
            // stopping and starting again gives a heatmap with several series.
            if (_status == SessionStatus.Paused)
            {
                Debug.LogWarning("Recording is currently paused, use ContinueRecording if you intend to resume recording.");
                return;
            }

            if (_status == SessionStatus.Recording)
            {
                Debug.LogWarning("Currently recording, call StopRecording() first if you intend to start a new recording.");
                return;
            }

            if (_status == SessionStatus.Ended)
            {
                Debug.LogWarning("Session has already ended.");
                return;
            }

            // A null argument is replaced and stored in _dataPointMetaData. It is not written into
            // the series or the datapoints.
            if (dataPointMetaData == null)
                dataPointMetaData = new DataPointMetaData();

            sceneID = sceneId;
            _dataPointMetaData = dataPointMetaData;
            _series = new Series
            {
                SceneID = sceneID,
                SceneVersion = _sceneVersion,
                BeganAt = DateTime.Now,
                DataPoints = new System.Collections.Generic.List<DataPoint>()
            };
            
            // The series is added at once, so End keeps the session even if no frame was recorded.
            Series.Add(_series);

            SetStatus(SessionStatus.Recording);
        }

        public void PauseRecording()
        {
            if (_status != SessionStatus.Recording)
            {
                Debug.LogWarning("Not currently recording.");
                return;
            }
            
            SetStatus(SessionStatus.Paused);
        }

        public void StopRecording()
        {
            if (_status != SessionStatus.Recording)
            {
                Debug.LogWarning("Not currently recording.");
                return;
            }
            
            if (_series != null && !_series.Equals(null))
                _series.EndedAt = DateTime.Now;

            SetStatus(SessionStatus.Stopped);
        }

        /// <summary>
        /// Resumes appending to the same _series. Pausing therefore never splits a series the way
        /// stop and start does.
        /// </summary>
        public void ContinueRecording()
        {
            if (_status != SessionStatus.Paused)
            {
                Debug.LogWarning("Not currently paused.");
                return;
            }

            SetStatus(SessionStatus.Recording);
        }

        private void RecordDataPoint()
        {
            // Copies the values into new objects, so later movement of the object leaves stored
            // samples unchanged.
            var position = new Position(TrackedObject.position);
            var direction = new Direction(TrackedObject.forward);

            var datapoint = new DataPoint
            {
                OccuredAt = DateTime.Now,
                position = position,
                direction = direction
            };

            _series.DataPoints.Add(datapoint);
        }

        /// <summary>
        /// Every status change goes through here. StatusChanged handlers run synchronously, before
        /// the calling method continues.
        /// </summary>
        private void SetStatus(SessionStatus sessionStatus)
        {
            _previousStatus = _status;
            _status = sessionStatus;
            
            StatusChanged?.Invoke(this, new StatusChangedArgs{ PreviousStatus = _previousStatus, Status = _status});
        }
    }
}
