/*
 * Builds the person list from inventory items whose DocType property equals the id that GetDocType
 * returns for "人物", translating and tag-replacing each item's texts, sorting them by their Index
 * property and serving them to an EnhancedScroller as its delegate. Init must run before
 * SetContent so the scroller has its delegate and the instantiation hook. At most one model is
 * flagged selected: the first row after SetContent, later whichever row was clicked. The click
 * handler clears the old flag, updates any visible cell views and passes the chosen entry's texts
 * and picture to DocPeople.ShowDetail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using EnhancedUI.EnhancedScroller;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクロール切替リスト.
/// </summary>
public class DocPeopleIndexScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Scroller this component feeds; Init makes this object its delegate.
    /// </summary>
    [SerializeField]
    EnhancedScroller enhancedScroller;
    [SerializeField]
    DocPeopleIndexCellView cellPrefab;

    [SerializeField]
    private RectTransform cursor;

    // 表示データ
    List<DocPeopleModel> models = new List<DocPeopleModel>();
    /// <summary>
    /// Exposes the live list, but SetContent assigns a new sorted list, so a reference taken before
    /// that call keeps the old list.
    /// </summary>
    public List<DocPeopleModel> Models
    {
        get { return models; }
    }

    /// <summary>
    /// Receives the chosen entry on every cell click and is called without a null check, so it must
    /// be assigned before any click.
    /// </summary>
    public DocPeople DocPeople { get; set; }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init()
    {
        // The delegate must be set before any ReloadData so the scroller can ask for counts, sizes
        // and views.
        enhancedScroller.Delegate = this;
        // The click subscription is made once per created cell view here, not in GetCellView, so
        // recycled views do not collect extra handlers.
        enhancedScroller.cellViewInstantiated += OnCellViewInstantiated;
    }

    /// <summary>
    /// コンテンツを登録する.
    /// </summary>
    public void SetContent()
    {
        // Cleared first so repeated calls rebuild the list instead of appending duplicates.
        models.Clear();

        // Items qualify only when their DocType integer property equals this id.
        var peopleId = SelrotecCommonFunc.GetDocType("人物");

        //取得したアイテムの並び順を整理・修正
        foreach (var item in KickStarter.runtimeInventory.localItems.Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == peopleId).ToList())
        {
            //テキストの変換
            var nm = KickStarter.runtimeLanguages.GetTranslation(item.altLabel, item.lineID, Options.GetLanguage());
            // Properties 1, 0 and 16 feed job, age and memo; each is translated with its own line
            // ID into the current language.
            var jobProperty = item.GetProperty(1);
            var ageProperty = item.GetProperty(0);
            var memoProperty = item.GetProperty(16);
            var job = KickStarter.runtimeLanguages.GetTranslation(jobProperty.TextValue, jobProperty.textValLineID, Options.GetLanguage());
            var age = KickStarter.runtimeLanguages.GetTranslation(ageProperty.TextValue, ageProperty.textValLineID, Options.GetLanguage());
            var memo = KickStarter.runtimeLanguages.GetTranslation(memoProperty.TextValue, memoProperty.textValLineID, Options.GetLanguage());

            //タグを追加
            nm = SelrotecCommonFunc.CustomTagReplace(nm);
            job = SelrotecCommonFunc.CustomTagReplace(job);
            age = SelrotecCommonFunc.CustomTagReplace(age);
            memo = SelrotecCommonFunc.CustomTagReplace(memo);

            // The texture is passed through unchanged; only text values are translated.
            Texture tex = item.tex;

            // 選択状態かどうか
            DocPeopleModel model = new()
            {
                name = nm,
                job = job,
                age = age,
                memo = memo,
                picture = tex,
                order = item.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue,
                selected = false,
            };

            // Models are added in inventory order; OrderBy below is stable, so items sharing one
            // Index value keep this order.
            models.Add(model);
        }

        // orderで昇順で並び替え
        models = models.OrderBy(x => x.order).ToList();

        // The first row after sorting starts selected; an empty list leaves nothing selected.
        if (models.Count > 0)
        {
            models[0].selected = true;
        }

        // ReloadData asks the delegate methods again for count, sizes and views.
        enhancedScroller.ReloadData();
    }

    /// <summary>
    /// セルビュー初期化イベント.
    /// </summary>
    /// <param name="scroller"></param>
    /// <param name="cellView"></param>
    void OnCellViewInstantiated(EnhancedScroller scroller, EnhancedScrollerCellView cellView)
    {
        // The cast assumes views come from cellPrefab's DocPeopleIndexCellView type.
        var casted = (DocPeopleIndexCellView)cellView;
        casted.CellButton.OnClickAsObservable().Subscribe(_ =>
        {
            // The old selection is found by its flag; clearing it before setting the new one keeps
            // at most one row flagged.
            var selected = models.FirstOrDefault(x => x.selected);
            if (selected != null)
            {
                selected.selected = false;
                // The old row's view may be null, for example when scrolled out of sight; its
                // cleared flag still makes GetCellView draw it unselected later.
                var peopleIndexScrollerCellView =
                    (DocPeopleIndexCellView)enhancedScroller.GetCellViewAtDataIndex(models.IndexOf(selected));
                if (peopleIndexScrollerCellView != null)
                {
                    peopleIndexScrollerCellView.ChangeSelectedState(false);
                }

            }

            // dataIndex is read at click time, so a recycled view maps to the row it shows now,
            // not the one it was created for.
            var docPeopleModel = models[casted.dataIndex];
            docPeopleModel.selected = true;
            casted.ChangeSelectedState((true));
            DocPeople.ShowDetail(docPeopleModel.name, docPeopleModel.job, docPeopleModel.age, docPeopleModel.memo, docPeopleModel.picture);

            // Plays the "DocSelect" action list after the detail is shown.
            Singleton<ACSoundSupporter>.s_Instance.InteractActionList("DocSelect");
        });
    }

    /// <summary>
    /// セルビューインスタンス取得.
    /// </summary>
    /// <param name="scroller"></param>
    /// <param name="dataIndex"></param>
    /// <param name="cellIndex"></param>
    /// <returns></returns>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The scroller reuses a pooled view of the prefab or creates one.
        var cellView = (DocPeopleIndexCellView)scroller.GetCellView(cellPrefab);
        var data = models[dataIndex];
        // The third argument is true only for data index 0.
        cellView.SetView(data.name, data.selected, dataIndex == 0);
        return cellView;
    }

    /// <summary>
    /// セルのサイズ.
    /// </summary>
    /// <param name="scroller"></param>
    /// <param name="dataIndex"></param>
    /// <returns></returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row has the same height, taken from the prefab's RectTransform.
        return cellPrefab.GetComponent<RectTransform>().sizeDelta.y;
    }

    /// <summary>
    /// 要素数.
    /// </summary>
    /// <param name="scroller"></param>
    /// <returns></returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return models.Count;
    }

    /// <summary>
    /// Same count as GetNumberOfCells, for callers that hold no scroller.
    /// </summary>
    public int GetNumberOfResearchItems()
    {
        return models.Count;
    }

    public Button GetCellViewButton(int dataIndex)
    {
        // Works only for a row whose view currently exists; the cast gives no fallback.
        var cellView = (DocPeopleIndexCellView)enhancedScroller.GetCellViewAtDataIndex(dataIndex);
        return cellView.CellButton;
    }

    public void JumpToDataIndex(int dataIndex, System.Action jumpComplete)
    {
        // Offsets of 0.5 and 0.5 put the cell's middle at the scroller's middle, using a 0.1
        // second easeInQuad tween, then jumpComplete runs.
        enhancedScroller.JumpToDataIndex(dataIndex, 0.5f, 0.5f, true,
            EnhancedScroller.TweenType.easeInQuad, 0.1f, jumpComplete);
    }
}
