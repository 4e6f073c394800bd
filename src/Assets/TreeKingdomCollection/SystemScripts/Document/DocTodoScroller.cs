/*
 * Builds a sorted list of to-do rows from inventory items and serves it to an EnhancedScroller,
 * acting as that scroller's delegate. Call Init before SetView so that ReloadData asks this object
 * for the row count, the row size and the cells. SetView gathers the items of the blank and
 * completed to-do document types. It drops blank entries already matched by a completed one,
 * translates the labels and sorts the rows by the Index property. GetCellView then fills each cell
 * from the models.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using EnhancedUI;
using System;
using System.Linq;
using TMPro;
using RTLTMPro;
using AC;

public class DocTodoScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>スクロールのやつ</summary>
    [SerializeField] private EnhancedScroller enhancedScroller;
    /// <summary>CellViewのプレファブ</summary>
    [SerializeField] private DocTodoCellView cellPrefab;

    /// <summary>表示するモデルリスト</summary>
    private List<DocTodoModel> models = new List<DocTodoModel>();

    // EnhancedScrollerのいろいろ

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        // Registers this object as the source for GetNumberOfCells, GetCellViewSize and
        // GetCellView, so it must run before SetView calls ReloadData.
        enhancedScroller.Delegate = this;
    }

    /// <summary>
    /// モデルにデータを入れて表示する
    /// </summary>
    public void SetView()
    {
        models.Clear();   // 最新の状態に更新するため、いったんclear


        // 空白TODOドキュメントとTODO完了ドキュメントのTypeIDを取得
        // 記録済みで必要なもの
        int uncheckedTodoId = SelrotecCommonFunc.GetDocType("TODO空白");
        int checkedTodoId = SelrotecCommonFunc.GetDocType("TODO完了");

        // 空白TODOリストとTODO完了リストを獲得
        var uncheckedList = KickStarter.runtimeInventory.localItems.Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == uncheckedTodoId).ToList();
        var checkedList = KickStarter.runtimeInventory.localItems.Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == checkedTodoId).ToList();
        // Each completed item removes at most one blank item with the same MissionCompleteEvent
        // text, because FirstOrDefault takes only the first match. For example, two blank items
        // sharing one event plus one completed item leave one blank row and one checked row.
        foreach (var checkedItem in checkedList)
        {
            var uncheckedItem = uncheckedList.FirstOrDefault(x => x.GetProperty((int)SelrotecDocClassEnum.MissionCompleteEvent).TextValue == checkedItem.GetProperty((int)SelrotecDocClassEnum.MissionCompleteEvent).TextValue);
            if (uncheckedItem != null)
            {
                uncheckedList.Remove(uncheckedItem);
            }
        }

        // 表示用モデルに格納
        foreach (var item in uncheckedList)
        {
            // The Label property holds the source text; it is translated into the current language
            // through its line ID, then custom tags are replaced.
            var gvar = item.GetProperty((int)SelrotecDocClassEnum.Label);
            string tmpLabel = KickStarter.runtimeLanguages.GetTranslation(gvar.TextValue, gvar.textValLineID, Options.GetLanguage());
            tmpLabel = SelrotecCommonFunc.CustomTagReplace(tmpLabel);
            models.Add(new DocTodoModel()
            {
                isChecked = false,
                label = tmpLabel,
                order = item.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue
            });
        }
        foreach (var item in checkedList)
        {
            var gvar = item.GetProperty((int)SelrotecDocClassEnum.Label);
            string tmpLabel = KickStarter.runtimeLanguages.GetTranslation(gvar.TextValue, gvar.textValLineID, Options.GetLanguage());
            tmpLabel = SelrotecCommonFunc.CustomTagReplace(tmpLabel);
            models.Add(new DocTodoModel()
            {
                isChecked = true,
                label = tmpLabel,
                order = item.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue
            });
        }
        // OrderBy is stable, so rows with the same Index keep their insertion order, which puts
        // unchecked rows before checked ones.
        models = models.OrderBy(x => x.order).ToList();   // ソートで順番を入れ替える
        // Rebuilds every visible cell from the new models and puts the scroll position back at the
        // start.
        enhancedScroller.ReloadData(0);
    }

    /// <summary>
    /// Cellを表示する
    /// </summary>
    /// <param name="scroller"></param>
    /// <param name="dataIndex"></param>
    /// <param name="cellIndex"></param>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The scroller hands back a recycled cell if it has one, or else a new one from the
        // prefab, so every field shown must be set again here.
        DocTodoCellView cellView = scroller.GetCellView(cellPrefab) as DocTodoCellView;
        var tmpModel = models[dataIndex];
        cellView.SetView(tmpModel.isChecked, tmpModel.label);
        return cellView;
    }

    /// <summary>
    /// Size
    /// </summary>
    /// <param name="scroller"></param>
    /// <param name="dataIndex"></param>
    /// <returns></returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Every row uses the prefab's height, whatever the length of its label.
        return cellPrefab.GetComponent<RectTransform>().sizeDelta.y;
    }

    /// <summary>
    /// モデルの長さを返す
    /// </summary>
    /// <param name="scroller"></param>
    /// <returns></returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return models.Count;
    }

    /// <summary>
    /// 途中のアイテムにスクロールする
    /// </summary>
    /// <param name="dataIndex">移動先のインデックス</param>
    /// <param name="jumpComplete">移動が完了Hのコールバック</param>
    public void JumpToDataIndex(int dataIndex, System.Action jumpComplete)
    {
        // Centres the target cell in the viewport (both offsets 0.5), counting spacing, with a 0.1
        // second easeInQuad tween, then calls jumpComplete.
        enhancedScroller.JumpToDataIndex(dataIndex, 0.5f, 0.5f, true, EnhancedScroller.TweenType.easeInQuad, 0.1f, jumpComplete);
    }

    /// <summary>
    /// モデルの行数（リストの要素数）を取得
    /// </summary>
    /// <returns></returns>
    public int GetNumberOfResearchItems()
    {
        // Gives the same value as GetNumberOfCells, so it is only current after the latest
        // SetView.
        return models.Count;
    }
}
