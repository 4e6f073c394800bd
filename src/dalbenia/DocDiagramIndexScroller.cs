/*
 * Lists the person documents the player holds in a scrolling index and drives the selection that
 * feeds the diagram's detail panel. SetContent rebuilds the model list from runtime inventory and
 * reloads the scroller. The scroller then pulls the row count, row size and bound cell views
 * through the delegate methods. Init must run first so the scroller has its delegate and every
 * cell view it creates gets click wiring. A click moves the selected flag to the clicked row and
 * passes that model's text and picture to DocDiagram.ShowDetail.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using EnhancedUI.EnhancedScroller;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DocDiagramIndexScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
    [SerializeField]
    private EnhancedScroller enhancedScroller;
    [SerializeField]
    private DocPeopleIndexCellView cellPrefab;
    [SerializeField]
    private RectTransform cursor;
    
    public DocDiagram DocDiagram { get; set; }

    // Model Array.
    private List<DocDiagramModel> models = new List<DocDiagramModel>();
    public List<DocDiagramModel> Models => models;

    public void Init()
    {
        enhancedScroller.Delegate = this;
        // Cell views are recycled, so wiring clicks here runs once per created view rather than
        // once per bound row.
        enhancedScroller.cellViewInstantiated += OnCellViewInstantiated;
    }

    public void SetContent()
    {
        models.Clear();
        // Only held items whose DocType property equals the id of the "人物" type are taken.
        // Property 1 is read as the job, 0 as the age and 16 as the memo, each translated into the
        // current language before tag replacement.
        var peopleId = SelrotecCommonFunc.GetDocType("人物");
        foreach (var invItem in KickStarter.runtimeInventory.localItems
                     .Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == peopleId).ToList())
        {
            var name = KickStarter.runtimeLanguages.GetTranslation(invItem.altLabel, invItem.lineID, Options.GetLanguage());
            var job = invItem.GetProperty(1);
            var age = invItem.GetProperty(0);
            var memo = invItem.GetProperty(16);
            var jobValue =
                KickStarter.runtimeLanguages.GetTranslation(job.TextValue, job.textValLineID, Options.GetLanguage());

            var ageValue = KickStarter.runtimeLanguages.GetTranslation(age.TextValue, age.textValLineID,
                Options.GetLanguage());
            var memoValue = KickStarter.runtimeLanguages.GetTranslation(memo.TextValue, memo.textValLineID,
                Options.GetLanguage());
            name = SelrotecCommonFunc.CustomTagReplace(name);
            jobValue = SelrotecCommonFunc.CustomTagReplace(jobValue);
            ageValue = SelrotecCommonFunc.CustomTagReplace(ageValue);
            memoValue = SelrotecCommonFunc.CustomTagReplace(memoValue);
            var picture = invItem.tex;
            var model = new DocDiagramModel
            {
                name = name,
                job = jobValue,
                age = ageValue,
                memo = memoValue,
                picture = picture,
                order = invItem.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue,
                selected = false,
            };
            models.Add(model);
        }

        // OrderBy is stable, so equal Index values keep inventory order; e.g. orders 3, 1, 2
        // become 1, 2, 3 and the row with order 1 is the one selected below.
        models = models.OrderBy(x => x.order).ToList();
        if (models.Count > 0)
        {
            // Only the flag is set here; the detail panel is not filled until a row is clicked.
            models[0].selected = true;
        }

        enhancedScroller.ReloadData();
    }

    private void OnCellViewInstantiated(EnhancedScroller scroller, EnhancedScrollerCellView cellView)
    {
        var scrollerCellView = cellView as DocPeopleIndexCellView;
        scrollerCellView.CellButton.OnClickAsObservable().Subscribe(_ =>
        {
            // The previously selected model, if any, loses its flag before the clicked one gains
            // it.
            var currentSelectedModel = models.FirstOrDefault(x => x.selected);
            if (currentSelectedModel != null)
            {
                currentSelectedModel.selected = false;
                // The old row's view may not be present, in which case only its flag changes and
                // GetCellView applies it when that row is bound again.
                var selectedCellView = enhancedScroller.GetCellViewAtDataIndex(models.IndexOf(currentSelectedModel)) as DocPeopleIndexCellView;
                if(selectedCellView != null) selectedCellView.ChangeSelectedState(false);
            }
            
            // The row index is read from the view at click time because a recycled view is rebound
            // to other rows after this subscription is made.
            var model = models[scrollerCellView.dataIndex];
            model.selected = true;
            scrollerCellView.ChangeSelectedState(true);
            DocDiagram.ShowDetail(model.name, model.job, model.age, model.memo, model.picture);

            Singleton<ACSoundSupporter>.s_Instance.InteractActionList("DocSelect");
        });
    }

    #region EnhancedScrollerDelegate

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var cellView = scroller.GetCellView(cellPrefab) as DocPeopleIndexCellView;
        var model = models[dataIndex];
        // The last argument is true for the first row only.
        cellView.SetView(model.name, model.selected, dataIndex == 0);
        return cellView;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row takes the prefab's height, so rows cannot differ in size.
        RectTransform rt = cellPrefab.GetComponent<RectTransform>();
        return rt.sizeDelta.y;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return models.Count;
    }

    /// <summary>
    /// Returns the same count as GetNumberOfCells, for callers outside the scroller.
    /// </summary>
    public int GetNumberOfResearchItems() => models.Count;

    public Button GetCellViewButton(int dataIndex)
    {
        // Reads the button from the cell view currently bound to that data index.
        var scrollerCellView = enhancedScroller.GetCellViewAtDataIndex(dataIndex) as DocPeopleIndexCellView;
        return scrollerCellView.CellButton;
    }

    public void JumpToDataIndex(int dataIndex, System.Action jumpComplete)
    {
        // Offsets of 0.5 for both scroller and cell put the cell's middle at the viewport's
        // middle, tweened over 0.1 seconds.
        enhancedScroller.JumpToDataIndex(dataIndex, 
            0.5f, 0.5f, true, 
            EnhancedScroller.TweenType.easeInQuad, 0.1f,
            jumpComplete);
    }

    #endregion
}
