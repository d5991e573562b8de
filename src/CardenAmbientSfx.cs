/*
 * Plays the ambient cue found by cueId through its own AudioSource, either as a looping bed that
 * fades in and out at 0.4 volume per second or as single shots spaced by a random interval. When
 * weatherControlled is set, cue 95 follows rain and other cues follow wind; otherwise the sound is
 * always active. With a shoreline set, the source moves to the shore point nearest the player four
 * times a second.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public sealed class CardenAmbientSfx : MonoBehaviour
{
    public bool weatherControlled;
    public ShoreBreakingWave shoreline;
    private float nextPositionUpdate;
    public int cueId = 91;
    public bool intermittent;
    [Min(1f)] public float intervalMin = 8f, intervalMax = 17f;
    private AudioSource source;
    private float nextTime;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
        source.playOnAwake = false;
        source.Stop();
        nextTime = Time.time + Random.Range(intervalMin, intervalMax);
    }

    private void Update()
    {
        var sound = CardenSfx.Find(cueId);
        if (sound == null || sound.clip == null) return;
        if (shoreline && playerMovement.Instance && Time.time >= nextPositionUpdate)
        {
            nextPositionUpdate = Time.time + 0.25f;
            transform.position = shoreline.ClosestShorePoint(playerMovement.Instance.transform.position);
        }
        bool active = !weatherControlled || WeatherLogic.Instance && (cueId == 95 ? WeatherLogic.Instance.isCurrentlyRaining : WeatherLogic.Instance.windActive);
        // While time is frozen the source pauses, and isPlaying is then false. On the next active
        // frame the code below starts it again, with looping cues starting from zero volume.
        if (Time.timeScale <= 0f) { source.Pause(); return; }
        // Inactive sounds fade out at the same rate and stop once silent.
        if (!active) { source.volume = Mathf.MoveTowards(source.volume, 0f, Time.deltaTime * 0.4f); if (source.volume <= 0f) source.Stop(); return; }
        source.outputAudioMixerGroup = soundManager.Instance.sfxGroup;
        // A changed clip in the cue lookup replaces the source's clip.
        if (source.clip != sound.clip) { source.Stop(); source.clip = sound.clip; }
        source.pitch = sound.pitch;
        if (intermittent)
        {
            source.loop = false; source.volume = sound.volume;
            // The next shot starts no sooner than the rolled interval after the previous start,
            // and never while the previous one is still playing.
            if (Time.time >= nextTime && !source.isPlaying)
            {
                source.Play(); nextTime = Time.time + Random.Range(intervalMin, intervalMax);
            }
        }
        else
        {
            source.loop = true;
            if (!source.isPlaying) { source.volume = 0f; source.Play(); }
            source.volume = Mathf.MoveTowards(source.volume, sound.volume, Time.deltaTime * 0.4f);
        }
    }

    private void OnDisable() { if (source != null) source.Stop(); }
}
