/*
 * Builds and animates the scrolling list of collection cards. Init reads the collections from the
 * app model and puts those with a positive downloaded index first, highest index first, followed
 * by those with a negative index. It creates one card per collection whose large icon exists on
 * disk and loads each icon in a coroutine; the callback passed to Init fires when the last icon
 * has loaded. Show and Hide slide up to five cards, starting at the visible one, and the bottom
 * panel in or out. Hide deactivates the object through a delayed Invoke that Show cancels.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CollectionListView : AbstractUIView
{
	[Space(20f)]
	[SerializeField]
	private CollectionView _prefab;

	[SerializeField]
	private GameObject _content;

	[SerializeField]
	private GameObject _statusBarBG;

	[SerializeField]
	private RectTransform bottomPanel;

	[Space(10f)]
	public float topOffset;

	public float containerOffset;

	[Space(10f)]
	public float containerHeight;

	[SerializeField]
	[Space(10f)]
	private AbstractUIView _giftView;

	[SerializeField]
	private Image background;

	[SerializeField]
	private ScrollRect _scrollRect;

	/// <summary>
	/// Taken from Init's first argument and called when the count of loaded icons equals the number
	/// of cards.
	/// </summary>
	private Action _onCompleted;

	/// <summary>
	/// Counts finished icon loads; CreatSprite increments it before handing over each sprite.
	/// </summary>
	private int _amountDownloadingPictures;

	/// <summary>
	/// Running slot number across both InitializeCointainers calls, so each card sits one
	/// containerOffset below the one before it.
	/// </summary>
	private int _amountIteration;

	private AppModel _appModel;

	private Vector3 bottomPanelPos;

	private List<CollectionView> _collectionsView;

	public CollectionListView()
	{
	}

	private void GetSpriteByUrl(string url, Action<Sprite> onCompleted)
	{
		base.StartCoroutine(this.CreatSprite(url, onCompleted));
	}

	/// <summary>
	/// Converts the content's vertical scroll offset into a card index, truncating; with
	/// containerHeight 200 and an offset of 450, (int)2.25 gives card 2.
	/// </summary>
	private int GetVisibleIndex()
	{
		float anchoredPosition = this._content.GetComponent<RectTransform>().anchoredPosition.y;
		return (int)(anchoredPosition / this.containerHeight);
	}

	public override void Hide()
	{
		// Drops any deactivation still pending from an earlier Hide, so only this call's schedule
		// remains.
		base.CancelInvoke("OnHided");
		// Scrolling is disabled while the cards move out, so the user cannot drag the content
		// during the exit.
		this._scrollRect.enabled = false;
		float moveDuration = 1.7f;
		float delayPerView = 0.14f;
		float bottomPanelDuration = 1f;
		int visibleIndex = this.GetVisibleIndex();
		// At most five cards are animated: the visible one and the four after it, clamped to the
		// last card. With 3 cards and visible index 0, lastIndex is 2.
		int lastIndex = (visibleIndex + 4 < this._collectionsView.Count ? visibleIndex + 4 : this._collectionsView.Count - 1);
		// The baseline is two container heights below the last animated card; with no cards
		// lastIndex is -1 and the baseline starts from 0.
		float anchoredPosition = (lastIndex < 0 ? 0f : this._collectionsView[lastIndex].GetComponent<RectTransform>().anchoredPosition.y) - this.containerHeight * 2f;
		int order = 1;
		// Runs from the lowest card upward, so the lowest card moves first and each higher card
		// waits another 0.14 s. The card with order n ends n heights below the baseline.
		for (int i = lastIndex; i >= visibleIndex; i--)
		{
			this._collectionsView[i].GetComponent<RectTransform>().DOAnchorPosY(anchoredPosition - order * this.containerHeight, moveDuration, false).SetEase(Ease.Linear).SetDelay(delayPerView * (order - 1));
			order++;
		}
		// The bottom panel slides down by its own height after the last card's delay. For five
		// cards order ends at 6, so the delay is 0.14 × 5 = 0.7 s.
		this.bottomPanel.DOAnchorPosY(-this.bottomPanel.rect.height, bottomPanelDuration, false).SetDelay(delayPerView * (order - 1));
		// Deactivation is scheduled only while the object is active. It runs after the last card's
		// delay plus the panel's 1 s slide, which is 1.7 s for five cards.
		if (base.gameObject.activeSelf)
		{
			base.Invoke("OnHided", delayPerView * (order - 1) + bottomPanelDuration);
		}
	}

	private void InitializeCointainers(List<CollectionData> collections)
	{
		foreach (CollectionData collection in collections)
		{
			// A card is built only when the icon file exists under
			// persistentDataPath/collections/<id>/. Collections without one are skipped and take
			// no slot.
			string iconPath = string.Concat(new string[] { Application.persistentDataPath, "/collections/", collection.id.ToString(), "/", "large_icon.jpg" });
			if (!File.Exists(iconPath))
			{
				continue;
			}
			// The file: prefix lets the WWW request read the local icon file.
			string iconUrl = string.Concat("file:", iconPath);
			CollectionView view = UnityEngine.Object.Instantiate(this._prefab);
			this.GetSpriteByUrl(iconUrl, (Sprite sprite) => {
				view.SetImagePicture(sprite);
				// Each load completes in a later frame, after both InitializeCointainers calls
				// have filled the list. Because of that, the counts first match on the last load,
				// and the callback fires once.
				if (this._amountDownloadingPictures == this._collectionsView.Count && this._onCompleted != null)
				{
					this._onCompleted();
				}
			});
			view.SetNameText();
			view.Setup(collection);
			this._collectionsView.Add(view);
			Transform viewTransform = view.transform;
			viewTransform.SetParent(this._content.transform);
			viewTransform.localScale = Vector3.one;
			viewTransform.localPosition = Vector3.zero;
			RectTransform rectTransform = view.GetComponent<RectTransform>();
			// Zeroing the horizontal offsets stretches the card across the content's width while
			// keeping its vertical offsets.
			rectTransform.offsetMin = new Vector2(0f, rectTransform.offsetMin.y);
			rectTransform.offsetMax = new Vector2(0f, rectTransform.offsetMax.y);
			// Places the card topOffset plus slot × containerOffset below the origin. For example,
			// slot 2 with an offset of 300 and a topOffset of 50 lands 650 units down.
			viewTransform.localPosition = view.transform.localPosition + Vector3.down * this.containerOffset * this._amountIteration + Vector3.down * this.topOffset;
			this._amountIteration++;
		}
	}

	public override void Init(object[] p)
	{
		// Zero offsets make the view fill its anchor rectangle.
		RectTransform rectTransform = base.GetComponent<RectTransform>();
		rectTransform.offsetMax = Vector2.zero;
		rectTransform.offsetMin = Vector2.zero;
		UnityEngine.Object.Destroy(this._statusBarBG);
		this._appModel = AppController.Instance.AppModel;
		List<CollectionData> notDownloaded = (
			from x in this._appModel.Collections.Values
			where x.GetDownloadedIndex() < 0
			select x).ToList();
		// A collection whose downloaded index is exactly 0 matches neither of these two filters.
		List<CollectionData> downloaded = (
			from x in this._appModel.Collections.Values
			where x.GetDownloadedIndex() > 0
			select x).ToList();
		// Highest downloaded index first; CollectionView gives each new download the current
		// maximum + 1.
		downloaded = (
			from x in downloaded
			orderby x.GetDownloadedIndex() descending
			select x).ToList();
		this._collectionsView = new List<CollectionView>();
		// p[0] must be an Action or null. An empty array throws, and so does an argument of
		// another type.
		this._onCompleted = (Action)p[0];
		// The height counts every collection, including those later skipped for a missing icon,
		// plus 130. With 4 collections and a containerHeight of 200 it is 930.
		this._content.GetComponent<RectTransform>().sizeDelta = new Vector2(this._content.GetComponent<RectTransform>().sizeDelta.x, (this.containerHeight * (downloaded.Count + notDownloaded.Count)) + 130f);
		this._amountIteration = 0;
		this.InitializeCointainers(downloaded);
		this.InitializeCointainers(notDownloaded);
		// With no icon on disk no picture loads, so nothing else would complete the list.
		if (this._collectionsView.Count == 0 && this._onCompleted != null)
		{
			this._onCompleted();
		}
	}

	public void OnGift()
	{
		this._giftView.Show();
	}

	/// <summary>
	/// Each card drops its downloading flag and rebuilds its buttons from the current data. This
	/// does nothing before Init has built any cards.
	/// </summary>
	public void RefreshCollectionsView()
	{
		if (this._collectionsView == null || this._collectionsView.Count == 0)
		{
			return;
		}
		foreach (CollectionView collectionView in this._collectionsView)
		{
			collectionView.RefreshCollection();
		}
	}

	public override void Show()
	{
		base.CancelInvoke("OnHided");
		this._scrollRect.enabled = true;
		float moveDuration = 1f;
		foreach (CollectionView collectionView in this._collectionsView)
		{
			// Stops the card's running tweens so Hide's moves do not fight the reset below.
			collectionView.DOKill(false);
			collectionView.GetComponent<RectTransform>().DOKill(false);
			// FinalPosition still holding the DefaultPosition sentinel marks the first Show, so
			// the current layout position is recorded as the resting place. Later Shows restore it
			// after Hide has moved the card away.
			if (collectionView.FinalPosition == CollectionView.DefaultPosition)
			{
				collectionView.FinalPosition = collectionView.transform.localPosition;
			}
			collectionView.transform.localPosition = collectionView.FinalPosition;
		}
		int visibleIndex = this.GetVisibleIndex();
		int lastIndex = (visibleIndex + 4 < this._collectionsView.Count ? visibleIndex + 4 : this._collectionsView.Count - 1);
		// Each animated card is placed order heights below this start point, then rises to its
		// resting y over 1 s, staggered 0.1 s per card.
		float startY = (lastIndex < 0 ? 0f : this._collectionsView[lastIndex].GetComponent<RectTransform>().anchoredPosition.y) - this.containerHeight;
		int order = 1;
		for (int i = visibleIndex; i <= lastIndex; i++)
		{
			CollectionView item = this._collectionsView[i];
			item.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, startY - order * this.containerHeight, 0f);
			item.transform.DOLocalMoveY(item.FinalPosition.y, moveDuration, false).SetDelay(0.1f * order);
			order++;
		}
		this.bottomPanel.DOKill(false);
		this.bottomPanel.DOAnchorPos(Vector2.zero, moveDuration, false);
		base.gameObject.SetActive(true);
	}

	private IEnumerator CreatSprite(string url, Action<Sprite> onCompleted)
	{
		// Waits until the texture at url has loaded, then counts the load before calling back, so
		// the callback's completion check sees this load. The sprite's pivot is at its centre.
		WWW www = new WWW(url);
		yield return www;
		this._amountDownloadingPictures++;
		Rect rect = new Rect(0f, 0f, www.texture.width, www.texture.height);
		Sprite sprite = Sprite.Create(www.texture, rect, Vector2.one * 0.5f);
		if (onCompleted != null)
		{
			onCompleted(sprite);
		}
		// The request is disposed only after the sprite has been handed over, and unused assets
		// are then unloaded.
		www.Dispose();
		www = null;
		Resources.UnloadUnusedAssets();
		yield return null;
	}

	private void OnHided()
	{
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
		// Escape quits the app, but only when no other window is open.
		if (Input.GetKeyDown(KeyCode.Escape) && !AppController.Instance.IsOtherWindowsOpened())
		{
			Application.Quit();
		}
		if (Input.GetKeyDown(KeyCode.F1))
		{
			Debug.Log(string.Concat("GetVisibleIndex ", this.GetVisibleIndex()));
		}
	}

	public override void UpdateView()
	{
	}
}
