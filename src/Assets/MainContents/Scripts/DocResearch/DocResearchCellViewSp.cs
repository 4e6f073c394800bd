/*
 * Displays a short research entry and picks one of two fixed heights, depending on whether the
 * text wraps past one line. Only the second colon-separated field of the body is shown, in the RTL
 * label for Arabic and the ruby label otherwise. Unlike the image and text cells, it applies no
 * custom tag replacement or font changers and sets no LayoutElement height.
 */
using EnhancedUI.EnhancedScroller;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DocResearchCellViewSp : EnhancedScrollerCellView, ResearchCellView
{
    [SerializeField] private RubyTextMeshProUGUI _textMeshPro;
    [SerializeField] private RTLTextMeshPro _textAR;
    [SerializeField] private RectTransform _cellRectTransform;
    [SerializeField] private RectTransform _textRectTransform;
    [SerializeField] private DocResearchFocus _docResearchFocus;

    [SerializeField] private Image newIcon;
    public void SetView(DocResearchModel model, bool calcurateSize)
    {
        // The body must contain at least one colon, because element 1 is read. Anything after a
        // second colon is not shown; "x:hello:world" displays "hello".
        string[] lines = model.body.Split(":");

        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            _textMeshPro.gameObject.SetActive(false);
            _textAR.gameObject.SetActive(true);
            _textAR.text = lines[1];
            // Regenerates the mesh so the line count read by the size methods is current.
            _textAR.ForceMeshUpdate();
        }
        else
        {
            _textMeshPro.gameObject.SetActive(true);
            _textAR.gameObject.SetActive(false);
            _textMeshPro.UnditedText = lines[1];
        }

        _cellRectTransform.sizeDelta = new Vector2(780, TextLineBodySize());
        // The text area is 730 wide, the same width as the text-only cell.
        _textRectTransform.sizeDelta = new Vector2(730, TextLineCellSize());

        if (calcurateSize)
        {
            model.cellSize = TextLineBodySize();
        }
    }

    public void SetNewIconVisible(bool visible)
    {
        newIcon.gameObject.SetActive(visible);
    }

    private int TextLineBodySize()
    {
        // One line, or empty text with zero lines, gives 124. Two or more lines give 144.
        int cellSize = 124;//本文の基準サイズ1行
        var line = 0;
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            line = _textAR.textInfo.lineCount;
        }
        else
        {
            line = _textMeshPro.textInfo.lineCount;
        }
        if (line >= 2)
        {
            cellSize = 144;
        }
        return cellSize;
    }

    private float TextLineCellSize()
    {
        // The text area height follows the same threshold: 83.45 for one line and 105 for two or
        // more.
        float cellMergin = 83.45f;
        var line = 0;
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            line = _textAR.textInfo.lineCount;
        }
        else
        {
            line = _textMeshPro.textInfo.lineCount;
        }
        if (line >= 2)
        {
            cellMergin = 105;
        }
        return cellMergin;
    }

    public void ViewSelected()
    {
        _docResearchFocus.Selectable.Select();
    }
}
