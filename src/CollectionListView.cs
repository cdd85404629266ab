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

	private Action _onCompleted;

	private int _amountDownloadingPictures;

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

	private int GetVisibleIndex()
	{
		float anchoredPosition = this._content.GetComponent<RectTransform>().anchoredPosition.y;
		int num = (int)(anchoredPosition / this.containerHeight);
		return num;
	}

	public override void Hide()
	{
		base.CancelInvoke("OnHided");
		this._scrollRect.enabled = false;
		float single = 1.7f;
		float single1 = 0.14f;
		float single2 = 1f;
		int visibleIndex = this.GetVisibleIndex();
		int num = (visibleIndex + 4 < this._collectionsView.Count ? visibleIndex + 4 : this._collectionsView.Count - 1);
		float anchoredPosition = (num < 0 ? 0f : this._collectionsView[num].GetComponent<RectTransform>().anchoredPosition.y) - this.containerHeight * 2f;
		int num1 = 1;
		for (int i = num; i >= visibleIndex; i--)
		{
			this._collectionsView[i].GetComponent<RectTransform>().DOAnchorPosY(anchoredPosition - (float)num1 * this.containerHeight, single, false).SetEase<Tweener>(Ease.Linear).SetDelay<Tweener>(single1 * (float)(num1 - 1));
			num1++;
		}
		this.bottomPanel.DOAnchorPosY(-this.bottomPanel.rect.height, single2, false).SetDelay<Tweener>(single1 * (float)(num1 - 1));
		if (base.gameObject.activeSelf)
		{
			base.Invoke("OnHided", single1 * (float)(num1 - 1) + single2);
		}
	}

	private void InitializeCointainers(List<CollectionData> collections)
	{
		foreach (CollectionData collection in collections)
		{
			string str = string.Concat(new string[] { Application.persistentDataPath, "/collections/", collection.id.ToString(), "/", "large_icon.jpg" });
			if (!File.Exists(str))
			{
				continue;
			}
			string str1 = string.Concat("file:", str);
			CollectionView component = UnityEngine.Object.Instantiate<CollectionView>(this._prefab);
			this.GetSpriteByUrl(str1, (Sprite sprite) => {
				component.SetImagePicture(sprite);
				if (this._amountDownloadingPictures == this._collectionsView.Count && this._onCompleted != null)
				{
					this._onCompleted();
				}
			});
			component.SetNameText();
			component.Setup(collection);
			this._collectionsView.Add(component);
			Transform transforms = component.transform;
			transforms.SetParent(this._content.transform);
			transforms.localScale = Vector3.one;
			transforms.localPosition = Vector3.zero;
			RectTransform rectTransform = component.GetComponent<RectTransform>();
			rectTransform.offsetMin = new Vector2(0f, rectTransform.offsetMin.y);
			rectTransform.offsetMax = new Vector2(0f, rectTransform.offsetMax.y);
			transforms.localPosition = component.transform.localPosition + Vector3.down * this.containerOffset * (float)this._amountIteration + Vector3.down * this.topOffset;
			this._amountIteration++;
		}
	}

	public override void Init(object[] p)
	{
		RectTransform component = base.GetComponent<RectTransform>();
		component.offsetMax = Vector2.zero;
		component.offsetMin = Vector2.zero;
		UnityEngine.Object.Destroy(this._statusBarBG);
		this._appModel = AppController.Instance.AppModel;
		List<CollectionData> list = (
			from x in this._appModel.Collections.Values
			where x.GetDownloadedIndex() < 0
			select x).ToList<CollectionData>();
		List<CollectionData> collectionDatas = (
			from x in this._appModel.Collections.Values
			where x.GetDownloadedIndex() > 0
			select x).ToList<CollectionData>();
		collectionDatas = (
			from x in collectionDatas
			orderby x.GetDownloadedIndex() descending
			select x).ToList<CollectionData>();
		this._collectionsView = new List<CollectionView>();
		this._onCompleted = (Action)p[0];
		this._content.GetComponent<RectTransform>().sizeDelta = new Vector2(this._content.GetComponent<RectTransform>().sizeDelta.x, (this.containerHeight * (float)(collectionDatas.Count + list.Count)) + 130f);
		this._amountIteration = 0;
		this.InitializeCointainers(collectionDatas);
		this.InitializeCointainers(list);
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

	public void RefreshCollectionsView()
	{
		if (this._collectionsView == null || this._collectionsView.Count == 0)
		{
			return;
		}
		List<CollectionData> list = this._appModel.Collections.Values.ToList<CollectionData>();
		foreach (CollectionView collectionsView in this._collectionsView)
		{
			collectionsView.RefreshCollection();
		}
	}

	public override void Show()
	{
		base.CancelInvoke("OnHided");
		this._scrollRect.enabled = true;
		float single = 1f;
		foreach (CollectionView collectionsView in this._collectionsView)
		{
			collectionsView.DOKill(false);
			collectionsView.GetComponent<RectTransform>().DOKill(false);
			if (collectionsView.FinalPosition == CollectionView.DefaultPosition)
			{
				collectionsView.FinalPosition = collectionsView.transform.localPosition;
			}
			collectionsView.transform.localPosition = collectionsView.FinalPosition;
		}
		int visibleIndex = this.GetVisibleIndex();
		int num = (visibleIndex + 4 < this._collectionsView.Count ? visibleIndex + 4 : this._collectionsView.Count - 1);
		float single1 = (num < 0 ? 0f : this._collectionsView[num].GetComponent<RectTransform>().anchoredPosition.y) - this.containerHeight;
		int num1 = 1;
		for (int i = visibleIndex; i <= num; i++)
		{
			CollectionView item = this._collectionsView[i];
			Vector3 vector3 = new Vector3(0f, single1 - (float)num1 * this.containerHeight, 0f);
			item.GetComponent<RectTransform>().anchoredPosition = vector3;
			item.transform.DOLocalMoveY(item.FinalPosition.y, single, false).SetDelay<Tweener>(0.1f * (float)num1);
			num1++;
		}
		this.bottomPanel.DOKill(false);
		this.bottomPanel.DOAnchorPos(Vector2.zero, single, false);
		base.gameObject.SetActive(true);
	}

	private IEnumerator CreatSprite(string url, Action<Sprite> onCompleted)
	{
		WWW wWW = new WWW(url);
		yield return wWW;
		this._amountDownloadingPictures++;
		Rect rect = new Rect(0f, 0f, (float)wWW.texture.width, (float)wWW.texture.height);
		Sprite sprite = Sprite.Create(wWW.texture, rect, Vector2.one * 0.5f);
		if (onCompleted != null)
		{
			onCompleted(sprite);
		}
		wWW.Dispose();
		wWW = null;
		Resources.UnloadUnusedAssets();
		yield return null;
	}

	private void OnHided()
	{
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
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
