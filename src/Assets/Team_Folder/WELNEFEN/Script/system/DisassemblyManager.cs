/*
 * Slides a candle panel in from below and back out, and switches a negative effect by setting and
 * tweening a material's _Distortion value.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class DisassemblyManager : MonoBehaviour
{
    /// <summary>
    /// 初回調査用
    /// </summary>
    public RectTransform panelCandle;
    float panelCandle_oldPosY;
    public Material negativeMat;
    public _2dxFX_Negative negativeFX;
    private void Start()
    {
        //シーンビューだと初期値が違うのであってないかも
        panelCandle_oldPosY = panelCandle.anchoredPosition.y;
        panelCandle.anchoredPosition = new Vector2(panelCandle.anchoredPosition.x, -1f * panelCandle.rect.height);
    }

    public void StartCandle()
    {
        panelCandle.DOAnchorPosY(panelCandle_oldPosY, 0.5f, true).SetEase(Ease.OutCubic);
    }

    public void CloseCandle()
    {
        panelCandle.DOAnchorPosY(-1f * panelCandle.rect.height, 0.5f, true).SetEase(Ease.InCubic);
    }

    public void StartNegative()
    {
        negativeMat.SetFloat("_Distortion", 1f);
    }
    public void EndNegative()
    {
        // Unlike StartNegative, which jumps to 1, this fades to 0 over 0.3 seconds.
        negativeMat.DOFloat(0f, "_Distortion", 0.3f);
    }
}
