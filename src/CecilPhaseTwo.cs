/*
 * Records which cards were used, which activities were completed and which cards were crafted.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CecilPhaseTwo
{
    /// <summary>
    /// Each set keeps an id once, so recording it again changes nothing.
    /// </summary>
    public static readonly HashSet<int> UsedCards = new HashSet<int>();
    public static readonly HashSet<int> CompletedActivities = new HashSet<int>();
    public static readonly HashSet<int> CraftedCards = new HashSet<int>();

    /// <summary>
    /// Runs at start-up, so the sets begin empty even when static state outlives an earlier
    /// session.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetRuntime() { UsedCards.Clear(); CompletedActivities.Clear(); CraftedCards.Clear(); }

    /// <summary>
    /// A null card is ignored; only idNumber is kept, so two cards sharing an id count once.
    /// </summary>
    public static void RecordUsed(CardID card) { if (card != null) UsedCards.Add(card.idNumber); }
    public static void ActivityCompleted(int activity) => CompletedActivities.Add(activity);
    public static void RecordCrafted(CardID result) { if (result != null) CraftedCards.Add(result.idNumber); }
}
