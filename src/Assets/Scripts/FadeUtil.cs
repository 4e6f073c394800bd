/*
 * Fades a target object's CanvasGroup alpha to endValue, or scales the target to 1.1 with a bounce
 * or overshoot ease.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class FadeUtil : MonoBehaviour
{
    public GameObject TargetObj;
    public float endValue = 1.0f;               // フェードの終了アルファ値
    public float duration = 0.5f; // アニメーションの継続時間

    public void StartFadeCanvasGroup()
    {
        CanvasGroup canvasGroup = TargetObj.GetComponent<CanvasGroup>();
        canvasGroup.DOFade(endValue, duration);
    }
    public void StartScale()
    {
        // Here duration is the delay before the scale starts; the scale itself always lasts 0.5
        // seconds.
        TargetObj.transform.DOScale(1.1f, 0.5f)
          .SetDelay(duration)
          .SetEase(Ease.OutBounce);


    }
    public void StartScaleTitle()
    {
        TargetObj.transform.DOScale(1.1f, 0.5f)
          .SetDelay(duration)
          .SetEase(Ease.OutBack, 2, 0.5f);


    }
}
