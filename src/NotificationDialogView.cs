/*
 * Single-use dialog that pops its panel in, runs the caller's action when OK is pressed, then
 * fades out and destroys itself.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NotificationDialogView : AbstractUIView
{
    public GameObject panel;
    
    [SerializeField] private LocalizeUIText _localize;

    private Action _callBack;
    
    public override void Init(object[] p)
    {
        // p must hold an Action at index 0; a null or empty array, or a value of another type,
        // throws here.
        _callBack = (Action)p[0];
    }

    public override void Show()
    {
        // The panel starts at 70% size and scales to full over 0.2 s.
        panel.transform.localScale = Vector3.one * 0.7f;
        panel.transform.DOScale(Vector3.one, 0.2f);

        this.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        FaderRootController fader = this.GetComponent<FaderRootController>();

        if(fader == null)
            fader = this.GetComponentInChildren<FaderRootController>();

        if(fader == null){
            OnHided();
            return;
        }

        fader.Hide(OnHided);
    }

    void OnHided(){
        this.gameObject.SetActive(false);
        // The object is destroyed after hiding, so each dialog instance is shown only once.
        Destroy (gameObject);
    }


    public override void UpdateView(){ }

    public void OnOk()
    {
        if (_callBack != null)
        {
            // The callback runs before the fade-out starts.
            _callBack();
        }
            
        Hide();
    }
}
