/*
 * StartProc caches the text's font on its first call, then applies the font of the last fontDatas
 * entry whose langID equals the current language, falling back to the cached default.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using AC;

/// <summary>
/// TMPのフォントを言語に合わせて変更する
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class LocalizeFontChanger : MonoBehaviour
{
    private TMP_Text targetText;
    private TMP_FontAsset defaultFont;

    [SerializeField] private List<LocalizeFontData> fontDatas;

    [System.Serializable]
    public struct LocalizeFontData
    {
        public int langID;
        public TMP_FontAsset font;
    }

    /// <summary>
    /// テキストを書き込む前に現在の言語のフォントを適用する
    /// </summary>
    public void StartProc()
    {
        // The default is the font present at the first call; fonts set later are never recorded.
        if (targetText == null)
        {
            targetText = GetComponent<TMP_Text>();
            defaultFont = targetText.font;
        }

        var font = defaultFont;
        foreach (var data in fontDatas)
        {
            if (data.langID == Options.GetLanguage())
            {
                font = data.font;
            }
        }
        targetText.font = font;
    }
}
