/*
 * Draws a black panel at 0.8 alpha behind TextMeshPro subtitle text that Text Animator types out.
 * Start subscribes to the TextAnimatorPlayer events, and OnDestroy removes the same handlers.
 * OnTypeWriterStart replaces one panel sized to the text's bounds and moves the next-page cursor
 * onto it. OnTypeWriterStart2 instead builds one panel per text row in `images`.
 * OnCharacterVisible widens those row panels as characters appear, and OnTextShowd snaps them to
 * full size.
 */
using UnityEngine;
using UnityEngine.UI;
using Febucci.UI;
using TMPro;
using System.Collections.Generic;

public class TextMeshProSubtitles : MonoBehaviour
{
    public Canvas canvas;
    TextAnimator ta;
    TextMeshProUGUI tmp;
    /// <summary>
    /// Bottom-left of the first character in the current row; a character far from this height
    /// starts a new row.
    /// </summary>
    Vector2 lastBottomLeft = new Vector2();
    Vector2 lastTopRight = new Vector2();
    GameObject lastImage = null;
    /// <summary>
    /// Index into `images` of the row being grown; -1 means no row yet.
    /// </summary>
    int idx;
    /// <summary>
    /// Optional cursor; OnTypeWriterStart reparents it onto each new panel and makes it visible
    /// through its CanvasGroup, which must exist.
    /// </summary>
    public RectTransform nextCursor;

    /// <summary>
    /// One row panel: its padded bounds in text-local coordinates and the GameObject drawn for it.
    /// </summary>
    class TextMeshProSubtitlesBackground
    {
        public Vector2 bottomLeft;
        public Vector2 topRight;
        public GameObject image;
    }

    List<TextMeshProSubtitlesBackground> images = new List<TextMeshProSubtitlesBackground>();
    /// <summary>
    /// Space, in text-local units, added around the text on each side.
    /// </summary>
    public float padding = 5;
    /// <summary>
    /// Read in Start and again in OnDestroy, so changing it at runtime can leave the two out of
    /// step.
    /// </summary>
    public bool isCharacterShownVisible = true;

    void Start()
    {
        ta = GetComponent<TextAnimator>();
        tmp = GetComponent<TextMeshProUGUI>();
        GetComponent<TextAnimatorPlayer>().onTypewriterStart.AddListener(OnTypeWriterStart);

        if (isCharacterShownVisible)
        {
            GetComponent<TextAnimatorPlayer>().onCharacterVisible.AddListener(OnCharacterVisible);
            GetComponent<TextAnimatorPlayer>().onTextShowed.AddListener(OnTextShowd);
        }
    }

    private void OnDestroy()
    {
        GetComponent<TextAnimatorPlayer>().onTypewriterStart.RemoveListener(OnTypeWriterStart);
        if (isCharacterShownVisible)
        {
            GetComponent<TextAnimatorPlayer>().onCharacterVisible.RemoveListener(OnCharacterVisible);
            GetComponent<TextAnimatorPlayer>().onTextShowed.RemoveListener(OnTextShowd);
        }
    }

