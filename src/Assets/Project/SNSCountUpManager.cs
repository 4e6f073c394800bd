/*
 * Keeps a "current / total" counter for the quest ID reported by SNSSceneManager, counting enabled
 * items that match that ID. Start shows the counts once and stores the held count in lastCount.
 * Callers invoke AfterUpdate after inventory changes: it recounts and, only when the held count
 * changed, rewrites the text and plays the flash-and-shrink effect. Totals come from item
 * definitions, and held counts come from the runtime inventory.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 欠けてるものを集める任務の時だけ動くクラス
/// </summary>
public class SNSCountUpManager : MonoBehaviour
{
    /// <summary>
    /// Property ID whose integer value ties an item to a quest ID.
    /// </summary>
    [SerializeField] private int objectiveIDProperty = 2;
    /// <summary>
    /// Property ID whose boolean value must be true for an item to count toward either number.
    /// </summary>
    [SerializeField] private int enabledProperty = 11;

    [SerializeField] TextMeshProUGUI totalCountText;
    [SerializeField] TextMeshProUGUI currentCountText;
    [SerializeField] Image backgroundImage;
    [SerializeField] private Ease ease = Ease.Linear;
    [SerializeField] private Ease textEase = Ease.Linear;
    [SerializeField] private float delay = 0.2f;
    [SerializeField] private float duration;
    [SerializeField] Color targetColor;
    [SerializeField] Color originalColor;
    [SerializeField] private float targetSize;
    [SerializeField] private float originalSize;

    [SerializeField] private string lastQuestCountLabel = "LastQuestCount";
    [SerializeField] private string lastQuestIDLabel = "LastQuestID";

    private int currentObjectiveID;
    private List<int> subObjectiveIDs;
    /// <summary>
    /// Held count last written to the text; AfterUpdate plays the effect only when the new count
    /// differs from it.
    /// </summary>
    private int lastCount;


    private void Start()
    {
        // FindObjectOfType requires an SNSSceneManager in the loaded scenes; the quest ID is read
        // once here.
        currentObjectiveID = FindObjectOfType<SNSSceneManager>().GetQuestID;
        totalCountText.SetText($"/{CalcTotalCount()}");
        lastCount = CalcCurrentCount();
        currentCountText.SetText($"{lastCount}");
    }

    /// <summary>
    /// アイテムを確認して、個数を数え直すメソッド
    /// </summary>
    public async UniTask AfterUpdate()
    {
        // Example: lastCount 2 and 3 now held, so the text becomes "3" and "/total" and the effect
        // plays; with 2 still held, it returns without touching either text, including the total.
        var counts = (CalcTotalCount(), CalcCurrentCount());
        if (lastCount == counts.Item2)
        {
            return;
        }
        lastCount = counts.Item2;
        totalCountText.SetText($"/{counts.Item1}");
        currentCountText.SetText($"{counts.Item2}");
        await PlayCountUpEffect();
    }

    /// <summary>
    /// 現状の数を計算するメソッド
    /// </summary>
    private int CalcCurrentCount()
    {
        var count = 0;

        // Each held item with count above zero adds exactly one, so a stack of five counts as one.
        foreach (var item in AC.KickStarter.runtimeInventory.localItems)
        {
            if (item.GetProperty(objectiveIDProperty).IntegerValue == currentObjectiveID &&
                item.GetProperty(enabledProperty).BooleanValue &&
                item.count > 0) //図鑑は解除候補を表示しない
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 総数を計算する
    /// </summary>
    private int CalcTotalCount()
    {
        var count = 0;
        // Iterates every defined item, held or not, so this is the number available for the quest.
        foreach (var item in AC.KickStarter.inventoryManager.items)
        {
            if (item.GetProperty(objectiveIDProperty).IntegerValue == currentObjectiveID && item.GetProperty(enabledProperty).BooleanValue)
                count++;
        }

        return count;
    }

    /// <summary>
    /// SetUpdate(true) runs both tweens on unscaled time, so the effect still plays while
    /// Time.timeScale is 0.
    /// </summary>
    async UniTask PlayCountUpEffect()
    {
        backgroundImage.color = targetColor;
        currentCountText.fontSize = targetSize;
        currentCountText.DOFontSize(originalSize, duration)
            .SetUpdate(true)
            .SetEase(textEase);
        await backgroundImage
            .DOColor(originalColor, duration)
            .SetUpdate(true)
            .SetEase(ease)
            .AwaitCompletion();
    }
}
