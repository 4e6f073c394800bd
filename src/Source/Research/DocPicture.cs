/*
 * Shows and hides the picture tab: ShowTab activates it, fills the scroller and plays the show
 * animation, and HideTab deactivates it either directly or after the hide animation.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// ページめくりのアニメーションを再生する.
/// </summary>
public class DocPicture : MonoBehaviour
{
    [SerializeField]
    CanvasGroup group;
    [SerializeField]
    DocPictureScroller scroller;
    [SerializeField]
    DocUITransitionAnimation transitionAnim;

    public void Init()
    {
        scroller.Init();
    }

    /// <summary>
    /// 内容を登録して表示する.
    /// </summary>
    public void ShowTab()
    {
        gameObject.SetActive(true);
        scroller.SetContent();
        group.alpha = 1f;
        transitionAnim.PlayShowAnim(null);
    }

    /// <summary>
    /// ウィンドウを消す.
    /// </summary>
    public void HideTab(bool isInstant)
    {
        // An instant hide leaves alpha as it is; the animated path sets it to 0 on completion, and
        // ShowTab sets it back to 1.
        if (isInstant)
        {
            gameObject.SetActive(false);
            return;
        }

        transitionAnim.PlayHideAnim(new TweenCallback(() => {
            gameObject.SetActive(false);
            group.alpha = 0f;
        }));
    }
}