    /// <summary>
    /// Rebuilds the single panel each time typing starts. It reads tmp, which Start assigns.
    /// </summary>
    async void OnTypeWriterStart()
    {
        // RTL対応版の背景生成ロジック
        if (lastImage != null) Destroy(lastImage);
        GameObject bg = new GameObject("bg");
        // Only one panel is kept; the previous one is destroyed first.
        lastImage = bg;
        RectTransform rectTransform = bg.AddComponent<RectTransform>();
        rectTransform.SetParent(tmp.transform.parent, false);
        // First sibling under the text's parent, so the panel draws behind the text.
        rectTransform.SetAsFirstSibling();

        // テキスト全体の境界ボックスを取得
        tmp.ForceMeshUpdate();
        // ForceMeshUpdate above refreshes textBounds and textInfo for the new text before they are
        // read.
        var textBounds = tmp.textBounds;

        if (tmp.isRightToLeftText)
        {
            // RTLテキストの場合、文字ごとの情報を使用して再計算
            var textInfo = tmp.textInfo;
            // For right-to-left text, the box is the min and max over every visible character
            // instead of textBounds.
            float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;

            for (int i = 0; i < textInfo.characterCount; i++)
            {
                var charInfo = textInfo.characterInfo[i];
                if (!charInfo.isVisible) continue;

                minX = Mathf.Min(minX, charInfo.bottomLeft.x);
                maxX = Mathf.Max(maxX, charInfo.topRight.x);
                minY = Mathf.Min(minY, charInfo.bottomLeft.y);
                maxY = Mathf.Max(maxY, charInfo.topRight.y);
            }
            // No visible characters leave minX at MaxValue, above maxX, so the box collapses to
            // zero and only the padding remains.
            if (minX > maxX) minX = maxX = minY = maxY = 0;

            // Right-to-left width gets four paddings and height gets two. Left-to-right uses two
            // for both: with padding 5 and bounds of 200x40, that gives 210x50.
            rectTransform.sizeDelta = new Vector2(maxX - minX + padding * 4, maxY - minY + padding * 2);
            rectTransform.localPosition = new Vector3((minX + maxX) / 2, (minY + maxY) / 2, 0);

            Debug.Log("RTL Text Bounds calculated using TMP_TextInfo.");
        }
        else
        {
            // LTRテキストの場合は通常の境界ボックスを使用
            rectTransform.sizeDelta = new Vector2(textBounds.size.x + padding * 2, textBounds.size.y + padding * 2);
            rectTransform.localPosition = new Vector3(textBounds.center.x, textBounds.center.y, 0);
        }

        rectTransform.pivot = new Vector2(0.5f, 0.5f);

        // 背景Imageを追加
        var img = bg.AddComponent<Image>();
        img.color = new Color(0, 0, 0, 0.8f);

        // 次に進むアイコンの挿入処理
        if (nextCursor != null)
        {
            // The cursor sits at the panel's top-left or top-right corner, 60 units outside it,
            // moved down half the panel height. With a panel 50 high, y is -25.
            nextCursor.SetParent(rectTransform, false);

            if (tmp.isRightToLeftText)
            {
                // RTLの場合、左下に配置
                nextCursor.anchorMin = new Vector2(0f, 1f);
                nextCursor.anchorMax = new Vector2(0f, 1f);
                nextCursor.pivot = new Vector2(0f, 1f);
                nextCursor.anchoredPosition = new Vector2(-60, -rectTransform.sizeDelta.y / 2);
            }
            else
            {
                // LTRの場合、右下に配置
                nextCursor.anchorMin = new Vector2(1f, 1f);
                nextCursor.anchorMax = new Vector2(1f, 1f);
                nextCursor.pivot = new Vector2(1f, 1f);
                nextCursor.anchoredPosition = new Vector2(60, -rectTransform.sizeDelta.y / 2);
            }

            nextCursor.GetComponent<CanvasGroup>().alpha = 1;
        }
    }

    /// <summary>
    /// Builds one record per text row in `images`, joining visible characters whose bottom-left
    /// heights differ by under 20. It then creates a padded panel for each record.
    /// </summary>
    async void OnTypeWriterStart2()
    {
        lastBottomLeft = Vector2.zero;
        idx = -1;
        var textInfo = tmp.textInfo;
        
        for (int i = 0; i < textInfo.characterCount; i++)
        {
            var charInfo = textInfo.characterInfo[i];
            if (!charInfo.isVisible) continue;

            // キャラクターのバウンディングボックスをワールド座標に変換
            Vector3 localBottomLeft = charInfo.bottomLeft;
            Vector3 localTopRight = charInfo.topRight;

            Vector3 worldBottomLeft = tmp.transform.TransformPoint(localBottomLeft);
            Vector3 worldTopRight = tmp.transform.TransformPoint(localTopRight);

            Debug.Log("World Bottom Left: " + worldBottomLeft);
            Debug.Log("World Top Right: " + worldTopRight);

            // 世界座標をスクリーン座標に変換してCanvasのローカル座標に変換
            RectTransform canvasRect = canvas.GetComponent<RectTransform>();
            Debug.Log("Screen Bottom Left: " + RectTransformUtility.WorldToScreenPoint(null, worldBottomLeft));
            Debug.Log("Screen Top Right: " + RectTransformUtility.WorldToScreenPoint(null, worldTopRight));

            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, RectTransformUtility.WorldToScreenPoint(null, worldBottomLeft), null, out Vector2 canvasBottomLeft);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, RectTransformUtility.WorldToScreenPoint(null, worldTopRight), null, out Vector2 canvasTopRight);

            // Z座標を修正してCanvasのローカル座標を正しく取得
            canvasBottomLeft = new Vector2(localBottomLeft.x, localBottomLeft.y);
            canvasTopRight = new Vector2(localTopRight.x, localTopRight.y);

