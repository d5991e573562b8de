/*
 * The screen pieces: the reveal sequence, the shared canvas visibility gate and its rules, the round
 * back button, and the loading screen's flying bugs.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives four screen components through the Scene harness, stepping the Engine clock and checking
/// objects, CanvasGroup fields and built meshes between steps. The reveal counts only scaled time,
/// while the gate and loading bugs keep advancing with Time.timeScale at zero. The gate tests rely
/// on CanvasVisibilityGate.For giving one gate per CanvasGroup, so that several named owners can
/// share one canvas.
/// </summary>
public sealed class ScreenTests : Scene
{
    [Fact]
    public void TheRevealShowsObjectsOneByOneOnScaledTime()
    {
        var shown = new List<GameObject>();
        // Index 1 is null, so the reveal must step past an empty slot; the null check in the next
        // assertion guards it.
        for (int index = 0; index < 7; index++) shown.Add(index == 1 ? null : new GameObject("Shot " + index));
        var reveal = new GameObject("Reveal").AddComponent<CamSwitcher>();
        // Reflection is needed because objectsToShow is a non-public instance field.
        typeof(CamSwitcher).GetField("objectsToShow", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(reveal, shown);

        Engine.Step(0.5f);
        Assert.All(shown, shot => Assert.False(shot != null && shot.activeSelf));
        // The clock now totals 47 s. The runs below place shot 2 between 47 and 49 s and shot 5
        // between 80 and 82 s.
        Engine.Run(46.5f, 0.5f);
        Assert.True(shown[0].activeSelf);
        Assert.False(shown[2].activeSelf);
        Engine.Run(2f, 0.5f);
        Assert.True(shown[2].activeSelf);
        Engine.Run(31f, 0.5f);
        Assert.True(shown[4].activeSelf);
        Assert.False(shown[5].activeSelf);
        Engine.Run(2f, 0.5f);
        Assert.True(shown[5].activeSelf);
        // Twenty paused seconds must not count toward shot 6, which appears within nine scaled
        // seconds once the scale is back to one.
        Time.timeScale = 0f;
        Engine.Run(20f, 0.5f);
        Assert.False(shown[6].activeSelf);
        Time.timeScale = 1f;
        Engine.Run(9f, 0.5f);
        Assert.True(shown[6].activeSelf);
    }

    [Fact]
    public void TheGateFadesOnUnscaledTimeAndRestoresOnlyAfterTheLastOwner()
    {
        var group = new GameObject("HUD", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        group.alpha = 0.8f;
        var gate = CanvasVisibilityGate.For(group);
        Assert.Same(gate, CanvasVisibilityGate.For(group));
        Time.timeScale = 0f;
        // Interaction is cut at once, but the fade has only started, so alpha still reads 0.8 in
        // the same frame.
        gate.SetHidden("Pause", true, 0.5f);
        Assert.False(group.interactable);
        Assert.Equal(0.8f, group.alpha);
        gate.SetHidden("Map", true);
        Engine.Run(0.6f);
        Assert.Equal(0f, group.alpha);

        // Map still holds the gate, so releasing Pause must keep the canvas hidden and raycasts
        // blocked.
        gate.SetHidden("Pause", false, 0.5f);
        Engine.Run(0.6f);
        Assert.Equal(0f, group.alpha);
        Assert.False(group.blocksRaycasts);
        gate.SetHidden("Map", false, 0.5f);
        // Interaction returns as soon as the last owner releases, before the fade back to the 0.8
        // baseline ends.
        Assert.True(group.interactable && group.blocksRaycasts);
        Engine.Run(0.6f);
        Assert.Equal(0.8f, group.alpha, 3);
    }

    [Fact]
    public void TheGateIgnoresRepeatedFadesSnapsBackWhileHeldAndKeepsItsBaseline()
    {
        var group = new GameObject("HUD", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        var gate = CanvasVisibilityGate.For(group);
        gate.SetHidden("Pause", true, 1f);
        Engine.Run(0.5f);
        // A repeated hide from the same owner must not restart the fade: 0.8 s into a linear 1 s
        // fade from 1 gives 0.2.
        gate.SetHidden("Pause", true, 1f);
        Engine.Run(0.3f);
        Assert.Equal(0.2f, group.alpha, 3);
        gate.SetHidden("Map", true, 1f);
        // Hiding and releasing a second owner in one frame while Pause holds snaps alpha straight
        // to 0.
        gate.SetHidden("Map", false, 1f);
        Assert.Equal(0f, group.alpha);
        Assert.False(group.interactable);

        gate.SetHidden("Pause", false, 1f);
        Engine.Run(0.5f);
        // The restore is half done here, yet a default hide and release must return to the
        // original baseline of 1, not to the partial alpha.
        gate.SetHidden("Pause", true);
        gate.SetHidden("Pause", false);
        Assert.Equal(1f, group.alpha);
        Assert.True(group.interactable);
    }

    [Fact]
    public void TheBackButtonRebuildsItsDiscWhenFocusedAndHitsOnlyInsideIt()
    {
        var back = new GameObject("Back", typeof(RectTransform), typeof(CardGroupBackGraphic)).GetComponent<CardGroupBackGraphic>();
        back.rectTransform.sizeDelta = new Vector2(100f, 60f);
        Engine.Step(0.1f);
        // Focusing raises the first vertex alpha from 194 to 237 and makes the second fully
        // opaque.
        Assert.Equal(78, back.builtMesh.currentVertCount);
        Assert.Equal(70 * 3, back.builtMesh.indices.Count);
        Assert.Equal(194, back.builtMesh.colors[0].a);
        back.Focused = true;
        Engine.Step(0.1f);
        Assert.Equal(237, back.builtMesh.colors[0].a);
        Assert.Equal(255, back.builtMesh.colors[1].a);

        // Points are relative to the rect centre. With a 60-unit height, y 29 is inside and y 31
        // outside, and (48, 28) falls in a corner that the rounded disc leaves out.
        Assert.True(back.Raycast(new Vector2(0f, 29f), null));
        Assert.False(back.Raycast(new Vector2(0f, 31f), null));
        Assert.False(back.Raycast(new Vector2(48f, 28f), null));
    }

    [Fact]
    public void LoadingBugsFlyOnUnscaledTimeOverFadingTrailsBeneathThem()
    {
        var panel = new GameObject("Loading Panel", typeof(RectTransform), typeof(CardenLoadingBugs));
        ((RectTransform)panel.transform).sizeDelta = new Vector2(800f, 450f);
        var bugs = panel.GetComponent<CardenLoadingBugs>();
        bugs.bugSprites = new[] { new Sprite() };
        // Time scale stays zero, so all motion and fading below comes from unscaled time.
        Time.timeScale = 0f;
        Engine.Step(1f / 60f);
        // One trail and one bug image are spawned per bug, with all trails first. Half the child
        // count is therefore the bug count, and each trail sorts before and beneath its bug.
        int count = panel.transform.childCount / 2;
        Assert.InRange(count, 2, 3);
        var trails = new List<CardenLoadingBugTrail>();
        for (int index = 0; index < count; index++)
        {
            trails.Add(panel.transform.GetChild(index).GetComponent<CardenLoadingBugTrail>());
            Assert.NotNull(trails[index]);
            Assert.NotNull(panel.transform.GetChild(count + index).GetComponent<Image>());
        }
        var first = (RectTransform)panel.transform.GetChild(count);
        Vector2 start = first.anchoredPosition;

        Engine.Run(1f);
        // A squared distance above 100 means the bug moved more than 10 units in one second.
        Assert.True((first.anchoredPosition - start).sqrMagnitude > 100f);
        Assert.NotEqual(Quaternion.identity, first.localRotation);
        Assert.All(trails, trail => Assert.True(trail.builtMesh.currentVertCount >= 8));
        Assert.All(trails, trail => Assert.All(trail.builtMesh.colors, color => Assert.InRange(color.a, 1, 190)));

        // With the spawner disabled the trails fade out: alphas are at most 95 after 0.7 s, and
        // every mesh is empty after 1.4 s.
        bugs.enabled = false;
        Engine.Run(0.7f);
        Assert.All(trails, trail => Assert.All(trail.builtMesh.colors, color => Assert.InRange(color.a, 0, 95)));
        Engine.Run(0.7f);
        Assert.All(trails, trail => Assert.Equal(0, trail.builtMesh.currentVertCount));
    }
}
