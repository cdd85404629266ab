/*
 * Acts as the scene-wide singleton that owns the app model, data loader and AR tracking
 * controller, and switches between the collection list, settings, info and play-mode screens.
 * Awake builds those objects, subscribes to the loader's progress and failure events and to push
 * registration, then starts loading. When the loader reports the update finished, the collection
 * list is initialised with a callback that hides the loader and marks start-up complete, and
 * in-app billing is started. A purchase keeps the pending collection and callback in fields until
 * the store event arrives, and bought products are recorded in PlayerPrefs under their product id.
 * Full-screen views call HideAll first, and entering or leaving play mode also switches tracking
 * and background music.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using Prime31;
using BestHTTP;
using UnityEngine.UI;
using Vuforia;

public class AppController : MonoBehaviour
{
    /// <summary>
    /// Limits the review dialog to one showing per instance; the persisted "reviewed" key is
    /// checked separately to cover later runs.
    /// </summary>
    bool isReviewDialogShowed = false;

    private static AppController _instance;
    private DataLoader _dataLoader;
    private VuforiaController _vuforiaController;
    private AppModel _appModel;

    [Space(20)]
    [SerializeField]
    private ScreenShotController _screenShotController;
    [SerializeField]
    [Space(20)]
    private Transform _transformCanvas;
    [SerializeField]
    private CollectionListView _collectionListView;
    [SerializeField]
    private AbstractUIView _settingsView;
    [SerializeField]
    private AbstractUIView _infoView;
    [SerializeField]
    private AbstractUIView _playModeView;
    [SerializeField]
    private AbstractUIView _presentWindowView;
    [SerializeField]
    private LoaderView _loaderView;
    [SerializeField]
    private GameObject _cameraPermissionPopup;
    /// <summary>
    /// Set only when CollectionFromPlayMode creates the review dialog and null until then, which
    /// IsOtherWindowsOpened allows for.
    /// </summary>
    private AppReviewView _appReviewView;
    /// <summary>
    /// Becomes true inside the collection list's init callback, after the loader view has been
    /// hidden.
    /// </summary>
    private bool _allInitializationsCompleted;
    private bool _isAborted;
    /// <summary>
    /// _purchaseCollection and _onPurchaseSuccess hold a single pending purchase; a new
    /// PurchaseCollection call overwrites both, and the purchase event clears both.
    /// </summary>
    private CollectionData _purchaseCollection;
    private Action _onPurchaseSuccess;
    [SerializeField]
    private AdService _adService;

    #region OTHER_PUBLIC_METHODS
	public static readonly string API_TOKEN = "YOUR_API_TOKEN";
	public static readonly string APP_VERSION =  "1.0";
	public static readonly string ANDROID_SENDER_ID = "YOUR_ANDROID_SENDER_ID";

    public static AppController Instance
    {
        get { return _instance; }
        private set { _instance = value; }
    }

    public DataLoader DataLoader
    {
        get { return _dataLoader; }
    }

    public VuforiaController VuforiaController
    {
        get { return _vuforiaController; }
    }

    public AppModel AppModel
    {
        get { return _appModel; }
    }

    public Transform TransformCanvas
    {
        get { return _transformCanvas; }
    }

    public AdService AdService
    {
        get { return _adService; }
    }

    /// <summary>
    /// A second controller returns at once, leaving the first as Instance and its own fields null,
    /// which its OnDestroy checks. Loader events are subscribed before Initialize, so events raised
    /// while initialising reach the handlers; the camera-permission request is started last.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            return;
        }

        Instance = this;
        _appModel = new AppModel();
        _dataLoader = new DataLoader();
        _vuforiaController = new VuforiaController();

        _dataLoader.UpdatingFinished += DataLoader_UpdatingFinished;
        _dataLoader.DataDownloading += DataLoader_DataDownloading;
        _dataLoader.DownloadingAborted += DataLoader_DownloadingAborted;
        _dataLoader.ServerUnavailable += DataLoader_ServerUnvailable;
        _dataLoader.NotEnoughDiskSpace += DataLoader_NotEnougDiskSpace;

        // The token from a successful registration is posted to the backend by SendToken.
        GoogleCloudMessagingManager.registrationSucceededEvent += RemoteRegistrationSucceededEvent;
        GoogleCloudMessaging.register(ANDROID_SENDER_ID);

        _dataLoader.Initialize();
        _vuforiaController.Initialize();
        _playModeView.Init(null);
        CheckCameraPermission();
    }

    void OnDestroy()
    {
        // A later instance returned early from Awake and subscribed nothing.
        if (_dataLoader == null)
            return;

        GoogleCloudMessagingManager.registrationSucceededEvent -= RemoteRegistrationSucceededEvent;
        // Billing handlers are removed even if InAppPurchaseInitialization never ran; removing a
        // delegate that was never added has no effect.
        GoogleIABManager.purchaseSucceededEvent -= GoogleIABManager_PurchaseSucceeded;
        GoogleIABManager.queryInventorySucceededEvent -= GoogleIABManager_QueryInventorySucceeded;
        _dataLoader.UpdatingFinished -= DataLoader_UpdatingFinished;
        _dataLoader.DataDownloading -= DataLoader_DataDownloading;
        _dataLoader.DownloadingAborted -= DataLoader_DownloadingAborted;
        _dataLoader.ServerUnavailable -= DataLoader_ServerUnvailable;
        _dataLoader.NotEnoughDiskSpace -= DataLoader_NotEnougDiskSpace;

        _dataLoader.Release();
        _vuforiaController.Release();
        _vuforiaController = null;
        _dataLoader = null;
        _appModel = null;
    }

    /// <summary>
    /// Returning from play mode restarts the music and shows the list. The review dialog is offered
    /// only when the "reviewed" key is absent, at least one effect load has run to its end, and the
    /// dialog has not yet been shown by this instance.
    /// </summary>
    public void CollectionFromPlayMode()
    {
        SoundManager.instance.PlayBackgroundMusic (eSounds.Music, 1f);
        CollectionList();

        if (!PlayerPrefs.HasKey("reviewed") && TrackableEventHandler.FirstRevivalCompleted && !isReviewDialogShowed)
        {
            isReviewDialogShowed = true;
            _appReviewView = (AppReviewView)DialogFactory.CreateAppReview(_collectionListView.transform);
        }
    }

    /// <summary>
    /// Checks only the overlay windows (info, present, review), not the screens HideAll manages.
    /// Each view is null-checked first because the review view does not exist until it is created.
    /// </summary>
    public bool IsOtherWindowsOpened()
    {
        if (_infoView != null && _infoView.gameObject != null && _infoView.gameObject.activeSelf)
        {
            return true;
        }
        else if (_presentWindowView != null && _presentWindowView.gameObject != null && _presentWindowView.gameObject.activeSelf)
        {
            return true;
        }
        else if (_appReviewView != null && _appReviewView.gameObject != null && _appReviewView.gameObject.activeSelf)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Tracking is switched off before the dataset is unloaded from memory.
    /// </summary>
    public void CollectionList()
    {
        HideAll();

        _vuforiaController.SwitchTracking(false);
        _collectionListView.Show();

        this.VuforiaController.UnloadDataSetFromMemory();
    }

    /// <summary>
    /// Does nothing if settings are already active, so a repeated tap does not hide and re-show
    /// every screen.
    /// </summary>
    public void Settings()
    {
        
        if (!_settingsView.isActiveAndEnabled)
        {
            HideAll();
            _settingsView.Show();

            Debug.Log("SETTINGS SHOWN!");
        }
    }

    /// <summary>
    /// Info and Present open over the current screen without HideAll, which is why
    /// IsOtherWindowsOpened looks for them.
    /// </summary>
    public void Info()
    {
        _infoView.Show();
    }

    public void Present()
    {
        _presentWindowView.Show();
    }

    /// <summary>
    /// Counterpart of CollectionList: hides every screen, turns tracking on and stops the
    /// background music.
    /// </summary>
    public void PlayMode()
    {
        HideAll();
        _vuforiaController.SwitchTracking(true);
        _playModeView.Show();
        
        SoundManager.instance.StopBackgroundMusic (1f);
        
    }

    public List<EffectData> GetEffectsByCollectionId(int id)
    {
        return _appModel.GetEffectsByCollectionId(id);
    }

    public List<CollectionData> GetCollectionsList()
    {
        return _appModel.GetCollectionsList();
    }

    public void Flashlight()
    {
    }

    public void Photo()
    {
        _screenShotController.TakeScreenShot();
    }

    public void Replay()
    {

    }

    /// <summary>
    /// Any direction other than front, including the default, switches to the front camera; front
    /// switches to back.
    /// </summary>
    public void SwitchCamera()
    {
        if (CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT)
        {
            _vuforiaController.SwitchCamera(CameraDevice.CameraDirection.CAMERA_BACK);
        }
        else
        {
            _vuforiaController.SwitchCamera(CameraDevice.CameraDirection.CAMERA_FRONT);
        }
    }

    public void Sound()
    {

    }

    public void Music()
    {

    }

    public void Credits()
    {

    }

    public void ClearCache()
    {
        
    }

	/// <summary>
	/// Hides only the four main screens; the present window, loader and dialogs keep their state.
	/// </summary>
	public void HideAll ()
	{
		_collectionListView.Hide();
		_settingsView.Hide();
		_infoView.Hide();
		_playModeView.Hide();
	}

    public void PurchaseCollection(CollectionData data, Action onSuccess)
    {
        // The store answers through GoogleIABManager; onSuccess runs only for this product.
        _purchaseCollection = data;
        _onPurchaseSuccess = onSuccess;
        GoogleIAB.purchaseProduct(data.product);
    }

    /// <summary>
    /// Queries the store only for collections that require buying; the answer arrives in
    /// GoogleIABManager_QueryInventorySucceeded.
    /// </summary>
    public void RestorePurchases()
    {
        GoogleIAB.queryInventory(_appModel.Collections.Values.Where(x => x.isBoughtRequired).Select(x => x.product).ToArray());
    }

    public void MirrorVideoBackground()
    {
		// Switches the reflection the way VuforiaController.SwitchCamera sets it.
		VuforiaRenderer.VideoBGCfgData config = VuforiaRenderer.Instance.GetVideoBackgroundConfig();
		// ON becomes OFF, and any other value becomes ON.
		config.reflection = config.reflection == VuforiaRenderer.VideoBackgroundReflection.ON ? VuforiaRenderer.VideoBackgroundReflection.OFF : VuforiaRenderer.VideoBackgroundReflection.ON;
		VuforiaRenderer.Instance.SetVideoBackgroundConfig(config);
    }

    #endregion // OTHER_PUBLIC_METHODS

    /// <summary>
    /// Runs after the data update finishes; the handlers are attached before init so store events
    /// raised during initialisation are caught.
    /// </summary>
    private void InAppPurchaseInitialization()
    {
        GoogleIABManager.purchaseSucceededEvent += GoogleIABManager_PurchaseSucceeded;
        GoogleIABManager.queryInventorySucceededEvent += GoogleIABManager_QueryInventorySucceeded;
        GoogleIAB.init(Config.ANDROID_PUBLIC_KEY);
    }

    void GoogleIABManager_PurchaseSucceeded(GooglePurchase purchase)
    {
        // Recorded as CollectionView and CollectionData read it: "true" under the product id.
        PlayerPrefs.SetString(purchase.productId, "true");
        // The callback fires only when the bought product matches the pending collection. The
        // pending state is cleared either way, so a later event for the same product does not fire
        // it again.
        if (_purchaseCollection != null && _purchaseCollection.product == purchase.productId && _onPurchaseSuccess != null)
        {
            _onPurchaseSuccess();
        }
        _purchaseCollection = null;
        _onPurchaseSuccess = null;
    }

    /// <summary>
    /// Each owned product is marked bought, and no product is ever unmarked, so one missing from
    /// the list keeps its earlier flag. The list is redrawn afterwards.
    /// </summary>
    void GoogleIABManager_QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        foreach (GooglePurchase purchase in purchases)
        {
            PlayerPrefs.SetString(purchase.productId, "true");
        }
        _collectionListView.RefreshCollectionsView();
    }

	/// <summary>
	/// Billing is initialised immediately and does not wait for the list's init callback to run.
	/// </summary>
	void DataLoader_UpdatingFinished ()
	{
		Action callbackAction = () =>
		{

			_collectionListView.Show();
			_loaderView.Hide();
			_settingsView.Init(null);
            _allInitializationsCompleted = true;
		};
		_collectionListView.Init(callbackAction);
        
        InAppPurchaseInitialization();
    }

    void RemoteRegistrationSucceededEvent(string token)
    {
        SendToken(token);
    }

    /// <summary>
    /// Posts the push token as a form with the device type, app id, upper-cased current language
    /// and API token. It gives up after 25 seconds and only logs the status code.
    /// </summary>
    void SendToken(string token)
    {
        HTTPRequest request = new HTTPRequest(new Uri("https://backend.example/api/v1/devices/create"), HTTPMethods.Post, (HTTPRequest req, HTTPResponse response) =>
            {
                // No response comes when the request fails, times out or is aborted.
                if (response != null)
                    Debug.Log(response.StatusCode);
            });
		request.AddField("device[token]", token);
        request.AddField("device[device_type]", "android");
        request.AddField("device[application_id]", Config.APP_ID.ToString());
        request.AddField("device[lang]", Language.CurrentLanguage().ToString().ToUpper());
        request.AddField("api_token", Config.API_TOKEN);
        request.Timeout = TimeSpan.FromSeconds(25);
        request.Send();
    }
    
    #region PRIVATE_METHODS

    private void CheckLanguage()
    {

    }

    #endregion PRIVATE_METHODS

    #region MONOBEHAVIOUR_METHODS
    /// <summary>
    /// Progress is passed unchanged to the loader view, and its loading text is made visible.
    /// </summary>
    void DataLoader_DataDownloading(float progress)
    {
        _loaderView.SetLoadingProgress(progress);
        _loaderView.SetLoadingTextVisible(true);
    }

    /// <summary>
    /// Aborts every pending HTTP request and shows the no-connection dialog. The loader's onAborted
    /// callback goes to the dialog only when no collections are known yet; when collections are
    /// already available the dialog gets null.
    /// </summary>
    void DataLoader_DownloadingAborted(Action onAborted)
    {
        HTTPManager.AbortAllRequests(true);
        string message = "title.internet.problems";
        AbstractUIView view = DialogFactory.CreateNotificationNoInternetConnection(TransformCanvas);
        if (view != null)
        {
            view.Init(_appModel.GetCollectionsList().Count > 0 ? (Action)null : onAborted, message);
            view.Show();
        }
        _collectionListView.RefreshCollectionsView();
    }

    /// <summary>
    /// The loader is hidden before the dialog is shown, then all requests are aborted; no callback
    /// is passed.
    /// </summary>
    void DataLoader_ServerUnvailable() {
        AbstractUIView view = DialogFactory.CreateServerUnavailable(TransformCanvas);
        _loaderView.Hide();
        view.Show();
        HTTPManager.AbortAllRequests(true);
    }

    /// <summary>
    /// Same sequence as the server-unavailable case, using the disk-space dialog.
    /// </summary>
    void DataLoader_NotEnougDiskSpace()
    {
        AbstractUIView view = DialogFactory.CreateNotEnoughDiskSpace(TransformCanvas);
        _loaderView.Hide();
        view.Show();
        HTTPManager.AbortAllRequests(true);
    }
    #endregion // MONOBEHAVIOUR_METHODS

    #region PRIVATE_METHODS
    void RestartCamera(CameraDevice.CameraDirection newDir, bool mirror)
    {
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        CameraDevice.Instance.Init(newDir);
        CameraDevice.Instance.Start();
    }

    public void CheckCameraPermission()
    {
        StartCoroutine(CameraPermissionCourotine());
    }

    /// <summary>
    /// Waits for the webcam authorisation request to finish, then shows the permission popup only
    /// if access was refused.
    /// </summary>
    IEnumerator CameraPermissionCourotine()
    {
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
        if (!Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            _cameraPermissionPopup.SetActive(true);
        }
    }
    #endregion // PRIVATE_METHODS
}
