/*
 * Runs the document research tab: it shows and hides the tab with a transition animation, tracks
 * whether the list or the memo detail is open, and drives one of two research views. When the
 * Episode global variable is 6 the final view is used, otherwise the normal one. Init hands both
 * views this object and the shared detail, then activates and initializes only the one for the
 * current episode; ReinitEpisode rereads the variable and swaps them. Every close path resets the
 * state to Index, and OnShowTabAnime fires only for a ShowTab call with first set.
 */
using System;
using System.Linq;
using AC;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ドキュメント研究モード.
/// 他のタブと違いめくるのではなく、表示・非表示の切替にしか対応してない
/// </summary>
public class DocResearch : MonoBehaviour
{
    /// <summary>
    /// Index means the list is shown; Memo means ShowDetail opened the detail.
    /// </summary>
    public enum DocResearchState
    {
        Index,
        Memo
    }

    [SerializeField]
    private CanvasGroup group;

    /// <summary>
    /// 一覧表示用.
    /// </summary>
    public DocResearchScroller scroller;

    [SerializeField]
    private DocUITransitionAnimation transitionAnim;

    [SerializeField]
    private DocResearchView episodeResearchNormal;

    [SerializeField]
    private DocResearchView episodeResearchFinal;

    [SerializeField]
    private DocResearchDetail detail;

    [SerializeField]
    private Button closeButton;

    /// <summary>
    /// Cached Episode value set by Init and ReinitEpisode; ReinitPhoto and ReinitScene rely on it,
    /// so they need Init first.
    /// </summary>
    private int episodeIndex;

    private DocResearchState _docResearchState;

    public DocResearchState docResearchState
    {
        get { return _docResearchState; }
    }

    /// <summary>
    /// Emits once per ShowTab call made with first set to true.
    /// </summary>
    private Subject<Unit> _showTabAnimeSubject = new Subject<Unit>();

    /// <summary>
    /// enhancedScrollerの他にコードから利用するのに必要.
    /// </summary>
    public bool DetailOpenCloseSequencePlaying
    {
        get
        {
            // False when no detail is assigned, so callers need no null check.
            return detail != null && detail.OpenCloseSequencePlaying;
        }
    }

