/*
 * Attached to each image target, it loads the target's effect from an asset bundle when the target
 * is first tracked and shows or hides it as tracking changes. The effect data is looked up by the
 * GameObject's name parsed as an integer. A static field remembers the last tracked handler, so a
 * newly found target destroys the previous target's effect. With useMagnetAndZoom, a lost effect
 * is moved onto the AR camera and animated back onto the target when found again. Otherwise its
 * renderers and colliders are toggled, and Update destroys it after timeToRemove seconds of
 * NOT_FOUND status.
 */
using System.Collections;
using System.IO;
using DG.Tweening;
using UnityEngine;
using Vuforia;

public class TrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
    #region PRIVATE_MEMBERS

    private EffectData _effectData;    
    private TrackableBehaviour _mTrackableBehaviour;    
    private GameObject _objectEffect;
    private GameObject Region_Capture_Unity;
    public GameObject cube;

    public bool useMagnetAndZoom;
    [HideInInspector]
    public static bool magnetActive;
    private GameObject ARCamera;
    /// <summary>
    /// Static, so once any effect load has finished it stays true for the rest of the run, even if
    /// the bundle file was missing.
    /// </summary>
    static bool _firstRevivalCompleted;

    #endregion // PRIVATE_MEMBERS

    #region PUBLIC_MEMBERS

    public GameObject ObjectEffect
    {
        get { return _objectEffect; }
        private set { _objectEffect = value; }
    }

    public static bool FirstRevivalCompleted
    {
        get { return _firstRevivalCompleted; }
        private set { _firstRevivalCompleted = value; }
    }

    #endregion // PUBLIC_MEMBERS

    public void Init()
    {

    }

    void OnDestroy()
    {
        magnetActive = false;
        DestroyEffect();
    }

    #region MONOBEHAVIOUR_METHODS

    void Start()
    {
        _mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (_mTrackableBehaviour)
        {
            _mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }

        // The GameObject name must be an integer effect id present in Effects, or the parse or
        // lookup throws.
        _effectData = AppController.Instance.AppModel.Effects[int.Parse(this.gameObject.name)];
        _timer = timeToRemove;
    }

    private void Awake()
    {
        // Awake runs before Start registers this handler, so the camera is found before any
        // tracking callback arrives.
        ARCamera = VuforiaBehaviour.Instance.gameObject.GetComponentInChildren<Camera>().gameObject;
        Debug.Log("ARCamera == null " + (ARCamera == null));
    }

    public void StopTrackableEventHandler()
    {
        if (_mTrackableBehaviour)
        {
            _mTrackableBehaviour.UnregisterTrackableEventHandler(this);
        }

        TrackerManager.Instance.GetStateManager().DestroyTrackableBehavioursForTrackable(_mTrackableBehaviour.Trackable, true);
        Destroy(_mTrackableBehaviour);
    }

    #endregion // MONOBEHAVIOUR_METHODS

    #region PUBLIC_METHODS
    /// <summary>
    /// Shared by all targets: the handler whose target most recently reached TRACKED.
    /// </summary>
    static TrackableEventHandler trackableEventHandler = null;

    /// <summary>
    /// Any status other than TRACKED or EXTENDED_TRACKED hides an existing effect; with no effect
    /// loaded, nothing happens.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        _status = newStatus;

        if (newStatus == TrackableBehaviour.Status.TRACKED)
        {
            // The previous target's load coroutine is stopped along with its effect, so a load
            // that is still running cannot attach an effect after the switch.
            if (trackableEventHandler != null && trackableEventHandler != this)
            {
                trackableEventHandler.StopAllCoroutines();
                trackableEventHandler.DestroyEffect();
            }
            
            PlayModeView.Instance.OnTrackingFound();

            // A missing effect is loaded, and any load already running on this target is
            // restarted; an existing effect is shown again.
            if (_objectEffect == null)
            {
                StopAllCoroutines();
                StartCoroutine(LoadEffect());
            }
            else
            {
                OnTrackingFound();
            }

            trackableEventHandler = this;
        }
        else if (_objectEffect != null && _status != TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingLost();
        }
    }

    #endregion // PUBLIC_METHODS

    #region PRIVATE_METHODS

    private IEnumerator LoadEffect()
    {
        // A child effect uses its parent's folder. For example, parent "12" in collection 3 gives
        // collections/3/12/assets/assets; with no parent, the effect's own id is used.
        string effectID = string.IsNullOrEmpty(_effectData.parent) ? _effectData.id.ToString() : _effectData.parent;
        string path = Application.persistentDataPath + "/collections/" + _effectData.collection_id + "/" + effectID
            + "/assets/"
            + "assets";
        PlayModeView.Instance.OnEffectStartLoading();
        // If the bundle file is missing, no effect is created, but the load still counts as
        // completed.
        if (File.Exists(path))
        {
            WWW www = new WWW("file:" + path);
            www.threadPriority = ThreadPriority.High;

            yield return www;
            if (www != null && string.IsNullOrEmpty(www.error))
            {
                // Created under this target, so the effect's OnEnable (MagnetAndZoomActivator) finds this handler.
                GameObject go = Instantiate(www.assetBundle.mainAsset, Vector3.zero, Quaternion.identity, transform) as GameObject;
                go.transform.SetParent(transform);
                _objectEffect = go;
                OnTrackingFound();
                // Unload(false) frees the bundle but keeps the instantiated effect and the assets
                // it uses.
                www.assetBundle.Unload(false);
                PlayModeView.Instance.OnEffectLoaded();
            }
            www.Dispose();
        }
        FirstRevivalCompleted = true;
    }
    
    float _timer;
    public float timeToRemove = 5;
    TrackableBehaviour.Status _status;
    
    /// <summary>
    /// Counts down only in NOT_FOUND status, with an effect present and magnet mode off. For
    /// example, with timeToRemove 5 the effect is destroyed 5 seconds after loss and the timer
    /// reset. Re-tracking does not reset the timer, so a second loss continues from the time left.
    /// </summary>
    void Update()
    {
        if (_status != TrackableBehaviour.Status.NOT_FOUND) { return; }
        if(_objectEffect == null) { return; }

        if (!useMagnetAndZoom)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                DestroyEffect();
                PlayModeView.Instance.OnTrackingLost();
                _timer = timeToRemove;
            }
        }
    }

    /// <summary>
    /// Magnet mode moves the effect back under the target and tweens it to local origin and zero
    /// rotation over one second. Otherwise every renderer and collider is re-enabled, including
    /// those on inactive children.
    /// </summary>
    private void OnTrackingFound()
    {
        if (useMagnetAndZoom)
        {
            magnetActive = false;

            Debug.Log("ON TRACKING FOUND");
    
            // Stops this effect's unfinished camera move, so it does not fight the return move.
            _objectEffect.transform.DOKill();

            _objectEffect.transform.parent = this.gameObject.transform;

            _objectEffect.transform.DOLocalMove(new Vector3(0, 0, 0), 1f);
            _objectEffect.transform.DOLocalRotate(Vector3.zero, 1f);
        }
        else
        {
            var renderers = _objectEffect.GetComponentsInChildren<Renderer>(true);
            var colliders = _objectEffect.GetComponentsInChildren<Collider>(true);

            foreach (var component in renderers)
            {
                component.enabled = true;
            }

            foreach (var component in colliders)
            {
                component.enabled = true;
            }
        }
    }

    /// <summary>
    /// Handles a missing effect; the unused-asset unload runs on every call.
    /// </summary>
    public void DestroyEffect()
    {
        Resources.UnloadUnusedAssets();
        if(_objectEffect != null)
            Destroy(_objectEffect);
    }

    private void OnTrackingLost()
    {
        if (useMagnetAndZoom)
        {
            Debug.Log("ON TRACKING LOST");
            _objectEffect.transform.DOKill();
            _objectEffect.transform.SetParent(ARCamera.gameObject.transform);
            // Parks the effect at (0, -20, 2000) in camera space, in front of the camera, over one
            // second.
            _objectEffect.transform.DOLocalMove(new Vector3(0, -20f, 2000), 1f);
            _objectEffect.transform.DOLocalRotate(new Vector3(0, 0, 0), 1f);
            magnetActive = true;
        }
        else
        {
            var renderers = _objectEffect.GetComponentsInChildren<Renderer>(true);
            var colliders = _objectEffect.GetComponentsInChildren<Collider>(true);

            foreach (var component in renderers)
            {
                component.enabled = false;
            }

            foreach (var component in colliders)
            {
                component.enabled = false;
            }
        }
    }

    #endregion // PRIVATE_METHODS
}
