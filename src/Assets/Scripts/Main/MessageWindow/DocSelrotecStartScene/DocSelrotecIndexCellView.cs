/*
 * Draws one row of the document index. SetView writes the title into the Arabic RTL label or the
 * ruby label, chosen by language, and activates only that label. It then applies the selected
 * state. Selection turns on the focus pulse and, for Japanese only, swaps the ruby label to a bold
 * font. A separate call toggles the unread badge.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RTLTMPro;

public class DocSelrotecIndexCellView : EnhancedScrollerCellView
{
    public Button CellButton { get => cellButton; }
    [SerializeField] Button cellButton;
    [SerializeField] RubyTextMeshProUGUI buttonLabel;
    [SerializeField] RTLTextMeshPro buttonLabelAR; //アラビア語用
    [SerializeField] private TMP_FontAsset font_normal = null;
    [SerializeField] private Material fontMat_normal = null;
    [SerializeField] private TMP_FontAsset font_bold = null;
    [SerializeField] private Material fontMat_bold = null;
    [SerializeField] DocSelrotecFocus _selrotecFocus = default;
    [SerializeField] private Image newIcon = default;

    private TMP_Text buttonLabelGroup;

    public void SetView(string title, bool selected, bool showUpperLine)
    {

		//アラビア語は別のフォントをセットしているのでUGUIテキストに変わる
		if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
		{
			buttonLabel.gameObject.SetActive(false);
			buttonLabelAR.gameObject.SetActive(true);
			buttonLabelAR.text = title;
			buttonLabelGroup = buttonLabelAR;

		}
		else
		{
			buttonLabel.gameObject.SetActive(true);
			buttonLabelAR.gameObject.SetActive(false);
			buttonLabel.UnditedText = title;
			buttonLabelGroup = buttonLabel;

		}

		ChangeSelectedState(selected);
    }

    /// <summary>
    /// The font swap applies only to Japanese, so other languages show selection through the focus
    /// markers alone.
    /// </summary>
    public void ChangeSelectedState(bool selected)
    {
        //日本語時のみフォントをボールドへ
        if (selected)
        {
            if (AC.Options.GetLanguage() == (int)LocalizeLanguage.日本語)
            {
                // Font and material are set together so the material matches the new font asset.
                buttonLabel.font = font_bold;
                buttonLabel.fontMaterial = fontMat_bold;
            }

            _selrotecFocus.ShowFocus();
        }
        else
        {
            if (AC.Options.GetLanguage() == (int)LocalizeLanguage.日本語)
            {
                buttonLabel.font = font_normal;
                buttonLabel.fontMaterial = fontMat_normal;
            }
            _selrotecFocus.HideFocus();
        }

    }

    /// <summary>
    /// The scroller calls this from each row's unread state and hides the badge when a row loses
    /// selection.
    /// </summary>
    public void SetNewIconVisible(bool visible)
    {
        newIcon.gameObject.SetActive(visible);
    }

}
