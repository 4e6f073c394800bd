/*
 * Lists, in an EnhancedScroller, the inventory items whose DocType matches the database type,
 * sorted by their Index property, with one entry marked selected. Init sets the delegate and hooks
 * cell creation, so it has to run before SetContent's ReloadData builds cells. A click moves the
 * selection, shows the document through DocDataBase, plays a sound, marks the item read and
 * reports the index to the input handler.
 */
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// データベースのドキュメント一覧(DocSelrotecIndexScroller と同じ作り)
/// </summary>
public class DocDataBaseIndexScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
    [SerializeField] private EnhancedScroller enhancedScroller;
    [SerializeField] private DocSelrotecIndexCellView cellPrefab;
    [SerializeField] private DocDataBaseInput _docDataBaseInput = default;

    public DocDataBase DocDataBase { get; set; }
    public List<DocSelrotecModel> Models => models;

    List<DocSelrotecModel> models = new List<DocSelrotecModel>();

    public void Init()
    {
        enhancedScroller.Delegate = this;
        enhancedScroller.cellViewInstantiated += OnCellViewInstantiated;
    }

    public void SetContent()
    {
        models.Clear();

        int dataBaseId = SelrotecCommonFunc.GetDocType("データベース");

        // Keeps only local items whose DocType integer equals the ID GetDocType returns for
        // データベース.
        var items = KickStarter.runtimeInventory.localItems.Where(x => { return x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == dataBaseId; }).ToList();
        foreach (var item in items)
        {
            var titleVar = item.GetProperty(18);
            var bodyVar = item.GetProperty(19);

            //手動での翻訳呼び出し
            string title = KickStarter.runtimeLanguages.GetTranslation(titleVar.TextValue, titleVar.textValLineID, Options.GetLanguage());
            string body = KickStarter.runtimeLanguages.GetTranslation(bodyVar.TextValue, bodyVar.textValLineID, Options.GetLanguage());

            //カスタムタグに置き換えている
            title = SelrotecCommonFunc.CustomTagReplace(title);
            body = SelrotecCommonFunc.CustomTagReplace(body);

            var model = new DocSelrotecModel()
            {
                invId = item.id,
                title = title,
                body = body,
                order = item.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue,
                selected = false,
            };
            models.Add(model);
        }

        //公開順にソートをかける
        models = models.OrderBy(x => x.order).ToList();

        // The first entry in sort order starts selected only as a flag: no detail is shown and
        // nothing is marked read until a click.
        if (models.Count > 0)
        {
            models[0].selected = true;
        }

        enhancedScroller.ReloadData();
    }

    /// <summary>
    /// Runs once per newly instantiated view. Because EnhancedScroller recycles views, one
    /// subscription serves whatever row the view holds, so the handler reads cell.dataIndex at
    /// click time.
    /// </summary>
    private void OnCellViewInstantiated(EnhancedScroller scroller, EnhancedScrollerCellView cellView)
    {
        var cell = cellView as DocSelrotecIndexCellView;

        cell.CellButton.OnClickAsObservable()
            .Subscribe(_ =>
            {
                var oldModel = models.FirstOrDefault(x => { return x.selected; });
                if (oldModel != null)
                {
                    oldModel.selected = false;
                    // A scrolled-out old row gives null here, so only its model flag is cleared
                    // and GetCellView redraws it later from the model.
                    var oldCell = enhancedScroller.GetCellViewAtDataIndex(models.IndexOf(oldModel)) as DocSelrotecIndexCellView;
                    if (oldCell != null)
                    {
                        oldCell.ChangeSelectedState(false);
                        oldCell.SetNewIconVisible(false);
                    }
                }

                var model = models[cell.dataIndex];
                model.selected = true;
                cell.ChangeSelectedState(true);
                DocDataBase.ShowDetail(model.title, model.body);
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("DocSelect");

                //既読フラグ
                var info = KickStarter.runtimeInventory.GetInstance(model.invId);
                if (info != null)
                {
                    // GetCellView hides this item's new icon on its next draw; the clicked cell's
                    // own icon is only hidden when it is later deselected.
                    info.AlreadyRead = true;
                }

                // Without an input handler the click still selects and shows the document.
                if (_docDataBaseInput != null)
                {
                    _docDataBaseInput.SetSelectNum(cell.dataIndex);
                }
            });
    }

    #region implements
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var cell = scroller.GetCellView(cellPrefab) as DocSelrotecIndexCellView;
        var model = models[dataIndex];
        // Selected state and the new icon come from the model, so a recycled view shows this row's
        // look, not its previous one.
        cell.SetView(model.title, model.selected, dataIndex == 0);

        InvInstance invInstance = KickStarter.runtimeInventory.GetInstance(model.invId);
        // With no instance for invId, the new icon keeps the state the recycled view last had.
        if (invInstance != null)
        {
            cell.SetNewIconVisible(!invInstance.AlreadyRead);
        }

        return cell;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row uses the prefab's RectTransform height, so all cells share one size.
        return cellPrefab.GetComponent<RectTransform>().sizeDelta.y;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return models.Count;
    }

    public int GetNumberOfIndex()
    {
        return models.Count;
    }
    #endregion implements

    /// <summary>
    /// dataIndex must have a visible cell view, since a null cell is dereferenced.
    /// </summary>
    public Button GetCellViewButton(int dataIndex)
    {
        var cell = enhancedScroller.GetCellViewAtDataIndex(dataIndex) as DocSelrotecIndexCellView;
        return cell.CellButton;
    }

    public void JumpToDataIndex(int dataIndex, System.Action jumpComplete)
    {
        // Centres the cell (offset 0.5) on the scroller's centre (0.5), tweening with easeInQuad
        // over 0.1 seconds, then calls jumpComplete.
        enhancedScroller.JumpToDataIndex(dataIndex, 0.5f, 0.5f, true, EnhancedScroller.TweenType.easeInQuad, 0.1f, jumpComplete);
    }
}
