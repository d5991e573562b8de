/*
 * One bug species.
 */
using UnityEngine;

public sealed class BugData : ScriptableObject
{
    /// <summary>
    /// Common is value 0, so a newly created asset starts Common.
    /// </summary>
    public enum Rarity { Common, Uncommon, Rare, UltraRare }

    public int bugID;
    public string bugName;
    public Rarity rarity;
    public bool isFlying;
}
