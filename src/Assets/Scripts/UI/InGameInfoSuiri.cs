/*
 * On creation, disables all input maps, parks the image two panel widths to the left, plays the
 * BeginSuiri sound, slides the image in, fades a white panel over it, then destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class InGameInfoSuiri : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup panel;

    [SerializeField]
    private RectTransform imageRect;

    [SerializeField]
    private CanvasGroup whitePanel;

    private void Start()
    {
        Debug.Log("InGameInfoSuiri Start");
        ACInputRewired.instance.DisableAllMap();
        RectTransform rect = panel.GetComponent<RectTransform>();
        // A panel 800 wide puts the image at x -1600.
        imageRect.anchoredPosition = new Vector2(rect.rect.width * -2f, 0);
        Debug.Log("anchoredPosition : " + imageRect.anchoredPosition);
        Debug.Log("sizeDelta : "+ rect.sizeDelta);
        panel.alpha = 1.0f;
        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("BeginSuiri");

        // Timeline: 0.5 s wait, 0.3 s slide, 0.5 s wait, 0.2 s fade; destroyed 0.1 s later.
        DOTween.Sequence()
            .Append(imageRect.DOLocalMoveX(0, 0.30f).SetEase(Ease.OutSine).SetDelay(0.50f))
            .Append(whitePanel.DOFade(1.0f, 0.20f).SetDelay(0.50f)) //フェードイン
            .OnComplete(() =>
            {
                Destroy(this.gameObject, 0.1f); return;
            }).SetLink(this.gameObject);
        return;
    }
}
