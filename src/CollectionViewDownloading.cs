/*
 * Shows download progress as a bar and percentage that trail the real progress frame by frame.
 * Callers Initialize with two callbacks, feed increments through UpdateProgress, and call
 * StartSmartProgressBar so that Update starts moving the shown value toward the real one. Once
 * real progress passes 0.9, the download callback fires and the bar speeds up. When the shown
 * value reaches 1, the view hides and the animation callback fires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectionViewDownloading : MonoBehaviour
{
    [SerializeField]
    private Image _imageProgressFill;
    [SerializeField]
    private Text _textProgress;

    private float _currentProgress;

    private float progressSpeed = 0.001f;

    private bool _smartProgressIsFinished = false;
    private Action _onCompletedAnimation;
    private Action _onCompletedDownload;

    private float _currentProgressInView;

    private bool _isCompletedDownload;


    public void SetVisible(bool isVisible)
    {
        gameObject.SetActive(isVisible);
    }

    public void Initialize(Action onCompletedAnimation, Action onCompletedDownload)
    {
        _onCompletedAnimation = onCompletedAnimation;
        _onCompletedDownload = onCompletedDownload;

        //reset
        _currentProgress = 0f;
        _currentProgressInView = 0f;
        _isCompletedDownload = false;
        progressSpeed = 0.001f;
        _imageProgressFill.fillAmount = 0f;
    }

    public void UpdateProgress(float amount)
    {
        _currentProgress += amount;

        if (_currentProgress > 0.9f && !_isCompletedDownload)
        {
            // Quadrupling lets the bar catch up: 0.001 per frame becomes 0.004, so covering 0.9 of
            // the bar drops from 900 frames to 225.
            progressSpeed *= 4;
            _isCompletedDownload = true;

            if (_onCompletedDownload != null)
                _onCompletedDownload();
        }
    }

    public void StartSmartProgressBar()
    {
        _smartProgressIsFinished = true;
    }


    void Update()
    {
        if (!_smartProgressIsFinished)
            return;

        _currentProgressInView = Mathf.MoveTowards(_currentProgressInView, _currentProgress, progressSpeed);

        if (_currentProgressInView >= 1)
        {
            SetVisible(false);
      
            if (_onCompletedAnimation != null)
            {
                _smartProgressIsFinished = false;
                _onCompletedAnimation();
            }
        }

        _textProgress.text = (int)(_currentProgressInView * 100) + "%";
        _imageProgressFill.fillAmount = _currentProgressInView;
    }
}
