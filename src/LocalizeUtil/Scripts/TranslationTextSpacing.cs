/*
 * Applies per-language TextMeshPro spacing to the attached text, falling back to the spacing the
 * text had when this component was first enabled. Each enable applies the current language and
 * subscribes to language changes; disable unsubscribes, so ChangeSpacing runs only while enabled.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using AC;

/// <summary>
/// TMPのCharacter/Word/Line/Paragraph Spacingを言語に合わせて変更する
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class TranslationTextSpacing : MonoBehaviour
{
    private TMP_Text targetText;
    private SpacingData defaultSpacing;
    /// <summary>
    /// Guards the one-time capture, so re-enabling never overwrites defaultSpacing with a
    /// language-specific value applied earlier.
    /// </summary>
    private bool initialized = false;

    [SerializeField] private List<LocalizeSpacingData> spacingDatas;

    [System.Serializable] 
    public struct LocalizeSpacingData
    {
        public int langID;
        public SpacingData spacingData;
    }

    [System.Serializable]
    public struct SpacingData
    {
        public float character;
        public float word;
        public float line;
        public float paragraph;
    }

    private void OnEnable()
    {
        // 初回ロードのみ
        if (!initialized)
        {
            targetText = GetComponent<TMP_Text>();
            defaultSpacing = new SpacingData
            {
                character = targetText.characterSpacing,
                word = targetText.wordSpacing,
                line = targetText.lineSpacing,
                paragraph = targetText.paragraphSpacing,
            };
            initialized = true;
        }
        
        // Applied before subscribing so the text matches the current language at once, not only
        // after the next change.
        ChangeSpacing(Options.GetLanguage());
        EventManager.OnChangeLanguage += ChangeSpacing;
    }

    private void OnDisable()
    {
        EventManager.OnChangeLanguage -= ChangeSpacing;
    }

    /// <summary>
    /// 言語IDに一致するスペーシングを適用する
    /// </summary>
    /// <param name="languageId"> 言語ID </param>
    private void ChangeSpacing(int languageId)
    {
        // Starting from the captured defaults means a language with no entry restores the original
        // spacing; if several entries share an id, the last one wins.
        var spacingData = defaultSpacing;

        foreach (var data in spacingDatas)
        {
            if (data.langID == languageId)
            {
                spacingData = data.spacingData;
            }
        }
        targetText.characterSpacing = spacingData.character;
        targetText.wordSpacing = spacingData.word;
        targetText.lineSpacing = spacingData.line;
        targetText.paragraphSpacing = spacingData.paragraph;
    }
}
