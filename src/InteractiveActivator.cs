/*
 * Drives a tappable animated object. While the animator's first layer plays the clip named "Take
 * 002", a Pulsation component runs and a shared hint panel is shown. A tap in that state plays the
 * next sound, fires the next Action trigger and hides the hint. SetEffectTrack lets outside
 * tracking changes set the hint as well.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractiveActivator : MonoBehaviour
{
    public Animator animator;
    public GameObject target;
    public AudioSource audioSource;
    public List<string> animations;
    public List<AudioClip> audioClips;
    public int _currentAnimationIndex;
    Pulsation _pulsation;
    Animation animation;
    PanelInteractiveHint _panelHint;
    /// <summary>
    /// Last hint state sent to the panel, so Update calls the panel only when the state changes.
    /// </summary>
    bool _isHintVisible;
    bool _isObjectTracked;
    
    private void Awake()
    {
        _currentAnimationIndex = 0;
        animation = target.GetComponent<Animation>();
        _pulsation = GetComponent<Pulsation>();
        audioSource = GetComponent<AudioSource>();
        _panelHint = FindObjectOfType<PanelInteractiveHint>();
    }

    private void Update()
    {
        if (animator.GetCurrentAnimatorClipInfo(0).Length > 0 && animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Take 002")
        {
            _pulsation.enabled = true;
            if (_isHintVisible)
                return;
            SetPanelHintVisible(true);
            _isHintVisible = true;
        }
        else
        {
            _pulsation.enabled = false;
            if (!_isHintVisible)
                return;
            _isHintVisible = false;
            SetPanelHintVisible(false);
        }
    }
    
    private void OnMouseDown()
    {
        if (animator.GetCurrentAnimatorClipInfo(0).Length > 0 && animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Take 002")
        {
            // Plays the clip at the current index, then fires the trigger one higher. With three
            // animations, index 0 plays clip 0 and sets "Action1", while index 2 sets "Action3"
            // and then wraps to 0. audioClips therefore needs at least as many entries as
            // animations.
            audioSource.PlayOneShot(audioClips[_currentAnimationIndex]);
            _currentAnimationIndex++;
            animator.SetTrigger("Action" + _currentAnimationIndex);
            if (_currentAnimationIndex > animations.Count - 1)
            {
                _currentAnimationIndex = 0;
            }
            SetPanelHintVisible(false);
            _isHintVisible = false;
        }
    }

    void SetPanelHintVisible(bool isVisible)
    {
        _panelHint.SetPanelVisible(isVisible); 
    }

    public void SetEffectTrack(bool isTracked)
    {
        _isObjectTracked = isTracked;
        SetPanelHintVisible(_isObjectTracked ? true : false);
        _isHintVisible = _isObjectTracked;
    }

    private void OnDisable()
    {
        SetPanelHintVisible(false);
    }
}
