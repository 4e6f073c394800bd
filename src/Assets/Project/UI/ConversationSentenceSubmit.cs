/*
 * Gives a conversation answer button a scale bounce when it gains or loses selection, and shows
 * either the Arabic or the regular label. Both handlers kill the running sequence first, so only
 * one scale tween drives the button at a time. _textRectTransform is pointed at whichever label is
 * active, and OnDisable uses it to reset that label's scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using UniRx.Triggers;

public class ConversationSentenceSubmit : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private TMP_Text buttonText;
    [SerializeField] private TMP_Text buttonTextAR;
    [SerializeField] private RectTransform _textRectTransform;
    [SerializeField] private ConversationQuestionCursor _cursor;
    /// <summary>
    /// Sequence currently scaling the button; null when none is running or after StopRunningTween.
    /// </summary>
    Sequence sequence;
    public Button BodyButton => _button;

    void Start()
    {
        // AddTo(this) disposes the subscriptions when this component's GameObject is destroyed.
        _button.OnSelectAsObservable().Subscribe(_ => { OnSelect(); }).AddTo(this);
        _button.OnDeselectAsObservable().Subscribe(_ => { DeSelect(); }).AddTo(this);

        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            buttonText.gameObject.SetActive(false);
            buttonTextAR.gameObject.SetActive(true);
            // Rebinds the inspector value so later scale resets hit the visible label.
            _textRectTransform = buttonTextAR.rectTransform;
        }
        else
        {
            buttonText.gameObject.SetActive(true);
            buttonTextAR.gameObject.SetActive(false);
            _textRectTransform = buttonText.rectTransform;
        }
    }


    void OnSelect()
    {
        _cursor.HideCursor();
        StopRunningTween();
        _rectTransform.localScale = new Vector3(0.9f, 0.9f, 1f);
        // Snaps to 0.9 and bounces to 1.1 over 0.15 s with OutBack on unscaled time. The
        // completion sets the label's scale to 1 instantly with a zero-length tween.
        sequence = DOTween.Sequence().Append(_rectTransform.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.15f)
                .SetEase(Ease.OutBack).SetUpdate(true)).SetUpdate(true)
            .OnComplete(() =>
            {
                _textRectTransform.DOScale(1f, 0f).SetUpdate(true);
            });
    }

    void DeSelect()
    {
        StopRunningTween();
        // Snaps to 1.2, then settles to 1 over 0.15 s, giving a shrink bounce on deselect.
        _rectTransform.localScale = new Vector3(1.2f, 1.2f, 1f);
        sequence = DOTween.Sequence().Append(_rectTransform.DOScale(new Vector3(1f, 1f, 1f), 0.15f)
                .SetEase(Ease.OutBack).SetUpdate(true))
            .SetUpdate(true);
    }

    void StopRunningTween()
    {
        if (sequence == null) return;
        // Kill(false) stops without jumping to end values; the caller then sets the scale directly
        // anyway.
        sequence.Kill(false);
        sequence = null;
    }

    void OnDisable()
    {
        // Resets both scales so a button re-enabled mid-bounce does not keep its enlarged size.
        _rectTransform.localScale = new Vector3(1f, 1f, 1f);
        _textRectTransform.localScale = new Vector3(1f, 1f, 1f);
    }
}
