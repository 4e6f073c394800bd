/*
 * Inspector-configured spin that rotates a RectTransform endlessly around Z, replacing any tween
 * it started before.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class RotateAnimation
{
    public float BeginZ;
    public float Speed;
    public float Delay;
    public Ease Ease = Ease.Linear; // 通常はLinear
    public bool IsIndependentUpdate;
    Tween tween;

    public void Animate(RectTransform tf)
    {
        tween?.Kill();
        tf.localEulerAngles = new Vector3(0f, 0f, BeginZ);
        // SetSpeedBased makes Speed degrees per second, so BeginZ 0 and Speed 90 give one turn
        // every 4 seconds. Setting IsIndependentUpdate to true ignores Time.timeScale.
        tween = tf.DORotate(new Vector3(0, 0, 360f), Speed, RotateMode.FastBeyond360)
        .SetSpeedBased()
        .SetEase(Ease)
        .SetDelay(Delay)
        .SetLoops(-1)
        .SetUpdate(IsIndependentUpdate);
    }
}
