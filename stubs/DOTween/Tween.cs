/*
 * DOTween replacement (not DOTween): the few calls the scripts make. DOFade moves a CanvasGroup's
 * alpha linearly to its target, frame by frame, on scaled time or, after SetUpdate(true), on
 * unscaled time, then calls OnComplete. Kill stops a tween where it is, without completing it.
 * Tweens are driven by one hidden component that the engine updates each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tween
    {
        private readonly CanvasGroup target;
        private readonly float endValue, duration;
        private float startValue, elapsed;
        private bool started, independentUpdate;
        private Action onComplete;
        internal bool finished;

        internal Tween(CanvasGroup target, float endValue, float duration)
        {
            this.target = target; this.endValue = endValue; this.duration = duration;
            TweenRunner.Add(this);
        }

        public Tween SetUpdate(bool isIndependentUpdate) { independentUpdate = isIndependentUpdate; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }
        public void Kill() => finished = true;

        internal void Advance()
        {
            if (!target) { finished = true; return; }
            if (!started) { started = true; startValue = target.alpha; }
            elapsed += independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            float progress = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            target.alpha = startValue + (endValue - startValue) * progress;
            if (progress < 1f) return;
            finished = true;
            onComplete?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOFade(this CanvasGroup target, float endValue, float duration) => new Tween(target, endValue, duration);
    }

    /// <summary>The hidden component that advances every running tween once a frame.</summary>
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;
        private readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (!instance) instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            instance.tweens.Add(tween);
        }

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
                if (!tween.finished) tween.Advance();
            tweens.RemoveAll(tween => tween.finished);
        }
    }
}
