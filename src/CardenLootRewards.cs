/*
 * Maps collected inventory items, fishing catches and caught bugs to coin payouts held in a
 * ScriptableObject that is loaded from Resources and cached. The static award methods record the
 * event elsewhere first, then look up the value and pay it through coinFXScript. Coins are paid on
 * every award, but the collection sound and effects play at most once per 0.15 seconds of unscaled
 * time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Carden/Loot Coin Rewards")]
public sealed class CardenLootRewards : ScriptableObject
{
    [Serializable] public class Entry
    {
        public string label;
        public int id;
        [Min(0)] public int coins;
        public Entry(string label, int id, int coins)
        { this.label = label; this.id = id; this.coins = coins; }
    }

    [Tooltip("Inventory CardID values. Unknown items do not award coins until configured.")]
    public List<Entry> cards = new List<Entry>
    {
        new Entry("Dirt", 90, 1),
        new Entry("Sand", 7, 1),
        new Entry("Pebble", 3, 1),
        new Entry("Branch", 1, 1),
        new Entry("Seed", 5, 0),
        new Entry("Rock", 4, 1),
        new Entry("Nuts", 17, 2),
        new Entry("Berry", 15, 2),
        new Entry("Bamboo", 10, 2),
        new Entry("Log", 2, 3),
        new Entry("Apple", 16, 3),
        new Entry("Mushroom", 18, 3),
        new Entry("Coal", 12, 2),
        new Entry("Carrot", 29, 6),
        new Entry("Pepper", 138, 6),
        new Entry("Mushroom Seed", 73, 1),
        new Entry("Carrot Seed", 74, 1),
        new Entry("Pepper Seed", 75, 1),
        new Entry("Copper", 21, 15),
        new Entry("Zinc", 60, 15),
        new Entry("Crystal", 26, 30),
        new Entry("Diamond", 69, 75),
        new Entry("Coin", 132, 1),
    };
    [Tooltip("FishVarietiesManager IDs, including caught trash. Separate from CardIDs.")]
    public List<Entry> catches = new List<Entry>
    {
        new Entry("Peach Fin", 81, 15),
        new Entry("Purple Perch", 83, 20),
        new Entry("Marsh Trout", 82, 25),
        new Entry("Swamptail Cod", 86, 30),
        new Entry("Rusty Can", 85, 5),
        new Entry("Old Boot", 84, 5),
        new Entry("Old Tire", 87, 10),
    };
    /// <summary>
    /// Bug payouts are chosen by rarity rather than by species id.
    /// </summary>
    [Header("Bug rarity")]
    [Min(0)] public int commonBug = 10;
    [Min(0)] public int uncommonBug = 20, rareBug = 40, ultraRareBug = 75;
    [Tooltip("Reserved for direct grass/weed inventory collection; existing grass drops pay for the actual seed/item collected.")]
    [Min(0)] public int grass = 1;

    static CardenLootRewards cached;
    /// <summary>
    /// Loads the asset named after this class from a Resources folder. The Unity null check reloads
    /// it if the cached asset has been destroyed; a missing asset leaves Settings null, and callers
    /// then pay nothing.
    /// </summary>
    public static CardenLootRewards Settings =>
        cached ? cached : cached = Resources.Load<CardenLootRewards>(nameof(CardenLootRewards));

    /// <summary>
    /// Clears cached static state before a play session in case domain reload is skipped.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetRuntime()
    {
        cached = null;
        nextFeedbackAt = 0f;
    }

    /// <summary>
    /// Returns the first entry with a matching id, so duplicates after it are ignored. Negative
    /// coin values count as zero, and unknown ids pay zero.
    /// </summary>
    static int Find(List<Entry> entries, int id)
    {
        if (entries != null)
            foreach (var entry in entries)
                if (entry != null && entry.id == id) return Mathf.Max(0, entry.coins);
        return 0;
    }
    public int CardValue(int id) => Find(cards, id);
    public int CatchValue(int id) => Find(catches, id);
    public int BugValue(BugData.Rarity rarity) => rarity switch
    {
        BugData.Rarity.Common => Mathf.Max(0, commonBug),
        BugData.Rarity.Uncommon => Mathf.Max(0, uncommonBug),
        BugData.Rarity.Rare => Mathf.Max(0, rareBug),
        BugData.Rarity.UltraRare => Mathf.Max(0, ultraRareBug),
        _ => 0,
    };

    public static void AwardCard(CardID card, int amount = 1)
    {
        if (card == null || amount <= 0) return;
        CardenEarningEvents.Collected(card, amount);
        if (Settings == null) return;
        // Multiplies in long and clamps: 75 coins × 30,000,000 items = 2,250,000,000 exceeds
        // int.MaxValue and pays int.MaxValue.
        long total = (long)Settings.CardValue(card.idNumber) * amount;
        Award(total > int.MaxValue ? int.MaxValue : (int)total);
    }
    public static void AwardCatch(FishVarietiesManager fish)
    {
        if (fish != null)
        {
            // Records one shared fish-or-junk tally and one tally per species id.
            DailyActivityRecap.Record(fish.IsJunk ? "junk" : "fish",
                fish.IsJunk ? "Junk fished out" : "Fish caught");
            DailyActivityRecap.Record("catch:" + fish.ID,
                fish.collectibleName + " caught");
        }
        if (fish != null && Settings != null) Award(Settings.CatchValue(fish.ID));
    }
    public static void AwardBug(BugData bug)
    {
        if (bug != null)
        {
            DailyActivityRecap.Record("bugs", "Bugs caught");
            DailyActivityRecap.Record("bug:" + bug.bugID,
                bug.bugName + " caught");
        }
        if (bug != null && Settings != null) Award(Settings.BugValue(bug.rarity));
    }
    static float nextFeedbackAt;
    /// <summary>
    /// Zero-coin awards are dropped before any feedback plays.
    /// </summary>
    static void Award(int coins)
    {
        if (coins <= 0) return;
        // Durable economy first; VFX/SFX are decorative.
        coinFXScript.AwardCoins(coins);
        // Throttle the feedback so a quick burst of pickups plays it once.
        if (Time.unscaledTime < nextFeedbackAt) return;
        nextFeedbackAt = Time.unscaledTime + .15f;
        coinFXScript.PlayCollectionFeedback(playSound: true);
    }
}
