/*
 * Lists the diary documents the player holds in a scrolling view, highest index first. SetView
 * keeps held items whose DocType property matches the "日記" type. It translates property 18 as the
 * title and 19 as the body into the current language and runs both through CustomTagReplace. It
 * then reloads the scroller, which pulls rows through the delegate methods. Init must run before
 * SetView so the scroller has its delegate.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class DocDiaryScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
    [SerializeField]
    private EnhancedScroller enhancedScroller;
    [SerializeField]
    private DocDiaryCellView cellPrefab;
    
    // Model Array.
    private List<DocDiaryModel> models = new List<DocDiaryModel>();
    
    public void Init()
    {
        enhancedScroller.Delegate = this;
    }

    public void SetView()
    {
        models.Clear();
        var diaryId = SelrotecCommonFunc.GetDocType("日記");
        foreach (var invItem in KickStarter.runtimeInventory.localItems
                     .Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == diaryId).ToList())
        {
            var title = invItem.GetProperty(18);
            var body = invItem.GetProperty(19); 
            var titleValue =
                KickStarter.runtimeLanguages.GetTranslation(title.TextValue, title.textValLineID, Options.GetLanguage());
            var bodyValue =
                KickStarter.runtimeLanguages.GetTranslation(body.TextValue, body.textValLineID, Options.GetLanguage());
            titleValue = SelrotecCommonFunc.CustomTagReplace(titleValue);
            bodyValue = SelrotecCommonFunc.CustomTagReplace(bodyValue);

            var model = new DocDiaryModel
            {
                title = titleValue,
                body = bodyValue,
                order = invItem.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue,
            };
            
            models.Add(model);
        }

        // Sorted by Index from high to low; e.g. orders 1, 3, 2 give rows 3, 2, 1, so the highest
        // index sits at row 0.
        models = models.OrderByDescending(x => x.order).ToList();
        
        enhancedScroller.ReloadData();
    }
    
    #region EnhancedScrollerDelegate
    
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var cellView = scroller.GetCellView(cellPrefab) as DocDiaryCellView;
        var model = models[dataIndex];
        // The diary cell receives only title and body; there is no selection state or click wiring
        // for diary rows.
        cellView.SetView(model.title, model.body);
        return cellView;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // All rows share the prefab's height.
        RectTransform rt = cellPrefab.GetComponent<RectTransform>();
        return rt.sizeDelta.y;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return models.Count;
    }
    
    public void JumpToDataIndex(int dataIndex, System.Action jumpComplete)
    {
        // Both offsets at 0.5 centre the target row in the viewport over a 0.1 second tween.
        enhancedScroller.JumpToDataIndex(dataIndex, 
            0.5f, 0.5f, true, 
            EnhancedScroller.TweenType.easeInQuad, 0.1f,
            jumpComplete);
    }
    
    #endregion

    /// <summary>
    /// Returns the same count as GetNumberOfCells, for callers outside the scroller.
    /// </summary>
    public int GetNumberOfResearchItems() => models.Count;
}
