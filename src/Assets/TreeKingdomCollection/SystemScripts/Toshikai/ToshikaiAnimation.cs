/*
 * Drives an Animator from animation names pushed into AnimationObserver. Start samples that stream
 * every 0.5 seconds and sends "entrance" to AnimeStart and "end" to EndAnime. Any other name plays
 * a random state from _animeKey. EndAnime plays the end state and hides the object after 0.7
 * seconds, unless AnimeStart cancels the shared token source first. isEnd marks that an end has
 * already started.
 */
using Cysharp.Threading.Tasks;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using AC;

public class ToshikaiAnimation : MonoBehaviour
{
    #region Inspector Fields

    /// <summary>
    /// エントランスアニメーションのAnimator
    /// </summary>
    [SerializeField] Animator _animator;

    [SerializeField] string[] _animeKey;

    #endregion

    #region Fields

    System.Threading.CancellationTokenSource _cts;

    bool _canceld = false;

    /// <summary>アニメーションが終了したかどうか</summary>
    bool isEnd = false;
    #endregion

    #region Public Fields

    public Subject<string> AnimationObserver = new Subject<string>();

    #endregion

    void Start()
    {
        // AnimationObserverを監視する
        AnimationObserver
            .Sample(TimeSpan.FromSeconds(0.5f))   // 指定した時間間隔以内に流れてきた最新の要素の値が出力されます
            .Subscribe(animationName =>
            {
                switch (animationName)
                {
                    case "entrance":
                        // エントランスに入ったら発火する
                        AnimeStart();
                        break;
                    case "end":
                        EndAnime();
                        break;
                    default:
                        AnimeRootBox();
                        break;
                }
            }).AddTo(this);
    }

    /// <summary>
    /// アニメーションスタート
    /// </summary>
    public void AnimeStart()
    {
        if (_animator.gameObject.activeSelf)
        {
            // Cancelling here stops a pending EndAnime delay, so re-entering is not followed by
            // the object hiding itself.
            _cts.Cancel();
        }

        if (_cts == null || _cts.IsCancellationRequested)
        {
            // アニメーション中で無い、もしくはCancel済み(表示中に上でCancelした)だったら作る
            _cts = new System.Threading.CancellationTokenSource();
        }

        _animator.gameObject.SetActive(true);
        _animator.Play("entrance", 0, 0);
        isEnd = false;
    }

    // 窓にいる時のアニメーション
    public void AnimeRootBox()
    {
        // ランダムでアニメーションを変える
        int index = UnityEngine.Random.Range(0, _animeKey.Length);
        string key = _animeKey[index];
        _animator.Play(key, 0, 0);
        isEnd = false;
    }
    

    public async void EndAnime()
    {
        // A second "end" while an end is already running hides the object at once instead of
        // replaying the end state.
        if (isEnd)
        {
            _animator.gameObject.SetActive(false);
            return;
        }

        // Starts the end state at its halfway point (normalized time 0.5).
        _animator.Play("end", 0, 0.5f);
        isEnd = true;

        var token = _cts.Token;
        // SuppressCancellationThrow returns true on cancellation instead of throwing.
        _canceld = await UniTask.Delay(TimeSpan.FromSeconds(0.7f), false, PlayerLoopTiming.Update, token).SuppressCancellationThrow();

        // If AnimeStart cancelled during the wait, the object stays visible for the new entrance.
        if (token.IsCancellationRequested)
        {
            return;
        }

        _animator.gameObject.SetActive(false);
    }

    public void InvisibleAnime()
    {
        _animator.gameObject.SetActive(false);
    }
}
