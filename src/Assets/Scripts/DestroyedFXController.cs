/*
 * Tweens two _2dxFX effect components over the same duration and ease. Each entry point is called
 * separately and does nothing when its effect field is unassigned.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// FXをアニメートさせる
/// </summary>
public class DestroyedFXController : MonoBehaviour
{
    //アニメウィンドウはめんどくさかったのでコードで動かしてます
    public _2dxFX_DestroyedFX destroyedFX;
    public _2dxFX_ColorRGB colorRGB;
    /// <summary>
    /// Shared by both AnimeStart and ColorStart.
    /// </summary>
    public float duration = 2.0f;  // 完了までの時間
    public Ease ease = Ease.Linear;  // 動きの種類を指定

    public void AnimeStart()
    {
        if (destroyedFX != null)
        {
            destroyedFX.DOTweenToDestroyed(1f, 0, duration, ease);  // 完了までの時間を秒で指定
        }
    }
    public void ColorStart()
    {
        if (colorRGB != null)
        {
            colorRGB.DOTweenToColorR(0f, 0.7f, duration, ease);  // 完了までの時間を秒で指定
        }
    }
}
