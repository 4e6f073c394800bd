/*
 * Shows one row of a research document. The model's body begins with a type before its first
 * colon: "txt" shows a text line, "img" an image with caption, "ti" a title and "sp" the specific
 * block. All four children are hidden first and one is enabled only when the model's isView is
 * set. When calcurateSize is true, layouts are rebuilt at once and the row's height is stored in
 * model.cellSize for the scroller; image rows also register their DocResearchSendPictureInfo with
 * its picture name in _Infos.
 */
using EnhancedUI.EnhancedScroller;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Febucci.UI;
using System;

public class DocResearchCellView : EnhancedScrollerCellView
{
    /// <summary>
    /// Four child objects; a visible row enables just the one matching its type.
    /// </summary>
    public GameObject titlePrefab;
    public GameObject specificPrefab;
    public GameObject txtLine;
    public GameObject imgLine;

    /// <summary>
    /// Picture-info components from image rows; the Contains check keeps one entry per component
    /// across repeated SetView calls.
    /// </summary>
    public List<DocResearchSendPictureInfo> _Infos = new List<DocResearchSendPictureInfo>();

    private RectTransform bodyRectTr;

    /// <summary>
    /// Caches the row's own RectTransform, which SetView rebuilds and measures at the end.
    /// </summary>
    private void Initialize(DocResearchModel model, bool calcurateSize)
    {
        bodyRectTr = GetComponent<RectTransform>();
    }

    public void SetView(DocResearchModel model, bool calcurateSize)
    {
        Initialize(model, calcurateSize);

        // All four are hidden so a recycled view keeps nothing from its last row; a row with
        // isView false stays empty.
        txtLine.SetActive(false);
        imgLine.SetActive(false);
        titlePrefab.SetActive(false);
        specificPrefab.SetActive(false);

        //SetCell内のisViewで見えない要素は非アクティブになるだけで要素が消えているわけではない
        if (model.isView)
        {
            // The body is split on every colon and the tail rejoined, so text keeps its colons:
            // "txt:a:b" shows "a:b".
            string[] splitModel = model.body.Split(":");
            if (splitModel[0] == "txt")
            {
                imgLine.SetActive(false);
                txtLine.SetActive(true);
                titlePrefab.SetActive(false);
                specificPrefab.SetActive(false);
                RubyTextMeshProUGUI ruby = txtLine.GetComponentInChildren<RubyTextMeshProUGUI>();
                ruby.UnditedText = string.Join(":", splitModel, 1, splitModel.Length - 1);

                // The text is rebuilt before its container so the container's layout sees the
                // text's new size; done only when measuring.
                if (calcurateSize)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(ruby.GetComponent<RectTransform>());
                    LayoutRebuilder.ForceRebuildLayoutImmediate(txtLine.GetComponent<RectTransform>());
                }
            }
            else if (splitModel[0] == "img")
            {
                imgLine.SetActive(true);
                txtLine.SetActive(false);
                titlePrefab.SetActive(false);
                specificPrefab.SetActive(false);
                // Image rows read "img:key:caption", so "img:k:A:B" loads image k and shows
                // caption "A:B".
                imgLine.GetComponentInChildren<LoadImageDelay>().LoadSprite(splitModel[1]);
                RubyTextMeshProUGUI ruby = imgLine.GetComponentInChildren<RubyTextMeshProUGUI>();
                ruby.UnditedText = string.Join(":", splitModel, 2, splitModel.Length - 2);

                DocResearchSendPictureInfo sendInfo;
                // Looks only on imgLine itself; when present, the component gets the picture name
                // and is added to _Infos once.
                if (imgLine.TryGetComponent(out sendInfo))
                {
                    sendInfo._pictureName = splitModel[1];
                    if (!_Infos.Contains(sendInfo)) _Infos.Add(sendInfo);
                }

                if (calcurateSize)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(ruby.GetComponent<RectTransform>());
                    LayoutRebuilder.ForceRebuildLayoutImmediate(imgLine.GetComponent<RectTransform>());
                }
            }
            else if (splitModel[0] == "ti")
            {
                // Title rows show the text after "ti:" in titlePrefab.
                imgLine.SetActive(false);
                txtLine.SetActive(false);
                titlePrefab.SetActive(true);
                specificPrefab.SetActive(false);
                RubyTextMeshProUGUI ruby = titlePrefab.GetComponentInChildren<RubyTextMeshProUGUI>();
                ruby.UnditedText = string.Join(":", splitModel, 1, splitModel.Length - 1);

                if (calcurateSize)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(ruby.GetComponent<RectTransform>());
                    LayoutRebuilder.ForceRebuildLayoutImmediate(titlePrefab.GetComponent<RectTransform>());
                }
            }
            else if (splitModel[0] == "sp")
            {
                // Specific rows show the text after "sp:" in specificPrefab.
                imgLine.SetActive(false);
                txtLine.SetActive(false);
                specificPrefab.SetActive(true);
                titlePrefab.SetActive(false);
                RubyTextMeshProUGUI ruby = specificPrefab.GetComponentInChildren<RubyTextMeshProUGUI>();
                ruby.UnditedText = string.Join(":", splitModel, 1, splitModel.Length - 1);

                if (calcurateSize)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(ruby.GetComponent<RectTransform>());
                    LayoutRebuilder.ForceRebuildLayoutImmediate(specificPrefab.GetComponent<RectTransform>());
                }
            }
        }

        // The whole row is rebuilt even when not measuring, so its children are laid out before
        // display.
        LayoutRebuilder.ForceRebuildLayoutImmediate(bodyRectTr);
        // The value kept is rect.height after the rebuild, which the scroller later uses as this
        // row's height.
        if (calcurateSize)
        {
            model.cellSize = bodyRectTr.sizeDelta.y;
            model.cellSize = bodyRectTr.rect.height;
        }
    }

    /// <summary>
    /// 選択時あらかじめセットしておいたobjectが選択を検知してアニメーションすることを表現
    /// </summary>
    public void ViewSelected()
    {
        // Searches active children only; a row without an active DocResearchFocus does nothing.
        DocResearchFocus _focus = base.gameObject.GetComponentInChildren<DocResearchFocus>(false);
        if (_focus == null)
        {
            return;
        }
        // Selecting its Selectable lets that object play its own selection animation.
        _focus.Selectable.Select();
    }
}
