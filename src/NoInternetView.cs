/*
 * Error screen that only lets the user quit the application; showing and hiding both go through a
 * FaderRootController on the object or its children when one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoInternetView : AbstractUIView
{
    public override void Init(object[] p) { }

    public override void Show()
    {
        this.gameObject.SetActive(true);

        FaderRootController fader = this.GetComponent<FaderRootController>();
        // Looks on this object first, then in its children.
        if(fader == null)
            fader = this.GetComponentInChildren<FaderRootController>();

        if(fader == null)
            return;

        fader.Show(null);
    }

    public override void Hide()
    {
        FaderRootController fader = this.GetComponent<FaderRootController>();

        if(fader == null)
            fader = this.GetComponentInChildren<FaderRootController>();

        if(fader == null){
            // Without a fader the view is deactivated at once; otherwise it is deactivated after
            // the fade-out.
            OnHided();
            return;
        }

        fader.Hide(OnHided);
    }

    void OnHided(){
        this.gameObject.SetActive(false);
    }

    public override void UpdateView(){ }

    public void OnClickOK(){
        Application.Quit();
    }
}
