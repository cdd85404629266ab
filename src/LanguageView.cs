/*
 * A language picker that maps toggle indices 0 to 8 to language codes and back. SwitchLanguage
 * applies the chosen code, hides the view and marks the toggles again, and OnEnable marks them
 * too. A toggle is marked when its object name matches the current language's index written as
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageView : AbstractUIView
{
	[SerializeField]
	private ToggleGroup _group;

	public Button[] btns;

	public LanguageView()
	{
	}

	/// <summary>
	/// Codes not listed fall back to 0, the same index as EN.
	/// </summary>
	private int GetIndexByLangCode(LanguageCode code)
	{
		switch (code)
		{
			case LanguageCode.EN:
			{
				return 0;
			}
			case LanguageCode.RU:
			{
				return 1;
			}
			case LanguageCode.ID:
			{
				return 2;
			}
			case LanguageCode.UK:
			{
				return 3;
			}
			case LanguageCode.RO:
			{
				return 4;
			}
			case LanguageCode.ZH:
			{
				return 5;
			}
			case LanguageCode.ES:
			{
				return 6;
			}
			case LanguageCode.ZH_TW:
			{
				return 7;
			}
			case LanguageCode.JA:
			{
				return 8;
			}
		}
		return 0;
	}

	/// <summary>
	/// Indices outside 0–8 fall back to EN, so the two mappings are inverse only for the nine
	/// listed codes.
	/// </summary>
	private LanguageCode GetLangCodeByIndex(int index)
	{
		switch (index)
		{
			case 0:
			{
				return LanguageCode.EN;
			}
			case 1:
			{
				return LanguageCode.RU;
			}
			case 2:
			{
				return LanguageCode.ID;
			}
			case 3:
			{
				return LanguageCode.UK;
			}
			case 4:
			{
				return LanguageCode.RO;
			}
			case 5:
			{
				return LanguageCode.ZH;
			}
			case 6:
			{
				return LanguageCode.ES;
			}
			case 7:
			{
				return LanguageCode.ZH_TW;
			}
			case 8:
			{
				return LanguageCode.JA;
			}
		}
		return LanguageCode.EN;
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

	public override void Init(object[] p = null)
	{
	}

	private void OnEnable()
	{
		this.UpdateLanguage();
	}

	private void OnHided()
	{
		base.gameObject.SetActive(false);
	}

	public void SwitchLanguage(int i)
	{
		Language.SwitchLanguage(this.GetLangCodeByIndex(i));
		this.Hide();
		this.UpdateLanguage();
	}

	public override void Show()
	{
		base.gameObject.SetActive(true);
	}

	public override void UpdateView()
	{
	}

	private void UpdateLanguage()
	{
		int indexByLangCode = this.GetIndexByLangCode(Language.CurrentLanguage());
		ToggleButtonView[] toggles = this._group.GetComponentsInChildren<ToggleButtonView>();
		for (int i = 0; i < toggles.Length; i++)
		{
			// Toggles must be named by their index; for example, the one named "1" is marked while
			// RU is current.
			if (toggles[i].name == indexByLangCode.ToString())
			{
				toggles[i].Value = true;
			}
			else
			{
				toggles[i].Value = false;
			}
		}
	}
}
