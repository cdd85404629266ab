/*
 * Shows a loading screen whose bar, trailing shadow and percentage text follow a progress value
 * from 0 to 1, and plays a closing-then-opening diaphragm transition when hidden. Start records
 * the bar's designed full width and collapses it to zero, so SetLoadingProgress has to run after
 * Start to scale against that width. Hide is one-shot: the view and the diaphragm are destroyed
 * once the transition ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoaderView : AbstractUIView
{
    [SerializeField] private Text _textLoading;
    [SerializeField] private RectTransform _progressTransform;
    [SerializeField] private RectTransform _shadowTransform;
    [SerializeField] private GameObject _loadingProgressHolder;
    [SerializeField] private Image _diaphragm;

    /// <summary>
    /// The diaphragm tweens between this scale and 1.
    /// </summary>
    private float maxDiaphragmScale = 20;
    private float diaphragmTransitionDuration = 1.5f;
    private float _progressImageWidth;
    private bool _isLoadingTextVisible;

    private void Start()
    {
        // The designed width becomes the 100% reference before the bar is emptied.
        _progressImageWidth = _progressTransform.sizeDelta.x;

        _progressTransform.sizeDelta = new Vector2(0, _progressTransform.sizeDelta.y);

        _shadowTransform.gameObject.SetActive(false);
        _diaphragm.gameObject.SetActive(false);

        SoundManager.instance.PlayBackgroundMusic(eSounds.Music);
    }

    public void SetLoadingTextVisible(bool isVisible)
    {
        // Returns early when the state is unchanged, so repeated calls don't toggle the objects
        // again.
        if (_isLoadingTextVisible == isVisible)
            return;

        _isLoadingTextVisible = isVisible;

        _textLoading.gameObject.SetActive(_isLoadingTextVisible);

        _loadingProgressHolder.SetActive(_isLoadingTextVisible);
        _shadowTransform.gameObject.SetActive(true);
    }

    public void SetLoadingProgress(float progress)
    {
        // With a stored width of 300 and progress 0.42, the bar becomes 126 wide and the text
        // reads "%42".
        var progressImgWidthDelta = _progressImageWidth * progress;

        _progressTransform.sizeDelta = new Vector2(progressImgWidthDelta, _progressTransform.sizeDelta.y);

        // The shadow's x is the filled width plus the bar's own anchored x, which keeps it at the
        // bar's filled end.
        _shadowTransform.anchoredPosition = new Vector2(progressImgWidthDelta + _progressTransform.anchoredPosition.x, _shadowTransform.anchoredPosition.y);

        // The cast truncates, so 0.999 shows 99 rather than 100.
        var procentage = (int) (progress * 100);

        _textLoading.text = "%" + procentage;
    }

    private void SetViewVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }

    public override void Init(object[] p) { }

    public override void Show()
    {
        SetViewVisible(true);
    }

    public override void Hide()
    {
        _diaphragm.transform.localScale = Vector3.one * maxDiaphragmScale;
        _diaphragm.gameObject.SetActive(true);

        SoundManager.instance.PlaySingle(eSounds.ui_start);

        // Shrinks from 20 to 1 over 0.75 s, hides the view at that midpoint, then grows back to 20
        // over another 0.75 s before both objects are destroyed.
        _diaphragm.transform
            .DOScale(Vector3.one, diaphragmTransitionDuration / 2)
            .OnComplete(() => 
            {
                Debug.Log("Hide Loader");

                SetViewVisible(false);

                _diaphragm.transform
                    .DOScale(Vector3.one * maxDiaphragmScale, diaphragmTransitionDuration / 2)
                    .OnComplete(() => 
                    {
                        _diaphragm.gameObject.SetActive(false);

                        Destroy (_diaphragm.gameObject);
                        Destroy (gameObject);
                    });
            });

    }

 

    public override void UpdateView() { }
}
