/*
 * A paged info screen driven by horizontal swipes. Start lays the pages side by side, one
 * container width apart. The swipe handlers, subscribed only while the view is enabled, step
 * _index within the page range and turn on the matching toggle. Update eases the container toward
 * minus index times the page width every frame. Enabling resets the view to the first page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoView : AbstractUIView
{
	public List<RectTransform> containers;

	public List<Toggle> toggles;

	public SwipeDetector swipeDetector;

	public GameObject container;

	public GameObject toggleBtnGroup;

	public Image _imageLogo;

	public Sprite _spriteLogoRu;

	public Sprite _spriteLogoEn;

	/// <summary>
	/// Page width measured in Start; page i sits at i times this width.
	/// </summary>
	private float _swipeDistance;

	private int _index;

	public InfoView()
	{
	}

	private void DisableAllToggleButtons()
	{
		foreach (Toggle toggle in this.toggles)
		{
			toggle.isOn = false;
		}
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

	private void OnDisable()
	{
		// Unsubscribing on disable means a hidden view ignores swipes, and the next enable does
		// not add the handlers twice.
		this.swipeDetector.OnHirizontalSwipeLeft -= this.OnHirizontalSwipeLeft;
		this.swipeDetector.OnHirizontalSwipeRight -= this.OnHirizontalSwipeRight;
	}

	private void OnEnable()
	{
		this.SetToggleIndex(0);
		this.swipeDetector.OnHirizontalSwipeLeft += this.OnHirizontalSwipeLeft;
		this.swipeDetector.OnHirizontalSwipeRight += this.OnHirizontalSwipeRight;
		this._index = 0;
		this.container.transform.localPosition = Vector3.zero;
		this.toggleBtnGroup.SetActive(true);
	}

	private void OnHided()
	{
		base.gameObject.SetActive(false);
	}

	private void OnHirizontalSwipeLeft()
	{
		// A left swipe moves to the next page and stops at the last one; the toggle is set again
		// even when the index did not change.
		if (this._index < this.containers.Count - 1)
		{
			this._index++;
			Debug.Log(string.Concat("horizontal swipe left ", base.gameObject.name));
			SoundManager.instance.PlaySingle(eSounds.Paper);
		}
		this.SetToggleIndex(this._index);
	}

	private void OnHirizontalSwipeRight()
	{
		if (this._index > 0)
		{
			this._index--;
			Debug.Log(string.Concat("horizontal swipe right ", base.gameObject.name));
			SoundManager.instance.PlaySingle(eSounds.Paper);
		}
		this.SetToggleIndex(this._index);
	}

	/// <summary>
	/// Changes only the target page and leaves the toggles as they are.
	/// </summary>
	public void SetIndex(int index)
	{
		this._index = index;
	}

	/// <summary>
	/// i must be a valid index into toggles; all toggles are cleared first so only one stays on.
	/// </summary>
	private void SetToggleIndex(int i)
	{
		this.DisableAllToggleButtons();
		this.toggles[i].isOn = true;
	}

	private void Start()
	{
		this._swipeDistance = this.container.GetComponent<RectTransform>().rect.width;
		for (int i = 0; i < this.containers.Count; i++)
		{
			this.containers[i].sizeDelta = this.container.GetComponent<RectTransform>().sizeDelta;
			// With a width of 800, page 2 sits at x 1600, keeping its own y and z.
			this.containers[i].localPosition = new Vector3(this._swipeDistance * i, this.containers[i].localPosition.y, this.containers[i].localPosition.z);
		}
	}

	public override void Show()
	{
		base.gameObject.SetActive(true);
	}

	public override void UpdateView()
	{
	}

	private void Update()
	{
		// Each frame covers deltaTime × 10 of the remaining distance, about 17% at 60 fps. For
		// page 2 with a width of 800 the target is x -1600.
		this.container.transform.localPosition = Vector3.Lerp(this.container.transform.localPosition, new Vector3(-(this._swipeDistance * this._index), 0f, 0f), Time.deltaTime * 10f);
	}
}
