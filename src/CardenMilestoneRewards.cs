/*
 * Pays one-off coin bonuses for first card uses, first fish and bug discoveries and first crafts
 * of each recipe. Every path ends in TryAward, which builds a save key from a category and id, and
 * pays only while that key is still unset. Most paths first notify CecilPhaseTwo and other
 * trackers on every call, so only the coin payment is one-off.
 */
using UnityEngine;

/// <summary>
/// Permanent first-time bonuses. Each achievement pays coins into the shared
/// wallet once and is tracked under its own save key, so a milestone can never
/// be paid repeatedly.
/// </summary>
public static class CardenMilestoneRewards
{
    const string Prefix = "Milestones.v1.";

    public static bool TryAward(string category, string id, int coins)
    {
        if (string.IsNullOrEmpty(category) || string.IsNullOrEmpty(id) || coins <= 0)
            return false;
        // Card 31 produces "Milestones.v1.Card.31".
        string key = Prefix + category + "." + id;
        if (CardenSave.GetInt(key) != 0) return false;
        // The flag is written before the coins are paid and a checkpoint is requested afterward.
        CardenSave.SetInt(key, 1);
        coinFXScript.AwardCoins(coins);
        CardenSave.RequestCheckpoint();
        return true;
    }

    public static bool CardUsed(CardID card)
    {
        if (card == null || card.idNumber < 0 || card.idNumber == 24 || card.idNumber == 133)
            return false;
        // Use is recorded before the menu filter, so excluded menu cards are still tracked.
        CecilPhaseTwo.RecordUsed(card);
        // Seed Slingshot (30) counts as a tool card.
        bool premium = card.idNumber == 31 || card.idNumber == 30 ||
            (card.cardTypes != null && card.cardTypes.Contains(CardID.CardType.Tool));
        // Menu cards pay nothing unless they are premium or id 132; premium cards pay 10 coins,
        // others 5.
        if (!premium && card.idNumber != 132 && card.cardTypes != null &&
            card.cardTypes.Contains(CardID.CardType.menu)) return false;
        return TryAward("Card", card.idNumber.ToString(), premium ? 10 : 5);
    }
    public static bool CardUsed(int id)
    {
        // An unknown id or a missing CardManager passes null, which returns false.
        return CardUsed(CardManager.Instance != null ? CardManager.Instance.GetCardById(id) : null);
    }

    /// <summary>Reward the card currently wielded after a production swing/throw.</summary>
    public static bool ActiveToolUsed()
    {
        var tools = ToolSystem.Instance;
        if (tools == null || tools.currentTool == ToolSystem.ToolType.None) return false;
        CardID card = cardActionsLogic.Instance != null ? cardActionsLogic.Instance.ActiveCard : null;
        if (card == null && TestingHand.Instance != null)
            card = TestingHand.Instance.CurrentSelectedCard;
        // Falls back to TestingHand when no active card is set. The card must match the current
        // tool, except that card 30 matches the slingshot.
        return card != null && (card.toolType == tools.currentTool ||
            (card.idNumber == 30 && tools.currentTool == ToolSystem.ToolType.SlingShot))
            && CardUsed(card);
    }

    public static bool FishDiscovered(FishVarietiesManager fish)
    {
        // Entries whose FishType is not "Fish", such as junk, get no discovery bonus.
        if (fish == null || fish.FishType != "Fish") return false;
        // The activity and species events fire on every call, but the bonus and sound fire only on
        // first discovery.
        CecilPhaseTwo.ActivityCompleted(35);
        CardenEarningEvents.Species(true, fish.ID.ToString());
        bool awarded = TryAward("Fish", fish.ID.ToString(), 15);
        if (awarded) CardenQueuedSfx.Play("SpeciesDiscovered");
        return awarded;
    }

    /// <summary>Reward the first discovery of each bug species.</summary>
    public static bool BugDiscovered(BugData bug)
    {
        if (bug == null) return false;
        CecilPhaseTwo.ActivityCompleted(88);
        CardenEarningEvents.Species(false, bug.bugID.ToString());
        bool awarded = TryAward("Bug", bug.bugID.ToString(), 15);
        if (awarded) CardenQueuedSfx.Play("SpeciesDiscovered");
        return awarded;
    }

    public static bool RecipeCrafted(RecipeScriptable recipe)
    {
        return RecipeBatchCrafted(recipe, 1);
    }
    /// <summary>
    /// The crafted count uses every batch, but the bonus is keyed by MilestoneId alone and is paid
    /// once however many batches are crafted.
    /// </summary>
    public static bool RecipeBatchCrafted(RecipeScriptable recipe, int batches)
    {
        if (recipe == null || batches <= 0) return false;
        CecilPhaseTwo.RecordCrafted(recipe.result);
        DailyActivityRecap.Record("crafts", "Recipes crafted", batches);
        return TryAward("Recipe", recipe.MilestoneId, 10);
    }
}
