/*
 * Serializable move settings: Animate kills the previous tween, places the RectTransform at
 * BeginPosition, then tweens anchoredPosition to EndPosition with the set delay and ease.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class MoveAnimation
{
    public Vector2 BeginPosition;
    public Vector2 EndPosition;
    public float Duration;
    public float Delay;
    public Ease Ease = Ease.Linear; // 通常はLinear
    public bool IsIndependentUpdate;
    Tween tween;

    public void Animate(RectTransform tf)
    {
        tween?.Kill();
        tf.anchoredPosition = BeginPosition;
        tween = tf.DOAnchorPos(EndPosition, Duration)
        .SetEase(Ease)
        .SetDelay(Delay)
        .SetUpdate(IsIndependentUpdate);
    }
}
