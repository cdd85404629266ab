/*
 * A review prompt panel. Show pops the panel in from 70% scale over 0.2 s and activates the
 * object. OnYes opens the store listing, saves a "reviewed" value of 1 in PlayerPrefs and hides.
 * OnNo only hides. Hide fades out through a FaderRootController on this object or a child, or
 * deactivates at once when neither has one.
 */
using DG.Tweening;
using UnityEngine;

public class AppReviewView : AbstractUIView
{
	public GameObject panel;

	public AppReviewView()
	{
	}

	public void Awake()
	{
	}

	public override void Hide()
	{
		FaderRootController faderRootController = base.GetComponent<FaderRootController>();
		if (faderRootController == null)
		{
			faderRootController = base.GetComponentInChildren<FaderRootController>();
		}
		if (faderRootController == null)
		{
			this.OnHided();
			return;
		}
		faderRootController.Hide(this.OnHided);
	}

	public override void Init(object[] p)
	{
	}

	private void OnEnable()
	{
	}

	private void OnHided()
	{
		base.gameObject.SetActive(false);
	}

	public void OnNo()
	{
		this.Hide();
	}

	public void OnYes()
	{
		Application.OpenURL("market://details?id=org.example.arapp");
		PlayerPrefs.SetInt("reviewed", 1);
		this.Hide();
	}

	public override void Show()
	{
		this.panel.transform.localScale = Vector3.one * 0.7f;
		this.panel.transform.DOScale(Vector3.one, 0.2f);
		base.gameObject.SetActive(true);
	}

	public override void UpdateView()
	{
	}
}
