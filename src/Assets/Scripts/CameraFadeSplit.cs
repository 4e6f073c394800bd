/*
 * Tweens the RectTransform on this camera's object to anchored position (0, 0) over
 * animationDuration seconds, easing in and out quadratically.
 */
using DG.Tweening;
using UnityEngine;

public class CameraFadeSplit : MonoBehaviour
{
    public float animationDuration = 1.0f; // アニメーションの時間

    public void ShrinkAndDeactivateCamera()
    {
        Camera camera = GetComponent<Camera>();
        camera.GetComponent<RectTransform>()
            .DOAnchorPos(new Vector2(0, 0), animationDuration)
            .OnComplete(() =>
            {
            })
            .SetEase(Ease.InOutQuad);
    }
}
