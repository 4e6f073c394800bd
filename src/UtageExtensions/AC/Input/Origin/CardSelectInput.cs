/*
 * Plays a one-shot card-reveal intro. On enable it switches Rewired to the Menu category and picks
 * the Arabic or the default text objects based on the AC language option. Each frame it waits for
 * UISubmit or a left click. The first press plays the cardTurn sound, hides the footer and starts
 * a chain of DOTween animations: the card slides up, the plane flips and then scales, and finally
 * the text fades in. Seven seconds after the text sequence is created, it calls
 * interaction.Interact.
 */
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CardSelectInput : BaseInput
{
    public RectTransform card_select;
    public CanvasGroup card_select_CanvasGroup;
    
    public CanvasGroup text_CanvasGroup;
    public CanvasGroup text_CanvasGroupAR;
    public CanvasGroup text_wa_cg;
    public CanvasGroup text_wa_cgAR;
    
    public Image episode_line;
    public FooterIndicate footer;
    
    public DOTweenAnimation  card_select_DotweenAnimation;

    public Transform plane_transform;
    
    /// <summary>
    /// Set on the first press and not cleared in this class, and OnEnable does not reset it, so the
    /// sequence runs only once per component.
    /// </summary>
    private bool IsStart;

    
    public AC.Interaction interaction;
    
    /// <summary>
    /// Assigned in OnEnable, so the fades at the end of the chain target whichever text object
    /// matches the language.
    /// </summary>
    private CanvasGroup wa_text_cg;
    private CanvasGroup title_text_cg;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        ACInputRewired.instance.ChangeMap("Menu");

        // Arabic uses separate text objects. The active object of each pair is remembered so that
        // the later fades reach the visible one.
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            text_CanvasGroup.gameObject.SetActive(false);
            text_CanvasGroupAR.gameObject.SetActive(true);
            title_text_cg = text_CanvasGroupAR;
            
            text_wa_cg.gameObject.SetActive(false);
            text_wa_cgAR.gameObject.SetActive(true);
            wa_text_cg = text_wa_cgAR;
        }
        else
        {
            text_CanvasGroup.gameObject.SetActive(true);
            text_CanvasGroupAR.gameObject.SetActive(false);
            title_text_cg = text_CanvasGroup;
            
            text_wa_cg.gameObject.SetActive(true);
            text_wa_cgAR.gameObject.SetActive(false);
            wa_text_cg = text_wa_cg;
        }
    }

    private void Update()
    {
        if (IsStart) return;
        
        if (ACInputRewired.instance.GetButtonDown("UISubmit") || Input.GetMouseButtonDown(0))
        {
            IsStart = true;
            Debug.Log("Start");

            Singleton<ACSoundSupporter>.s_Instance.InteractActionList("cardTurn");

            footer.gameObject.SetActive(false);
            
            // Timeline from the press: a 0.5 s slide, then a 1 s delay and a 2 s flip of 180°
            // around Z relative to the current rotation, then a 1 s delay and a 2 s scale to 2,
            // then a 1 s wait. After that come the text sequence and, 7 s later, Interact, about
            // 14.5 s in all.
            card_select.DOAnchorPosY(0f, 0.5f)
                .SetEase(Ease.OutSine)
                .OnComplete(
                    () =>
                    {
                        // Makes card_select_CanvasGroup opaque and hides the CanvasGroup attached
                        // to card_select itself.
                        card_select_CanvasGroup.alpha = 1f;
                        card_select.GetComponent<CanvasGroup>().alpha = 0f;

                        plane_transform
                            .DOLocalRotate(new Vector3(0, 0, 180), 2).SetRelative(true)
                            .SetEase(Ease.InSine)
                            .SetLoops(1)
                            .SetDelay(1)
                            .OnComplete(
                                () =>
                                {
                                    plane_transform
                                        .DOScale(new Vector3(2,2,2), 2)
                                        .SetEase(Ease.OutQuad)
                                        .SetLoops(1)
                                        .SetDelay(1)
                                        .OnComplete(async () =>
                                        {
                                            // Waits one second after the scale finishes before the
                                            // text sequence is built.
                                            await UniTask.Delay(TimeSpan.FromMilliseconds(1000));
                                            Sequence sequence = DOTween.Sequence();
                                            sequence.Append(wa_text_cg.DOFade(1f, 0.5f));
                                            // Joined to the first fade, so the episode line's
                                            // _AlphaCutoffValue reaches 0 over the same 0.5 s as
                                            // the wa text; the title fades in after a further 1 s
                                            // interval.
                                            sequence.Join(episode_line.material
                                                .DOFloat(0, "_AlphaCutoffValue", 0.5f));
                                            sequence.AppendInterval(1f);
                                            sequence.Append(title_text_cg.DOFade(1f, 0.5f));

                                            // Counted from when the sequence is created, not from
                                            // when it ends; the sequence itself lasts 2 s.
                                            DOVirtual.DelayedCall(7.0f, () =>
                                            {
                                                interaction.Interact();
                                            });
                                        });
                                });
                    });
        }
    }
}
