/*
 * Fills the detail panel with a title, a body and a picture. It picks the RTL text components for
 * Arabic and the ruby text components for every other language. It then sizes the body text to its
 * preferred height and makes the scroll content tall enough for text, picture and padding. The
 * scrollbar is reset for each new entry.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RTLTMPro;

public class DocSelrotecDetail : MonoBehaviour
{
    [SerializeField] private RubyTextMeshProUGUI titleText;
    [SerializeField] private RTLTextMeshPro titleTextAR; //アラビア語用title
    [SerializeField] private Image picture;
    [SerializeField] private RubyTextMeshProUGUI bodyText;
    [SerializeField] private RTLTextMeshPro bodyTextAR; //アラビア語用body
    [SerializeField] private Scrollbar bodyScroller;
    [SerializeField] private RectTransform bodyTextRectTr;
    [SerializeField] private RectTransform bodyPictRectTr;
    [SerializeField] private RectTransform bodyContentRectTr;
	[SerializeField] private float paddingBottom = 100f;

	public void ShowDetail(string title, string body, Sprite pict)
    {
		//アラビア語は別のフォントをセットしているのでUGUIテキストに変わる
		if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
		{
			titleText.gameObject.SetActive(false);
			titleTextAR.gameObject.SetActive(true);
			titleTextAR.text = title;

			bodyText.gameObject.SetActive(false);
			bodyTextAR.gameObject.SetActive(true);
			bodyTextAR.text = body;
			// The mesh is rebuilt first so preferredHeight reflects the new text rather than the
			// previous entry.
			bodyTextAR.ForceMeshUpdate();
			//ボディのRectTransformを修正
			bodyTextRectTr = bodyTextAR.rectTransform;
			bodyTextRectTr.sizeDelta = new Vector2(bodyTextRectTr.sizeDelta.x, bodyTextAR.preferredHeight);

		}
		else
		{
			titleText.gameObject.SetActive(true);
			titleTextAR.gameObject.SetActive(false);
			titleText.UnditedText = title;

			bodyText.gameObject.SetActive(true);
			bodyTextAR.gameObject.SetActive(false);
			bodyText.UnditedText = body;
			bodyText.ForceMeshUpdate();
			//ボディのRectTransformを修正
			bodyTextRectTr = bodyText.rectTransform;
			bodyTextRectTr.sizeDelta = new Vector2(bodyTextRectTr.sizeDelta.x, bodyText.preferredHeight);

		}


        picture.sprite = pict;

        LayoutRebuilder.ForceRebuildLayoutImmediate(bodyTextRectTr);

        // For example, a 600 text height plus a 400 picture height plus 100 padding gives a
        // content height of 1100.
        bodyContentRectTr.sizeDelta = new Vector2(bodyContentRectTr.sizeDelta.x, bodyTextRectTr.sizeDelta.y + bodyPictRectTr.sizeDelta.y + paddingBottom);
        // Each newly shown entry starts at scrollbar value 1, not wherever the previous entry was
        // scrolled.
        bodyScroller.value = 1f;
    }

    void LateUpdate()
    {
        // This runs every frame and holds the scrollbar within 0 to 1 whatever changed it.
        bodyScroller.value = Mathf.Clamp(bodyScroller.value, 0f, 1f);
    }


}
