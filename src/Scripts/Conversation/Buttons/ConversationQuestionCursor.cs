/*
 * Places a cursor at a given position and grows it from zero size to endSize while fading it in
 * over 0.15 seconds, and hiding drops its alpha to zero at once. Both paths kill any running
 * sequence first, so a hide or a repeated show never competes with an older tween.
 */
using DG.Tweening;
using UnityEngine;

public class ConversationQuestionCursor : MonoBehaviour
{
    [SerializeField] private Vector2 endSize;
    [SerializeField] private RectTransform rectTr;
    [SerializeField] private CanvasGroup group;

    private Sequence showCursorSequence;

    private void Awake()
    {
        group.alpha = 0f;
    }

    public void ShowCursor(Vector3 pos)
    {
        StopRunningTween();

        group.alpha = 0f;

        rectTr.position = pos;
        rectTr.sizeDelta = Vector2.zero;

        showCursorSequence = DOTween.Sequence();
        showCursorSequence.Append(group.DOFade(1f, 0.15f).SetEase(Ease.InCirc));
        showCursorSequence.Join(rectTr.DOSizeDelta(endSize, 0.15f).SetEase(Ease.OutCubic));
        // Unscaled update lets the sequence play even while Time.timeScale is zero.
        showCursorSequence.SetUpdate(true);
    }

    public void HideCursor()
    {
        StopRunningTween();

        group.alpha = 0f;
    }

    private void StopRunningTween()
    {
        if (showCursorSequence != null)
        {
            showCursorSequence.Kill();
            showCursorSequence = null;
        }
    }

}
