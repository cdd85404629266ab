/*
 * Plays a configured sound whenever the Button on the same object is clicked. The listener is
 * added on enable and removed on disable, so it is registered at most once and never while
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour {

    [SerializeField]
    private eSounds _sound;

    private Button _button;

    void Awake()
    {
        _button = GetComponent<Button>();
    }

    void OnEnable()
    {
        if (_button != null)
        {
            _button.onClick.AddListener(PlaySound);
        }
    }

    void OnDisable()
    {
        if (_button != null)
        {
            _button.onClick.RemoveListener(PlaySound);
        }
    }


	public void PlaySound () {
        if (gameObject.activeInHierarchy)
        {
            Debug.Log("playing sound on " + gameObject.name);

            SoundManager.instance.PlaySingle(_sound);
        }
	}
}
