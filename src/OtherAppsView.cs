/*
 * Screen listing other apps: each button's name is read as a number that selects a store address
 * to open, and hiding fades out through a FaderRootController when one is present.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherAppsView : AbstractUIView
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

    public void OnClickApp(GameObject appButton){
        // Button names must be integer text; a non-numeric name throws here.
        int appIndex = int.Parse(appButton.name);

        string link = GetLinkByIndex(appIndex);

        OpenLink(link);

        print(appButton.name + " " + link);
    }

    void OpenLink(string link){
        Application.OpenURL(link);
    }

    string GetLinkByIndex(int index)
    {
        switch (index)
        {
            // Indices 0 to 3 each open one app page; any other index falls through to the
            // developer page.
            case 0: return "https://play.google.com/store/apps/details?id=com.examplestudio.app1";
            case 1: return "https://play.google.com/store/apps/details?id=com.examplestudio.app2";
            case 2: return "https://play.google.com/store/apps/details?id=com.examplestudio.app3";
            case 3: return "https://play.google.com/store/apps/details?id=com.examplestudio.app4";
            default:
                return "https://play.google.com/store/apps/developer?id=Example+Studio";
        }
    }
}
