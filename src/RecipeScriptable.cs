/*
 * A crafting recipe and the card it makes. MilestoneId is the recipe asset's name, which stays
 * the same from run to run.
 */
using UnityEngine;

public sealed class RecipeScriptable : ScriptableObject
{
    public CardID result;

    public string MilestoneId => name;
}
