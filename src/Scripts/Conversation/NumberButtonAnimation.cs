/*
 * Plays a press animation on a button: each accepted click snaps its scale to 0.8 and springs it
 * back to 1 over 0.4 seconds.
 */
using DG.Tweening;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class NumberButtonAnimation : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private RectTransform _rectTransform;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, which fills both
    /// references from this GameObject.
    /// </summary>
    private void Reset()
    {
        _button = this.gameObject.GetComponent<Button>();

        _rectTransform = this.gameObject.GetComponent<RectTransform>();
    }

    void Start()
    {
        // ThrottleFirst ignores clicks within 0.4 s of an accepted one, the same length as the
        // tween.
        _button.OnClickAsObservable()
             .ThrottleFirst(TimeSpan.FromSeconds(0.4f))
             .Subscribe(_ =>
             {

                 OnAnime();

             })
             .AddTo(this);
    }

    private void OnAnime()
    {

        _rectTransform.localScale = Vector3.one * 0.8f;

        _rectTransform.DOScale(1f, 0.4f).SetEase(Ease.OutBack);


    }

}
