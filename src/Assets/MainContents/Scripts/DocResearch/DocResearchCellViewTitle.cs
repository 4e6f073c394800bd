/*
 * Displays a heading row in the research list. When model.isView is set, it shows the text after
 * the first colon, or the whole body if there is no colon, after custom tag replacement, in the
 * label for the current language. The calcurateSize flag is ignored and nothing is resized. The
 * new-icon and selection calls do nothing.
 */
using EnhancedUI.EnhancedScroller;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DocResearchCellViewTitle : EnhancedScrollerCellView,ResearchCellView
{
    [SerializeField] private RubyTextMeshProUGUI _textMeshPro;
    [SerializeField] private RTLTextMeshPro _textAR;

    public void SetView(DocResearchModel model, bool calcurateSize)
    {
        // When isView is false, the labels are left as they are, so a recycled view keeps its
        // previous text.
        if (model.isView)
        {
            // "h:Intro:x" shows "Intro", while "Intro" with no colon is shown whole.
            var spl = model.body.Split(":");
            string str = SelrotecCommonFunc.CustomTagReplace(spl.Length > 1 ? spl[1] : model.body);

            if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                _textMeshPro.gameObject.SetActive(false);
                _textAR.gameObject.SetActive(true);
                _textAR.text = str;
            }
            else
            {
                _textMeshPro.gameObject.SetActive(true);
                _textAR.gameObject.SetActive(false);
                _textMeshPro.UnditedText = str;
            }
        }
    }

    public void SetNewIconVisible(bool visible)
    {
        //常に非表示
    }

    public void ViewSelected()
    {
        //見出しは選択されない
    }
}
