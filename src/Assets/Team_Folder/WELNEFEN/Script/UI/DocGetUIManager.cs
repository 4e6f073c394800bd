/*
 * Plays a notice when a document is obtained. SetCanvas starts a named action list through the
 * sound-support singleton, then slides a panel down, holds it for two seconds and slides it back.
 * At the end it updates the SNS counter and turns off the "DocGet" menu. The tween sequence is
 * built once and replayed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using AC;
using Cysharp.Threading.Tasks;
public class DocGetUIManager : MonoBehaviour
{
    public Sound _sound;
    public RectTransform _panel;
    public CanvasGroup _canvas;
    Sequence moveSequence;

    public void SetCanvas(InvItem item, ItemGetUIManage.UIType type)
    {
        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("EvidenceGetSiryo");

        MoveTopToBottom();
    }

    void MoveTopToBottom()
    {
        // Read only on the first call, because later calls replay the stored sequence, which
        // returns to this same y each time.
        float originY = _panel.anchoredPosition.y;
        if (moveSequence == null)
        {
            moveSequence = DOTween.Sequence();
            moveSequence
                .Append(_panel.DOAnchorPosY(-13.5f, 0.5f, true)
                .SetEase(Ease.OutSine));
            moveSequence.AppendInterval(2f);
            moveSequence
                .Append(_panel.DOAnchorPosY(originY, 0.5f, true)
                .SetEase(Ease.InSine));

            moveSequence.AppendCallback(() => {
                SNSCountUp();
                Menu menu = PlayerMenus.GetMenuWithName("DocGet");
                if (menu != null)
                {
                    menu.TurnOff(true);
                }
                });
            // With auto-kill on, the sequence would be destroyed after one play and Restart below
            // would have nothing to replay. The link kills it together with the panel.
            moveSequence.SetAutoKill(false);
            moveSequence.SetLink(_panel.gameObject);
        }
        else
        {
            moveSequence.Restart();
        }

    }

    void SNSCountUp()
    {
        SNSCountUpManager snScount = FindObjectOfType<SNSCountUpManager>();
        if(snScount != null)
        {
            snScount.AfterUpdate().Forget();
        }
    }
}
