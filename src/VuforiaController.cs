/*
 * Wraps Vuforia setup and per-collection tracking. Initialize registers a start callback that
 * grabs the object tracker, sets continuous autofocus and raises VuforiaInitilized;
 * LoadDataSetToMemory and SwitchCamera do nothing until then. LoadDataSetToMemory loads one
 * dataset per effect of a collection and attaches handlers to the new trackables.
 * UnloadDataSetFromMemory later stops those handlers and destroys the datasets.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Vuforia;

public class VuforiaController
{
    public Action VuforiaInitilized;
    public ObjectTracker ObjectTracker
    {
        get { return _objectTracker; }
    }

    private ObjectTracker _objectTracker;
    private string _pathLocalData = Application.persistentDataPath;
    public ReadOnlyCollection<TrackableEventHandler> trackables;
    private AppModel _appModel;
    private bool _isInitialized;
    
    public void Initialize()
    {
        VuforiaBehaviour.Instance.RegisterVuforiaStartedCallback(() => 
        {
            _objectTracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
            _isInitialized = true;
            OnVuforiaInitilized();
        });
        
        // The app model is read right away, while the tracker arrives only in the callback.
        _appModel = AppController.Instance.AppModel;
    }

    public void Release()
    {
        _objectTracker = null;
        _appModel = null;
        trackables = null;
    }
    
    public void LoadDataSetToMemory(CollectionData collection)
    {
        if(_objectTracker == null) return;
        
        // Only effects with a matching collection_id are loaded; with no match, the tracker is
        // still stopped and restarted and trackables becomes an empty list.
        List<EffectData> effects = _appModel.Effects.Values.Where(x => x.collection_id == collection.id).ToList();

        var trackableObjects = new List<TrackableEventHandler>();
        _objectTracker.Stop();
        foreach (var effect in effects)
        {
            var dataSet = _objectTracker.CreateDataSet();
            // For collection 3 and effect 7 this is
            // <persistentDataPath>/collections/3/7/dataset0.xml, loaded as an absolute path while
            // the tracker is stopped.
            string xmPath = _pathLocalData + "/collections/" + collection.id + "/" + effect.id + "/dataset0.xml";
            if (dataSet.Load (xmPath,VuforiaUnity.StorageType.STORAGE_ABSOLUTE)) {
                IEnumerable<TrackableBehaviour> tbs = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
                foreach(TrackableBehaviour tb in tbs)
                {
                    // Only behaviours still carrying this default name are claimed, and renaming
                    // each one to the effect id keeps later passes of the effect loop from
                    // claiming it again.
                    if (tb.name == "New Game Object") {
                        tb.gameObject.name = effect.id.ToString();
                        var trackableObject = tb.gameObject.AddComponent<TrackableEventHandler>();
                        tb.gameObject.AddComponent<TurnOffBehaviour>();
                        trackableObjects.Add(trackableObject);
                    }
                }

            } 
            // Activation runs whether or not Load returned true.
            _objectTracker.ActivateDataSet (dataSet);
        }
        // Replaces, rather than extends, any list from an earlier load.
        trackables = new ReadOnlyCollection<TrackableEventHandler>(trackableObjects);
        _objectTracker.Start();
    }

    public void UnloadDataSetFromMemory()
    {
        // Returns early when nothing was loaded since the last unload, so calling this twice does
        // not destroy the datasets twice.
        if (trackables == null) return;

        foreach (var trackableEventHandler in trackables)
        {
            trackableEventHandler.StopTrackableEventHandler();
        }

        // Extended tracking is stopped on every image target the state manager knows, not just
        // those from the loaded collection.
        IEnumerable<TrackableBehaviour> tbs = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
        
        foreach(var tb in  tbs)
        {
            var imageTarget = tb as ImageTargetBehaviour;
            if (imageTarget != null)
            {
                imageTarget.ImageTarget.StopExtendedTracking();
            }
        }
        trackables = null;
        _objectTracker.DestroyAllDataSets(false);
    }

    public void SwitchTracking(bool value)
    {
        // Needs the tracker from the start callback; it is null before Vuforia starts and after
        // Release.
        if (value)
        {
            _objectTracker.Start();
        }
        else
        {
            _objectTracker.Stop();
        }
    }

    private void OnVuforiaInitilized()
    {
        if (VuforiaInitilized != null)
            VuforiaInitilized();
    }
    
    public void SwitchCamera(CameraDevice.CameraDirection cameraDirection)
    {
        if (!_isInitialized) return;
        
        // The camera is fully stopped and deinitialised before it reopens in the new direction.
        // The background config changes while the camera is down: it is mirrored for the front
        // camera and not for the back one.
        CameraDevice.Instance.Stop ();
        CameraDevice.Instance.Deinit ();
        CameraDevice.Instance.Init (cameraDirection);
        VuforiaRenderer.VideoBGCfgData config = VuforiaRenderer.Instance.GetVideoBackgroundConfig();
        config.reflection = cameraDirection == CameraDevice.CameraDirection.CAMERA_FRONT ? VuforiaRenderer.VideoBackgroundReflection.ON : VuforiaRenderer.VideoBackgroundReflection.OFF;
        VuforiaRenderer.Instance.SetVideoBackgroundConfig(config);
        CameraDevice.Instance.Start ();
        // Focus mode is set again after the restart, and the direction the camera device reports
        // is stored on the Vuforia behaviour.
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        VuforiaBehaviour.Instance.currentCameraDirection = CameraDevice.Instance.GetCameraDirection(); 
    }
}
