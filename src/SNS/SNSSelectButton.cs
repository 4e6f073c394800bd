/*
 * Shows and hides a pair of left and right swipe buttons that sit inside one shared canvas group.
 * Awake caches each button's components and resting position, then starts hidden, so ShowButtons
 * depends on Awake having run first. ShowButtons enables only the allowed directions and chooses
 * where the left button rests. It then slides each button 50 units outward onto its resting x
 * while fading it in over 0.4 seconds. HideButtons only switches off the shared group.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スワイプの左右ボタン
/// スワイプが出来る場合は、スワイプ先に応じてボタンを表示し、視覚的に不可視というルールを伝える
/// そうするとスワイプ出来ない画面では、ボタンで遷移が必要というルールも伝えられる
/// </summary>
public class SNSSelectButton : MonoBehaviour
{
    [SerializeField] private CanvasGroup bodyGroup;
    [SerializeField] private CanvasGroup rightButtonGroup;
    [SerializeField] private CanvasGroup leftButtonGroup;
    /// <summary>
    /// Resting position for the left button, used only when ShowButtons gets endTimelineViewed true
    /// and right false.
    /// </summary>
    [SerializeField] private Vector2 completeLeftPos;

    private Button rightButton;
    private Button leftButton;
    private RectTransform rightButtonRectTr;
    private RectTransform leftButtonRectTr;
    /// <summary>
    /// Resting x values that the show animation ends on; ShowButtons rewrites leftButtonPosX on
    /// every call.
    /// </summary>
    private float rightButtonPosX;
    private float leftButtonPosX;

    //いったんタイムラインビュアーにいってから、別タイムラインビュアーへ戻った時は、
    //左スワイプボタンを指定位置にセットする
    private Vector2 defaultLeftPos;

    /// <summary>
    /// Kept so that a later ShowButtons call can end the running animation before it builds a new
    /// one.
    /// </summary>
    private Sequence showSequence;

    public Button RightButton => rightButton;
    public Button LeftButton => leftButton;

    private void Awake()
    {
        rightButton = rightButtonGroup.GetComponent<Button>();
        leftButton = leftButtonGroup.GetComponent<Button>();
        rightButtonRectTr = rightButtonGroup.GetComponent<RectTransform>();
        leftButtonRectTr = leftButtonGroup.GetComponent<RectTransform>();
        rightButtonPosX = rightButtonRectTr.anchoredPosition.x;
        defaultLeftPos = leftButtonRectTr.anchoredPosition;
        leftButtonPosX = defaultLeftPos.x;
        HideButtons();
    }

    /// <summary>
    /// ボタンを表示する
    /// </summary>
    /// <param name="right">右スワイプをできるか、操作できるボタンか</param>
    /// <param name="left">左スワイプをできるか、操作できるボタンか</param>
    /// <param name="endTimelineViewed">指定要のタイムラインビュアー</param>
    public void ShowButtons(bool right, bool left, bool endTimelineViewed)
    {
        //表示アニメーションは現在実行中のアニメーションがあれば打ち消す
        if (showSequence != null)
        {
            // Kill(true) completes the sequence first, so any half-finished fade or slide jumps to
            // its end state before being reset below.
            showSequence.Kill(true);
        }

        //表示可能なスワイプがどっちかで、押せるボタンの方向を制限する
        rightButton.gameObject.SetActive(right);
        leftButton.gameObject.SetActive(left);
        //表示
        bodyGroup.alpha = 1f;
        bodyGroup.interactable = true;
        bodyGroup.blocksRaycasts = true;

        //いったんタイムラインビュアーにいってから、別タイムラインビュアーへ戻った時は、
        //左スワイプボタンを指定位置にセットする
        if (endTimelineViewed && !right)
        {
            // With endTimelineViewed true and right false, the left button rests at
            // completeLeftPos; every other combination restores the position captured in Awake.
            leftButtonRectTr.anchoredPosition = completeLeftPos;
            leftButtonPosX = leftButtonRectTr.anchoredPosition.x;
        }
        else
        {
            leftButtonRectTr.anchoredPosition = defaultLeftPos;
            leftButtonPosX = leftButtonRectTr.anchoredPosition.x;
        }

        /* スワイプできるのは主人公の立ち位置に応じてなので
         * 中洲スワイプボタンのフェード表示はどういう演出を行うにしても相性が悪い
         * 左右スワイプボタンは同じアニメーションを使用することにしたが、
         * 各UIの使用してる位置に違いがあり、アニメーションセッティングを共通化できない
         * そこで、左右ボタンそれぞれに対して個別に位置アニメーションを指定して、
         * 共通化できない部分を回避している
         */
        float positionOffsetX = 50f;
        float duration = 0.4f;
        // With a resting x of 300, the right button starts at 250 and slides right, while the left
        // button starts 50 to the right of its rest and slides left.
        rightButtonRectTr.anchoredPosition = new Vector2(rightButtonPosX - positionOffsetX, rightButtonRectTr.anchoredPosition.y);
        leftButtonRectTr.anchoredPosition = new Vector2(leftButtonPosX + positionOffsetX, leftButtonRectTr.anchoredPosition.y);
        bodyGroup.alpha = 1f;
        rightButtonGroup.alpha = 0f;
        leftButtonGroup.alpha = 0f;
        showSequence = DOTween.Sequence();
        showSequence.Append(rightButtonGroup.DOFade(1, duration));
        showSequence.Join(leftButtonGroup.DOFade(1, duration));
        showSequence.Join(rightButtonRectTr.DOAnchorPosX(rightButtonPosX, duration).SetEase(Ease.OutCubic));
        showSequence.Join(leftButtonRectTr.DOAnchorPosX(leftButtonPosX, duration).SetEase(Ease.OutCubic));
        // Runs on unscaled time, so the animation still plays while Time.timeScale is 0.
        showSequence.SetUpdate(true);
    }

    /// <summary>
    /// The sequence keeps running and the buttons stay active; clicks are blocked only because the
    /// shared group stops being interactable and stops blocking raycasts.
    /// </summary>
    public void HideButtons()
    {
        bodyGroup.alpha = 0;
        bodyGroup.interactable = false;
        bodyGroup.blocksRaycasts = false;
    }
}
