/*
 * A scroller cell that writes one diary entry's title and body into its two text fields.
 */
using EnhancedUI.EnhancedScroller;
using TMPro;
using UnityEngine;

public class DocDiaryCellView : EnhancedScrollerCellView
{
    [SerializeField] private TMP_Text titleText;
    [SerializeField] private TMP_Text bodyText;
    
    public void SetView(string title, string body)
    {
        titleText.text = title;
        bodyText.text = body;
    }
}
