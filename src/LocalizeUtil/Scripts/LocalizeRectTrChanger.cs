/*
 * ChangeRectTr records anchoredPosition and sizeDelta at its first call as the default, then
 * applies the rectData of the last entry whose langID matches languageId, or that default. Unlike
 * the font changers, the language comes from the caller. Calling it with an unlisted ID restores
 * the first-seen layout, since the default is never re-read.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// RectTransformの位置・サイズを言語に合わせて変更する
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class LocalizeRectTrChanger : MonoBehaviour
{
    private RectTransform rectTransform;
    private RectData defaultRect;

    [SerializeField] private List<LocalizeRectData> rectDatas;

    [System.Serializable]
    public struct LocalizeRectData
    {
        public int langID;
        public RectData rectData;
    }

    [System.Serializable]
    public struct RectData
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    /// <summary>
    /// 言語IDに一致する位置・サイズを適用する
    /// </summary>
    /// <param name="languageId"> 言語ID </param>
    public void ChangeRectTr(int languageId)
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
            defaultRect = new RectData
            {
                anchoredPosition = rectTransform.anchoredPosition,
                sizeDelta = rectTransform.sizeDelta,
            };
        }

        var rectData = defaultRect;
        foreach (var data in rectDatas)
        {
            if (data.langID == languageId)
            {
                rectData = data.rectData;
            }
        }
        rectTransform.anchoredPosition = rectData.anchoredPosition;
        rectTransform.sizeDelta = rectData.sizeDelta;
    }
}
