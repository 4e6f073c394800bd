/*
 * MoveX tweens the anchored Y position to move_y, snapping to integers. SizeXZero shrinks the
 * width to 0 and keeps the height.
 */
using DG.Tweening;
using UnityEngine;

public class CanvasPanelMoveY : MonoBehaviour
{
    public float move_y;
    public float duration = 1f;

    public void MoveX()
    {
        GetComponent<RectTransform>().DOAnchorPosY(move_y, duration, true)
            .SetEase(Ease.Linear)
            .SetRecyclable(true);
    }

    public void SizeXZero()
    {
        GetComponent<RectTransform>().DOSizeDelta(new Vector2(0, GetComponent<RectTransform>().sizeDelta.y), duration)
            .SetEase(Ease.InSine);
    }
}
