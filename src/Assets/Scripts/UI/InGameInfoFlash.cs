/*
 * Plays a one-shot info banner with DOTween: after 0.2 s it fades in, collapses to height 5,
 * slides left to x -2000, then resets to its hidden resting layout.
 */
using DG.Tweening;
using UnityEngine;

public class InGameInfoFlash : MonoBehaviour
{
    [SerializeField]
    private RectTransform _rectTransform;

    [SerializeField]
    private CanvasGroup _canvasGroup;

    public void InfoFlash()
    {
        DOTween.Sequence()
            .Append(_canvasGroup.DOFade(1.0f, 0.20f).SetEase(Ease.OutExpo)).SetDelay(0.20f) //フェードイン
            .Append(_rectTransform.DOSizeDelta(new Vector2(0, 5), 0.2f).SetEase(Ease.OutExpo)) //ウインドウのサイズを変更
            .Append(_rectTransform.DOAnchorPosX(-2000, 0.3f).SetEase(Ease.InCirc))
            .OnComplete(() =>
            {
                // Restores alpha 0, height 55 and x 0 so a later InfoFlash starts from the same
                // layout; SetLink kills the sequence if this object is destroyed.
                _canvasGroup.alpha = 0.0f;
                _rectTransform.DOSizeDelta(new Vector2(0, 55), 0.1f);
                _rectTransform.DOAnchorPosX(0, 0.1f);
                return;
            }).SetLink(this.gameObject);
        return;
    }
}
