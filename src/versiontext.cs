/*
 * Fills the Text on the same object with the app version and device model on two lines, and
 * refreshes it each time the object is enabled.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

// Shows the app version and the device model in a text component
public class versiontext : MonoBehaviour {

	private Text _textComponent;

	void Awake() {
		_textComponent = GetComponent<Text>();
		// Throws at startup when no Text component is attached.
		if (_textComponent == null) {
			throw new Exception("Text component missing!");
		}

		_textComponent.text = getVersion();
	}

    private void OnEnable() {
        _textComponent.text = getVersion();
	}

    private string getVersion() {
        var version = string.Empty;
        version += "version: " + Application.version + "\n";
        version += "device: " + SystemInfo.deviceModel;
        return version;
    }

}
