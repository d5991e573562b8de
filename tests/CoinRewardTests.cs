/*
 * Coins: loot payouts from the settings asset, the first-use card bonus, and the discovery and craft
 * bonuses, with the rules behind them (clamping, throttled feedback, menu cards, the slingshot).
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public sealed class CoinRewardTests : Scene
{
    /// <summary>
    /// The type defaults to "Fish"; the discovery test passes "Junk" to get a catch that is neither
    /// paid nor reported.
    /// </summary>
    private static FishVarietiesManager Fish(int id, string type = "Fish")
    {
        var fish = ScriptableObject.CreateInstance<FishVarietiesManager>();
        fish.ID = id; fish.collectibleName = "Peach Fin"; fish.FishType = type;
        return fish;
    }

    [Fact]
    public void LootIsRecordedThenPaidFromTheSettingsWithThrottledFeedback()
    {
        SoundTable();
        var collected = new List<int>();
        CardenEarningEvents.ItemCollected += (card, amount) => collected.Add(amount);
        var bug = ScriptableObject.CreateInstance<BugData>();
        bug.bugID = 7; bug.bugName = "Beetle"; bug.rarity = BugData.Rarity.Rare;

        CardenLootRewards.AwardCard(Card(69), 2);
        CardenLootRewards.AwardCatch(Fish(81));
        CardenLootRewards.AwardBug(bug);
        CardenLootRewards.AwardCard(Card(999));
        // The four awards together pay 205 coins, one of them paying none, and ItemCollected fires
        // twice, with amounts 2 and 1.
        Assert.Equal(150 + 15 + 40, Wallet);
        Assert.Equal(new[] { 2, 1 }, collected);
        Assert.Equal(1, DailyActivityRecap.Get("fish").count);
        Assert.Equal("Peach Fin caught", DailyActivityRecap.Get("catch:81").label);
        Assert.Equal("Beetle caught", DailyActivityRecap.Get("bug:7").label);
        // Several payouts in the same moment give a single coin cue; the award below comes after
        // Heard has run twenty frames and plays its own cue.
        Assert.Equal(new[] { "CoinCollect" }, Heard());

        CardenLootRewards.AwardCard(Card(69));
        Assert.Equal(new[] { "CoinCollect" }, Heard());
    }

    [Fact]
    public void BigLootAmountsClampAndZeroCoinLootPlaysNothing()
    {
        SoundTable();
        CardenLootRewards.AwardCard(Card(5), 3);
        // Card 5 pays no coins, so no cue plays; the huge amount for card 69 leaves the wallet at
        // int.MaxValue rather than a wrapped value.
        Assert.Empty(Heard());
        CardenLootRewards.AwardCard(Card(69), 30_000_000);
        Assert.Equal(int.MaxValue, Wallet);
    }

    [Fact]
    public void AFirstCardUseIsPaidOnceEvenAfterARestart()
    {
        var tools = new GameObject("Tools", typeof(ToolSystem), typeof(cardActionsLogic));
        tools.GetComponent<ToolSystem>().currentTool = ToolSystem.ToolType.SlingShot;
        CardID plain = Card(2), slingshot = Card(40);
        slingshot.toolType = ToolSystem.ToolType.SlingShot;
        tools.GetComponent<cardActionsLogic>().ActiveCard = slingshot;
        new GameObject("Cards", typeof(CardManager)).GetComponent<CardManager>().cards.Add(plain);

        // A card pays only on its first use; CardUsed with an id finds the card among the
        // CardManager's cards, so id 3, which is not there, pays nothing.
        Assert.True(CardenMilestoneRewards.CardUsed(Card(31)));
        Assert.False(CardenMilestoneRewards.CardUsed(Card(31)));
        Assert.True(CardenMilestoneRewards.CardUsed(2));
        Assert.False(CardenMilestoneRewards.CardUsed(3));
        Assert.True(CardenMilestoneRewards.ActiveToolUsed());
        // The first use of card 31, of card 2 and of the active slingshot tool pay 10, 5 and 5, a
        // total of 20.
        Assert.Equal(10 + 5 + 5, Wallet);

        Engine.Boot();
        // After the reboot card 31 is still known as used, so nothing more is paid and the wallet
        // stays at 20.
        Assert.False(CardenMilestoneRewards.CardUsed(Card(31)));
        Assert.Equal(20, Wallet);
        Assert.Contains(31, CecilPhaseTwo.UsedCards);
    }

    [Fact]
    public void MenuCardsPayNothingAndTheSlingshotCardMatchesFromTheHand()
    {
        // A menu card pays nothing but is still recorded as used; adding the Tool type to card 51
        // makes it pay 10.
        Assert.False(CardenMilestoneRewards.CardUsed(Card(50, CardID.CardType.menu)));
        Assert.Contains(50, CecilPhaseTwo.UsedCards);
        Assert.True(CardenMilestoneRewards.CardUsed(Card(51, CardID.CardType.menu, CardID.CardType.Tool)));
        Assert.Equal(10, Wallet);

        var tools = new GameObject("Tools", typeof(ToolSystem), typeof(TestingHand));
        tools.GetComponent<TestingHand>().CurrentSelectedCard = Card(30);
        // With the hand's selected card set, ActiveToolUsed reports false until the tool system's
        // current tool is the slingshot, and then pays 10 more.
        Assert.False(CardenMilestoneRewards.ActiveToolUsed());
        tools.GetComponent<ToolSystem>().currentTool = ToolSystem.ToolType.SlingShot;
        Assert.True(CardenMilestoneRewards.ActiveToolUsed());
        Assert.Equal(20, Wallet);
    }

    [Fact]
    public void DiscoveriesAndCraftsNotifyTrackersEveryTimeAndPayOnce()
    {
        SoundTable();
        var species = new List<string>();
        CardenEarningEvents.SpeciesFound += (fish, id) => species.Add((fish ? "fish " : "bug ") + id);
        var bug = ScriptableObject.CreateInstance<BugData>();
        bug.bugID = 7;
        var recipe = ScriptableObject.CreateInstance<RecipeScriptable>();
        recipe.name = "Campfire"; recipe.result = Card(2);

        Assert.True(CardenMilestoneRewards.FishDiscovered(Fish(81)));
        // A fish already discovered pays nothing yet still raises SpeciesFound, which is why "fish
        // 81" appears twice; the junk catch does neither.
        Assert.False(CardenMilestoneRewards.FishDiscovered(Fish(81)));
        Assert.False(CardenMilestoneRewards.FishDiscovered(Fish(84, "Junk")));
        Assert.True(CardenMilestoneRewards.BugDiscovered(bug));
        Assert.True(CardenMilestoneRewards.RecipeCrafted(recipe));
        // The recipe was paid on its first craft, so the batch of three pays nothing, though the
        // crafts count reaches 1 + 3 = 4.
        Assert.False(CardenMilestoneRewards.RecipeBatchCrafted(recipe, 3));
        // Fish 81, bug 7 and the first craft pay 15, 15 and 10, a total of 40, with a discovery
        // cue for each of the two new species.
        Assert.Equal(15 + 15 + 10, Wallet);
        Assert.Equal(new[] { "fish 81", "fish 81", "bug 7" }, species);
        Assert.Contains(35, CecilPhaseTwo.CompletedActivities);
        Assert.Contains(88, CecilPhaseTwo.CompletedActivities);
        Assert.Contains(2, CecilPhaseTwo.CraftedCards);
        Assert.Equal(4, DailyActivityRecap.Get("crafts").count);
        Assert.Equal(new[] { "SpeciesDiscovered", "SpeciesDiscovered" }, Heard());
    }
}
