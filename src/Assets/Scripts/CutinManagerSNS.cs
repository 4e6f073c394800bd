/*
 * Frames a screen rectangle with four edge images and then plays a one-shot cut-in animation.
 * StartCut converts the rectangle's corners into the parent's local space and shifts them to
 * measure from the parent's bottom-left corner. It then sizes the up, down, left and right strips
 * around the rectangle and calls StartView. StartView fades the background in and starts the
 * image's animator. When the "cutin" state exits, the whole object fades out and destroys itself.
 */
using DG.Tweening;
using UniRx.Triggers;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CutinManagerSNS : MonoBehaviour
{
    public CanvasGroup bg;
    public Image image;
    public RectTransform parentRectTransform;
    public RectTransform upImage;
    public RectTransform downImage;
    public RectTransform leftImage;
    public RectTransform rightImage;

    /// <summary>
    /// The animator setup runs only after the background has finished fading in. The exit
    /// subscription is made before SetTrigger so the end of "cutin" is caught. AddTo(this) ends the
    /// subscription when this component is destroyed. If the animator has no
    /// ObservableStateMachineTrigger, neither the sound nor the fade-out and destroy happen, but
    /// the animation still starts.
    /// </summary>
    void StartView()
    {
        bg.DOFade(1, 0.3f).OnComplete(() =>
        {
            var animatior = image.GetComponent<Animator>();

            // stateMachineBehaviour が Inject されている前提です
            ObservableStateMachineTrigger trigger = animatior.GetBehaviour<ObservableStateMachineTrigger>();

            // OnStateExitAsObservable と OnStateUpdateAsObservable の他に
            // OnStateEnter / OnStateEnterAsObservable / OnStateExit / OnStateExitAsObservable / OnStateIKAsObservable / OnStateMachineEnterAsObservable / OnStateMachineExitAsObservable / OnStateMoveAsObservable / OnStateUpdateAsObservable が使用可能
            if (trigger != null)
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSGlassesON");
                trigger.OnStateExitAsObservable()
                    .Where(x => x.StateInfo.IsName("cutin")) // ここを変えるだけ！
                    .Subscribe(x =>
                    {
                        GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
                        {
                            Destroy(gameObject);
                        }).SetTarget(this);
                    })
                    .AddTo(this);
            }
            animatior.SetTrigger("Start");
        });
    }
    public void StartCut(Rect rect)
    {
        Debug.Log($"CutinManager StartCut " + rect+ "" );

        // 親RectTransformの幅と高さを取得
        float parentWidth = parentRectTransform.rect.width;
        float parentHeight = parentRectTransform.rect.height;

        // 左下と右上のローカル座標を取得
        Vector2 localPointMin;
        Vector2 localPointMax;

        // With a null camera, the screen points are treated as on a Screen Space Overlay canvas.
        // Unity screen space starts at the bottom-left, so (xMin, yMin) is the lower-left corner.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, new Vector2(rect.xMin, rect.yMin), null, out localPointMin);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, new Vector2(rect.xMax, rect.yMax), null, out localPointMax);

        // ローカル座標を表示
        Debug.Log(string.Format("Local Min: {0}, Local Max: {1}", localPointMin, localPointMax));

        // アンカーポイントを考慮して座標を調整
        localPointMin.x += parentRectTransform.pivot.x * parentWidth;
        // Local points are relative to the parent's pivot, so adding pivot times size, here and on
        // the line above, measures them from the bottom-left corner. For example, width 1920 with
        // pivot x 0.5 moves local x -960 to 0.
        localPointMin.y += parentRectTransform.pivot.y * parentHeight;
        localPointMax.x += parentRectTransform.pivot.x * parentWidth;
        localPointMax.y += parentRectTransform.pivot.y * parentHeight;

        // ローカル座標を表示
        Debug.Log(string.Format("Local Min: {0}, Local Max: {1}", localPointMin, localPointMax));

        upImage.anchorMin = new Vector2(0, 1);
        upImage.anchorMax = new Vector2(1, 1);
        upImage.pivot = new Vector2(0.5f, 1);
        upImage.offsetMin = new Vector2(0, 0);
        // With both anchors on the top edge, this height is parentHeight - maxY - 50. For example,
        // 1080 - 800 - 50 gives 230, which stops 50 units above the rectangle's top.
        upImage.offsetMax = new Vector2(0, parentHeight - localPointMax.y - 50);
        // Offsets alone leave the strip above the parent. Zeroing the anchored position with a top
        // pivot makes it hang down from the top edge.
        upImage.anchoredPosition = new Vector3(0,0,0);

        downImage.anchorMin = new Vector2(0, 0);
        downImage.anchorMax = new Vector2(1, 0);
        downImage.pivot = new Vector2(0.5f, 0);
        downImage.offsetMin = new Vector2(0, 0);
        // The bottom strip rises from the bottom edge to exactly the rectangle's lower side. Its
        // zero offsetMin already pins it, so it needs no position reset.
        downImage.offsetMax = new Vector2(0, localPointMin.y);

        leftImage.anchorMin = new Vector2(0, 0);
        leftImage.anchorMax = new Vector2(0, 1);
        leftImage.pivot = new Vector2(0, 0.5f);
        leftImage.offsetMin = new Vector2(0, 0);
        // The left strip runs from the left edge to 80 units past the rectangle's left side, so it
        // overlaps into the rectangle.
        leftImage.offsetMax = new Vector2(localPointMin.x +80, 0);

        rightImage.anchorMin = new Vector2(1, 0);
        rightImage.anchorMax = new Vector2(1, 1);
        rightImage.pivot = new Vector2(1, 0.5f);
        rightImage.offsetMin = new Vector2(0, 0);
        rightImage.offsetMax = new Vector2(parentWidth - localPointMax.x + 80, 0);
        // As with the top strip, zeroing the position with a right pivot pulls the strip inward.
        // It is parentWidth - maxX + 80 wide and overlaps the rectangle by 80.
        rightImage.anchoredPosition = new Vector3(0, 0, 0);

        // The animation starts only once all four strips are laid out.
        StartView();
    }
}
