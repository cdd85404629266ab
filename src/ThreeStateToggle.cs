/*
 * Swaps an Image between two sprites with a shrink-and-grow pulse whenever SetState changes the
 * state.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Three state toggle button.
/// </summary>
[RequireComponent(typeof(Image))]
public class ThreeStateToggle : MonoBehaviour
{
    Image _toggleImage;

    /// <summary>
    /// The first state picture.
    /// </summary>
    [SerializeField]
	Sprite _enableTexture;
	/// <summary>
	/// The second state picture.
	/// </summary>
	[SerializeField]
	Sprite _disableTexture;

    /// <summary>
    /// Starts as Disable, the enum's first value, unless set in the inspector, so SetState(Disable)
    /// on a fresh toggle changes nothing.
    /// </summary>
    public State _currentState;

	void Awake()
	{
        _toggleImage = GetComponent<Image>();
	}

    public void SetState(State targetState)
    {
        if(targetState != _currentState)
        {
            _currentState = targetState;

            Sprite targetSprite;

            switch(_currentState)
            {
                case State.Disable:
                    targetSprite = _disableTexture;
                break;
                case State.Enable:
                // Third has no sprite of its own and shows the enable sprite.
                default:
                    targetSprite = _enableTexture;
                    break;
            }

            Sequence effectSequence = DOTween.Sequence();
            // The sprite changes only when the 0.4 s pulse ends, so the image keeps its old sprite
            // through the shrink and grow.
            effectSequence.Append(transform.DOScale(Vector3.one * 0.5f, 0.2f))
            .Append(transform.DOScale(Vector3.one, 0.2f))
            .OnComplete(() =>
            {
                _toggleImage.sprite = targetSprite;
            }).Play();
        }
    }

    #region Enums
    /// <summary>
    /// Enum representing different states of the toggle.
    /// </summary>
    public enum State
    {
        Disable,
        Enable,
        Third
    } 
    #endregion
}
