/*
 * Shows and hides a diary tab. ShowTab activates it, refreshes the scroller view, sets it opaque
 * and plays the show animation. Init forwards to the scroller's setup.
 */
using UnityEngine;

public class DocDiary : MonoBehaviour
{
    [SerializeField] private CanvasGroup group;
    [SerializeField] private DocDiaryScroller scroller;
    [SerializeField] private DocUITransitionAnimation transitionAnim;
    public void Init()
    {
        scroller.Init();
    }

    public void ShowTab()
    {
        gameObject.SetActive(true);
        scroller.SetView();
        group.alpha = 1.0f;
        transitionAnim.PlayShowAnim();
    }

    public void HideTab(bool isInstant)
    {
        // Only the animated path resets alpha to 0, and it does so after the hide animation
        // finishes.
        if (isInstant)
        {
            gameObject.SetActive(false);
        }
        else
        {
            transitionAnim.PlayHideAnim(() =>
            {
                gameObject.SetActive(false);
                group.alpha = 0f;
            });
        }
    }
}
