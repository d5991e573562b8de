/*
 * Raises the earning events that listeners, such as trackers and the interface, take: items
 * collected and species discovered.
 */
using System;
using UnityEngine;

public static class CardenEarningEvents
{
    public static event Action<CardID, int> ItemCollected;
    /// <summary>Takes whether the species is a fish (otherwise a bug) and its id.</summary>
    public static event Action<bool, string> SpeciesFound;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void ResetRuntime() { ItemCollected = null; SpeciesFound = null; }

    public static void Collected(CardID card, int amount) => ItemCollected?.Invoke(card, amount);
    public static void Species(bool fish, string id) => SpeciesFound?.Invoke(fish, id);
}
