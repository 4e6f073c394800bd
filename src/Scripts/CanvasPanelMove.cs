/*
 * MoveX tweens the anchored X position to move_x, snapping to integers. SizeXZero shrinks the
 * width to 0 and keeps the height.
 */
using DG.Tweening;
using UnityEngine;

public class CanvasPanelMove : MonoBehaviour
{
    public float move_x;
    public float duration = 1f;

    public void MoveX()
    {
        GetComponent<RectTransform>().DOAnchorPosX(move_x, duration, true)
            .SetEase(Ease.Linear)
            .SetRecyclable(true);
    }

    public void SizeXZero()
    {
        GetComponent<RectTransform>().DOSizeDelta(new Vector2(0, GetComponent<RectTransform>().sizeDelta.y), duration)
            .SetEase(Ease.InSine);
    }
}
