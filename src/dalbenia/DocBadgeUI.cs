/*
 * Fades a count badge in or out through this object's CanvasGroup. It re-runs each time the
 * component is enabled and whenever AC.EventManager raises OnInventoryAdd. GetBadgeCount picks a
 * count from SelrotecCommonFunc based on the tab type.
 */
using TMPro;
using UnityEngine;

public class DocBadgeUI : MonoBehaviour
{
    [SerializeField] private TabType _tabType;
    [SerializeField] private GameObject _badgeUI;
    [SerializeField] private TextMeshProUGUI _badgeText;

    private CanvasGroup _canvasGroup;
    
    private void OnEnable()
    {
        // SetBadgeUI writes this CanvasGroup's alpha, so it must be fetched before that call.
        _canvasGroup = GetComponent<CanvasGroup>();
        AC.EventManager.OnInventoryAdd += OnInventoryAdd;
        SetBadgeUI();
    }
    
    private void OnDisable()
    {
        AC.EventManager.OnInventoryAdd -= OnInventoryAdd;
    }

    private void OnInventoryAdd(AC.InvItem invItem, int amount)
    {
        SetBadgeUI();
    }

    private void SetBadgeUI()
    {
        int count = 0;
        if (count > 0)
        {
            _canvasGroup.alpha = 1f;
            _badgeText.text = count.ToString();
        }
        else
        {
            // Alpha 0 hides the badge without deactivating it, so the last text stays set.
            _canvasGroup.alpha = 0;
        }
    }

    private int GetBadgeCount(TabType tabType)
    {
        var count = 0;
        // Any other tab value returns 0.
        switch (tabType)
        {
            case TabType.調査メモ:
                count = SelrotecCommonFunc.GetResearchBadgeCount();
                break;
            case TabType.人物相関図:
                count = SelrotecCommonFunc.GetPeopleBadgeCount();
                break;
        }

        return count;
    }

    private enum TabType
    {
        調査メモ,
        人物相関図
    }
}
