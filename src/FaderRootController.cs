/*
 * Scales a root object in when enabled and out when disabled, and drives every
 * FaderChildController beneath it with the same root duration so the children stagger against the
 * root. Each Show or Hide first kills the root's running tweens. The optional callback runs when
 * the root's own scale tween completes.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class FaderRootController : MonoBehaviour {
    
    private enum FadeType
    {
        Scale
    }

    bool isInAnimation = false;
    
    [SerializeField]
    private Ease _easeAppearFunc = Ease.OutBounce;
    [SerializeField]
    private Ease _easeDisAppearFunc = Ease.InBounce;

    [SerializeField]
    private float _appearDuration = 0.8f;
    [SerializeField]
    private float _childAppearDuration = 0.6f;


    void OnEnable()
    {
        Show();
    }

    void OnDisable()
    {
        Hide();
    }


    public void Show(Action onShowCallback = null)
    {
        Debug.Log("FaderRootController Show");

        transform.DOKill();

        transform.localScale = Vector3.zero;
        
        // Children are looked up on each call, so ones added at runtime are included; this
        // overload skips inactive children.
        FaderChildController[] childrenObjects = gameObject.GetComponentsInChildren<FaderChildController>();

        foreach (FaderChildController child in childrenObjects)
        {
            child.Show(_appearDuration, _childAppearDuration);
        }
        
        transform.DOScale(Vector3.one, _appearDuration).SetEase(_easeAppearFunc).OnComplete(() =>
        {
            Debug.Log("in callback");
            if (onShowCallback != null)
                onShowCallback();
        });
    }

    public void Hide(Action onHidedCallback = null)
    {
        if (!isInAnimation)
        {
            isInAnimation = true;
            transform.DOKill();

            FaderChildController[] childrenObjects = gameObject.GetComponentsInChildren<FaderChildController>();

            foreach (FaderChildController child in childrenObjects)
            {
                child.Hide(_appearDuration, _childAppearDuration);
            }

            Debug.Log("after foreach");
            isInAnimation = false;
            // The root waits the child duration before shrinking. With the defaults, the children
            // finish by 1.24 s and the root by 1.4 s, so the root disappears last.
            transform.DOScale(Vector3.zero, _appearDuration).SetEase(_easeDisAppearFunc).SetDelay(_childAppearDuration).OnComplete(() =>
            {
                Debug.Log("in callback");
                if(onHidedCallback != null)
                    onHidedCallback();
            });
        }
        else
        {
            Debug.Log("fader root controller HIDE, isInAnimation is " + isInAnimation);
        }
       
    }

    public void HideFromInspector()
    {
        // The callback deactivates the object only after the shrink finishes.
        Hide(() =>
        {
            Debug.Log("turning off gameobject " + gameObject.name);
            transform.gameObject.SetActive(false);
        });
    }

}
