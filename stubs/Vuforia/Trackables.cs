// Stand-in for Vuforia's trackable behaviours: image targets whose status the host sets, told to registered handlers.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class Trackable
    {
        public string Name { get; internal set; }
    }

    public class ImageTarget : Trackable
    {
        public bool StopExtendedTracking()
        {
            return true;
        }
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status
        {
            NOT_FOUND = -1,
            NO_POSE = 0,
            LIMITED = 1,
            DETECTED = 2,
            TRACKED = 3,
            EXTENDED_TRACKED = 4
        }

        readonly List<ITrackableEventHandler> mHandlers = new List<ITrackableEventHandler>();
        internal Trackable mTrackable;
        internal DataSet mDataSet;
        Status mStatus = Status.NO_POSE;

        public Status CurrentStatus
        {
            get { return mStatus; }
        }

        public Trackable Trackable
        {
            get { return mTrackable; }
        }

        public string TrackableName
        {
            get { return mTrackable != null ? mTrackable.Name : null; }
        }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (handler != null && !mHandlers.Contains(handler))
            {
                mHandlers.Add(handler);
            }
        }

        public bool UnregisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            return mHandlers.Remove(handler);
        }

        // Stand-in only (host command): the camera now sees the target with this status. Accepted only while the
        // object tracker runs and the target's dataset is active; handlers hear of actual changes.
        public bool SetStatus(Status newStatus)
        {
            var tracker = ObjectTracker.Current;
            if (this == null || tracker == null || !tracker.IsActive || !tracker.IsDataSetActive(mDataSet))
            {
                return false;
            }
            var previous = mStatus;
            if (previous == newStatus)
            {
                return true;
            }
            mStatus = newStatus;
            foreach (var handler in mHandlers.ToArray())
            {
                handler.OnTrackableStateChanged(previous, newStatus);
            }
            return true;
        }

        // Stand-in only (host command): a live behaviour whose trackable name or GameObject name is the given name.
        public static TrackableBehaviour Find(string name)
        {
            foreach (var behaviour in StateManager.LiveBehaviours())
            {
                if (behaviour.TrackableName == name || behaviour.gameObject.name == name)
                {
                    return behaviour;
                }
            }
            return null;
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour
    {
        public ImageTarget ImageTarget
        {
            get { return mTrackable as ImageTarget; }
        }
    }

    public class TurnOffBehaviour : MonoBehaviour
    {
    }
}
