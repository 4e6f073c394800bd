/*
 * Slides this RectTransform's anchored Y to 0 over 0.5 s, snapping to whole units.
 */
using DG.Tweening;
using UnityEngine;


public class JoView : MonoBehaviour
{
    public void MoveCenter()
    {
        this.GetComponent<RectTransform>().DOAnchorPosY(0, 0.50f, true).SetEase(Ease.OutSine);
    }

}
