/*
 * One catchable variety; FishType is "Fish" for fish and names the kind of junk otherwise.
 */
using UnityEngine;

public sealed class FishVarietiesManager : ScriptableObject
{
    public int ID;
    public string collectibleName;
    public string FishType = "Fish";

    public bool IsJunk => FishType != "Fish";
}
