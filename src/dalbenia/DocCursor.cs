/*
 * Shows a cursor image by making it opaque and nudging it 40 units left and back, and hides it by
 * making it transparent. Each call first kills any running sequence, so the tweens never stack.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DocCursor : MonoBehaviour
{
    [SerializeField] private Image cursorImage;
    
    private Sequence showCursorSequence;
    
    public void Awake()
    {
        HideCursor();
    }

    public void ShowCursor()
    {
        StopTweenIfPlaying();
        cursorImage.color = new Color(1f, 1f, 1f, 1f);
        showCursorSequence = DOTween.Sequence();
        showCursorSequence.Append(cursorImage.transform.DOLocalMoveX(-40f, 0.2f).SetRelative());
        showCursorSequence.Append(cursorImage.transform.DOLocalMoveX(40f, 0.2f).SetRelative());
        // Unscaled time lets the nudge play while Time.timeScale is 0.
        showCursorSequence.SetUpdate(true);
    }

    public void HideCursor()
    {
        StopTweenIfPlaying();
        cursorImage.color = new Color(1f, 1f, 1f, 0f);
    }
    
    private void StopTweenIfPlaying()
    {
        if (showCursorSequence != null)
        {
            // Completing before killing snaps an interrupted nudge to its net-zero end, so the
            // cursor keeps its original X.
            showCursorSequence.Kill(true);
            showCursorSequence = null;
        }
    }
}
