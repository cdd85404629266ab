/*
 * Sets this object's Image sprite to the entry in images whose language matches the current
 * language, whenever the object is enabled or ChangedLanguage runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImage : MonoBehaviour {

    Image _imageComponent;

	public LocalizationImage[] images;
	
	void Awake() {
		_imageComponent = GetComponent<Image>();
		if (_imageComponent == null) {
			// Failing here leaves _imageComponent null, so Localize does nothing afterwards.
			throw new System.Exception("Image component missing!");
		}
	}

	void ChangedLanguage() {
		Localize();
	}

	void OnEnable() {
		Localize();
	}

	public void Localize( ) {
		if( _imageComponent != null ) {
			// First throws if no entry matches the current language.
			_imageComponent.sprite = images.First(x => x.language == Language.CurrentLanguage()).sprite;
		}
	}

	[System.Serializable]
    public struct LocalizationImage {
        public Sprite sprite;
        public LanguageCode language;        
    }
}
