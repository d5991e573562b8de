/*
 * The world's sounds: the weather-driven ambient beds and shots, and the ground bugs' scuttle with
 * its shared two-voice cap.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Builds small sound scenes from the Scene harness, a player, weather, a shoreline and bugs, then
/// steps the Engine clock and reads each component's AudioSource. The ambient tests flip weather
/// flags and the time scale to see which bed plays and where it sits. The bug tests move every bug
/// around the player each frame, because a bug left still is expected to go quiet.
/// </summary>
public sealed class SoundTests : Scene
{
    private GameObject player;

    /// <summary>
    /// The player stays at the origin, so each bug from Bug starts one unit away from it.
    /// </summary>
    private void Player() => player = new GameObject("Player", typeof(playerMovement));

    [Fact]
    public void AmbientBedsFollowTheWeatherAndTheShoreAndPauseWithTime()
    {
        SoundTable();
        Player();
        var weather = new GameObject("Weather", typeof(WeatherLogic)).GetComponent<WeatherLogic>();
        weather.windActive = true;
        var shore = new GameObject("Shore", typeof(ShoreBreakingWave)).GetComponent<ShoreBreakingWave>();
        // The shore segment runs along z 6 from x -10 to 10. With the player at x 30, the wind bed
        // is expected at the nearer end, (10, 0, 6).
        shore.shoreLine = new[] { new Vector3(-10f, 0f, 6f), new Vector3(10f, 0f, 6f) };
        var wind = new GameObject("Wind", typeof(CardenAmbientSfx)).GetComponent<CardenAmbientSfx>();
        wind.weatherControlled = true;
        wind.shoreline = shore;
        var rain = new GameObject("Rain", typeof(CardenAmbientSfx)).GetComponent<CardenAmbientSfx>();
        rain.cueId = 95;
        rain.weatherControlled = true;
        AudioSource windSource = wind.GetComponent<AudioSource>(), rainSource = rain.GetComponent<AudioSource>();

        player.transform.position = new Vector3(30f, 0f, 0f);
        Engine.Run(1f);
        Assert.Equal("Wind", windSource.clip.name);
        Assert.True(windSource.isPlaying && windSource.loop);
        Assert.Equal(0.4f, windSource.volume, 2);
        Assert.False(rainSource.isPlaying);
        Assert.Equal(10f, wind.transform.position.x);
        Assert.Equal(6f, wind.transform.position.z);

        weather.windActive = false;
        weather.isCurrentlyRaining = true;
        // Wind off and rain on must hand over the bed within 1.1 s.
        Engine.Run(1.1f);
        Assert.False(windSource.isPlaying);
        Assert.Equal("Rain", rainSource.clip.name);
        Assert.True(rainSource.isPlaying);
        // A single frame at zero time scale stops the rain, so the beds follow scaled time.
        Time.timeScale = 0f;
        Engine.Step(1f / 60f);
        Assert.False(rainSource.isPlaying);
    }

    [Fact]
    public void IntermittentAmbienceFiresSingleShotsAtItsInterval()
    {
        SoundTable(1f);
        var birds = new GameObject("Birds", typeof(CardenAmbientSfx)).GetComponent<CardenAmbientSfx>();
        birds.intermittent = true;
        birds.intervalMin = birds.intervalMax = 2f;
        var source = birds.GetComponent<AudioSource>();
        Engine.Run(17f, 0.25f);
        int shots = 0;
        bool wasPlaying = source.isPlaying;
        // Forty quarter-second frames make ten seconds. Counting each rising edge of isPlaying, a
        // 2 s interval yields 5 one-shots.
        for (int frame = 0; frame < 40; frame++)
        {
            Engine.Step(0.25f);
            if (source.isPlaying && !wasPlaying) shots++;
            wasPlaying = source.isPlaying;
        }
        Assert.False(source.loop);
        Assert.Equal(5, shots);
    }

    private GameObject Bug(float angle)
    {
        var data = ScriptableObject.CreateInstance<BugData>();
        var bug = new GameObject("Beetle", typeof(BugReactionLogic), typeof(CardenGroundBugAudio));
        bug.GetComponent<BugReactionLogic>().baseData = data;
        bug.GetComponent<BugReactionLogic>().currentState = BugReactionLogic.BugState.Walk;
        // Places the bug on the unit circle at the given angle in radians.
        bug.transform.position = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
        return bug;
    }

    /// <summary>Runs frames while each bug walks a circle around the player.</summary>
    private void Walk(float seconds, params GameObject[] bugs)
    {
        // Each frame moves every bug to the angle Time.time plus its index, which keeps it moving
        // and keeps bugs apart.
        for (float elapsed = 0f; elapsed < seconds; elapsed += 1f / 60f)
        {
            for (int index = 0; index < bugs.Length; index++)
                bugs[index].transform.position = new Vector3(Mathf.Cos(Time.time + index), 0f, Mathf.Sin(Time.time + index));
            Engine.Step(1f / 60f);
        }
    }

    [Fact]
    public void AWalkingGroundBugScuttlesNearThePlayerAndStopsWhenStillOrFlying()
    {
        SoundTable(1f);
        Player();
        GameObject bug = Bug(0f);
        Walk(8f, bug);

        // The first eight-second walk asserts nothing, and Boot starts a fresh scene for the
        // checks that follow.
        Engine.Boot();
        SoundTable(1f);
        Player();
        bug = Bug(0f);
        Walk(1.2f, bug);
        var source = bug.GetComponent<AudioSource>();
        Assert.StartsWith("GroundBugScuttle", source.clip.name);
        Assert.True(source.isPlaying);
        var data = bug.GetComponent<BugReactionLogic>().baseData;
        data.isFlying = true;
        Walk(1f / 60f, bug);
        Assert.False(source.isPlaying);

        data.isFlying = false;
        // Allows up to 300 frames, five seconds, for the scuttle to resume once flying is cleared.
        for (int frame = 0; frame < 300 && !source.isPlaying; frame++) Walk(1f / 60f, bug);
        Assert.True(source.isPlaying);
        // The bug is no longer moved, so it is still, and the scuttle must stop within 0.35 s.
        Engine.Run(0.35f);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void AtMostTwoBugsAreHeardAndStartsAreSpaced()
    {
        SoundTable(1f);
        Player();
        var bugs = new[] { Bug(0f), Bug(1f), Bug(2f) };
        var starts = new List<float>();
        int most = 0;
        var wasPlaying = new bool[bugs.Length];
        for (int frame = 0; frame < 600; frame++)
        {
            Walk(1f / 60f, bugs);
            int playing = 0;
            for (int index = 0; index < bugs.Length; index++)
            {
                var source = bugs[index].GetComponent<AudioSource>();
                // A bug with no AudioSource counts as silent.
                bool now = source != null && source.isPlaying;
                if (now && !wasPlaying[index]) starts.Add(Time.time);
                if (now) playing++;
                wasPlaying[index] = now;
            }
            most = Mathf.Max(most, playing);
        }
        // Over ten seconds, two scuttles must play at once at some point, and never three.
        Assert.Equal(2, most);
        // Starts from any bugs, taken together, must be at least 0.149 s apart.
        for (int index = 1; index < starts.Count; index++) Assert.True(starts[index] - starts[index - 1] >= 0.149f);
    }
}
