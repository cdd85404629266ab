/*
 * Persistent singleton that plays sound effects and looping background music by eSounds name and
 * saves both volumes in PlayerPrefs. Each play method looks a clip up by the enum's name, first in
 * _clips and then at Resources/Sound/<name>, and logs an error when neither has it. efxSource
 * serves PlaySingle and RandomizeSfx, and efxSourcehelper serves PlayOneShot and PlaySingleAudio.
 * Music has its own source, faded with DOTween.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class SoundManager : MonoBehaviour
{
    public AudioSource efxSource;
    public AudioSource efxSourcehelper;
    public AudioSource musicSource;
    [SerializeField] private List<AudioClip> _clips;

    public float lowPitchRange = .95f;
    public float highPitchRange = 1.05f;
    private float _sfxVolume = 1f;
    private float _musicVolume = .7f;
    public static SoundManager instance = null;

    public float SfxVolume
    { 
        get { return _sfxVolume; }
        set
        {
            _sfxVolume = value;
            // Every assignment is saved at once and written to both effect sources, so those
            // sources must be set before this runs.
            PlayerPrefs.SetFloat("SfxVolume", value);
            efxSource.volume = value;
            efxSourcehelper.volume = value;
        }
    }

    public float MusicVolume 
    { 
        get { return _musicVolume; }
        set
        {
            // Music volume is capped at 0.7: setting 1.0 stores and applies 0.7, while 0.5 is kept
            // as is. The effects volume has no cap.
            _musicVolume = value > .7f ? .7f : value;
            PlayerPrefs.SetFloat("MusicVolume", _musicVolume);
            musicSource.volume = _musicVolume;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
        // Replaces any inspector list with an empty one; nothing in this class adds to it, so
        // lookups fall through to Resources.Load.
        _clips = new List<AudioClip>();

        // Loading through the setters restores the saved levels and applies them to the sources;
        // with no saved key, the field defaults stay.
        if (PlayerPrefs.HasKey("SfxVolume"))
        {
            SfxVolume = PlayerPrefs.GetFloat("SfxVolume");
        }

        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
        }
    }

    public void PlayOneShot(eSounds sound)
    {
        if (sound == eSounds.NONE)
            return;
        AudioClip clip = null;
        var clips = _clips.Where(x => x.name == sound.ToString()).ToList();
        if (clips.Count > 0)
        {
            clip = clips[0];
        }
        else
        {
            clip = Resources.Load<AudioClip>("Sound/" + sound.ToString());
        }
        if (clip != null)
        {
            efxSourcehelper.loop = false;
            // PlayOneShot leaves the source's clip alone, so repeated calls overlap instead of
            // cutting each other off.
            efxSourcehelper.PlayOneShot(clip);
        }
        else
        {
            Debug.LogError("Audio clip " + sound.ToString() + " not found!");
        }
    }
    
    public void PlaySingleAudio(eSounds sound)
    {
        if (sound == eSounds.NONE)
            return;
        AudioClip clip = null;
        var clips = _clips.Where(x => x.name == sound.ToString()).ToList();
        if (clips.Count > 0)
        {
            clip = clips[0];
        }
        else
        {
            clip = Resources.Load<AudioClip>("Sound/" + sound.ToString());
        }

        if (clip != null)
        {
            // Swapping the clip and calling Play cuts off whatever this source was playing.
            efxSourcehelper.clip = clip;
            efxSourcehelper.Play();
            efxSourcehelper.volume = _sfxVolume;
            efxSourcehelper.loop = false;
        }
        else
        {
            Debug.LogError("Audio clip " + sound + " not found!");
        }
    }

    public void PlaySingle(eSounds sound)
    {
        if (sound == eSounds.NONE)
            return;
        AudioClip clip = null;
        var clips = _clips.Where(x => x.name == sound.ToString()).ToList();
        if (clips.Count > 0)
        {
            clip = clips[0];
        }
        else
        {
            clip = Resources.Load<AudioClip>("Sound/" + sound.ToString());
        }

        if (clip != null)
        {
            efxSource.clip = clip;
            efxSource.Play();
            efxSource.volume = _sfxVolume;
            efxSource.loop = false;
        }
        else
        {
            Debug.LogError("Audio clip " + sound + " not found!");
        }
    }

    public void PlayBackgroundMusic(eSounds sound, float duration = 1f)
    {
        AudioClip clip = null;
        var clips = _clips.Where(x => x.name == sound.ToString()).ToList();
        if (clips.Count > 0)
        {
            clip = clips[0];
        }
        else
        {
            clip = Resources.Load<AudioClip>("Sound/" + sound.ToString());
        }

        if (clip != null)
        {
            musicSource.clip = clip;
            musicSource.Play();
            // Fades from the source's current volume to the saved music level; after
            // StopBackgroundMusic this becomes a fade in from 0.
            musicSource.DOFade(_musicVolume, duration).SetEase(Ease.Linear).Play();
            musicSource.loop = true;
        }
        else
        {
            Debug.LogError("Audio clip " + sound + " not found!");
        }
    }

    public void StopBackgroundMusic(float duration = 1f)
    {
        // Fades to silence without stopping playback, so the clip keeps looping at volume 0.
        musicSource.DOFade(0, duration).SetEase(Ease.Linear).Play();
    }

    public void RandomizeSfx(params AudioClip[] clips) 
    {
        // Random.Range with ints excludes the upper bound, so every index is valid, but an empty
        // array would throw. The random pitch stays on efxSource and also affects later PlaySingle
        // calls.
        int randomIndex = Random.Range(0, clips.Length);
        float randomPitch = Random.Range(lowPitchRange, highPitchRange);

        efxSource.pitch = randomPitch;
        efxSource.clip = clips[randomIndex];
        efxSource.Play();
    }
}
