/*
 * Tallies the day's activities under a key, each with the label the recap shows.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DailyActivityRecap
{
    public sealed class Tally
    {
        public string label;
        public int count;
    }

    static readonly Dictionary<string, Tally> today = new Dictionary<string, Tally>();

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetRuntime() => today.Clear();

    public static void Record(string key, string label, int count = 1)
    {
        if (!today.TryGetValue(key, out var tally)) today[key] = tally = new Tally();
        tally.label = label;
        tally.count += count;
    }

    /// <summary>The tally under key, or null when nothing was recorded under it today.</summary>
    public static Tally Get(string key) => today.TryGetValue(key, out var tally) ? tally : null;
}
