// Stand-in for Unity's audio: clips carry a name only; a source plays nothing, it keeps isPlaying true from Play until Stop (whatever the clip's length) and remembers the last clip played.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;

        public AudioClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        [field: NonSerialized]
        public bool isPlaying { get; private set; }

        // Stand-in state: the clip of the last Play or PlayOneShot.
        [field: NonSerialized]
        public AudioClip LastPlayed { get; private set; }

        public void Play()
        {
            isPlaying = m_Clip != null;
            if (m_Clip != null)
            {
                LastPlayed = m_Clip;
            }
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            LastPlayed = clip;
        }
    }
}
