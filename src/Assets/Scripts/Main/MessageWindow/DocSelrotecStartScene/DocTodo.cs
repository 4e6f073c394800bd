/*
 * Shows and hides a to-do tab. Showing refreshes the scroller and plays the show transition, while
 * hiding either disables the object at once or after the hide transition.
 */
using UniRx;
using UnityEngine;
using DG.Tweening;

public class DocTodo : MonoBehaviour
{
    [SerializeField] CanvasGroup group;
    [SerializeField] DocTodoScroller scroller;
    [SerializeField] DocUITransitionAnimation transitionAnim = default;

    Subject<Unit> _showTabAnimeSubject = new Subject<Unit>();

    public System.IObservable<Unit> OnShowTabAnime => _showTabAnimeSubject;

    public void Init()
    {
        scroller.Init(); 
    }

    public void ShowTab(bool first = false)
    {
        gameObject.SetActive(true);
        scroller.SetView();
        group.alpha = 1;

        // OnShowTabAnime fires only after the show transition completes, and only when first is
        // true.
        transitionAnim.PlayShowAnim(() =>
        {
            if (first)
            {
                _showTabAnimeSubject.OnNext(Unit.Default);
            }
        });
    }

    public void HideTab(bool isInstant)
    {
        if (isInstant)
        {
            gameObject.SetActive(false);
            return;
        }

        // Alpha is reset to 0 only on this animated path. ShowTab sets it back to 1.
        transitionAnim.PlayHideAnim(() =>
        {
            gameObject.SetActive(false);
            group.alpha = 0;
        });
    }
    
}
