/*
 * Settings screen that syncs the music and sound toggles with SoundManager, opens the language,
 * support and cache dialogs, and clears downloaded effect content. Clearing first measures the
 * cached folders, then deletes them, resets the collection and effect flags, and floats the freed
 * size up from the clear button as a brief label. Hiding fades out through a fader when one is
 * present and then deactivates the view after a further second.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingsView : AbstractUIView
{
    
    [SerializeField] private ToggleButtonView musicToggle;
    [SerializeField] private ToggleButtonView soundToggle;
    [SerializeField] private AbstractUIView languageView;	
    [SerializeField] private AbstractUIView supportView;	
    [SerializeField] private AbstractUIView clearCacheDialog;

    public Text cachaSizeTextLabel;
    public Button clearCacheButton;
    

    private Color alphaWhite = new Color(1, 1, 1, 0);
    
    private void OnEnable()
    {
        Debug.Log("---------------------");
        
        // Any nonzero volume reads as on, so both the toggle state and the Toggle's isOn mirror
        // the saved volumes each time the view opens.
        musicToggle.Value = Convert.ToBoolean(SoundManager.instance.MusicVolume);
        musicToggle.GetComponent<Toggle>().isOn = Convert.ToBoolean(SoundManager.instance.MusicVolume);
        soundToggle.Value = Convert.ToBoolean(SoundManager.instance.SfxVolume);
        soundToggle.GetComponent<Toggle>().isOn = Convert.ToBoolean(SoundManager.instance.SfxVolume);
    }

    public override void Init(object[] p = null)
    {
       // Init must run before OnLanguage so the language view is set up.
       languageView.Init(null);
    }

    public override void Show()
    {
        this.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        Debug.Log("---- settings Hide");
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
		// The coroutine starts only while the object is active in the hierarchy; otherwise nothing
		// is deactivated.
		if( gameObject.activeInHierarchy ) {
			StartCoroutine ( DelayedHide() ) ;
		}
	}

	IEnumerator DelayedHide (){
		yield return new WaitForSeconds(1);
		gameObject.SetActive(false);
	}

    public override void UpdateView(){ }

    public void OnRestorePurchase(){
        AppController.Instance.RestorePurchases();
    }

    public void OnSoundSwitch(bool value){
        // The music setting is reapplied from its toggle before the sound setting is.
        OnMusicSwitch(value);

        Debug.Log("--------------------1111-");

        
        // Volumes come from each Toggle's isOn, not from the value argument: on becomes 1 and off
        // becomes 0.
        SoundManager.instance.SfxVolume = Convert.ToSingle(soundToggle.GetComponent<Toggle>().isOn);
        soundToggle.GetComponent<ToggleButtonView>().Value = soundToggle.GetComponent<Toggle>().isOn;
    }

    public void OnMusicSwitch(bool value){
        
        SoundManager.instance.MusicVolume = Convert.ToSingle(musicToggle.GetComponent<Toggle>().isOn);
        musicToggle.GetComponent<ToggleButtonView>().Value = musicToggle.GetComponent<Toggle>().isOn;
    }

	public void OnLanguage() {
		languageView.Show();
	}

	public void OnSupport() {
		supportView.Show();
	}

	public void OnClearCache() {
        clearCacheDialog.Show();
    }

	public void OnYesClearCache() {
        // Every running tween is stopped without completing before the files are removed.
        DOTween.KillAll(false);
		ClearCache();
    }

    public void ClearCache()
    {
        var collectionsList = AppController.Instance.GetCollectionsList();

        // The size is read before deletion, so the label shows how much is being freed.
        cachaSizeTextLabel.text = CalculateCacheSize() + "Mb";

        foreach(var collection in collectionsList)
        {
            collection.isValid = false;

            var effects = AppController.Instance.GetEffectsByCollectionId(collection.id);

            foreach (var effect in effects)
            {
                effect.isDownloaded = false;
                // Each effect lives at the collections path under collection id, then effect id;
                // its folder is deleted recursively when present.
                if (System.IO.Directory.Exists(Config.COLLECTIONS_PATH + "/" + collection.id + "/" + effect.id))
                {
                    System.IO.Directory.Delete(Config.COLLECTIONS_PATH + "/" + collection.id + "/" + effect.id, true);
                }
            }

            // Collections are marked invalid and their downloaded index is reset to -1 even when
            // no folder existed.
            collection.SetDownloadedIndex(-1);
            
        }
        cachaSizeTextLabel.gameObject.SetActive(true);
        StartCoroutine(ShowHintOnText());
    }

    private IEnumerator ShowHintOnText()
    {
        yield return new WaitForSeconds(1.5f);

        // Killing earlier tweens keeps repeated clears from stacking animations on the label.
        cachaSizeTextLabel.DOKill();
        cachaSizeTextLabel.transform.DOKill();

        cachaSizeTextLabel.transform.position = clearCacheButton.gameObject.transform.position;
        cachaSizeTextLabel.color = alphaWhite;

        Sequence sequenceAlpha = DOTween.Sequence();

        sequenceAlpha
            .Append(cachaSizeTextLabel.DOColor(Color.white, 0.5f))
            .Append(cachaSizeTextLabel.DOColor(alphaWhite, 0.5f));

        // While fading in, the label moves up 0.5 units over 0.5 s; the label is hidden when the
        // fade-out ends.
        float offset = 0.5f;
        
        Sequence sequence2Move = DOTween.Sequence();

        sequence2Move
            .Append(cachaSizeTextLabel.transform
                .DOBlendableMoveBy(new Vector2(0, offset), 0.5f));

        sequenceAlpha.OnComplete(()=>
        {
            cachaSizeTextLabel.gameObject.SetActive(false);
        });
        
        sequenceAlpha.Play();
        sequence2Move.Play();
    }

    float CalculateCacheSize()
    {
        Debug.Log("AAAAAAAAAAAAAAAA");
        decimal Mb = 0; // in kb
        Debug.Log(Mb);
        var collections = AppController.Instance.GetCollectionsList();
        Debug.Log("collections !=null " + (collections != null));
        foreach (var collection in collections)
        {
            Debug.Log("foreach");
            var effects = AppController.Instance.GetEffectsByCollectionId(collection.id);

            foreach (var effect in effects)
            {
                if (System.IO.Directory.Exists(Config.COLLECTIONS_PATH + "/" + collection.id + "/" + effect.id))
                {
                    // Sums in decimal across every existing effect folder of every collection.
                    Mb += (decimal)new System.IO.DirectoryInfo(Config.COLLECTIONS_PATH + "/" + collection.id + "/" + effect.id).DirectorySize();
                    Debug.Log(effect.name_en + " " + Mb + "kb");
                }
            }
            Debug.Log(collection.Name + " out of " + collections.Count + " TOTAL: " + Mb + "kb");
        }

        // Divided by 1024 and rounded to two places, so a total of 3584 gives 3.5.
        return (float)Math.Round(Mb / 1024, 2);
    }
}
