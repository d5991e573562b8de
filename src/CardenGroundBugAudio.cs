/*
 * Plays short 3D scuttle clips from a ground bug while it walks near the player, and stays quiet
 * when the bug flies, stops or is out of range. Each bug samples its own horizontal movement every
 * 0.15 seconds, then picks a clip variant from a shuffled bag and looks the clip up in
 * soundManager by group id. A static list of playing instances caps simultaneous voices at two,
 * and a shared static timestamp spaces the starts of any two bugs by at least 0.15 seconds.
 */
using UnityEngine;

/// <summary>
/// Plays occasional scuttle sounds for a walking ground bug near the player,
/// with at most two bugs audible at once.
/// </summary>
[DisallowMultipleComponent]
public sealed class CardenGroundBugAudio : MonoBehaviour
{
    /// <summary>
    /// Used both as the hearing range checked against the player and as the AudioSource's max
    /// distance, which is copied only when the source is first created.
    /// </summary>
    public float audibleRadius = 4f;
    /// <summary>
    /// Shared by every instance; it holds only bugs whose source is still playing, and finished or
    /// destroyed entries are pruned before the two-voice check.
    /// </summary>
    static readonly System.Collections.Generic.List<CardenGroundBugAudio> active
        = new System.Collections.Generic.List<CardenGroundBugAudio>();
    static float nextGlobalSound;

    /// <summary>
    /// Static fields outlive a play session when domain reload is skipped, so both are cleared
    /// before any scene loads.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetVoices() { active.Clear(); nextGlobalSound = 0f; }

    // Each bug works through a shuffle so repeated clips are avoided
    // until every clip has been heard once.
    readonly int[] bag = { 0, 1, 2 };
    /// <summary>
    /// Starts at the bag length so the first call shuffles before drawing.
    /// </summary>
    int bagIndex = 3;
    int last = -1;

    AudioSource source;
    BugReactionLogic bug;
    Vector3 previousPosition;
    float nextCheck, nextSound;

    void Awake() => bug = GetComponent<BugReactionLogic>();
    /// <summary>
    /// The first sound is randomized between 0.25 and 1 second so bugs enabled in the same frame do
    /// not start together.
    /// </summary>
    void OnEnable()
    {
        previousPosition = transform.position;
        nextCheck = Time.time + .15f;
        nextSound = Time.time + Random.Range(.25f, 1.0f);
    }

    /// <summary>
    /// Draws the next clip index from a Fisher–Yates shuffle of 0–2. After a reshuffle, if the new
    /// first entry equals the last clip played, the first two entries are swapped: last = 2 and
    /// shuffle [2,0,1] becomes [0,2,1].
    /// </summary>
    int NextVariant()
    {
        if (bagIndex >= bag.Length)
        {
            for (int index = bag.Length - 1; index > 0; --index)
            {
                int swap = Random.Range(0, index + 1), value = bag[index];
                bag[index] = bag[swap]; bag[swap] = value;
            }
            if (bag[0] == last) { int first = bag[0]; bag[0] = bag[1]; bag[1] = first; }
            bagIndex = 0;
        }
        return last = bag[bagIndex++];
    }

    void Update()
    {
        var data = bug != null ? (bug.runtimeData != null ? bug.runtimeData : bug.baseData) : null;
        var player = playerMovement.Instance;

        // Any silencing condition also refreshes the stored position, so a bug returning to range
        // does not count its jump as movement.
        if (Time.timeScale <= 0f || bug == null || !bug.isActiveAndEnabled || data == null ||
            data.isFlying || player == null ||
            (player.transform.position - transform.position).sqrMagnitude >
            audibleRadius * audibleRadius)
        {
            StopVoice(); previousPosition = transform.position; return;
        }

        if (Time.time < nextCheck) return;
        nextCheck = Time.time + .15f;

        // Only sound like a bug while it actually moves across the ground.
        Vector3 delta = transform.position - previousPosition;
        previousPosition = transform.position;
        // Only horizontal movement counts; the threshold is 0.005 units over one check interval.
        delta.y = 0f;
        if (delta.sqrMagnitude < 0.000025f) { StopVoice(); return; }

        if (Time.time < nextSound || Time.time < nextGlobalSound ||
            (source != null && source.isPlaying)) return;
        active.RemoveAll(voice => voice == null || voice.source == null || !voice.source.isPlaying);
        if (active.Count >= 2) return;
        soundManager audio = soundManager.Instance;
        if (audio == null) return;
        int variant = NextVariant();
        // Variants 0–2 map to group ids ending in 1–3.
        Sound sound = audio.sounds.Find(candidate =>
            candidate.groupId == "GroundBugScuttle" + (variant + 1));

        if (sound == null || sound.clip == null) return;

        // The AudioSource is added once and reused; linear rolloff fades it to silence at the
        // hearing range.
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.spatialBlend = 1f;
            source.minDistance = 1f;
            source.maxDistance = audibleRadius;
            source.rolloffMode = AudioRolloffMode.Linear;
            source.dopplerLevel = 0f;
        }

        source.outputAudioMixerGroup = audio.sfxGroup;
        source.clip = sound.clip;
        source.volume = sound.volume;
        source.pitch = sound.pitch;
        source.loop = false;
        source.Play();
        active.Add(this);

        nextGlobalSound = Time.time + .15f;
        bool running = bug.currentState == BugReactionLogic.BugState.Run;
        // The next attempt waits for the clip to end plus a gap: a 0.4-second clip on a running
        // bug waits 0.65–1.1 seconds, otherwise 1.6–3.2 seconds.
        nextSound = Time.time + sound.clip.length +
            (running ? Random.Range(.25f, .7f) : Random.Range(1.2f, 2.8f));
    }

    void StopVoice()
    {
        if (source != null) source.Stop();
        active.Remove(this);
    }

    void OnDisable()
    {
        StopVoice();
    }
}
