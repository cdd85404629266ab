/*
 * Play-mode screen over the AR camera: toggles the torch and front or back camera, records video
 * with a blinking indicator and running timer, shows a flash hint after a period without the
 * torch, and reacts to marker tracking being found or lost. The first instance to wake becomes the
 * static Instance. Init must run before hiding or camera switching, because it supplies the
 * Vuforia controller those paths use. Update drives both the hint countdown and the recording
 * timer every frame.
 */
using Vuforia;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class PlayModeView : AbstractUIView
{
    [SerializeField] private RectTransform _replayButton;
    [SerializeField] private RectTransform _switchCamerasButton;

    [SerializeField]
    Image _menuBackground;

    [SerializeField]
    VideoController _videoController;

    [Space(10)]
    [SerializeField]
    Button recordingButton;
    [SerializeField]
    Text recordingTimeText;
    [SerializeField]
    Image recordingIndicator;

    [SerializeField]
    FaderRootController flashHintPopup;
    /// <summary>
    /// Remaining countdown before the flash hint appears; refilled from flashHintTimer on enable.
    /// </summary>
    float secondsToFlashHint;
    /// <summary>
    /// Once true, the hint is never shown again; nothing here resets it.
    /// </summary>
    bool flashHintShown = false;
    bool isFlashHintShowing = false;
    [SerializeField]
    private float flashHintTimer = 30;
    [SerializeField]
    private GameObject ocularHintHelper;

    /// <summary>
    /// Control of Particle Systems
    /// </summary>
    [SerializeField]
    private GameObject spinnerPS;
    [SerializeField]
    private RectTransform markerFoundTxt;

    [SerializeField]
    private ThreeStateToggle _flashStateToggle;

    private static PlayModeView _instance;
    public static PlayModeView Instance
    {
        get { return _instance; }
        private set { _instance = value; }
    }
   

    bool _isFlashEnable = false;
    
    VuforiaController _vuforiaController;

    public AudioSource trackableLockedAudiosource;

    public override void Init(object[] p)
    {
        _vuforiaController = AppController.Instance.VuforiaController;
    }

    void Awake()
    {
        // A later instance leaves the existing one in place.
        if (Instance != null)
            return;

        Instance = this;
        
        secondsToFlashHint = flashHintTimer;
    }

    public override void Show()
    {

        _menuBackground.gameObject.SetActive(false);
        gameObject.SetActive(true);

        ocularHintHelper.SetActive(true);

    }

    public override void Hide()
    {
        FaderRootController fader = this.GetComponent<FaderRootController>();

        if(fader == null)
            fader = this.GetComponentInChildren<FaderRootController>();

        // Recording stops before fading, so capture ends on either path.
        StopVideoRecording();

        if(fader == null)
        {
            OnHided();
            return;
        }

        fader.Hide(OnHided);
        
    }

    void OnHided()
    {
		// Skips the reset if the view is already inactive.
		if (!gameObject.activeSelf)
			return;

		// Leaving play mode turns the torch off and restores the back camera.
		CameraDevice.Instance.SetFlashTorchMode(false);

        if(CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT)
        {
            _vuforiaController.SwitchCamera(CameraDevice.CameraDirection.CAMERA_BACK);
        }

        // The menu background starts fully transparent and fades to opaque over 0.5 s.
        _menuBackground.color = new Color(1f, 1f, 1f, 0f);
        _menuBackground.gameObject.SetActive (true);

        _menuBackground.DOFade(1f, 0.5f);
        

        gameObject.SetActive(false);
        
    }

    public override void UpdateView()
    {
    }



    public void SwitchFlash()
    {
        // switch
        _isFlashEnable = !_isFlashEnable;


        // apply changes
        CameraDevice.Instance.SetFlashTorchMode(_isFlashEnable);

        // Only Enable and Disable are used here; the toggle's third state is never set.
        _flashStateToggle.SetState(_isFlashEnable ? ThreeStateToggle.State.Enable : ThreeStateToggle.State.Disable);
    }

    public void SwitchCamera()
    {
        if(CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT)
        {
            _vuforiaController.SwitchCamera(CameraDevice.CameraDirection.CAMERA_BACK);
        }
        else
        {
            _vuforiaController.SwitchCamera(CameraDevice.CameraDirection.CAMERA_FRONT);
        }
    }

    /// <summary>
    /// Restarts the particle system emission after lost&&found tracking. 
    /// </summary>
    public void RestartEffect()
    {
        // Skips when the trackable list is null or empty, and skips trackables without an effect.
        if (AppController.Instance.VuforiaController.trackables != null && AppController.Instance.VuforiaController.trackables.Count > 0)
        {
            foreach (var trackable in AppController.Instance.VuforiaController.trackables)
            {
                if (trackable.ObjectEffect != null)
                {
                    // Deactivating then reactivating each effect object starts it again from the
                    // beginning.
                    trackable.ObjectEffect.SetActive(false);
                    trackable.ObjectEffect.SetActive(true);
                }
            }
        }
    }
    public void MirrorVideo()
    {
        AppController.Instance.MirrorVideoBackground();

        // FastBeyond360 makes the 360° target spin a full turn instead of being treated as no
        // rotation.
        _replayButton.DORotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360);
    }

    public void OnVideoRecordingButtonPressed()
    {
        // The button squeezes to half size and back, 0.4 s in total, before recording toggles.
        var seq = DOTween.Sequence();
        seq.Append(recordingButton.transform.DOScale(Vector3.one * 0.5f, 0.2f));
        seq.Append(recordingButton.transform.DOScale(Vector3.one, 0.2f));

        seq.Play();

        if(isRecording)
        {
            StopVideoRecording();
        }
        else
        {
            StartVideoRecording();
        }
    }

    void StopVideoRecording()
    {
        if (isRecording)
        {
            isRecording = false;

            recordingTimeText.gameObject.SetActive (false);
            recordingTimeText.text = string.Empty;

            // Killing without completing stops the blink wherever it is, and the indicator then
            // fades out over 0.3 s.
            blinkingSequence.Kill(false);
            recordingIndicator.DOFade(0, 0.3f);

            _videoController.StopCapturing();
        }
    }

    void StartVideoRecording()
    {
        if (!isRecording)
        {
            isRecording = true;
            recordingDuration = 0;

            recordingTimeText.text = string.Empty;
            recordingTimeText.gameObject.SetActive(true);

            // A zero-length fade snaps the alpha to 0 so the fade-in always starts from
            // transparent.
            recordingIndicator.DOFade(0, 0);
            recordingIndicator.DOFade(1, 0.5f);

            blinkingSequence = DOTween.Sequence();
            // Each half-step waits 0.3 s and fades for 0.5 s, a 1.6 s blink that loops until
            // StopVideoRecording kills it.
            blinkingSequence
                .Append(recordingIndicator.DOFade(0, 0.5f).SetDelay(0.3f))
                .Append(recordingIndicator.DOFade(1, 0.5f).SetDelay(0.3f))
                .SetLoops(int.MaxValue);

            _videoController.StartCapturing();
        }
    }

    bool isRecording = false;
    float recordingDuration = 0;
    Sequence blinkingSequence;
    void Update()
    {
        if (!flashHintShown)
        {
            if (isFlashHintShowing)
            {
                // When the popup is closed elsewhere, the hint counts as shown and the countdown
                // stops for good.
                if (!flashHintPopup.gameObject.activeInHierarchy)
                {
                    flashHintShown = true;
                    isFlashHintShowing = false;
                }
            }
        }

        // The countdown runs only while the torch is off, the hint hasn't been seen, and the popup
        // isn't already up.
        if (!_isFlashEnable && !flashHintShown)
        {
            if (!isFlashHintShowing)
            {

                secondsToFlashHint -= Time.deltaTime;
                if (secondsToFlashHint <= 0)
                {
                    Debug.Log("flashHintShowing");
                    flashHintPopup.gameObject.SetActive(true);
                    isFlashHintShowing = true;
                }
            }
        }

        if (isRecording)
        {
            recordingDuration += Time.deltaTime;

            TimeSpan span = TimeSpan.FromSeconds(recordingDuration);
            // Milliseconds divided by 10 gives hundredths; 75.437 s displays as 00:01:15:43.
            string timerText = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", span.Hours, span.Minutes, span.Seconds, span.Milliseconds / 10);
            recordingTimeText.text = timerText;
            
        }
        
    }

    void OnEnable()
    {
        secondsToFlashHint = flashHintTimer;
    }

	public void OnEffectStartLoading()
	{
        // Plays through the static Instance rather than this component.
        Instance.trackableLockedAudiosource.Play();
	}

    public void OnEffectLoaded()
    {
        spinnerPS.SetActive(false);
        Debug.Log("spinnerPS.SetActive (false)");

        ocularHintHelper.SetActive(false);
    }

    public void OnTrackingFound()
    {
        // Finding a marker suppresses the flash hint permanently.
        flashHintShown = true;

        ocularHintHelper.GetComponent<Animator>().SetTrigger("MarkerFound");

        spinnerPS.SetActive(true);

        markerFoundTxt.gameObject.SetActive(true);
        // The text rises to world y 173.5 while fading out over 1 s, then snaps back to y 73.5,
        // turns opaque white again and is hidden.
        markerFoundTxt.DOMoveY(173.5f, 1f).Play();
        markerFoundTxt.GetComponent<Text>().DOBlendableColor(new Color(1f, 1f, 1f, 0f), 1f).OnComplete(() => 
        {
            markerFoundTxt.DOMoveY(73.5f, 0.1f);
            markerFoundTxt.GetComponent<Text>().color = Color.white;
            markerFoundTxt.gameObject.SetActive(false);
        }).Play();
        
        Debug.Log("spinnerPS.SetActive (true)");      
    }

    public void DelayFlashHintTimer()
    {
        if (!flashHintShown && isFlashHintShowing)
        {
            // The countdown is at or below zero here, so adding 3 brings the popup back about
            // three seconds later, for example -0.02 becomes 2.98.
            secondsToFlashHint += 3;
            flashHintPopup.gameObject.SetActive(false);
            isFlashHintShowing = false;
        }
    }

    public void OnTrackingLost()
    {
        spinnerPS.SetActive(false);
        Debug.Log("spinnerPS.SetActive (true)");

        // Losing the marker brings back the guidance helper that OnEffectLoaded hid.
        ocularHintHelper.SetActive(true);
    }
}
