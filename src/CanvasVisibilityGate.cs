/*
 * Lets several independent callers hide one CanvasGroup at the same time. Each caller is an owner
 * key in a set, and the group returns to its earlier alpha, interactable and raycast state only
 * when the last owner releases it. The pre-hide state is captured on the first hide and cleared
 * once restoration finishes, so a later hide captures it afresh. Fades run on unscaled time
 * through DOTween, and a running fade is killed before a new state is applied.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shared ownership for full-screen Canvas visibility. Owners preempt
/// visibility and input immediately so a fade cannot keep hidden UI interactive.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(CanvasGroup))]
public sealed class CanvasVisibilityGate : MonoBehaviour
{
    private readonly HashSet<object> owners = new HashSet<object>();
    private CanvasGroup group;
    private Tween fade;
    /// <summary>
    /// The baseline fields hold the state to restore; hasBaseline stays true until a restore fully
    /// completes.
    /// </summary>
    private bool hasBaseline;
    private float baselineAlpha;
    private bool baselineInteractable;
    private bool baselineRaycasts;

    /// <summary>
    /// Returns the single authoritative gate for a Canvas, creating it if it is missing.
    /// </summary>
    public static CanvasVisibilityGate For(CanvasGroup group)
    {
        if (group == null)
            throw new ArgumentNullException("group");

        var gate = group.GetComponent<CanvasVisibilityGate>();
        return gate != null ? gate : group.gameObject.AddComponent<CanvasVisibilityGate>();
    }

    /// <summary>
    /// Applies hide/show requests; a faded hide from an owner that is already
    /// hidden is ignored, so repeated transitions do not restart the fade.
    /// </summary>
    public void SetHidden(object owner, bool hidden, float duration = 0f)
    {
        if (this == null || owner == null) return;
        if (group == null) group = GetComponent<CanvasGroup>();
        if (group == null) return;
        if (hidden)
        {
            // A hide that arrives while a restore fade is still running finds hasBaseline true, so
            // it keeps the original values instead of recording a half-faded alpha; Kill does not
            // run the OnComplete that would clear it.
            if (!hasBaseline)
            {
                baselineAlpha = group.alpha;
                baselineInteractable = group.interactable;
                baselineRaycasts = group.blocksRaycasts;
                hasBaseline = true;
            }
            bool alreadyHidden = !owners.Add(owner);
            if (alreadyHidden && duration > 0f) return;
            fade?.Kill();
            fade = null;
            // Input is cut immediately, before any fade starts, so a fading group cannot take
            // clicks.
            group.interactable = group.blocksRaycasts = false;
            if (duration > 0f)
                fade = group.DOFade(0f, duration).SetUpdate(true);
            else
                group.alpha = 0f;
        }
        else if (owners.Remove(owner))
        {
            fade?.Kill(); fade = null;
            // Another owner still holds the gate, so the released owner's fade is cancelled and
            // the group snaps back to fully hidden.
            if (owners.Count > 0) { group.alpha = 0f; group.interactable = group.blocksRaycasts = false; return; }
            group.interactable = baselineInteractable; group.blocksRaycasts = baselineRaycasts;
            if (duration > 0f) fade = group.DOFade(baselineAlpha, duration).SetUpdate(true).OnComplete(() => { fade = null; hasBaseline = false; });
            else { group.alpha = baselineAlpha; hasBaseline = false; }
        }
    }

    private void OnDestroy() { fade?.Kill(); }
}
