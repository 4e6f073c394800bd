/*
 * Plays UI staging for a three-step sequence with an Animator and DOTween. TokuteiEffect flashes
 * the triangles, fades meguriya out, shakes the pyramid parent, raises one piece chosen by idx,
 * and then restores the scene. QuestClear advances cutNum: the first two clears restart the
 * barabara text, and the third plays the tokute_cut cutscene. Restart resets the counter to 1.
 * ViewName runs a chained reveal of a name and then its image.
 */
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SpecificManager : MonoBehaviour
{
    [SerializeField]
    private Button btnStart;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private MoreMountains.Feedbacks.MMF_Player _feedback;

    [SerializeField]
    private GameObject _triangle1;

    [SerializeField]
    private GameObject _triangle2;

    [SerializeField]
    private GameObject _triangle3;

    [SerializeField]
    private GameObject _image_bar;

    [SerializeField]
    private CanvasGroup tokutei_txt;

    [SerializeField]
    TextBarabara barabara;

    [SerializeField]
    RectTransform pira_parent;

    [SerializeField]
    RectTransform pillar_right;

    [SerializeField]
    RectTransform pillar_left;

    [SerializeField]
    RectTransform piramid;

    [SerializeField]
    RectTransform meguriya;

    [SerializeField]
    CanvasGroup cg_meguriya;

    [SerializeField]
    CanvasGroup toshi_name;

    [SerializeField]
    TMPro.TextMeshProUGUI toshi_name_text;

    [SerializeField]
    CanvasGroup toshi_name_img;

    [SerializeField]
    string densetu_mei;

    [SerializeField]
    AC.Cutscene cut1;

    [SerializeField]
    AC.Cutscene cut2;

    [SerializeField]
    AC.Cutscene cut3;

    [SerializeField]
    AC.Cutscene tokute_cut;

    private ReactiveProperty<bool> isMax = new ReactiveProperty<bool>();

    int cutNum = 1;

    // Start is called before the first frame update
    void Start()
    {
        // All three groups start invisible and are only shown later by fades.
        isMax.Value = false;

        barabara.GetComponent<CanvasGroup>().alpha = 0;
        toshi_name.alpha = 0;
        toshi_name_img.alpha = 0;
    }

    /// <summary>
    /// Takes about 1 s, then 3 s, then 0.8 s. The method is async void, so callers cannot await its
    /// end.
    /// </summary>
    public async void TokuteiEffect(int idx)
    {
        _animator.SetBool("action", true);

        _triangle1.SetActive(true);

        _triangle2.SetActive(true);

        _triangle3.SetActive(true);

        await UniTask.Delay(1000);

        cg_meguriya.DOFade(0, 0.5f);

        pira_parent.DOShakeAnchorPos(3f, 30, 100, 90, true, true);

        // idx 1 raises the left pillar, 2 the right pillar and 3 the pyramid. Any other value
        // skips the 3 s rise, so the triangles hide right after the shake starts.
        if (idx == 1)
        {
            // Moves the anchored Y to 0 over 3 s with snapping on, and waits for the tween to
            // finish.
            await pillar_left
                .DOAnchorPosY(0, 3, true)
                .SetEase(Ease.InOutSine)
                .AsyncWaitForCompletion();
        }
        else if (idx == 2)
        {
            await pillar_right
                .DOAnchorPosY(0, 3, true)
                .SetEase(Ease.InOutSine)
                .AsyncWaitForCompletion();
        }
        else if (idx == 3)
        {
            await piramid
                .DOAnchorPosY(0, 3, true)
                .SetEase(Ease.InOutSine)
                .AsyncWaitForCompletion();
        }

        _triangle1.SetActive(false);

        _triangle2.SetActive(false);

        _triangle3.SetActive(false);

        await UniTask.Delay(800);

        cg_meguriya.DOFade(1, 0.5f);

        _animator.SetBool("action", false);
    }

    public async void QuestClear()
    {
        _animator.SetBool("action", false);

        _triangle1.SetActive(false);

        _triangle2.SetActive(false);

        _triangle3.SetActive(false);

        // cutNum starts at 1. The first clear gives 2 and the second gives 3, and both restart the
        // text; the third gives 4, which plays the cutscene instead.
        cutNum++;

        if (cutNum > 3)
        {
            TokuteiEnsyutu();
            return;
        }

        isMax.Value = false;

        // Waits for the text restart before fading its group in over 0.3 s.
        await barabara.Restart();
        barabara.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
    }

    public async void Restart()
    {
        // Back to 1, so the next three clears repeat the same sequence.
        cutNum = 1;

        isMax.Value = false;

        await barabara.Restart();
        barabara.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
    }

    public void TokuteiEnsyutu()
    {
        tokute_cut.Interact();
    }

    public void ViewName()
    {
        var rect = toshi_name.GetComponent<RectTransform>();

        // Zero scale lets the later DOScale grow the name from nothing.
        rect.localScale = new Vector3(0, 0, 0);

        // Nested callbacks: a 0.1 s fade, then a 1.5 s scale-up while spinning 360°, a 1 s pause,
        // and finally the image pops in with an OutBack overshoot.
        toshi_name.DOFade(1, 0.1f)
            .OnComplete(() =>
            {
                var sec = DOTween.Sequence();

                sec.Append(rect.DOScale(1, 1.5f).SetEase(Ease.Linear))
                    .Join(rect.DORotate(new Vector3(0f, 0f, 360), 1.5f, RotateMode.FastBeyond360))
                    .AppendInterval(1f)
                    .OnComplete(() =>
                    {
                        var rect2 = toshi_name_img.GetComponent<RectTransform>();

                        rect2.localScale = Vector3.zero;

                        toshi_name_img
                            .DOFade(1, 0.1f)
                            .OnComplete(() =>
                            {
                                rect2.DOScale(1, 1.5f).SetEase(Ease.OutBack);
                            });
                    });
            });
    }
}
