/*
 * StartProc caches the text's font size on its first call, then applies the size of the last
 * fontSizeDatas entry matching the current language, or the cached size. With entries (1, 30) and
 * (1, 28), language 1 gives 28 and language 2 restores the default.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using AC;

/// <summary>
/// TMPのフォントサイズを言語に合わせて変更する
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class LocalizeFontSizeChanger : MonoBehaviour
{
    private TMP_Text targetText;
    private float defaultFontSize;

    [SerializeField] private List<LocalizeFontSizeData> fontSizeDatas;

    [System.Serializable]
    public struct LocalizeFontSizeData
    {
        public int langID;
        public float fontSize;
    }

    /// <summary>
    /// テキストを書き込む前に現在の言語のフォントサイズを適用する
    /// </summary>
    public void StartProc()
    {
        if (targetText == null)
        {
            targetText = GetComponent<TMP_Text>();
            defaultFontSize = targetText.fontSize;
        }

        var fontSize = defaultFontSize;
        foreach (var data in fontSizeDatas)
        {
            if (data.langID == Options.GetLanguage())
            {
                fontSize = data.fontSize;
            }
        }
        targetText.fontSize = fontSize;
    }
}
