/*
 * Displays one row of the people index, with a clickable label, an optional divider line above it
 * and a selection cursor. SetView fills the row when it is reused. ChangeSelectedState switches
 * between normal and bold styling.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using TMPro;

public class DocPeopleIndexCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private Button cellButton;
    public Button CellButton => cellButton;

    [SerializeField]
    private RubyTextMeshProUGUI buttonLabel;

    [SerializeField]
    private TMP_FontAsset font_normal;
    [SerializeField]
    private Material fontMat_normal;
    
    [SerializeField]
    private TMP_FontAsset font_bold;
    [SerializeField]
    private Material fontMat_bold;

    [SerializeField]
    private Image line_upper;

    [SerializeField]
    private DocCursor selectedCursor;
    
    /// <summary>
    /// Setterのかわり
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="selected">選択状態かどうか</param>
    public void SetView(string title, bool selected, bool showUpperLine)
    {
        // SetView always passes through ChangeSelectedState, so a reused cell never keeps the
        // selection styling of its previous row.
        buttonLabel.UnditedText = title;
        
        line_upper.gameObject.SetActive(showUpperLine);

        ChangeSelectedState(selected);
    }

    /// <summary>
    /// 状態を変更する
    /// </summary>
    public void ChangeSelectedState(bool selected)
    {
        if (selected == true)
        {
            // The font asset and its material are swapped as a pair, because a TextMeshPro
            // material is bound to the atlas of its own font asset.
            buttonLabel.font = font_bold;
            buttonLabel.fontMaterial = fontMat_bold;
            
            selectedCursor.ShowCursor();
        }
        else
        {
            buttonLabel.font = font_normal;
            buttonLabel.fontMaterial = fontMat_normal;
            
            selectedCursor.HideCursor();
        }
    }
}