            if (Mathf.Abs(Mathf.Abs(canvasBottomLeft.y) - Mathf.Abs(lastBottomLeft.y)) < 20f)
            {
                // 現在の文字との差異が20未満の場合は現在の背景に対して大きさを変更する
                Debug.Log("Updating existing background at index: " + idx);
                Debug.Log("Updated Bottom Left: " + images[idx].bottomLeft + ", Top Right: " + images[idx].topRight);
                images[idx].bottomLeft = new Vector2(images[idx].bottomLeft.x, Mathf.Min(images[idx].bottomLeft.y, canvasBottomLeft.y));
                images[idx].topRight = new Vector2(Mathf.Max(images[idx].topRight.x, canvasTopRight.x), Mathf.Max(images[idx].topRight.y, canvasTopRight.y));
            }
            else
            {
                // 現在の文字との差異が20以上の場合は新しい背景Imageを生成する
                Debug.Log("Adding new background at index: " + idx);
                Debug.Log("New Bottom Left: " + canvasBottomLeft + ", Top Right: " + canvasTopRight);

                Debug.Log("Canvas Bottom Left: " + canvasBottomLeft);
                Debug.Log("Canvas Top Right: " + canvasTopRight);

                var bg = new TextMeshProSubtitlesBackground();
                bg.bottomLeft = canvasBottomLeft;
                bg.topRight = canvasTopRight;
                images.Add(bg);
                idx++;
                // Only a new row updates lastBottomLeft, so every later character is compared
                // against the row's first character.
                lastBottomLeft = canvasBottomLeft;
            }
        }

        idx = 0;
        foreach (var image in images)
        {
            Debug.Log("Finalizing background at index: " + idx);
            Debug.Log("Final Bottom Left: " + image.bottomLeft + ", Top Right: " + image.topRight);

            GameObject bg = new GameObject("bg");
            RectTransform tr = bg.AddComponent<RectTransform>();
            tr.pivot = new Vector2(0, 0); // 左下基準に変更
            tr.SetParent(canvas.transform);

            // Padding grows each record in place, and OnCharacterVisible and OnTextShowd later
            // size panels from these padded bounds.
            image.bottomLeft = new Vector2(image.bottomLeft.x - padding, image.bottomLeft.y - padding);
            image.topRight = new Vector2(image.topRight.x + padding, image.topRight.y + padding);

            tr.anchoredPosition = image.bottomLeft;
            tr.sizeDelta = image.topRight - image.bottomLeft;

            Canvas.ForceUpdateCanvases();
            // Built under the canvas, then moved under the text's parent as first sibling so it
            // draws behind the text.
            tr.SetParent(tmp.transform.parent.transform);
            tr.SetAsFirstSibling();
            // Width becomes zero and height the full row, so the panel starts collapsed and
            // OnCharacterVisible widens it.
            tr.sizeDelta = new Vector2(image.bottomLeft.x, image.topRight.y) - image.bottomLeft;

            if (!isCharacterShownVisible)
            {
                // With no per-character callbacks subscribed, the panel is given its full size at
                // once.
                tr.sizeDelta = image.topRight - image.bottomLeft;
            }

            Debug.Log("Anchored Position: " + tr.anchoredPosition);
            Debug.Log("Size Delta: " + tr.sizeDelta);

            var img = bg.AddComponent<Image>();
            img.color = new Color(0, 0, 0, 0.8f);
            images[idx].image = bg;
            idx++;
        }
        idx = -1;
        lastBottomLeft = Vector2.zero;
    }

    /// <summary>
    /// Widens the current row's panel to the right edge of the latest shown character. Example:
    /// with bottomLeft (-100,-20), topRight.y 10 and a character right edge of 40, sizeDelta
    /// becomes (140, 30).
    /// </summary>
    void OnCharacterVisible(char c)
    {
        // Whitespace characters and an empty `images` list are ignored.
        if (c.ToString().Trim().Length <= 0 || images.Count == 0) return;

        var localBottomLeft = ta.latestCharacterShown.bottomLeft;
        var localTopRight = ta.latestCharacterShown.topRight;

        var worldBottomLeft = tmp.transform.TransformPoint(localBottomLeft);
        var worldTopRight = tmp.transform.TransformPoint(localTopRight);

        RectTransform canvasRect = canvas.GetComponent<RectTransform>();

        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, RectTransformUtility.WorldToScreenPoint(null, worldBottomLeft), null, out Vector2 canvasBottomLeft);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, RectTransformUtility.WorldToScreenPoint(null, worldTopRight), null, out Vector2 canvasTopRight);

        // A height within 30 of the row start counts as the same row; any other height moves on to
        // the next record.
        if (Mathf.Abs(Mathf.Abs(canvasBottomLeft.y) - Mathf.Abs(lastBottomLeft.y)) < 30f)
        {
            images[idx].image.GetComponent<RectTransform>().sizeDelta = new Vector2(canvasTopRight.x, images[idx].topRight.y) - images[idx].bottomLeft;
            return;
        }

        // The next record must already exist in `images`, built by OnTypeWriterStart2 for the same
        // text.
        idx++;

        images[idx].image.GetComponent<RectTransform>().sizeDelta = new Vector2(canvasTopRight.x, images[idx].topRight.y) - images[idx].bottomLeft;
        lastBottomLeft = canvasBottomLeft;
    }

    void OnTextShowd(bool skip)
    {
        // スキップされた場合 ないと背景が残るのを防止
        foreach(var image in images)
        {
            // Each panel goes to its full padded size, including rows that never received a
            // character callback.
            image.image.GetComponent<RectTransform>().sizeDelta = image.topRight - image.bottomLeft;
        }
    }
}
