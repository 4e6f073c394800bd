/*
 * Serializable fade settings: Animate kills this object's previous tween, snaps the graphic's
 * alpha to BeginAlpha, then tweens it to EndAlpha with DOTween's delay, ease and update mode.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[System.Serializable]
public class FadeAnimation
{
    public float BeginAlpha;
    public float EndAlpha = 1f;
    public float Duration;
    public float Delay;
    public Ease Ease = Ease.Linear; // 通常はLinear
    public bool IsIndependentUpdate;
    Tween tween;

    public void Animate(Graphic graphic)
    {
        tween?.Kill();
        Color color = graphic.color;
        color.a = BeginAlpha;
        graphic.color = color;
        tween = graphic.DOFade(EndAlpha, Duration)
        .SetEase(Ease)
        .SetDelay(Delay)
        .SetUpdate(IsIndependentUpdate);
    }
}
