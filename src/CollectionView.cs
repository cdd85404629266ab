/*
 * A single collection card that picks its visible buttons from the bound CollectionData and acts
 * on a tap. Setup must run before taps: it caches the app controller's services, compares the
 * data's app version with the running one and reads the purchase flag from PlayerPrefs.
 * OnButtonPlayClick checks, in this order, purchase, app version, play and download. A download
 * sets _isDownloading, which keeps OnEnable from rebuilding the buttons until RefreshCollection
 * clears the flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CollectionView : AbstractUIView
{
	[Space(20f)]
	[SerializeField]
	private Text _nameLabel;

	[SerializeField]
	private Text _textPrice;

	[SerializeField]
	[Space(20f)]
	private Image _icon;

	[SerializeField]
	private Image _shade;

	[SerializeField]
	private GameObject _bottomPanel;

	[SerializeField]
	[Space(20f)]
	private GameObject _btnPlayActice;

	[SerializeField]
	private GameObject _btnPlayInactive;

	[SerializeField]
	private GameObject _btnBuy;

	[SerializeField]
	private GameObject _btnUpdate;

	[Space(20f)]
	[SerializeField]
	private CollectionViewDownloading _panelDownloading;

	private bool _isActiveVersion;

	private bool _isBought;

	private bool _isDownloading;

	/// <summary>
	/// Sentinel meaning no resting position has been recorded yet; the list view replaces it on its
	/// first Show.
	/// </summary>
	public static Vector3 DefaultPosition;

	private CollectionData _collectionData;

	private DataLoader _dataLoader;

	private AppModel _appModel;

	private VuforiaController _vuforiaController;

	private AppController _appController;

	/// <summary>
	/// Original object name, kept so that repeated SetNameText calls append the label only once.
	/// </summary>
	private string _baseName;

	public Vector3 FinalPosition
	{
		get;
		set;
	}

	static CollectionView()
	{
		CollectionView.DefaultPosition = new Vector3(-100f, -100f, -100f);
	}

	public CollectionView()
	{
	}

	/// <summary>
	/// Hides everything, then, when data is bound, shows one state in priority order: update
	/// required, an unbought paid item with its price, a valid collection with play, or an invalid
	/// one with shade and an inactive play button. A valid collection with no download index gets
	/// the maximum + 1, so the list sorts it first.
	/// </summary>
	private void SetButton()
	{
		this.DisableAllButtons();
		if (this._collectionData != null)
		{
			if (this._collectionData.isUpdateRequired)
			{
				this._shade.gameObject.SetActive(true);
				this._bottomPanel.SetActive(true);
				this._btnUpdate.SetActive(true);
				return;
			}
			if (this._collectionData.isBoughtRequired && !this._collectionData.isBought)
			{
				this._btnBuy.SetActive(true);
				this._textPrice.text = string.Concat(this._collectionData.price, "$");
				return;
			}
			if (this._collectionData.isValid)
			{
				if (this._collectionData.GetDownloadedIndex() < 0)
				{
					this._collectionData.SetDownloadedIndex(this._appModel.GetMaxDownloadedIndex() + 1);
				}
				this._bottomPanel.SetActive(true);
				this._btnPlayActice.SetActive(true);
				return;
			}
			this._shade.gameObject.SetActive(true);
			this._btnPlayInactive.SetActive(true);
		}
	}

	private void Awake()
	{
		this.Init(new object[] { "Name label" });
		// Starts at the sentinel so the list view knows it must record the resting position.
		this.FinalPosition = CollectionView.DefaultPosition;
	}

	private void DisableAllButtons()
	{
		this._btnUpdate.SetActive(false);
		this._btnBuy.SetActive(false);
		this._btnPlayActice.SetActive(false);
		this._btnPlayInactive.SetActive(false);
		this._panelDownloading.SetVisible(false);
		this._bottomPanel.SetActive(false);
		this._shade.gameObject.SetActive(false);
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

	private void OnHided()
	{
		base.gameObject.SetActive(false);
	}

	public void OnButtonPlayClick()
	{
		// An unbought collection starts a purchase. When the purchase returns, the bought flag is
		// re-read the same way Setup reads it and the buttons are rebuilt.
		if (!this._isBought)
		{
			this._appController.PurchaseCollection(this._collectionData, () => {
				// An empty product id counts as free; otherwise the PlayerPrefs entry named by the
				// product must read "true".
				this._isBought = (this._collectionData.product == string.Empty ? true : PlayerPrefs.GetString(this._collectionData.product) == "true");
				this.SetButton();
			});
			return;
		}
		// A collection whose app version differs from the running one sends the user to the store
		// listing instead of playing.
		if (!this._isActiveVersion)
		{
			Application.OpenURL("market://details?id=org.example.arapp");
			return;
		}
		if (this._collectionData.isValid)
		{
			this._appController.PlayMode();
			this._vuforiaController.LoadDataSetToMemory(this._collectionData);
			return;
		}
		// Invalid data starts a download: buttons are hidden behind the shade and the progress
		// panel. The panel is given callbacks that rebuild the buttons and that mark the
		// collection valid with the next download index.
		this.DisableAllButtons();
		this._shade.gameObject.SetActive(true);
		this._panelDownloading.Initialize(() => this.SetButton(), () => {
			this._collectionData.isValid = true;
			this._collectionData.SetDownloadedIndex(this._appModel.GetMaxDownloadedIndex() + 1);
		});
		this._panelDownloading.StartSmartProgressBar();
		this._isDownloading = true;
		// The loader's completion only clears _isDownloading, while progress amounts go to the
		// panel.
		this._dataLoader.DownloadAssets(this._collectionData, () => this._isDownloading = false, (float amount) => this._panelDownloading.UpdateProgress(amount));
		this._panelDownloading.SetVisible(true);
	}

	public void OnEnable()
	{
		// While a download runs, re-enabling keeps the progress panel up instead of rebuilding the
		// buttons.
		if (this._isDownloading)
		{
			return;
		}
		this.SetButton();
		this.SetNameText();
	}

	public void RefreshCollection()
	{
		this._isDownloading = false;
		this.SetButton();
	}

	public void Setup(CollectionData data)
	{
		this._collectionData = data;
		this._appController = AppController.Instance;
		this._dataLoader = this._appController.DataLoader;
		this._appModel = this._appController.AppModel;
		this._vuforiaController = this._appController.VuforiaController;
		this._isActiveVersion = this._collectionData.app_version == AppController.APP_VERSION;
		this._isBought = (this._collectionData.product == string.Empty ? true : PlayerPrefs.GetString(this._collectionData.product) == "true");
		this.SetButton();
		this.SetNameText();
		RectTransform rectTransform = base.GetComponent<RectTransform>();
		rectTransform.offsetMin = new Vector2(0f, rectTransform.offsetMin.y);
		rectTransform.offsetMax = new Vector2(0f, rectTransform.offsetMax.y);
	}

	public void SetImagePicture(Sprite sprite)
	{
		this._icon.sprite = sprite;
	}

	public void SetNameText()
	{
		if (this._collectionData != null)
		{
			this._nameLabel.text = this._collectionData.Name;
			if (this._baseName == null)
			{
				this._baseName = base.gameObject.name;
			}
			// The object name becomes the base name plus the label; a card named "Item" showing
			// "Animals" becomes "ItemAnimals".
			base.gameObject.name = string.Concat(this._baseName, this._nameLabel.text);
		}
	}

	public override void Show()
	{
		base.gameObject.SetActive(true);
	}

	public override void UpdateView()
	{
	}
}
