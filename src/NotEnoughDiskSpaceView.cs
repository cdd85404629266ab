/*
 * Error screen that opens by plain activation, hides through a fader when one is found, and quits
 * the application when OK is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotEnoughDiskSpaceView : AbstractUIView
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

        // If no fader exists on the object or its children, the view is deactivated immediately.
        if(fader == null){
            OnHided();
            return;
        }

        fader.Hide(OnHided);
    }

    void OnHided(){
        this.gameObject.SetActive(false);
    }

    public override void UpdateView(){ }

    public void OnOkClick(){
        Application.Quit();
    }
}
