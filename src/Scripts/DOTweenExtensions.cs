/*
 * Adds tween helpers for two 2D effect components and an awaitable wrapper around any tween.
 */
using DG.Tweening;
using UnityEngine;

public static class DOTweenExtensions
{
    public static Tweener DOTweenToDestroyed(this _2dxFX_DestroyedFX target, float from, float to, float duration, Ease ease)
    {
        // The field is set to from first, so the tween's getter starts there. OnUpdate calls
        // CallUpdate after each step writes the new value.
        target.Destroyed = from;

        return DOTween.To(
                () => target.Destroyed,
                x => target.Destroyed = x,
                to,
                duration
            ).SetEase(ease)
            .OnUpdate(() => { target.CallUpdate(); });
    }
    public static Tweener DOTweenToColorR(this _2dxFX_ColorRGB target, float from, float to, float duration, Ease ease)
    {
        target._ColorR = from;

        return DOTween.To(
                () => target._ColorR,
                x => target._ColorR = x,
                to,
                duration
            ).SetEase(ease)
            .OnUpdate(() => { target.CallUpdate(); });
    }
    /// <summary>
    /// Returns a Task that completes when the tween completes, so callers can await it.
    /// </summary>
    public static System.Threading.Tasks.Task AwaitCompletion(this Tween tween)
    {
        return tween.AsyncWaitForCompletion();
    }
}
