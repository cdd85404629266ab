/*
 * Describes one collection. It picks its name and description by the current language, checks
 * purchase and app version, and keeps a per-collection download order index in PlayerPrefs under a
 * key built from the id.
 */
using Newtonsoft.Json;
using UnityEngine;

public class CollectionData : DataBase
{
	[JsonProperty]
	private string name_en;
	[JsonProperty]
	private string name_ru;		

	public string product;
	public int sort_index;
	private int _downloadedIndex;
	public float price;
	public bool printable;
	public bool isValid;
	public string app_version;
		

	public int GetDownloadedIndex()
	{		
		// -1 means no index has been stored for this id.
		if(!PlayerPrefs.HasKey(string.Format("IndexOfCollection{0}", id)))
		{
			return -1;
		}
		return PlayerPrefs.GetInt(string.Format("IndexOfCollection{0}", id));
	}

	public void SetDownloadedIndex(int value)
	{
		_downloadedIndex = value;
		// GetDownloadedIndex reads PlayerPrefs, not the field, so only this write affects later
		// reads.
		PlayerPrefs.SetInt(string.Format("IndexOfCollection{0}", id), value);
	}
				
	public string Name
	{
		get
		{
			switch(Language.CurrentLanguage())
			{
				case LanguageCode.EN:
					return name_en;
				case LanguageCode.RU:
					return name_ru;
				// Ukrainian uses the Russian text, and any other language falls back to English.
				case LanguageCode.UK:
					return name_ru;
			}
			return name_en;
		}
	}

	public string Description
	{
		get
		{
			switch(Language.CurrentLanguage())
			{
				case LanguageCode.EN:
					return description_en;
				case LanguageCode.RU:
					return description_ru;
				case LanguageCode.UK:
					return description_ru;
			}
			return description_en;
		}
		private set { }
	}

	public bool isUpdateRequired
	{
		get { return app_version != Config.APP_VERSION; }
	}

	public bool isBoughtRequired
	{
		get { return !product.IsNullOrEmpty(); }
	}

	public bool isBought
	{
		// A purchase is recorded as the presence of a PlayerPrefs key named by the product string.
		get { return PlayerPrefs.HasKey(product); }
	}
}
