using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the Text on this object to the string of localizeKey in the current language.
/// </summary>
public class LocalizeUIText : MonoBehaviour {

    Text _textComponent;

	public string localizeKey;
	
	void Awake() {
		_textComponent = GetComponent<Text>();
		if (_textComponent == null) {
			throw new System.Exception("Text component missing!");
		}
	}

	void ChangedLanguage() {
		Localize();
	}

	void OnEnable() {
		Localize();
	}

	public void Localize( ) {
		if( _textComponent != null && !string.IsNullOrEmpty(localizeKey) ) {
			_textComponent.text = Language.Get(localizeKey);
		}
	}
}
