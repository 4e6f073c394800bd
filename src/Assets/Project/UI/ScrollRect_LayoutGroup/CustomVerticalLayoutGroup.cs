/*
 * Layout group that stacks its active children top to bottom. Each child's height is forced to
 * childHeight, and the group's own height is reported as the padding plus those heights plus
 * spacing between children. Unity's layout pass calls CalculateLayoutInputVertical before
 * SetLayoutVertical, so the heights are set before children are positioned. The horizontal layout
 * is left untouched, so children keep their own X and width.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomVerticalLayoutGroup : LayoutGroup
{
    /// <summary>
    /// Vertical gap between consecutive active children, added only between them and not after the
    /// last.
    /// </summary>
    public float spacing;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Records the anchored X of each active child every time the group is enabled.
        UpdateInitialPositions();
    }
    public float childHeight = 10f; // 子オブジェクトの高さ
    private Dictionary<RectTransform, float> initialXPositions = new Dictionary<RectTransform, float>(); // 子オブジェクトの初期X座標を保存する辞書

    // 子オブジェクトの初期X座標を更新するメソッド
    private void UpdateInitialPositions()
    {
        initialXPositions.Clear();
        foreach (RectTransform child in rectTransform)
        {
            // アクティブな状態のオブジェクトのみを対象とする
            if (child.gameObject.activeSelf)
            {
                // 子オブジェクトの初期X座標を辞書に保存する
                initialXPositions[child] = child.anchoredPosition.x;
            }
        }
    }

    // 垂直方向のレイアウトを計算するメソッド
    public override void CalculateLayoutInputVertical()
    {
        // Example: padding 10 top and bottom, three active children, childHeight 10, spacing 5
        // gives 10 + 3 × 15 − 5 + 10 = 60.
        float offsetY = padding.top; // 上部の余白を初期値として設定

        foreach (RectTransform child in rectTransform)
        {
            // アクティブな状態のオブジェクトのみを対象とする
            if (child.gameObject.activeSelf)
            {
                // 子オブジェクトの高さを設定
                child.sizeDelta = new Vector2(child.sizeDelta.x, childHeight);
                offsetY += childHeight; // 次の子オブジェクトの位置を計算するためにoffsetYを更新
                offsetY += spacing; // 子オブジェクト同士の間隔を加算
            }
        }

        if (offsetY != padding.top) offsetY -= spacing; // 最後の子の後には間隔を入れない
        offsetY += padding.bottom; // 下部の余白を加算

        // 計算したレイアウトをセットする
        SetLayoutInputForAxis(offsetY, offsetY, -1, 1);
    }
    
    // 水平方向のレイアウトを計算するメソッド（今回は使用しない）

    public override void SetLayoutHorizontal()
    {

    }

    // 垂直方向のレイアウトを設定するメソッド
    public override void SetLayoutVertical()
    {
        float offsetY = padding.top; // 上部の余白を初期値として設定

        foreach (RectTransform child in rectTransform)
        {
            // アクティブな状態のオブジェクトのみを対象とする
            if (child.gameObject.activeSelf)
            {
                // 子オブジェクトの垂直方向のレイアウトを設定
                SetChildAlongAxis(child, 1, offsetY, child.rect.height);
                offsetY += child.rect.height + spacing; // 次の子オブジェクトの位置を計算するためにoffsetYを更新
            }
        }
    }
}
