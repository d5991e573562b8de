/*
 * Card hand groups: making a group, working in an open one, laying out the hand, and the rules
 * behind them (the 10-card limit, the two-complete-groups finish, renaming, the load-time clean-up).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public sealed class CardHandGroupsTests : Scene
{
    /// <summary>
    /// Not readonly because Restart replaces it with a fresh instance that reads the save again.
    /// </summary>
    private CardHandGroups groups = new CardHandGroups();
    /// <summary>
    /// Deal clears this list and refills it, so each card id appears once and the helpers below
    /// search it by id.
    /// </summary>
    private readonly List<RectTransform> hand = new List<RectTransform>();

    /// <summary>Deals a fresh hand of one card for each id.</summary>
    private void Deal(params int[] ids)
    {
        hand.Clear();
        foreach (int id in ids) hand.Add(View(Card(id)));
    }

    /// <summary>
    /// Gives null when no dealt card has the id, so the tests only ask for ids they dealt.
    /// </summary>
    private RectTransform Of(int id) => hand.Find(view => view.GetComponent<cardInfo>().cardID.idNumber == id);
    private CardID CardOf(int id) => Of(id).GetComponent<cardInfo>().cardID;

    /// <summary>Marks the cards in grouping mode and finishes.</summary>
    private void Group(params int[] ids)
    {
        // The first id starts grouping mode and each later id is toggled, so Group needs at least
        // one id and passing an id twice unmarks that card again.
        groups.Begin(CardOf(ids[0]), hand);
        foreach (int id in ids.Skip(1)) groups.Toggle(CardOf(id));
        groups.Finish();
    }

    /// <summary>Starts the program again: the engine reboots and the groups load from the save.</summary>
    private void Restart(params int[] ids)
    {
        // Deal then builds new CardID and view objects, so after a restart the hand shares no
        // object with the hand before it.
        Engine.Boot();
        groups = new CardHandGroups();
        Deal(ids);
    }

    [Fact]
    public void MarkedCardsFinishIntoASavedGroupThatSurvivesARestart()
    {
        SoundTable();
        Deal(1, 2, 3, 4);
        groups.Begin(CardOf(1), hand);
        groups.Toggle(CardOf(3));
        groups.Toggle(CardOf(2));
        // The second toggle unmarks card 2, so the group saved by Finish holds cards 1 and 3 only,
        // and the cues expected are three marks and one collapse.
        groups.Toggle(CardOf(2));
        Assert.True(groups.IsGrouping);
        Assert.True(groups.IsMarked(Of(3)));
        Assert.False(groups.IsMarked(Of(2)));
        groups.Finish();
        Assert.False(groups.IsGrouping);
        Assert.Equal(new[] { "GroupMark", "GroupMark", "GroupMark", "GroupCollapse" }, Heard());

        Restart(1, 2, 3, 4);
        // "Group" is the name a new group gets when it has not been renamed.
        Assert.Equal("Group", groups.CollapsedName(Of(3)));
        Assert.Null(groups.CollapsedName(Of(2)));
        groups.Begin(CardOf(3), hand);
        // Beginning on a card that is already grouped marks the rest of its saved group, here card
        // 1.
        Assert.True(groups.IsMarked(Of(1)));
    }

    [Fact]
    public void AnOpenGroupIsRenamedTrimmedAndDissolvedWithEachChangeSaved()
    {
        Deal(1, 2, 3, 4);
        Group(1, 2, 3);
        Assert.True(groups.Expand(CardOf(2)));
        // Card 1 belongs to the group that is already open, so expanding it again reports false.
        Assert.False(groups.Expand(CardOf(1)));
        Assert.True(groups.InExpandedGroup(Of(1)));
        Assert.False(groups.InExpandedGroup(Of(4)));
        groups.BeginEditing();
        // Leading and trailing blanks and the line break are dropped, leaving "Shells".
        groups.RenameExpanded("  Shells\n ");
        groups.EndEditing();
        Assert.False(groups.IsEditing);
        Assert.Equal("Shells", groups.ExpandedName);
        // Removing card 3 leaves two cards, so the group stays open.
        Assert.True(groups.RemoveFromExpanded(CardOf(3)));
        Assert.True(groups.HasExpandedGroup);
        groups.Close();
        Assert.False(groups.HasExpandedGroup);

        Restart(1, 2, 3, 4);
        Assert.Equal("Shells", groups.CollapsedName(Of(1)));
        Assert.Null(groups.CollapsedName(Of(3)));
        groups.Expand(CardOf(1));
        // Cards 1 and 2 both have quantity one, so nothing is dissolved; with card 2 at quantity
        // zero the group is dissolved and closed, and the restart below shows it is gone from the
        // save too.
        Assert.False(groups.DissolveExpandedIfTooSmall(hand));
        CardOf(2).quantity = 0;
        Assert.True(groups.DissolveExpandedIfTooSmall(hand));
        Assert.False(groups.HasExpandedGroup);

        Restart(1, 2, 3, 4);
        Assert.Null(groups.CollapsedName(Of(1)));
    }

    [Fact]
    public void LayoutStacksACollapsedGroupOnItsLeaderAndCachesUntilTheModeChanges()
    {
        // Card 9 sits between group members so the layout must pull cards 2 and 3 back onto their
        // leader, card 1.
        Deal(1, 9, 2, 3);
        Group(1, 2, 3);
        Assert.True(groups.Layout(hand, out int[] slots, out int[] depths, out int count));
        // Cards 1, 2 and 3 share slot 0 at depths 0, 1 and 2 and card 9 takes slot 1, giving two
        // slots in all.
        Assert.Equal(new[] { 0, 1, 0, 0 }, slots);
        Assert.Equal(new[] { 0, 0, 1, 2 }, depths);
        Assert.Equal(2, count);
        Assert.True(groups.Navigable(0, hand));
        Assert.False(groups.Navigable(2, hand));
        Assert.Equal(2, groups.ExistingGroupPreviewCount(Of(1), hand));
        Assert.Equal(0, groups.ExistingGroupPreviewCount(Of(2), hand));
        // Nothing changed since the last layout, so Layout reports false; expanding the group
        // below makes it report true again.
        Assert.False(groups.Layout(hand, out _, out _, out _));

        groups.Expand(CardOf(1));
        Assert.True(groups.Layout(hand, out slots, out _, out count));
        // Open, the group spreads cards 1, 2 and 3 over slots 0 to 2, card 9 gets slot -1, and the
        // count is three.
        Assert.Equal(new[] { 0, -1, 1, 2 }, slots);
        Assert.Equal(3, count);
        Assert.Null(groups.CollapsedName(Of(1)));
    }

    [Fact]
    public void MarkingStopsAtTenCardsAndTooFewMarksSaveNothing()
    {
        SoundTable();
        Deal(Enumerable.Range(1, 12).ToArray());
        groups.Begin(CardOf(1), hand);
        // Toggling 2 to 11 tries to mark ten more cards on top of card 1; cards 1 to 10 make the
        // limit of ten, so card 11 is refused and the limit cue plays.
        for (int id = 2; id <= 11; id++) groups.Toggle(CardOf(id));
        Assert.True(groups.IsMarked(Of(10)));
        Assert.False(groups.IsMarked(Of(11)));
        Assert.Equal("GroupLimit", Heard().Last());

        groups.Cancel();
        groups.Begin(CardOf(1), hand);
        // Toggling the first card unmarks it, leaving no mark, so Finish ends grouping mode but
        // saves nothing.
        groups.Toggle(CardOf(1));
        groups.Finish();
        Assert.False(groups.IsGrouping);
        Assert.Null(groups.CollapsedName(Of(1)));
    }

    [Fact]
    public void MarkingTwoCompleteGroupsFinishesAtOnceIntoOneGroup()
    {
        Deal(1, 2, 3, 4, 5);
        Group(1, 2);
        Group(3, 4);
        groups.Begin(CardOf(1), hand);
        // With card 1 its whole group {1, 2} is marked, and card 4 brings in {3, 4}; two complete
        // groups marked ends grouping at once, merging cards 1 to 4 into slot 0 while card 5 keeps
        // slot 1.
        groups.Toggle(CardOf(4));
        Assert.False(groups.IsGrouping);
        groups.Layout(hand, out int[] slots, out _, out _);
        Assert.Equal(new[] { 0, 0, 0, 0, 1 }, slots);
    }

    [Fact]
    public void RenamingIgnoresBlankNamesAndCutsLongOnesTo24Characters()
    {
        Deal(1, 2);
        Group(1, 2);
        groups.Expand(CardOf(1));
        // A name of only blanks and line breaks is ignored, so the default name stays.
        groups.RenameExpanded(" \n ");
        Assert.Equal("Group", groups.ExpandedName);
        // The line break becomes a space, giving "Line break " at 11 characters, and the cut at 24
        // keeps 13 of the 30 x characters.
        groups.RenameExpanded("Line\nbreak " + new string('x', 30));
        Assert.Equal("Line break xxxxxxxxxxxxx", groups.ExpandedName);
    }

    [Fact]
    public void LoadingDropsGroupsOfOneCardAndTrimsThoseOverTen()
    {
        // "Solo" has one card and "Big" has twelve, so loading drops Solo and keeps the first ten
        // ids of Big, 1 to 4 and 6 to 11, leaving 12 out.
        CardenSave.SetString("CardHandGroups.v1",
            "{\"groups\":[{\"name\":\"Solo\",\"ids\":[5]},{\"name\":\"Big\",\"ids\":[1,2,3,4,6,7,8,9,10,11,12,13]}]}");
        CardenSave.Save();
        Restart(5, 6, 12);
        Assert.Null(groups.CollapsedName(Of(5)));
        // A loaded group keeps its name even though card 6 is its only card in this hand.
        Assert.Equal("Big", groups.CollapsedName(Of(6)));
        Assert.Null(groups.CollapsedName(Of(12)));
        // Loading writes the cleaned groups back, so the save no longer holds the dropped group.
        Assert.DoesNotContain("Solo", CardenSave.GetString("CardHandGroups.v1", ""));
    }
}
