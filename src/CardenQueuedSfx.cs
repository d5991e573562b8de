/*
 * Plays one-shot cues from the scene's sound table by group id. Cues asked for together are
 * queued and heard one after another through an AudioSource added to the sound table's object.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CardenQueuedSfx
{
    /// <summary>Queues the first table entry with that group id; unknown ids and a missing table play nothing.</summary>
    public static void Play(string groupId, float volume = 1f)
    {
        var manager = soundManager.Instance;
        Sound sound = manager != null ? manager.sounds.Find(candidate => candidate != null && candidate.groupId == groupId) : null;
        if (sound == null || sound.clip == null) return;
        var player = manager.GetComponent<Player>();
        if (player == null) player = manager.gameObject.AddComponent<Player>();
        player.queue.Enqueue((sound, volume));
    }

    [RequireComponent(typeof(AudioSource))]
    private sealed class Player : MonoBehaviour
    {
        public readonly Queue<(Sound sound, float volume)> queue = new Queue<(Sound, float)>();
        private AudioSource source;

        private void Awake()
        {
            source = GetComponent<AudioSource>();
            source.playOnAwake = false;
        }

        /// <summary>Starts the next cue once the one before it has finished.</summary>
        private void Update()
        {
            if (source.isPlaying || queue.Count == 0) return;
            var (sound, volume) = queue.Dequeue();
            source.outputAudioMixerGroup = soundManager.Instance != null ? soundManager.Instance.sfxGroup : null;
            source.clip = sound.clip;
            source.volume = sound.volume * volume;
            source.pitch = sound.pitch;
            source.loop = false;
            source.Play();
        }
    }
}
