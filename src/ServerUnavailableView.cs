/*
 * Error screen shown by plain activation and hidden through a FaderRootController on itself or a
 * child, or immediately when none is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerUnavailableView : AbstractUIView
{
    public override void Init(object[] p){ }

    public override void Show()
    {
        this.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        FaderRootController fader = this.GetComponent<FaderRootController>();
        if(fader == null)
            fader = this.GetComponentInChildren<FaderRootController>();

        // With no fader the view is deactivated straight away.
        if(fader == null)
        {
            OnHided();
            return;
        }

        fader.Hide(OnHided);
    }

    void OnHided(){
        this.gameObject.SetActive(false);
    }

    public override void UpdateView(){ }
}
