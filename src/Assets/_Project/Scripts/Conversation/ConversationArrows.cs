/*
 * Animates the conversation arrow widget through its CanvasGroup and RectTransform with DOTween.
 * The first Show or Hide runs Init, which builds a looping pulse. Show fades the widget in with a
 * size overshoot and then restarts that pulse. Hide pauses both sequences and makes the widget
 * transparent.
 */
using UnityEngine;
using DG.Tweening;

public class ConversationArrows : MonoBehaviour
{
    private CanvasGroup group;
    private RectTransform rectTr;
    private Vector2 endSize;
    private bool initialized = false;

    private Sequence showSequence;
    private Sequence loopSequence;

    private void Init()
    {
        group = GetComponent<CanvasGroup>();
        rectTr = GetComponent<RectTransform>();
        endSize = rectTr.sizeDelta;

        // Endless pulse: wait 0.8 s, grow to 102% of the captured size over 0.5 s, then shrink
        // back over 0.5 s. SetUpdate(true) keeps it running while Time.timeScale is zero, and
        // SetLink ties its lifetime to this GameObject.
        loopSequence = DOTween.Sequence();
        loopSequence.SetLoops(-1);

        loopSequence.AppendInterval(0.8f)
            .Append(rectTr.DOSizeDelta(endSize * 1.02f, 0.5f))
            .Append(rectTr.DOSizeDelta(endSize, 0.5f));

        loopSequence.SetUpdate(true);
        loopSequence.SetLink(gameObject);

        initialized = true;
    }

    public void Show()
    {
        if (!initialized) { Init(); }
        group.alpha = 0;

        showSequence = DOTween.Sequence();

        showSequence.Append(rectTr.DOSizeDelta(endSize * 1.04f, 0.5f).SetEase(Ease.OutQuint))
            .Join(group.DOFade(1, 0.6f).SetEase(Ease.InQuint))
            .Append(rectTr.DOSizeDelta(endSize, 0.1f).SetEase(Ease.OutQuint))
            .AppendCallback(() =>
            {
                loopSequence.Restart();
            });

        showSequence.SetUpdate(true);
    }

    public void Hide()
    {
        if (!initialized) { Init(); }
        showSequence.Pause();
        loopSequence.Pause();

        group.alpha = 0;
    }
}
