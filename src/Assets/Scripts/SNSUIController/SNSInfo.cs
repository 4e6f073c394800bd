/*
 * Builds and animates a list of hint cells for the inventory items tied to one SNS id. ShowInfo
 * spawns a cell per matching item and parks it off-screen to the left. TimelineShow later slides
 * unrevealed cells to x = 0 when their timeline model has time left, then reorders the revealed
 * cells by item id. OnInventoryAdd removes the first cell whose item was just added, by sliding it
 * out, greying it and then destroying it. Start must run before TimelineShow, because it looks up
 * the item-to-SNS mapping that TimelineShow reads.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SNSInfo : MonoBehaviour
{
    /// <summary>
    /// Cached as an int so it can be compared directly with Options.GetLanguage().
    /// </summary>
    private const int ArabicLanguageIndex = (int)LocalizeLanguage.Arabic;

    public GameObject cell;
    public SNSUIController snsUIController;
    /// <summary>
    /// Assigned in Start; TimelineShow reads its snsInvIDs to map a cell's item id to an SNS id.
    /// </summary>
    DocResearchItems docResearchItems;
    private void Start()
    {
        GameObject go = UtilGameObject.Find<GameObject>("_SetGeometry/SNS/_Logic");
        docResearchItems = go.GetComponent<DocResearchItems>();

        // The handler is added here and removed in OnDestroy, so it only runs while this object
        // exists.
        EventManager.OnInventoryAdd += OnInventoryAdd;
    }

    void OnDestroy()
    {
        EventManager.OnInventoryAdd -= OnInventoryAdd;
    }

    /// <summary>
    /// Scans the child cells in order, skips children without an SNSInfoCell, and animates only the
    /// first cell whose item id matches because of the break.
    /// </summary>
    public void OnInventoryAdd(InvItem invItem, int amount)
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<SNSInfoCell>())
            {
                SNSInfoCell script = child.GetComponent<SNSInfoCell>();

                if (script.item.id == invItem.id)
                {
                    Sequence sequence = DOTween.Sequence();

                    Vector2 cellSize = script.GetComponent<RectTransform>().sizeDelta;
                    // The cell moves to x = -width, which is the same spot where ShowInfo parks
                    // new cells; a 400-wide cell ends at x = -400 after 0.3s.
                    sequence.Append(script.GetComponent<RectTransform>().DOAnchorPosX(cellSize.x * -1, 0.3f));
                    sequence.Join(script.GetComponent<Image>().DOColor(Color.gray, 0.3f));

                    // Captured in a local so the completion callback destroys this particular
                    // child.
                    GameObject go = child.gameObject;
                    sequence.OnComplete(() =>
                    {
                        Destroy(go);
                    });

                    // The tween is linked to the child, so DOTween kills it if the child is
                    // destroyed first.
                    sequence.SetLink(child.gameObject);
                    break;
                }
            }
        }
    }

    //정보 보여주기
    public void ShowInfo(int snsID)
    {
        // Keeps items whose "ObjectiveID" equals snsID and whose "viewBadge" is true, sorted by
        // ascending "memoid". ToList runs the query once; if nothing matches, no cells are
        // created.
        IEnumerable<InvItem> items = KickStarter.inventoryManager.items
            .Where(x => x.GetProperty("ObjectiveID").IntegerValue == snsID)
            .Where(x => x.GetProperty("viewBadge").BooleanValue)
            .OrderBy(x => x.GetProperty("memoid").IntegerValue)
            .ToList();

        foreach (InvItem item in items)
        {
            GameObject obj = Instantiate(cell, transform);
            var infoCell = obj.GetComponent<SNSInfoCell>();
            // Gets the "hint" text translated into the current language.
            var hintData = KickStarter.runtimeLanguages.GetTranslation(item.GetProperty("hint").TextValue,
                item.GetProperty("hint").textValLineID, Options.GetLanguage(),
                AC_TextType.InventoryItemProperty);

            // Arabic text goes into the separate textAR label, and only one of the two labels is
            // left active.
            if (Options.GetLanguage() == ArabicLanguageIndex)
            {
                infoCell.text.gameObject.SetActive(false);
                infoCell.textAR.gameObject.SetActive(true);
                infoCell.textAR.text = hintData;
            }
            else
            {
                infoCell.textAR.gameObject.SetActive(false);
                infoCell.text.gameObject.SetActive(true);
                infoCell.text.text = hintData;
            }

            infoCell.item = item;

            // The cell starts one width to the left (for example x = -400 for a 400-wide cell) and
            // stays there, with isViewd false, until TimelineShow reveals it.
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                obj.GetComponent<RectTransform>().sizeDelta.x * -1, 0);
        }
    }

    public void TimelineShow()
    {
        // The nth revealed cell is delayed by n × 0.1s, so the third one starts moving after 0.2s.
        var modelInterval = 0.1f;
        var modelNumber = 0;
        var visibleCells = new List<Transform>();

        foreach (Transform child in transform)
        {
            if (child.GetComponent<SNSInfoCell>())
            {
                SNSInfoCell script = child.GetComponent<SNSInfoCell>();

                // Cells that are already revealed are skipped, so repeated calls only animate
                // newly eligible cells.
                if (!script.isViewd)
                {
                    // First throws if no snsInvIDs entry has this item id.
                    int i = docResearchItems.snsInvIDs.Where(x => x.invID == script.item.id).Select(x => x.snsID)
                        .First();

                    if (snsUIController.TabScroller.CheckTimelineModel(i)) //타겟의 남은 시간이 있는지 체크
                    {
                        // A cell is marked as viewed only when the check passes; cells that fail
                        // stay off-screen and are checked again on the next call.
                        script.isViewd = true;
                        visibleCells.Add(child);

                        child.GetComponent<RectTransform>().DOAnchorPosX(0, 0.3f).SetDelay(modelNumber * modelInterval).SetLink(child.gameObject);
                        modelNumber++;
                    }
                }
            }

        }

        SortVisibleCells(visibleCells);
    }

    /// <summary>
    /// Moves the revealed cells to sibling indices 0..n-1 in item-id order, ahead of the other
    /// children; revealed ids 7 and 3 end up as 3 at index 0 and 7 at index 1.
    /// </summary>
    private void SortVisibleCells(List<Transform> visibleCells)
    {
        visibleCells = visibleCells.OrderBy(cell => cell.GetComponent<SNSInfoCell>().item.id).ToList();
        for (int i = 0; i < visibleCells.Count; i++)
        {
            visibleCells[i].SetSiblingIndex(i);
        }
    }
}
