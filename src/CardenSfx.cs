/*
 * Looks cues up in the scene's sound table and plays the letter-stamp cue.
 */
public static class CardenSfx
{
    /// <summary>The table entry with that cue id, or null when there is none or no table.</summary>
    public static Sound Find(int cueId) =>
        soundManager.Instance != null ? soundManager.Instance.sounds.Find(sound => sound != null && sound.id == cueId) : null;

    public static void PlayLetterStampSelection() => CardenQueuedSfx.Play("LetterStamp");
}
