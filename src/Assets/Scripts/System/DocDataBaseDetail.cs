/*
 * Shows a document's title and body, switching between regular and Arabic text components by
 * language. After setting the text, it resizes the body text rect to its preferred height and the
 * scroll content to that height plus paddingBottom. It then resets the scrollbar, and LateUpdate
 * keeps the scrollbar value clamped to 0–1.
 */
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DocDataBaseDetail : MonoBehaviour
{
    [SerializeField] private RubyTextMeshProUGUI titleText;
    [SerializeField] private RTLTextMeshPro titleTextAR;
    [SerializeField] private RubyTextMeshProUGUI bodyText;
    [SerializeField] private RTLTextMeshPro bodyTextAR;
    [SerializeField] private Scrollbar bodyScroller;
    [SerializeField] private RectTransform bodyTextRectTr;
    [SerializeField] private RectTransform bodyContentRectTr;
    /// <summary>
    /// Extra height added below the body text inside the scroll content.
    /// </summary>
    [SerializeField] private float paddingBottom = 100;

    public void ShowDetail(string title, string body)
    {
        // Line-break tags are stripped from the title only; the body keeps them.
        title = title.Replace("<br>", "");
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            titleText.gameObject.SetActive(false);
            titleTextAR.gameObject.SetActive(true);
            titleTextAR.text = title;
            bodyText.gameObject.SetActive(false);
            bodyTextAR.gameObject.SetActive(true);
            bodyTextAR.text = body;
            // Points bodyTextRectTr at the visible body so the resize below applies to it.
            bodyTextRectTr = bodyTextAR.rectTransform;
        }
        else
        {
            titleText.gameObject.SetActive(true);
            titleTextAR.gameObject.SetActive(false);
            titleText.UnditedText = title;
            bodyText.gameObject.SetActive(true);
            bodyTextAR.gameObject.SetActive(false);
            bodyText.UnditedText = body;
            bodyTextRectTr = bodyText.rectTransform;
        }
        // Example: preferred height 400 and paddingBottom 100 make the text rect 400 high and the
        // content 500 high.
        bodyTextRectTr.sizeDelta = new Vector2(bodyTextRectTr.sizeDelta.x, AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic ? bodyTextAR.preferredHeight : bodyText.preferredHeight);
        bodyContentRectTr.sizeDelta = new Vector2(bodyContentRectTr.sizeDelta.x, bodyTextRectTr.sizeDelta.y + paddingBottom);
        
        bodyScroller.value = 1; //上からスタートしてほしいので
    }

    void LateUpdate()
    {
        // Runs after Update each frame, pulling any out-of-range scrollbar value back into 0–1.
        bodyScroller.value = Mathf.Clamp(bodyScroller.value, 0, 1);
    }
}
