/*
 * Runs an SNS search scene: Start switches input to the "Menu" map, builds the initial timelines
 * through the UI controller, counts this quest's evidence items, waits 300 ms, and then either
 * plays the start cutscene or shows the initial timelines directly. questMax counts every defined
 * item whose property 2 equals QuestID and whose property 11 is true, and questNow counts the same
 * items among held ones with count above zero. questNow is recounted on every inventory add. The
 * UI calls SNSPostInteraction and SearchProcess, and the search walks searchDatas in order before
 * asking the UI to jump to the matching timeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
public class SNSSceneManager : MonoBehaviour
{
    [SerializeField]
    private int QuestID;

    [SerializeField]
    private List<int> initialSNSIds;

    [SerializeField]
    private List<SNSSearchData> searchDatas;

    [SerializeField]
    private SNSUIController snsUI;

    [SerializeField]
    private GameObject snsInteractionContainer;

    [SerializeField]
    private Interaction snsRandomInteraction;

    [SerializeField]
    private Cutscene startEventCutscene;

    private int questNow = 0;
    private int questMax = 0;

    private bool isOnEnterGameState = false;

    public int GetQuestID => QuestID;

    async UniTask Start()
    {
        ACInputRewired.instance.ChangeMap("Menu");

        //特定SNS関連
        isOnEnterGameState = false;
        // Removed again in OnDestroy, so a destroyed scene stops recounting evidence.
        EventManager.OnInventoryAdd += OnInventoryAdd;

        snsUI.Manager = this;

        CreateInitialTimelines();

        // インベントリの全特定の証拠をチェックして、QuestMaxを更新
        QuestMaxCheck();
        QuestNowCheck();

        // Short pause before the cutscene or the timeline animation starts.
        await UniTask.Delay(TimeSpan.FromMilliseconds(300));

        StartEventCutsceneInteraction();
    }

    void OnDestroy()
    {
        EventManager.OnInventoryAdd -= OnInventoryAdd;

        // The flag is true only while the cutscene handler is still attached, so it is removed at
        // most once.
        if (isOnEnterGameState)
        {
            EventManager.OnEnterGameState -= StartEventCutsceneCompleteSeek;
        }
    }

    void CreateInitialTimelines()
    {
        snsUI.CreateInitialTimelines(initialSNSIds);
    }

    void OnInventoryAdd(InvItem invItem, int amount)
    {
        QuestNowCheck();
    }

    void QuestNowCheck(bool updateView = true)
    {
        // Recounted from zero on each call, so repeated inventory events never inflate the total.
        questNow = 0;

        foreach (var x in KickStarter.runtimeInventory.localItems)
        {
            // Example: if five defined items match this quest and the player holds three of them,
            // the view shows 3 of 5.
            if (
                x.GetProperty(2).IntegerValue == QuestID
                && x.GetProperty(11).BooleanValue
                && x.count > 0
            )
            {
                questNow++;
            }
        }

        if (updateView)
        {
            snsUI.SetEvidenceView(questNow, questMax);
        }
    }

    void QuestMaxCheck(bool updateView = false)
    {
        questMax = 0;

        foreach (var item in KickStarter.inventoryManager.items)
        {
            // 全特定の証拠
            if (item.GetProperty(2).IntegerValue == QuestID && item.GetProperty(11).BooleanValue)
            {
                questMax++;
            }
        }

        if (updateView)
        {
            snsUI.SetEvidenceView(questNow, questMax);
        }
    }

    public void StartEventCutsceneInteraction()
    {
        if (startEventCutscene != null)
        {
            // Subscribed before Interact, so the return to the Normal state at the end of the
            // cutscene is not missed.
            EventManager.OnEnterGameState += StartEventCutsceneCompleteSeek;

            isOnEnterGameState = true;

            startEventCutscene.Interact();
        }
        else
        {
            snsUI.PlayInitialTimelineShowAnimation();
        }
    }

    // on complete event cutscene, play initial timeline animation
    void StartEventCutsceneCompleteSeek(GameState gameState)
    {
        // Other states are ignored; the handler stays attached until the first Normal state and
        // then detaches itself.
        if (gameState == GameState.Normal)
        {
            EventManager.OnEnterGameState -= StartEventCutsceneCompleteSeek;

            isOnEnterGameState = false;

            snsUI.PlayInitialTimelineShowAnimation();
        }
    }

    #region SNS INTERACTION / SEARCH API

    public void SNSPostInteraction(InvItem postItem, string afterfix)
    {
        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSPostOnClick");

        // Adds one copy only when none is held, so clicking the same post again does not stack
        // copies.
        if (KickStarter.runtimeInventory.GetCount(postItem.id) == 0)
        {
            KickStarter.runtimeInventory.Add(postItem.id, 1, false, -1, false);
        }

        try
        {
            // Looks for a child named "Interaction: " plus the item label and the suffix under the
            // container; when none is found or the lookup throws, the random interaction runs
            // instead.
            var jumpTarget = UtilGameObject.Find<GameObject>(
                "Interaction: " + postItem.label + afterfix,
                true,
                snsInteractionContainer.transform
            );

            if (jumpTarget != null)
            {
                var jumpTargetInteraction = jumpTarget.GetComponent<Interaction>();

                jumpTargetInteraction.Interact();
            }
            else
            {
                snsRandomInteraction.Interact();
            }
        }
        catch (Exception e)
        {
            snsRandomInteraction.Interact();
        }
    }

    public SNSSearchResult SearchProcess(List<InvItem> searchWordItems)
    {
        // An empty word list fails at once without checking any search data.
        if (searchWordItems.Count <= 0)
        {
            return SNSSearchResult.FailedNoResult;
        }

        SNSSearchData hitSearchData = null;
        bool isOnFailedResultOver = false;

        // The first entry that gives Success or Duplicated wins. A FailedResultOver is only
        // remembered and the loop continues, so a later exact match still takes priority.
        foreach (var item in searchDatas)
        {
            var searchRes = item.CheckSearchHit(searchWordItems);

            if (
                searchRes == SNSSearchResult.Success
                || searchRes == SNSSearchResult.Duplicated
            )
            {
                hitSearchData = item;
                break;
            }
            else if (searchRes == SNSSearchResult.FailedResultOver)
            {
                isOnFailedResultOver = true;
            }
        }

        if (hitSearchData != null)
        {
            // Both branches jump to the timeline; the returned result only reports whether that
            // timeline was already on screen.
            if (!snsUI.CheckIsTimelineExist(hitSearchData.snsID))
            {
                snsUI
                    .JumpToSearchedTimeline(hitSearchData.snsID, searchWordItems)
                    .Forget();
                return SNSSearchResult.Success;
            }
            else
            {
                snsUI
                    .JumpToSearchedTimeline(hitSearchData.snsID, searchWordItems)
                    .Forget();

                return SNSSearchResult.Duplicated;
            }
        }
        else
        {
            if (isOnFailedResultOver)
            {
                return SNSSearchResult.FailedResultOver;
            }
            else
            {
                return SNSSearchResult.FailedNoResult;
            }
        }
    }

    #endregion

    /// <summary>
    /// SNS投稿IDと検索ワードのアイテムIDの組
    /// </summary>
    [System.Serializable]
    public class SNSSearchData
    {
        public int snsID;
        public List<int> searchTargetWordItemIds;

        // 検索ワードの一致チェック
        public SNSSearchResult CheckSearchHit(List<InvItem> searchWordItems)
        {
            // Both ID lists are sorted, so the order of the chosen words does not matter. Example
            // with target {3,7}: words [7,3] give Success, [3] or [3,7,7] give FailedResultOver,
            // and [3,9] gives FailedNoResult.
            var compItems = searchWordItems.Select(x => x.id).OrderBy(a => a);

            // 検索ワードが一致した場合
            if (searchTargetWordItemIds.OrderBy(a => a).SequenceEqual(compItems))
            {
                return SNSSearchResult.Success;
            }
            else
            {
                // 対象外の検索ワードが含まれる場合
                foreach (var item in compItems)
                {
                    if (!searchTargetWordItemIds.Contains(item))
                    {
                        return SNSSearchResult.FailedNoResult;
                    }
                }

                // 少し違う場合
                return SNSSearchResult.FailedResultOver;
            }
        }
    }
}
