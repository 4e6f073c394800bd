/*
 * Displays a text-only research entry. It shows everything after the first colon of the body and
 * sizes the cell across seven height tiers from the rendered line count. Arabic goes to the RTL
 * label, which gets a forced mesh update; other languages use the ruby label after the font
 * changers run. OnDisable clears the active label and restores the default sizes, so a recycled
 * cell starts blank at the smallest tier.
 */
using EnhancedUI.EnhancedScroller;
using RTLTMPro;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DocResearchCellViewTxt : EnhancedScrollerCellView,ResearchCellView
{
    [SerializeField] private RubyTextMeshProUGUI _textMeshPro;
    [SerializeField] private RTLTextMeshPro _textAR;
    [SerializeField] private RectTransform _cellRectTransform;
    [SerializeField] private RectTransform _textRectTransform;
    [SerializeField] private DocResearchFocus _docResearchFocus;

    [SerializeField] private Image newIcon;

    public void SetView(DocResearchModel model, bool calcurateSize)
    {
        string searchString = ":";

        // Only the first colon separates the prefix, so "p:a:b" shows "a:b". A body with no colon
        // is shown whole.
        int index = model.body.IndexOf(searchString);

        string str = "";
        if (index == -1)
        {
            str = SelrotecCommonFunc.CustomTagReplace(model.body);
        }
        else
        {
            str = SelrotecCommonFunc.CustomTagReplace(model.body.Substring(index + searchString.Length));
        }

        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            _textMeshPro.gameObject.SetActive(false);
            _textAR.gameObject.SetActive(true);
            _textAR.text = str;
            // Regenerates the mesh so textInfo.lineCount is valid for the size methods that
            // follow.
            _textAR.ForceMeshUpdate();
        }
        else
        {
            _textMeshPro.gameObject.SetActive(true);
            _textAR.gameObject.SetActive(false);
            // Font and size changers run before the text is set, so the line count reflects the
            // localized font.
            _textMeshPro.GetComponent<LocalizeFontChanger>().StartProc();
            _textMeshPro.GetComponent<LocalizeFontSizeChanger>().StartProc();
            _textMeshPro.UnditedText = str;
        }

        _cellRectTransform.sizeDelta = new Vector2(780, TextLineBodySize());
        _textRectTransform.sizeDelta = new Vector2(730, TextLineCellSize());

        // Pins the layout height to the chosen cell height so the layout cannot collapse the cell.
        this.GetComponent<LayoutElement>().minHeight = TextLineBodySize();

        if (calcurateSize)
        {
            model.cellSize = TextLineBodySize();
        }
    }

    public void SetNewIconVisible(bool visible)
    {
        newIcon.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Clears only the label for the current language. The reset sizes 210 and 170 equal the
    /// smallest tiers of both size methods.
    /// </summary>
    private void OnDisable()
    {
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            _textAR.text = "";
        }
        else
        {
            _textMeshPro.UnditedText = "";
        }

        _cellRectTransform.sizeDelta = new Vector2(780, 210);
        _textRectTransform.sizeDelta = new Vector2(730, 170);
    }

    /// <summary>
    /// 本文の最大行数から、セルの大きさを決定する
    /// </summary>
    private int TextLineBodySize()
    {
        // Tiers: 3 or fewer lines give 210, 4 gives 245, 5 gives 294, 6 gives 336, 7 gives 378, 8
        // gives 420, and 9 or more give 462. From 5 lines up, each line adds 42.
        int bodySize = 210;
        var line = 0;
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            line = _textAR.textInfo.lineCount;
        }
        else
        {
            line = _textMeshPro.textInfo.lineCount;
        }
        if (line >= 9)
        {
            bodySize = 462;
        }
        if (line == 8)
        {
            bodySize = 420;
        }
        if (line == 7)
        {
            bodySize = 378;
        }
        if (line == 6)
        {
            bodySize = 336;
        }
        if (line == 5)
        {
            bodySize = 294;
        }
        if (line == 4)
        {
            bodySize = 245;
        }

        return bodySize;
    }

    /// <summary>
    /// セル内に表示するメモ文字の行数から、セルのマージンを調整する
    /// </summary>
    private int TextLineCellSize()
    {
        // Tiers: 3 or fewer lines give 170, 4 gives 201, 5 gives 248, 6 gives 295, 7 gives 342, 8
        // gives 385, and 9 or more give 430. For example, 7 lines give a 378 cell holding a 342
        // text area.
        int cellMergin = 170;
        var line = 0;
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            line = _textAR.textInfo.lineCount;
        }
        else
        {
            line = _textMeshPro.textInfo.lineCount;
        }
        if (line >= 9)
        {
            cellMergin = 430;
        }
        if (line == 8)
        {
            cellMergin = 385;
        }
        if (line == 7)
        {
            cellMergin = 342;
        }
        if (line == 6)
        {
            cellMergin = 295;
        }
        if (line == 5)
        {
            cellMergin = 248;
        }
        if (line == 4)
        {
            cellMergin = 201;
        }
        return cellMergin;
    }

    public void ViewSelected()
    {
        // Moves the selection to this cell's focus target.
        _docResearchFocus.Selectable.Select();
    }
}
