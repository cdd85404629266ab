// Stand-in for Vuforia's tracker manager, object tracker, datasets and state manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum StorageType
        {
            STORAGE_ABSOLUTE
        }
    }

    // Stand-in only: clears every Vuforia singleton, for tests.
    public static class VuforiaStandIn
    {
        public static void Reset()
        {
            CameraDevice.Reset();
            VuforiaRenderer.Reset();
            ObjectTracker.Current = null;
            TrackerManager.Reset();
            VuforiaBehaviour.ResetInstance();
        }
    }

    public class TrackerManager
    {
        static TrackerManager sInstance;
        readonly StateManager mStateManager = new StateManager();

        public static TrackerManager Instance
        {
            get { return sInstance ?? (sInstance = new TrackerManager()); }
        }

        public T GetTracker<T>() where T : class
        {
            // Any T gets the one object tracker, created on first call; Vuforia gives null until
            // InitTracker has run.
            return (ObjectTracker.Current ?? (ObjectTracker.Current = new ObjectTracker())) as T;
        }

        public StateManager GetStateManager()
        {
            return mStateManager;
        }

        internal static void Reset()
        {
            sInstance = null;
        }
    }

    public class ObjectTracker
    {
        internal static ObjectTracker Current;
        internal readonly List<DataSet> mDataSets = new List<DataSet>();
        readonly List<DataSet> mActive = new List<DataSet>();

        internal ObjectTracker()
        {
        }

        public bool IsActive { get; private set; }

        public bool Start()
        {
            IsActive = true;
            return true;
        }

        public void Stop()
        {
            IsActive = false;
        }

        public DataSet CreateDataSet()
        {
            var dataSet = new DataSet();
            mDataSets.Add(dataSet);
            return dataSet;
        }

        public bool ActivateDataSet(DataSet dataSet)
        {
            if (dataSet == null || !mDataSets.Contains(dataSet))
            {
                return false;
            }
            if (!mActive.Contains(dataSet))
            {
                mActive.Add(dataSet);
            }
            return true;
        }

        // The targets' GameObjects stay but are no longer tracked.
        public void DestroyAllDataSets(bool destroyTrackables)
        {
            foreach (var dataSet in mDataSets)
            {
                foreach (var behaviour in dataSet.mBehaviours)
                {
                    if (behaviour != null)
                    {
                        behaviour.mDataSet = null;
                    }
                }
                dataSet.mBehaviours.Clear();
            }
            mDataSets.Clear();
            mActive.Clear();
        }

        internal bool IsDataSetActive(DataSet dataSet)
        {
            return dataSet != null && mActive.Contains(dataSet);
        }
    }

    public class DataSet
    {
        internal readonly List<TrackableBehaviour> mBehaviours = new List<TrackableBehaviour>();

        internal DataSet()
        {
        }

        // Reads a dataset0.xml and creates one "New Game Object" with an ImageTargetBehaviour per ImageTarget.
        public bool Load(string path, VuforiaUnity.StorageType storageType)
        {
            List<string> names;
            try
            {
                if (!File.Exists(path))
                {
                    return false;
                }
                names = XDocument.Load(path).Descendants("ImageTarget")
                    .Select(e => (string)e.Attribute("name"))
                    .Where(n => !string.IsNullOrEmpty(n))
                    .ToList();
            }
            catch (Exception)
            {
                return false;
            }
            if (names.Count == 0)
            {
                return false;
            }
            foreach (var name in names)
            {
                var go = new GameObject("New Game Object");
                var behaviour = go.AddComponent<ImageTargetBehaviour>();
                behaviour.mTrackable = new ImageTarget { Name = name };
                behaviour.mDataSet = this;
                mBehaviours.Add(behaviour);
            }
            return true;
        }
    }

    public class StateManager
    {
        internal StateManager()
        {
        }

        public IEnumerable<TrackableBehaviour> GetTrackableBehaviours()
        {
            return LiveBehaviours();
        }

        public void DestroyTrackableBehavioursForTrackable(Trackable trackable, bool destroyGameObjects)
        {
            foreach (var behaviour in LiveBehaviours())
            {
                if (behaviour.Trackable != trackable)
                {
                    continue;
                }
                behaviour.mDataSet.mBehaviours.Remove(behaviour);
                behaviour.mDataSet = null;
                // The GameObject is destroyed even when destroyGameObjects is false; Vuforia then
                // removes only the behaviour.
                UnityEngine.Object.Destroy(behaviour.gameObject);
            }
        }

        // A snapshot, so callers may change the scene while going through it.
        internal static List<TrackableBehaviour> LiveBehaviours()
        {
            var result = new List<TrackableBehaviour>();
            if (ObjectTracker.Current != null)
            {
                foreach (var dataSet in ObjectTracker.Current.mDataSets)
                {
                    result.AddRange(dataSet.mBehaviours.Where(b => b != null));
                }
            }
            return result;
        }
    }
}