    /// <summary>
    /// ジャーナルを開いた時のアニメーションが再生された時にOnNextされるSubject.
    /// </summary>
    public IObservable<Unit> OnShowTabAnime
    {
        get { return _showTabAnimeSubject; }
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    public void Init()
    {
        // The list scroller is set up before the research views.
        scroller.Init();

        //メモ画面の設定
        episodeIndex = GlobalVariables.GetVariable("Episode").IntegerValue;
        // The detail is made active and stays active; its content is closed through CloseDetail
        // rather than by disabling it.
        detail.gameObject.SetActive(true);
        // Both views receive their references while active and are switched off again below; only
        // the view for the current episode is enabled later.
        if (episodeResearchNormal != null)
        {
            episodeResearchNormal.gameObject.SetActive(true);
            episodeResearchNormal.DocResearch = this;
            episodeResearchNormal.DocResearchDetail = detail;
        }

        if (episodeResearchFinal != null)
        {
            episodeResearchFinal.gameObject.SetActive(true);
            episodeResearchFinal.DocResearch = this;
            episodeResearchFinal.DocResearchDetail = detail;
        }
        if (episodeResearchNormal != null) episodeResearchNormal.gameObject.SetActive(false);
        if (episodeResearchFinal != null) episodeResearchFinal.gameObject.SetActive(false);

        //閉じるボタンにコールバック登録.
        closeButton.OnClickAsObservable()
            .Where(_ => !detail.OpenCloseSequencePlaying)
            .ThrottleFirst(TimeSpan.FromMilliseconds(500f))
            .Subscribe(x =>
        {
            // Clicks are ignored while the detail animates, ThrottleFirst drops further clicks for
            // 500 ms after one is accepted, and AddTo ends the subscription with this component.
            CloseDetailAnimation();
        })
            .AddTo(this);

        //データの読み込みはここで行っている
        if (episodeIndex != 6)
        {
            // Any episode other than 6 uses the normal view; its DocResearchDetail is the shared
            // detail, so that detail's Init runs here.
            if (episodeResearchNormal != null)
            {
                episodeResearchNormal.DocResearch = this;
                episodeResearchNormal.DocResearchDetail = detail;
                episodeResearchNormal.gameObject.SetActive(true);
                episodeResearchNormal.Init();
                episodeResearchNormal.DocResearchDetail.Init();
            }
        }
        else
        {
            // Episode 6 uses the final view, initialized the same way.
            if (episodeResearchFinal != null)
            {
                episodeResearchFinal.DocResearch = this;
                episodeResearchFinal.DocResearchDetail = detail;
                episodeResearchFinal.gameObject.SetActive(true);
                episodeResearchFinal.Init();
                episodeResearchFinal.DocResearchDetail.Init();
            }
        }
    }


    /// <summary>
    /// スロット付きの研究の写真をリセットするメソッド
    /// </summary>
    public void ReinitPhoto()
    {
        // Only the view for the cached episode reloads its photos.
        if (episodeIndex != 6)
        {
            if (episodeResearchNormal != null)
            {
                episodeResearchNormal.ReloadPhoto();
            }
        }
        else
        {
            if (episodeResearchFinal != null)
            {
                episodeResearchFinal.ReloadPhoto();
            }
        }
    }


    /// <summary>
    /// ドキュメントの各シーンでの獲得状態をチェックするメソッド.
    /// </summary>
    public void ReinitScene()
    {
        if (episodeIndex != 6)
        {
            if (episodeResearchNormal != null)
            {
                episodeResearchNormal.ReinitScene();
            }
        }
        else
        {
            if (episodeResearchFinal != null)
            {
                episodeResearchFinal.ReinitScene();
            }
        }

        // The list scroller is refreshed whatever the episode.
        scroller.ReinitScene();
    }

    /// <summary>
    /// ドキュメントの研究読み込み
    /// </summary>
    public void ReinitEpisode()
    {
        // The scroller reloads before Episode is read again.
        scroller.ReinitEpisode();
        //メモ画面の設定
        episodeIndex = GlobalVariables.GetVariable("Episode").IntegerValue;
        if (episodeIndex != 6)
        {
            if (episodeResearchNormal != null)
            {
                episodeResearchNormal.gameObject.SetActive(true);
                if (episodeResearchFinal != null) episodeResearchFinal.gameObject.SetActive(false);
                // The detail is closed at once, without animation, before the view reloads; the
                // final view uses ReinitEpisode_6 instead.
                CloseDetail();
                episodeResearchNormal.ReinitEpisode();
            }
        }
        else
        {
            if (episodeResearchFinal != null)
            {
                if (episodeResearchNormal != null) episodeResearchNormal.gameObject.SetActive(false);
                episodeResearchFinal.gameObject.SetActive(true);
                CloseDetail();
                episodeResearchFinal.ReinitEpisode_6();
            }
        }
    }

    /// <summary>
    /// 表示.
    /// </summary>
    /// <param name="first">初回開放時に再生される演出か.</param>
    /// <param name="playAnim">表示した時にアニメーションを再生するかどうか.</param>
    public void ShowTab(bool first = false, bool playAnim = true)
    {
        // Alpha returns to 1 because the animated HideTab leaves it at 0.
        gameObject.SetActive(true);
        _docResearchState = DocResearchState.Index;
        group.alpha = 1f;

        if (playAnim)
        {
            // On a first opening, subscribers are told only after the show animation ends.
            transitionAnim.PlayShowAnim(() =>
            {
                if (first)
                {
                    _showTabAnimeSubject.OnNext(Unit.Default);
                }
            });
        }
        else
        {
            // With no animation a first opening notifies at once.
            if (first)
            {
                _showTabAnimeSubject.OnNext(Unit.Default);
            }
        }
    }

    /// <summary>
    /// 非表示.
    /// </summary>
    /// <param name="isInstant">タブごと切り替え時の演出であるか.</param>
    public void HideTab(bool isInstant)
    {
        // Instant hides skip the animation and leave alpha unchanged.
        if (isInstant)
        {
            gameObject.SetActive(false);
            CloseDetail();
            return;
        }

        transitionAnim.PlayHideAnim(() =>
        {
            gameObject.SetActive(false);
            CloseDetail();
            // Alpha drops to 0 after the animated hide; ShowTab sets it back.
            group.alpha = 0f;
        });
    }

    /// <summary>
    /// Closes the detail with no animation and returns the state to Index.
    /// </summary>
    public void CloseDetail()
    {
        _docResearchState = DocResearchState.Index;
        detail.CloseDetail();
    }

    public void CloseDetailAnimation()
    {
        // Ignored while the detail animates, so the state is not reset partway through a sequence.
        if (!detail.OpenCloseSequencePlaying)
        {
            _docResearchState = DocResearchState.Index;
            detail.CloseAnimation();
        }
    }

    public void ShowDetail()
    {
        // The state becomes Memo only after the detail has been asked to open.
        detail.ShowDetail();
        _docResearchState = DocResearchState.Memo;
    }
}
