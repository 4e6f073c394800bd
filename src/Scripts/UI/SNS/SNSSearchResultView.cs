/*
 * Shows a row of localized search words after a fixed result label, laid out left to right by
 * measured text width. Init must run first: it chooses the Arabic or non-Arabic text and
 * RectTransform of each slot and stores them in the Group fields, which ShowSearchWords and
 * SetLayout read. ShowSearchWords fills the first slots from the items and hides the rest, then
 * lays out the row.
 */
using System;
using System.Collections.Generic;
using AC;
using UnityEngine;
using TMPro;

public class SNSSearchResultView : MonoBehaviour
{
    [Header("Layout Data")]
    [SerializeField]
    private float paddingLeft;
    [SerializeField]    
    private float spacing = 20;
    
    [Header("References")]
    [SerializeField]
    private TMP_Text resultFixText;
    [SerializeField]
    private TMP_Text resultFixTextAR;    
    [SerializeField]
    private List<SearchWordView> searchWordViews;

    /// <summary>
    /// One slot of the row, holding the Arabic and non-Arabic versions of its label. The Group
    /// fields point to whichever version Init made active.
    /// </summary>
    [System.Serializable]
    public class SearchWordView
    {
        public RectTransform searchWordRectTr;
        public RectTransform searchWordRectTrAR;
        public RectTransform searchWordRectTrGroup;
        public TMP_Text searchWordText;
        public TMP_Text searchWordTextAR;    
        public TMP_Text searchWordTextGroup;

        
    }

    public void Init()
    {
        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            for(int i = 0, cnt = searchWordViews.Count; i < cnt; i++)
            {
                searchWordViews[i].searchWordText.gameObject.SetActive(false);
                searchWordViews[i].searchWordTextAR.gameObject.SetActive(true);
                searchWordViews[i].searchWordRectTrGroup = searchWordViews[i].searchWordRectTrAR;
                searchWordViews[i].searchWordTextGroup = searchWordViews[i].searchWordTextAR;
            }
        }
        else
        {
            for(int i = 0, cnt = searchWordViews.Count; i < cnt; i++)
            {
                searchWordViews[i].searchWordText.gameObject.SetActive(true);
                searchWordViews[i].searchWordTextAR.gameObject.SetActive(false);
                searchWordViews[i].searchWordRectTrGroup = searchWordViews[i].searchWordRectTr; 
                searchWordViews[i].searchWordTextGroup = searchWordViews[i].searchWordText;
            }
        }
    }
    
    /// <summary>
    /// Slots past the end of wordItems are hidden, so the visible slots always form a leading run.
    /// An empty list leaves only the result label showing.
    /// </summary>
    public void ShowSearchWords(List<InvItem> wordItems)
    {
        gameObject.SetActive(true);

        for (int i = 0; i < searchWordViews.Count; i++)
        {
            if (i >= wordItems.Count)
            {
                searchWordViews[i].searchWordRectTrGroup.gameObject.SetActive(false);
            }
            else
            {
                searchWordViews[i].searchWordRectTrGroup.gameObject.SetActive(true);
                InvVar searchWordProp = wordItems[i].GetProperty("SearchWord");
                searchWordViews[i].searchWordTextGroup.text =
                    KickStarter.runtimeLanguages.GetTranslation(searchWordProp.TextValue,
                        searchWordProp.textValLineID, Options.GetLanguage(), AC_TextType.InventoryItemProperty);
            }
        }
        
        SetLayout();
    }

    /// <summary>
    /// Fits the label to its preferred width and then places each visible word after it with the
    /// given spacing. Label width 100, spacing 20 and words 50 and 80 wide put the words at x = 120
    /// and x = 190.
    /// </summary>
    void SetLayout()
    {
        float currentX = 0;
        RectTransform resultFix;

        if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
        {
            this.resultFixText.gameObject.SetActive(false);
            this.resultFixTextAR.gameObject.SetActive(true);
            resultFix = resultFixTextAR.GetComponent<RectTransform>();
        }
        else
        {
            this.resultFixText.gameObject.SetActive(true);
            this.resultFixTextAR.gameObject.SetActive(false);
            resultFix = resultFixText.GetComponent<RectTransform>();
        }
        resultFix.sizeDelta = new Vector2(resultFix.GetComponent<TMP_Text>().preferredWidth, resultFix.sizeDelta.y);
        currentX += resultFix.sizeDelta.x;
        currentX += spacing;

        foreach (SearchWordView searchWordItem in searchWordViews)
        {
            // Since the visible slots form a leading run, the first hidden slot ends the row.
            // activeInHierarchy also relies on this object having been activated in
            // ShowSearchWords.
            if (!searchWordItem.searchWordRectTrGroup.gameObject.activeInHierarchy)
                break;

            searchWordItem.searchWordRectTrGroup.sizeDelta = new Vector2(searchWordItem.searchWordTextGroup.preferredWidth, searchWordItem.searchWordRectTrGroup.sizeDelta.y);
            searchWordItem.searchWordRectTrGroup.anchoredPosition = new Vector2(currentX, searchWordItem.searchWordRectTrGroup.anchoredPosition.y);
            currentX += searchWordItem.searchWordRectTrGroup.sizeDelta.x;
            currentX += spacing;
        }
    }
    
    public void HideSearchWords()
    {
        gameObject.SetActive(false);
    }
}
