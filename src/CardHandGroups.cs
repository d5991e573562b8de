/*
 * Keeps the player's named card groups, each a list of card id numbers, saved as JSON under a
 * fixed key and loaded lazily on first lookup. One shared instance drives three modes. When idle,
 * each group shows as a single stacked slot led by its first visible member. When expanded, only
 * one group's cards are shown and the group can be renamed or trimmed. When grouping, the player
 * marks cards into a draft that Finish turns into a new group. Layout turns a hand into slot and
 * stack-depth arrays, cached until layoutVersion changes, and each mode switch increments that
 * version.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class CardHandGroups
{
    private const string SaveKey = "CardHandGroups.v1";
    [System.Serializable] private sealed class Group { public string name = "Group"; public List<int> ids = new List<int>(); }
    [System.Serializable] private sealed class SaveData { public List<Group> groups = new List<Group>(); }

    public static readonly CardHandGroups Shared = new CardHandGroups();
    public const int MaxCardsPerGroup = 10;
    private SaveData data;
    /// <summary>
    /// The open group, or null. It refers to an entry inside data.groups, so removing that entry
    /// from the list is paired with Collapse.
    /// </summary>
    private Group expanded;
    /// <summary>
    /// cachedVersion starts at -1, so the first Layout call always computes.
    /// </summary>
    private int layoutVersion;
    private int cachedVersion = -1;
    private RectTransform[] cachedViews;
    private int[] cachedSlots, cachedDepths;
    private int cachedCount;
    /// <summary>
    /// The hand captured by Begin and read while grouping; Cancel clears it.
    /// </summary>
    private List<RectTransform> groupingHand;
    private readonly HashSet<int> eligible = new HashSet<int>();
    /// <summary>
    /// Ids marked so far in grouping mode; being a set, marking a card twice cannot count it twice.
    /// </summary>
    private readonly HashSet<int> draft = new HashSet<int>();
    private string draftName = "Group";
    /// <summary>
    /// A reused scratch list filled by GetSelectionUnit.
    /// </summary>
    private readonly List<int> selectionUnit = new List<int>();

    public bool HasExpandedGroup => expanded != null && !IsGrouping;
    public bool ReturnFocused { get; set; }
    public bool NameFocused { get; set; }
    public bool IsEditing { get; private set; }

    public void BeginEditing()
    {
        if (!HasExpandedGroup || IsEditing) return;
        IsEditing = true;
        CardenSfx.PlayLetterStampSelection();
    }

    public void EndEditing()
    {
        if (IsEditing) CardenSfx.PlayLetterStampSelection();
        IsEditing = false;
        NameFocused = false;
    }

    /// <summary>Removes a played member from an already expanded group while leaving the rest of its hand intact.</summary>
    public bool RemoveFromExpanded(CardID card)
    {
        // Returns false without saving if no group is open or the card is not a member.
        if (!HasExpandedGroup || card == null || !expanded.ids.Remove(card.idNumber)) return false;
        CardenQueuedSfx.Play("LetterSlide");
        // A group left with fewer than two cards is not kept: it is dropped from the saved list
        // and the view collapses. Otherwise only the layout is invalidated.
        if (expanded.ids.Count < 2)
        {
            data.groups.Remove(expanded);
            Collapse();
        }
        else layoutVersion++;
        CardenSave.SetString(SaveKey, JsonUtility.ToJson(data));
        CardenSave.Save();
        return true;
    }

    public bool DissolveExpandedIfTooSmall(List<RectTransform> cards)
    {
        // Scans the open group's visible members that have quantity left. As soon as two different
        // ids turn up, the group is kept. If zero or one distinct id remains (for example, only
        // card 7 still has copies), the group is deleted and the save is written.
        if (!HasExpandedGroup || cards == null) return false;
        int identity = -1;
        foreach (RectTransform view in cards)
        {
            if (view == null || !view.gameObject.activeSelf) continue;
            CardID card = Card(view);
            // Skips hidden rows, id 24, cards with no quantity and cards outside the group.
            if (card == null || card.idNumber == 24 || card.quantity <= 0 || !expanded.ids.Contains(card.idNumber))
                continue;
            if (identity < 0) identity = card.idNumber;
            else if (card.idNumber != identity) return false;
        }

        data.groups.Remove(expanded);
        Collapse();
        CardenSave.SetString(SaveKey, JsonUtility.ToJson(data));
        CardenSave.Save();
        return true;
    }

    public void Collapse()
    {
        expanded = null;
        ReturnFocused = false;
        NameFocused = false;
        IsEditing = false;
        layoutVersion++;
    }
    public bool InExpandedGroup(RectTransform view)
    {
        CardID card = Card(view);
        // With no group open, every card counts as inside, so callers can filter by this without
        // checking the mode.
        return !HasExpandedGroup || card != null && expanded.ids.Contains(card.idNumber);
    }

    public string ExpandedName => expanded != null && !string.IsNullOrWhiteSpace(expanded.name) ? expanded.name : "Group";

    public void RenameExpanded(string name)
    {
        if (expanded == null) return;
        // Surrounding whitespace is trimmed and inner line breaks become spaces. Blank names are
        // ignored, and names are capped at 24 characters.
        name = (name ?? "").Trim().Replace("\n", " ").Replace("\r", " ");
        if (string.IsNullOrWhiteSpace(name)) return;
        name = name.Length > 24 ? name.Substring(0, 24) : name;
        // An unchanged name skips the save and the sound.
        if (expanded.name == name) return;
        expanded.name = name;
        CardenSave.SetString(SaveKey, JsonUtility.ToJson(data));
        CardenSave.Save();
        CardenSfx.PlayLetterStampSelection();
    }

    public string CollapsedName(RectTransform view)
    {
        if (HasExpandedGroup) return null;
        CardID card = Card(view);
        Group group = card != null ? Find(card.idNumber) : null;
        // Returns null while a group is open or when the card is ungrouped; a blank stored name
        // falls back to "Group".
        return group == null ? null : (string.IsNullOrWhiteSpace(group.name) ? "Group" : group.name);
    }

    public int ExistingGroupPreviewCount(RectTransform view, List<RectTransform> hand)
    {
        CardID card = Card(view);
        Group group = card != null ? Find(card.idNumber) : null;
        if (group == null) return 0;
        int members = 0;
        RectTransform leader = null;
        foreach (RectTransform row in hand)
        {
            if (row == null || !row.gameObject.activeSelf) continue;
            CardID member = Card(row);
            if (member == null || member.quantity <= 0 || !group.ids.Contains(member.idNumber)) continue;
            if (leader == null) leader = row;
            members++;
        }
        // Only the group's first visible, owned member in hand order gets a preview. It reports
        // how many others stack behind it, capped at 3: with five members in hand the leader gets
        // 3 and each other member gets 0.
        return leader != view || members < 2 ? 0 : Mathf.Min(members - 1, 3);
    }

    /// <summary>True while the visible hand is being edited into a player-named organising group.</summary>
    public bool IsGrouping { get; private set; }

    private void Load()
    {
        // Runs its body once: after the first call data is non-null.
        if (data != null) return;
        // A parse failure is treated like having no saved data.
        try { data = JsonUtility.FromJson<SaveData>(CardenSave.GetString(SaveKey, "")); }
        catch (System.ArgumentException) { data = null; }
        if (data == null) data = new SaveData();
        if (data.groups == null) data.groups = new List<Group>();
        // Null or single-card groups are discarded, and oversized ones are cut to their first ten
        // ids. The filtered list is written back only when a trim happened.
        data.groups.RemoveAll(g => g == null || g.ids == null || g.ids.Count < 2);
        bool trimmed = false;
        foreach (Group group in data.groups)
            if (group.ids.Count > MaxCardsPerGroup) { group.ids.RemoveRange(MaxCardsPerGroup, group.ids.Count - MaxCardsPerGroup); trimmed = true; }
        if (trimmed) { CardenSave.SetString(SaveKey, JsonUtility.ToJson(data)); CardenSave.Save(); }
    }

    private static CardID Card(RectTransform view)
    {
        // Searches inactive children too; Unity's bool conversion treats destroyed objects as
        // missing.
        var info = view ? view.GetComponentInChildren<cardInfo>(true) : null;
        return info ? info.cardID : null;
    }

    private Group Find(int id)
    {
        Load();
        // Finish removes newly grouped ids from every other group, so normally one group matches;
        // if several do, the earliest in the list wins.
        return data.groups.Find(g => g.ids.Contains(id));
    }

    /// <summary>
    /// Rebuilds the set of markable ids: visible cards in the captured hand with quantity left,
    /// excluding id 24.
    /// </summary>
    private void RefreshEligible()
    {
        eligible.Clear();
        if (groupingHand == null) return;
        foreach (RectTransform view in groupingHand)
        {
            CardID card = Card(view);
            if (card != null && card.idNumber != 24 && card.quantity > 0 && view.gameObject.activeSelf)
                eligible.Add(card.idNumber);
        }
    }

    /// <summary>
    /// Selecting a grouped card selects its whole group as one unit. The unit is limited to
    /// eligible ids and holds no duplicates.
    /// </summary>
    private void GetSelectionUnit(CardID card)
    {
        selectionUnit.Clear();
        Group group = Find(card.idNumber);
        if (group != null)
        {
            foreach (int id in group.ids)
                if (eligible.Contains(id) && !selectionUnit.Contains(id)) selectionUnit.Add(id);
        }
        else if (eligible.Contains(card.idNumber)) selectionUnit.Add(card.idNumber);
    }

    public void Begin(CardID card, List<RectTransform> hand)
    {
        if (card == null) return;
        groupingHand = hand;
        RefreshEligible();
        // Grouping starts only if the hand has at least two eligible ids, this card among them,
        // and its unit fits the limit. Otherwise the captured hand is dropped and nothing changes.
        if (eligible.Count < 2 || !eligible.Contains(card.idNumber)) { groupingHand = null; return; }
        GetSelectionUnit(card);
        if (selectionUnit.Count > MaxCardsPerGroup) { groupingHand = null; return; }
        draft.Clear(); foreach (int id in selectionUnit) draft.Add(id);
        draftName = Find(card.idNumber)?.name ?? "Group";
        expanded = null;
        IsGrouping = true;
        layoutVersion++;
    }

    public void Toggle(CardID card)
    {
        if (!IsGrouping || card == null) return;
        RefreshEligible();
        // Cards that left the hand since the last call are dropped from the draft first.
        draft.RemoveWhere(id => !eligible.Contains(id));
        GetSelectionUnit(card);
        if (selectionUnit.Count == 0) return;
        // If the whole unit is already marked, the selection unmarks it; a partly marked unit is
        // completed instead.
        if (selectionUnit.TrueForAll(draft.Contains))
        {
            foreach (int id in selectionUnit) draft.Remove(id);
            CardenQueuedSfx.Play("GroupMark", volume: 0.85f);
            return;
        }
        int additions = selectionUnit.FindAll(id => !draft.Contains(id)).Count;
        // For example, a draft of 8 plus a 3-card group needing 3 additions makes 11, which is
        // over the limit, so nothing is added.
        if (draft.Count + additions > MaxCardsPerGroup)
        {
            CardenQueuedSfx.Play("GroupLimit");
            return;
        }
        // The first marks in an empty draft adopt that card's group name.
        if (draft.Count == 0) draftName = Find(card.idNumber)?.name ?? "Group";
        foreach (int id in selectionUnit) draft.Add(id);
        CardenQueuedSfx.Play("GroupMark");

        // If two complete groups are included, finish immediately.
        int completeGroups = 0;
        // A group counts as complete when at least two of its members are in hand and all of those
        // are marked; data is already loaded by the Find call above.
        foreach (Group group in data.groups)
        {
            int count = 0; bool all = true;
            foreach (int id in group.ids) if (eligible.Contains(id)) { count++; if (!draft.Contains(id)) all = false; }
            if (count >= 2 && all) completeGroups++;
        }
        if (completeGroups >= 2) Finish();
    }

    public bool IsMarked(RectTransform view) { CardID card = Card(view); return card != null && draft.Contains(card.idNumber); }

    public void Finish()
    {
        if (!IsGrouping) return;
        Load(); RefreshEligible();
        draft.RemoveWhere(id => !eligible.Contains(id));
        // Too few or too many marks ends grouping without saving.
        if (draft.Count < 2 || draft.Count > MaxCardsPerGroup) { Cancel(); return; }
        List<int> ordered = new List<int>();
        // Member order follows the hand, so the new group's first id is the leftmost marked card.
        foreach (RectTransform view in groupingHand)
        {
            CardID card = Card(view);
            if (card != null && draft.Contains(card.idNumber) && !ordered.Contains(card.idNumber)) ordered.Add(card.idNumber);
        }
        // Drafted ids leave every existing group, which can shrink some below two and delete them;
        // the new group is then appended.
        foreach (Group group in data.groups) group.ids.RemoveAll(draft.Contains);
        data.groups.RemoveAll(g => g.ids.Count < 2);
        if (draft.Count > 1) data.groups.Add(new Group { name = draftName, ids = ordered });
        CardenSave.SetString(SaveKey, JsonUtility.ToJson(data));
        CardenSave.Save();
        CardenQueuedSfx.Play("GroupCollapse");
        // Cancel clears the mode and the draft and bumps layoutVersion.
        Cancel();
        expanded = null; // show the new group collapsed
    }

    public void Cancel()
    {
        // The layout is bumped only when grouping was actually active.
        if (IsGrouping) layoutVersion++;
        IsGrouping = false; draft.Clear(); groupingHand = null;
    }
    public void Close()
    {
        // Leaves every mode, bumping the layout only for states that were active.
        Cancel();
        if (expanded != null) layoutVersion++;
        expanded = null;
        ReturnFocused = false;
        NameFocused = false;
        IsEditing = false;
    }

    public bool Expand(CardID card)
    {
        if (card == null) return false;
        Group group = Find(card.idNumber);
        // Returns false when the card is ungrouped or its group is already open.
        if (group == null || group == expanded) return false;
        expanded = group;
        ReturnFocused = false;
        NameFocused = false;
        IsEditing = false;
        layoutVersion++;
        return true;
    }

    /// <summary>
    /// Returns the index of the earliest visible card in the list from the same collapsed group. An
    /// ungrouped card or a member of the open group leads itself. Each call scans linearly, so
    /// Layout costs time quadratic in hand size.
    /// </summary>
    private int Leader(int index, List<RectTransform> cards)
    {
        CardID card = Card(cards[index]);
        Group group = card != null ? Find(card.idNumber) : null;
        if (group == null || group == expanded) return index;
        for (int previous = 0; previous < index; previous++)
        {
            CardID other = Card(cards[previous]);
            if (other != null && cards[previous].gameObject.activeSelf && group.ids.Contains(other.idNumber))
                return previous;
        }
        return index;
    }

    /// <summary>
    /// Only leaders of shown slots take focus; stacked followers are skipped.
    /// </summary>
    public bool Navigable(int index, List<RectTransform> cards) => InExpandedGroup(cards[index]) && Leader(index, cards) == index;

    public bool Layout(List<RectTransform> cards, out int[] slots, out int[] depths, out int count)
    {
        // The cache is reused only if the version matches and the list holds the same views in the
        // same order. The returned arrays are the cached instances, so callers must not modify
        // them.
        bool sameCards = cachedVersion == layoutVersion && cachedViews != null && cachedViews.Length == cards.Count;
        if (sameCards)
            for (int index = 0; index < cards.Count; index++)
                if (cachedViews[index] != cards[index]) { sameCards = false; break; }
        if (sameCards)
        {
            slots = cachedSlots; depths = cachedDepths; count = cachedCount;
            return false;
        }
        slots = new int[cards.Count];
        depths = new int[cards.Count];
        count = 0;
        Dictionary<int, int> followerCounts = new Dictionary<int, int>();
        for (int index = 0; index < cards.Count; index++)
        {
            // Cards outside the open group get slot -1.
            if (!InExpandedGroup(cards[index])) { slots[index] = -1; continue; }
            int leader = Leader(index, cards);
            // Leaders take the next slot number, and followers share their leader's slot with
            // depths 1, 2 and so on in hand order. For a hand [A, x, B, C] where A, B and C form
            // one collapsed group, slots are 0,1,0,0, depths 0,0,1,2 and count is 2.
            if (leader == index) { slots[index] = count++; followerCounts[index] = 0; }
            else { slots[index] = slots[leader]; depths[index] = ++followerCounts[leader]; }
        }
        cachedViews = cards.ToArray(); cachedVersion = layoutVersion; cachedSlots = slots; cachedDepths = depths; cachedCount = count;
        // Returns true when fresh arrays were computed and false when the cached ones were handed
        // back.
        return true;
    }
}
