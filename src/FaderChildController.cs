/*
 * Scales one child in and out with a delay that is a fraction of its root's animation, so children
 * pop in after the root starts and shrink away near the end of a hide.
 */
using UnityEngine;
using DG.Tweening;

public class FaderChildController : MonoBehaviour {

    [SerializeField]
    private Ease _easeAppearFunc = Ease.OutBounce;
    [SerializeField]
    private Ease _easeDisAppearFunc = Ease.InBounce;

    [SerializeField]
    [Range(0.0f, 1.0f)]
    [Tooltip("Appear (disappear) delay relatively to a root appear duration, where 1 - is full duration of animation. On Hide use opposite order (1 - Appear_Delay)")]
    private float _appearDelay = 0.2f;
    
    public void Show(float rootAppearDuration, float appearDuration)
    {
        transform.DOKill();

        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, appearDuration).SetDelay(rootAppearDuration * _appearDelay).SetEase(_easeAppearFunc);
    }

    public void Hide(float rootDisappearDuration, float disappearDuration)
    {
        transform.DOKill();
        // With a root duration of 0.8 and a delay of 0.2, showing waits 0.16 s and hiding waits
        // 0.64 s.
        transform.DOScale(Vector3.zero, disappearDuration).SetDelay(rootDisappearDuration * (1.0f - _appearDelay)).SetEase(_easeDisAppearFunc);
    }
}
