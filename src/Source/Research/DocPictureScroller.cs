/*
 * Lists picture documents: it picks inventory items whose DocType matches the id for "画像", reads
 * each image key, translated body and Index, and sorts by Index from highest to lowest. Row
 * heights depend on text, so ResizeScroller reloads twice: first with an enormous viewport so rows
 * are built and their heights recorded into the models, then at the real size using those heights.
 * Init must run before SetContent so the scroller has its delegate.
 */
using AC;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// スクロール.
/// </summary>
public class DocPictureScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
    // スクロールUI
    [SerializeField]
    EnhancedScroller enhancedScroller;

    // スクロールUIのセルビュー
    [SerializeField]
    DocPictureCellView cellPrefab;

    // 表示データ
    List<DocPictureModel> models = new();

    // セルビューのサイズを計算するか
    bool calcurateCellSize = true;

    /// <summary>
    /// Registers this component as the scroller's delegate; call before SetContent.
    /// </summary>
    public void Init()
    {
        enhancedScroller.Delegate = this;
    }

    public void SetContent()
    {
        models.Clear();

        // Items qualify only when their DocType integer property equals this id.
        var pictureId = SelrotecCommonFunc.GetDocType("画像");
        foreach (var item in KickStarter.runtimeInventory.localItems.Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == pictureId).ToList())
        {
            // Property 18 gives the image key, used untranslated; property 19 gives the body,
            // translated below.
            var picture = item.GetProperty(18);
            var body = item.GetProperty(19);
            var order = item.GetProperty((int)SelrotecDocClassEnum.Index);
            var pictureKey = picture.TextValue;
            var bodyString = KickStarter.runtimeLanguages.GetTranslation(body.TextValue, body.textValLineID, Options.GetLanguage());
            var bodyOrder = order.IntegerValue;
            DocPictureModel model = new()
            {
                pictureKey = pictureKey,
                body = bodyString,
                order = bodyOrder
            };
            models.Add(model);
        }

        // Highest Index first, e.g. orders 1, 3, 2 become 3, 2, 1.
        models = models.OrderByDescending(x => x.order).ToList();
        ResizeScroller();
    }

    /// <summary>
    /// Measures every row, then shows the list at the scroller's real size.
    /// </summary>
    private void ResizeScroller()
    {
        var rectTrans = enhancedScroller.GetComponent<RectTransform>();
        var defSize = rectTrans.sizeDelta;
        // With a height of float.MaxValue every row falls in the visible range, so each gets a
        // view and records its height.
        rectTrans.sizeDelta = new Vector2(defSize.x, float.MaxValue);
        calcurateCellSize = true;
        enhancedScroller.ReloadData();
        // The real size is restored and the flag cleared before the second reload, so stored
        // heights are read, not rewritten.
        rectTrans.sizeDelta = defSize;
        calcurateCellSize = false;
        enhancedScroller.ReloadData();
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
        var cellView = (DocPictureCellView)scroller.GetCellView(cellPrefab);
        var data = models[dataIndex];
        // SetView runs SetLayout, so the RectTransform already has its final height on the next
        // lines.
        cellView.SetView(data.pictureKey, data.body);

        // セルビューのサイズを取得する.
        if (calcurateCellSize)
        {
            // Heights are stored only during the measuring pass.
            data.cellSize = cellView.GetComponent<RectTransform>().sizeDelta.y;
        }
        return cellView;
    }

    /// <summary>
    /// セルビューのサイズ取得.
    /// </summary>
    /// <param name="scroller"></param>
    /// <param name="dataIndex"></param>
    /// <returns></returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        // Returns the height recorded for this row by ResizeScroller's measuring pass.
        return models[dataIndex].cellSize;
    }

    /// <summary>
    /// セルビューの要素数.
    /// </summary>
    /// <param name="scroller"></param>
    /// <returns></returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return models.Count;
    }

    /// <summary>
    /// 要素をスクロールを飛び越えてみる.
    /// </summary>
    /// <param name="dataIndex"></param>
    /// <param name="jumpComplete"></param>
    public void JumpToDataIndex(int dataIndex, System.Action jumpComplete)
    {
        // Centers the row in the scroller with a 0.1 second easeInQuad tween, then runs
        // jumpComplete.
        enhancedScroller.JumpToDataIndex(dataIndex, 0.5f, 0.5f, true,
            EnhancedScroller.TweenType.easeInQuad, 0.1f, jumpComplete);
    }

    /// <summary>
    /// Same count as GetNumberOfCells, for callers that hold no scroller.
    /// </summary>
    public int GetNumberOfResearchItems()
    {
        return models.Count;
    }
}
