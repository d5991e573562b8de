/*
 * Engine stand-in (not Unity): audio without sound. An AudioSource keeps the state the scripts set
 * and reports isPlaying until a non-looping clip has run its length in real time; a clip is only
 * its name and length, and a mixer group only a name.
 */
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip of lengthSamples at frequency samples a second.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private float startedAt;
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        public bool playOnAwake = true, loop;
        public float volume = 1f, pitch = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f;
        public AudioRolloffMode rolloffMode;

        public bool isPlaying => playing && clip && (loop || Time.unscaledTime - startedAt < clip.length);

        /// <summary>Starts the clip from its beginning.</summary>
        public void Play() { playing = true; startedAt = Time.unscaledTime; }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixerGroup : Object { }
}
