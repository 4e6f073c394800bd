/*
 * Shows a modal popup after an SNS search. ShowPopUp shows one of four message labels based on the
 * result, then plays either a scale-in or a shake opening animation. Awake chooses between the
 * Arabic and default label sets and stores the chosen set in the TextGroup fields, which ShowPopUp
 * depends on. The close button stays non-interactable until the opening animation finishes.
 * Closing, from either the close button or the background, fades the popup out, runs the stored
 * callback once and then deactivates the object. OnShowPopup emits each time an opening animation
 * starts.
 */
using System;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SNSPopUp : MonoBehaviour
{
    private const int ArabicLanguageIndex = (int)LocalizeLanguage.Arabic;

    [SerializeField] private RectTransform window;
    [SerializeField] private TMP_Text bodyLabel_FailedResultOver;
    [SerializeField] private TMP_Text bodyLabel_FailedResultOverAR;
    [SerializeField] private TMP_Text bodyLabel_Success;
    [SerializeField] private TMP_Text bodyLabel_SuccessAR;
    [SerializeField] private TMP_Text bodyLabel_No;
    [SerializeField] private TMP_Text bodyLabel_NoAR;
    [SerializeField] private TMP_Text bodyLabel_NoSelect;
    [SerializeField] private TMP_Text bodyLabel_NoSelectAR;
    [SerializeField] private CanvasGroup bgGroup;
    [SerializeField] private Button closeButton;
    [SerializeField] private Button bgButton;

    /// <summary>
    /// These hold the label set chosen in Awake; ShowPopUp only toggles these four.
    /// </summary>
    private TMP_Text bodyLabel_FailedResultOverTextGroup;
    private TMP_Text bodyLabel_SuccessTextGroup;
    private TMP_Text bodyLabel_NoTextGroup;
    private TMP_Text bodyLabel_NoSelectTextGroup;

    public delegate void Callback();

    /// <summary>
    /// Set by each ShowPopUp call and cleared after ClosePopUp invokes it.
    /// </summary>
    private Callback closeCallback = null;
    private Subject<Unit> onShowPopupSubject = new Subject<Unit>();
    public IObservable<Unit> OnShowPopup => onShowPopupSubject;

    public enum PopUpType
    {
        Positive,
        Negative
    }

    private void Awake()
    {
        // ThrottleFirst lets the first click through and ignores further clicks for one second.
        closeButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(1))
            .Subscribe(_ => { ClosePopUp(); });

        bgButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(1))
            .Subscribe(_ => { ClosePopUp(); });


        // The language is read only once, here, so the label set stays fixed for the lifetime of
        // this component.
        if (AC.Options.GetLanguage() == ArabicLanguageIndex)
        {
            bodyLabel_FailedResultOver.gameObject.SetActive(false);
            bodyLabel_Success.gameObject.SetActive(false);
            bodyLabel_No.gameObject.SetActive(false);
            bodyLabel_NoSelect.gameObject.SetActive(false);

            bodyLabel_FailedResultOverAR.gameObject.SetActive(true);
            bodyLabel_SuccessAR.gameObject.SetActive(true);
            bodyLabel_NoAR.gameObject.SetActive(true);
            bodyLabel_NoSelectAR.gameObject.SetActive(true);

            bodyLabel_FailedResultOverTextGroup = bodyLabel_FailedResultOverAR;
            bodyLabel_SuccessTextGroup = bodyLabel_SuccessAR;
            bodyLabel_NoTextGroup = bodyLabel_NoAR;
            bodyLabel_NoSelectTextGroup = bodyLabel_NoSelectAR;
        }
        else
        {
            bodyLabel_FailedResultOver.gameObject.SetActive(true);
            bodyLabel_Success.gameObject.SetActive(true);
            bodyLabel_No.gameObject.SetActive(true);
            bodyLabel_NoSelect.gameObject.SetActive(true);

            bodyLabel_FailedResultOverAR.gameObject.SetActive(false);
            bodyLabel_SuccessAR.gameObject.SetActive(false);
            bodyLabel_NoAR.gameObject.SetActive(false);
            bodyLabel_NoSelectAR.gameObject.SetActive(false);

            bodyLabel_FailedResultOverTextGroup = bodyLabel_FailedResultOver;
            bodyLabel_SuccessTextGroup = bodyLabel_Success;
            bodyLabel_NoTextGroup = bodyLabel_No;
            bodyLabel_NoSelectTextGroup = bodyLabel_NoSelect;
        }
    }
    public void ShowPopUp(SNSSearchResult result, PopUpType type, Callback closeCallback = null)
    {
        // All four labels are hidden first, then only the one matching the result is shown; a
        // result outside these four leaves all of them hidden.
        bodyLabel_FailedResultOverTextGroup.gameObject.SetActive(false);
        bodyLabel_SuccessTextGroup.gameObject.SetActive(false);
        bodyLabel_NoTextGroup.gameObject.SetActive(false);
        bodyLabel_NoSelectTextGroup.gameObject.SetActive(false);

        if (result == SNSSearchResult.Success)
        {
            bodyLabel_SuccessTextGroup.gameObject.SetActive(true);
        }
        else if (result == SNSSearchResult.FailedResultOver)
        {
            bodyLabel_FailedResultOverTextGroup.gameObject.SetActive(true);
        }
        else if (result == SNSSearchResult.FailedNoResult)
        {
            bodyLabel_NoTextGroup.gameObject.SetActive(true);
        }
        else if (result == SNSSearchResult.NoSelect)
        {
            bodyLabel_NoSelectTextGroup.gameObject.SetActive(true);
        }

        // This stays false until the opening animation's OnComplete turns it back on.
        closeButton.interactable = false;
        // A new call replaces any callback left over from an earlier one.
        this.closeCallback = closeCallback;

        // Any type other than Positive uses the shake animation.
        switch (type)
        {
            case PopUpType.Positive:
                OpenAnimation_Positive();
                break;
            default:
                OpenAnimation_Negative();
                break;
        }
    }

    private void OpenAnimation_Positive()
    {
        gameObject.SetActive(true);
        // The popup starts invisible, so the scale-in and the background fade both begin from
        // zero.
        window.localScale = Vector3.zero;
        bgGroup.alpha = 0;

        bgGroup.DOFade(1, 0.3f);
        // OutBack with overshoot 3 grows the window past full size before it settles at 1.
        // SetUpdate(true) runs the tween on unscaled time, so it still plays when Time.timeScale
        // is 0.
        window.DOScale(1f, 0.3f).SetEase(Ease.OutBack, overshoot: 3f).SetUpdate(true)
            .OnComplete(() =>
            {
                closeButton.interactable = true;
            });

        onShowPopupSubject.OnNext(Unit.Default);
    }

    private void OpenAnimation_Negative()
    {
        gameObject.SetActive(true);
        // The Negative version opens at full size with the background fully shown, and draws
        // attention with a horizontal shake instead.
        window.localScale = Vector3.one;
        bgGroup.alpha = 1;

        bgGroup.DOFade(1, 0.3f);

        var seq = DOTween.Sequence();
        // The relative steps +18, -36, +30, -24, +18, -12 and +6 put the window at 18, -18, 12,
        // -12, 6, -6 and finally 0 from its start, so it comes back to where it began. The seven
        // steps of 0.07s take 0.49s in total.
        seq.Append(window.DOAnchorPosX(18f, 0.07f).SetRelative());
        seq.Append(window.DOAnchorPosX(-36f, 0.07f).SetRelative());
        seq.Append(window.DOAnchorPosX(30f, 0.07f).SetRelative());
        seq.Append(window.DOAnchorPosX(-24, 0.07f).SetRelative());
        seq.Append(window.DOAnchorPosX(18, 0.07f).SetRelative());
        seq.Append(window.DOAnchorPosX(-12, 0.07f).SetRelative());
        seq.Append(window.DOAnchorPosX(6, 0.07f).SetRelative());
        seq.OnComplete(() =>
        {
            closeButton.interactable = true;
        });

        // Unscaled time, matching the Positive animation, so the shake also runs while the game is
        // paused.
        seq.SetUpdate(true);

        onShowPopupSubject.OnNext(Unit.Default);
    }

    private void ClosePopUp()
    {
        // The close button is disabled right away so it can't be clicked while the popup is
        // closing.
        closeButton.interactable = false;

        bgGroup.DOFade(0, 0.15f);
        // The window shrinks to 0 over 0.15s on unscaled time; the callback and the deactivation
        // happen only once this finishes.
        window.DOScale(0, 0.15f).SetUpdate(true).OnComplete(() =>
        {
            if (closeCallback != null)
            {
                closeCallback();
            }

            // Clearing the callback means it runs once per ShowPopUp call.
            closeCallback = null;
            gameObject.SetActive(false);
        });
    }
}
