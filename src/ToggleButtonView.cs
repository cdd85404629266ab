using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Two-state button that swaps between an on icon and an off icon and plays the matching sound. A
/// click flips the value, and setting Value from code refreshes the button the same way.
/// </summary>
public class ToggleButtonView : MonoBehaviour {
	public Image iconOff;
	public Image iconOn;

	[SerializeField]
	private bool _value;
	public eSounds soundOff;
	public eSounds soundOn;

	public bool Value {
		get{ return _value; }
		set { _value = value; UpdateGraphics(); }
	}

	void OnEnable () { }

	public void OnClick () {
		_value = !_value;
		UpdateGraphics();
	}

	/// <summary>
	/// Either icon may be null and is then skipped. The sound plays only while the object is active
	/// in the hierarchy, so setting Value on a hidden button changes the icons silently.
	/// </summary>
	public void UpdateGraphics () {
		if (Value) {
			if (iconOff != null)
				iconOff.gameObject.SetActive(false);

			if (iconOn != null)
				iconOn.gameObject.SetActive(true);

			Debug.Log("toggle button " + gameObject.name);
			if (gameObject.activeInHierarchy) {
				Debug.Log(gameObject.name + " UpdateGraphics, activeInHierarchy " + gameObject.activeInHierarchy);
				SoundManager.instance.PlaySingle(soundOn);
			}
		}
		else {
			if (iconOff != null)
				iconOff.gameObject.SetActive(true);
			
			if (iconOn != null)
				iconOn.gameObject.SetActive(false);

			Debug.Log("toggle button " + gameObject.name);
			if (gameObject.activeInHierarchy) {
				Debug.Log(gameObject.name + " UpdateGraphics, activeInHierarchy " + gameObject.activeInHierarchy);

				SoundManager.instance.PlaySingle(soundOff);
			}
		}
	}
}
