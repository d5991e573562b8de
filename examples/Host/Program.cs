/*
 * The start: does the engine's part for one scene and no more. It boots the engine stand-in,
 * creates objects carrying the game's components with the fields a scene would set (blank sprites
 * and silent clips stand in for missing art), runs frames and prints what the components changed.
 * Where the game's other code would call a public entry (card grouping, loot and milestone coins),
 * it calls it once, as a player's actions would.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

static class Program
{
    static void Main()
    {
        // Boot must come first: it destroys leftover objects, zeroes Time, drops the cached
        // PlayerPrefs and runs each RuntimeInitializeOnLoadMethod, which empties CecilPhaseTwo's
        // sets and the earning event handlers.
        Engine.Boot();

        var sounds = new GameObject("Sound Manager", typeof(soundManager)).GetComponent<soundManager>();
        // Group ids are what CardenQueuedSfx.Play matches, so coinFXScript's feedback finds
        // CoinCollect here; a group id missing from this table plays nothing.
        string[] cues = { "Wind", "Rain", "CoinCollect", "SpeciesDiscovered", "GroupMark", "GroupLimit", "GroupCollapse",
            "GroundBugScuttle1", "GroundBugScuttle2", "GroundBugScuttle3" };
        for (int index = 0; index < cues.Length; index++)
            sounds.sounds.Add(new Sound { id = index == 0 ? 91 : index == 1 ? 95 : 100 + index, groupId = cues[index],
                clip = AudioClip.Create(cues[index], 22050, 1, 44100, false) });
        new GameObject("Player", typeof(playerMovement));
        var weather = new GameObject("Weather", typeof(WeatherLogic)).GetComponent<WeatherLogic>();
        weather.windActive = true;
        var shore = new GameObject("Shore", typeof(ShoreBreakingWave)).GetComponent<ShoreBreakingWave>();
        // One segment along z = 6 from x = -10 to 10: ClosestShorePoint((3, 0, 0)) gives along 260
        // / 400 = 0.65 and the point (3, 0, 6), while any x past 10 clamps to (10, 0, 6).
        shore.shoreLine = new[] { new Vector3(-10f, 0f, 6f), new Vector3(10f, 0f, 6f) };

        var wind = new GameObject("Wind", typeof(CardenAmbientSfx)).GetComponent<CardenAmbientSfx>();
        wind.weatherControlled = true;
        wind.shoreline = shore;
        var rain = new GameObject("Rain", typeof(CardenAmbientSfx)).GetComponent<CardenAmbientSfx>();
        // 95 is the Rain entry's id, so CardenSfx.Find(95) returns that entry.
        rain.cueId = 95;
        rain.weatherControlled = true;

        var beetleData = ScriptableObject.CreateInstance<BugData>();
        beetleData.bugID = 7; beetleData.bugName = "Beetle"; beetleData.rarity = BugData.Rarity.Rare;
        var beetle = new GameObject("Beetle", typeof(BugReactionLogic), typeof(CardenGroundBugAudio));
        beetle.GetComponent<BugReactionLogic>().baseData = beetleData;
        beetle.GetComponent<BugReactionLogic>().currentState = BugReactionLogic.BugState.Walk;

        var hud = new GameObject("HUD", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        var back = new GameObject("Back", typeof(RectTransform), typeof(CardGroupBackGraphic)).GetComponent<CardGroupBackGraphic>();
        back.rectTransform.sizeDelta = new Vector2(100f, 60f);
        var loading = new GameObject("Loading Panel", typeof(RectTransform), typeof(CardenLoadingBugs));
        ((RectTransform)loading.transform).sizeDelta = new Vector2(800f, 450f);
        loading.GetComponent<CardenLoadingBugs>().bugSprites = new[] { new Sprite() };

        var shown = new List<GameObject>();
        for (int index = 0; index < 6; index++) shown.Add(new GameObject("Shot " + (index + 1)));
        var reveal = new GameObject("Reveal").AddComponent<CamSwitcher>();
        // objectsToShow is private, so it is set by reflection; if no non-public instance field
        // has that name, GetField gives null and SetValue throws NullReferenceException.
        Serialize(reveal, "objectsToShow", shown);

        var cards = new List<CardID>();
        var hand = new List<RectTransform>();
        // Views are added in the same order as cards, so hand[i] shows cards[i]: hand[1] shows id
        // 69, the card the group below starts from.
        foreach (int id in new[] { 31, 69, 2, 16 })
        {
            var card = ScriptableObject.CreateInstance<CardID>();
            card.idNumber = id; card.quantity = 1;
            var view = new GameObject("Card " + id, typeof(RectTransform), typeof(cardInfo));
            view.GetComponent<cardInfo>().cardID = card;
            cards.Add(card); hand.Add((RectTransform)view.transform);
        }
        new GameObject("Cards", typeof(CardManager)).GetComponent<CardManager>().cards = cards;

        // Boot dropped the PlayerPrefs cache, so this reads PlayerPrefs.json if an earlier run
        // saved one, and 0 otherwise.
        Console.WriteLine($"wallet at start: {CardenSave.GetInt(coinFXScript.WalletKey)}");
        CanvasVisibilityGate.For(hud).SetHidden("Pause", true, 0.5f);
        back.Focused = true;
        // 120 steps of 1/60 s make 2 s of scaled and unscaled time alike, since Boot set timeScale
        // to 1; the beetle moves 0.01 along x a frame, ending at 1.19.
        for (int frame = 0; frame < 120; frame++)
        {
            beetle.transform.position = new Vector3(frame * 0.01f, 0f, 1f);
            Engine.Step(1f / 60f);
        }
        Console.WriteLine($"HUD hidden: alpha {hud.alpha:0.00}, interactable {hud.interactable}");
        Console.WriteLine($"back button: {back.builtMesh.currentVertCount} vertices, hit at centre {back.Raycast(Vector2.zero, null)}, at corner {back.Raycast(new Vector2(48f, 28f), null)}");
        Console.WriteLine($"beetle scuttle: {Clip(beetle.GetComponent<AudioSource>())}");
        Console.WriteLine($"loading bugs: {loading.transform.childCount / 2}");

        var groups = CardHandGroups.Shared;
        groups.Begin(cards[1], hand);
        groups.Toggle(cards[2]);
        groups.Toggle(cards[3]);
        groups.Finish();
        groups.Layout(hand, out int[] slots, out _, out int slotCount);
        Console.WriteLine($"card group \"{groups.CollapsedName(hand[1])}\": slots {string.Join(",", slots)} ({slotCount} shown)");

        CardenLootRewards.AwardCard(cards[1], 2);
        var fish = ScriptableObject.CreateInstance<FishVarietiesManager>();
        // FishType keeps its default "Fish", so IsJunk is false for this catch.
        fish.ID = 81; fish.collectibleName = "Peach Fin";
        CardenLootRewards.AwardCatch(fish);
        CardenLootRewards.AwardBug(beetleData);
        Console.WriteLine($"wallet after loot: {CardenSave.GetInt(coinFXScript.WalletKey)}");
        var recipe = ScriptableObject.CreateInstance<RecipeScriptable>();
        // The name is also the recipe's MilestoneId; its result is the card with id 2.
        recipe.name = "Campfire"; recipe.result = cards[2];
        // The interpolation holes are evaluated left to right, so the bonus for card 31 (cards[0])
        // is asked for before the fish, bug and recipe ones.
        Console.WriteLine($"first-use bonuses: card {CardenMilestoneRewards.CardUsed(31)}, fish {CardenMilestoneRewards.FishDiscovered(fish)}, " +
            $"bug {CardenMilestoneRewards.BugDiscovered(beetleData)}, recipe {CardenMilestoneRewards.RecipeCrafted(recipe)}");
        Console.WriteLine($"wallet after bonuses: {CardenSave.GetInt(coinFXScript.WalletKey)}");

        CanvasVisibilityGate.For(hud).SetHidden("Pause", false, 0.5f);
        weather.isCurrentlyRaining = true;
        // About 5400 frames of 1/60 s; Run's half-frame margin keeps float drift from adding one
        // more.
        Engine.Run(90f);
        Console.WriteLine($"HUD shown: alpha {hud.alpha:0.00}, interactable {hud.interactable}");
        Console.WriteLine($"wind: {Clip(wind.GetComponent<AudioSource>())} at {wind.transform.position}; rain: {Clip(rain.GetComponent<AudioSource>())}");
        Console.WriteLine($"revealed: {shown.FindAll(shot => shot.activeSelf).Count} of {shown.Count}");
    }

    static string Clip(AudioSource source) =>
        source == null || source.clip == null ? "silent" : $"{source.clip.name} at volume {source.volume:0.00}{(source.isPlaying ? "" : " (stopped)")}";

    /// <summary>Sets a private serialized field, as the engine does when it loads a scene.</summary>
    static void Serialize(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
}
