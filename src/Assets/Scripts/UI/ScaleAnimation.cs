/*
 * Serializable scale settings: Animate kills the previous tween, sets the scale to BeginScale, by
 * default flat (1,0,1), then tweens to EndScale with delay and ease.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class ScaleAnimation
{
    public Vector3 BeginScale = new Vector3(1f, 0f, 1f);
    public Vector3 EndScale = Vector3.one;
    public float Duration;
    public float Delay;
    public Ease Ease = Ease.Linear; // 通常はLinear
    public bool IsIndependentUpdate;
    Tween tween;

    public void Animate(RectTransform tf)
    {
        tween?.Kill();
        tf.localScale = BeginScale;
        tween = tf.DOScale(EndScale, Duration)
        .SetEase(Ease)
        .SetDelay(Delay)
        .SetUpdate(IsIndependentUpdate);
    }
}
