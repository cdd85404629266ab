/*
 * Plays optional sounds when the object is enabled or disabled, skipping either one left at NONE.
 * It also offers three public ways to play a third sound, for example from UI events.
 */
using UnityEngine;

public class SoundElement : MonoBehaviour {

    [SerializeField] private eSounds _enableSound = eSounds.NONE;
    [SerializeField] private eSounds _disableSound = eSounds.NONE;

    [SerializeField]
    [Space(10)]
    private eSounds _playSound = eSounds.NONE;

    void OnEnable()
    {
        if(_enableSound != eSounds.NONE)
        {
            Debug.Log("playing sound on " + gameObject.name);

            SoundManager.instance.PlayOneShot(_enableSound);
        }
    }

    public void PlayOneShotIfActive()
    {
        // Unlike the other two players, this one stays silent when the object is inactive in the
        // hierarchy.
        if(gameObject.activeInHierarchy)
            SoundManager.instance.PlayOneShot(_playSound);
    }

    public void PlaySingleAudio()
    {
        SoundManager.instance.PlaySingleAudio(_playSound);
    }

    public void PlayOneShot()
    {
        SoundManager.instance.PlayOneShot(_playSound);
    }

    void OnDisable()
    {
        if (_disableSound != eSounds.NONE)
        {
            Debug.Log("playing sound on " + gameObject.name);

            SoundManager.instance.PlayOneShot(_disableSound);
        }
    }
}
