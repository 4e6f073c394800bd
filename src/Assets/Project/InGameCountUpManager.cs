/*
 * Shows how many of the current quest's enabled items the player holds as "current" and "/total"
 * text whenever this object is enabled. OnEnable reads the quest ID from the "QuestID" global
 * variable and collects matching inventory item IDs into subObjectiveIDs. CalculateCount then
 * counts totals from that list, so the list must be built first. When the held count differs from
 * the stored last count and the quest matches the stored last quest ID, the text is set after a
 * delay and PlayCountUpEffect flashes the background and shrinks the count text back to size.
 * Otherwise the text is set at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InGameCountUpManager : MonoBehaviour
{
    /// <summary>
    /// Property ID read with GetProperty: items whose integer value here equals the current quest
    /// ID belong to the count.
    /// </summary>
    [SerializeField] private int objectiveIDProperty = 2;
    /// <summary>
    /// Property ID whose boolean value must be true for an item to be listed or counted.
    /// </summary>
    [SerializeField] private int enabledProperty = 11;
    [SerializeField] TextMeshProUGUI totalCountText;
    [SerializeField] TextMeshProUGUI currentCountText;
    [SerializeField] Image backgroundImage;
    [SerializeField] private Ease ease = Ease.Linear;
    [SerializeField] private Ease textEase = Ease.Linear;
    /// <summary>
    /// Seconds to wait before updating the text when the effect is going to play.
    /// </summary>
    [SerializeField] private float delay = 0.2f;
    [SerializeField] private float duration;
    [SerializeField] Color targetColor;
    [SerializeField] Color originalColor;
    /// <summary>
    /// Font size the current count jumps to before tweening back to originalSize over duration.
    /// </summary>
    [SerializeField] private float targetSize;
    [SerializeField] private float originalSize;

    /// <summary>
    /// Names of global variables holding the last count and quest ID; they are only read here and
    /// compared in OnEnable.
    /// </summary>
    [SerializeField] private string lastQuestCountLabel = "LastQuestCount";
    [SerializeField] private string lastQuestIDLabel = "LastQuestID";

    private int currentObjectiveID;
    /// <summary>
    /// Rebuilt on each enable from the inventory definitions, not from what the player holds.
    /// </summary>
    private List<int> subObjectiveIDs;

    private async UniTask OnEnable()
    {
        currentObjectiveID = AC.GlobalVariables.GetVariable("QuestID").IntegerValue;
        subObjectiveIDs = new List<int>();


        if (totalCountText == null)
        {
            // Fallback lookup by child name; First throws InvalidOperationException if no child is
            // named "total_count".
            totalCountText = GetComponentsInChildren<TextMeshProUGUI>()
                .First(c => c.name == "total_count");
        }

        if (currentCountText == null)
        {
            currentCountText = GetComponentsInChildren<TextMeshProUGUI>()
                .First(c => c.name == "current_count");
        }

        foreach (var i in AC.KickStarter.inventoryManager.items)
        {
            // Both properties are null-checked before their values are read, so items lacking
            // either property are skipped rather than throwing.
            if (i.GetProperty(objectiveIDProperty) != null &&
                i.GetProperty(enabledProperty) != null &&
                i.GetProperty(objectiveIDProperty).IntegerValue == currentObjectiveID &&
                i.GetProperty(enabledProperty).BooleanValue) //図鑑は解除候補を表示しない
            {
                subObjectiveIDs.Add(i.id);
            }
        }

        // Example: 3 of 5 held, stored last count 2 and same quest ID, so the text updates after
        // delay and the effect plays; with a different stored quest ID the text updates with no
        // effect.
        var counts = CalculateCount();
        if (counts.current !=
            AC.GlobalVariables.GetVariable(lastQuestCountLabel).IntegerValue && currentObjectiveID == AC.GlobalVariables.GetVariable(lastQuestIDLabel).IntegerValue)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(delay));
            totalCountText.SetText($"/{counts.total}");
            currentCountText.SetText($"{counts.current}");
            await PlayCountUpEffect();
        }

        else
        {
            totalCountText.SetText($"/{counts.total}");
            currentCountText.SetText($"{counts.current}");
        }
    }

    private void OnDisable()
    {

    }


    (int total, int current) CalculateCount()
    {
        // Either early return yields (0, 0), so the text reads "0" and "/0".
        if (AC.KickStarter.runtimeDocuments == null)
        {
            return (0, 0);
        }

        if (AC.KickStarter.runtimeObjectives.GetObjective(currentObjectiveID) == null)
        {
            return (0, 0);
        }

        var total = 0;
        var current = 0;

        foreach (var i in subObjectiveIDs)
        {
            var item = AC.KickStarter.inventoryManager.GetItem(i);
            if (item != null)
            {
                // Enabled is rechecked because the flag can change after OnEnable built the list;
                // items listed there had this property, so GetProperty does not return null for
                // them.
                if (item.GetProperty(enabledProperty).BooleanValue)
                {
                    total++;
                }

                // An item counts as held when runtimeInventory finds it by id, regardless of how
                // many the player carries.
                if (AC.KickStarter.runtimeInventory.GetItem(item.id) != null &&
                    item.GetProperty(enabledProperty).BooleanValue)
                {
                    current++;
                }
            }
        }

        return (total, current);
    }



    /// <summary>
    /// Color and size snap to their targets, then tween back to the original values over duration.
    /// Only the color tween is awaited; the font tween runs alongside it. Neither calls
    /// SetUpdate(true), so both follow scaled time.
    /// </summary>
    async UniTask PlayCountUpEffect()
    {
        backgroundImage.color = targetColor;
        currentCountText.fontSize = targetSize;
        currentCountText.DOFontSize(originalSize, duration)
            .SetEase(textEase);
        await backgroundImage
            .DOColor(originalColor, duration)
            .SetEase(ease)
            .AwaitCompletion();
    }
}
