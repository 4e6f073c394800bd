/*
 * Drives a social-feed screen of paged vertical scrollers built from Adventure Creator inventory
 * items. Start collects the items whose SNS id matches each entry in SNSid, fills one SmallList of
 * SNSData per scroller, runs a two-pass layout and leaves only the first page visible. As the
 * EnhancedScroller delegate, the class answers each scroller's requests for counts, sizes and cell
 * views by indexing _data with that scroller's identify number. Input moves the selection within
 * the current page and slides the horizontal strip between pages, and activating a selected talk
 * post runs a matching Interaction or the SNSRandom fallback. Toggled search tags are matched
 * against the tag lists of hidden scrollers, and a match becomes a new page recorded in
 * _mappingSearchPageIndex.
 */
using System.Collections.Generic;
using System.Linq;
using AC;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using System;
using Debug = UnityEngine.Debug;
using TigerForge;

public class SNSManager : MonoBehaviour, IEnhancedScrollerDelegate
{
    /// <summary>
    /// Indexes into each inventory item's property list, read through GetProperty.
    /// </summary>
    private const int PropText = 0;
    private const int PropQuestId = 2;
    private const int PropUniqueId = 2;
    private const int PropPostIndex = 5;
    private const int PropQuestEnable = 11;
    private const int PropIsReply = 12;
    private const int PropSnsId = 14;
    private const int PropPhoto = 15;
    private const int PropIsTalk = 21;
    private const int PropIsSearchKey = 22;

    [SerializeField] private int QuestID;
    /// <summary>
    /// SNS id for each thread: entry t selects the posts that go into scroller t and _data[t].
    /// </summary>
    [SerializeField] private List<int> SNSid = new List<int>();
    /// <summary>
    /// Number of scrollers that Start fills and that SelectedReload walks; SNSid and scroller need
    /// at least this many entries.
    /// </summary>
    [SerializeField] private int thread_num;

    [SerializeField] private Cutscene onStart2;

    [SerializeField] private Button btnBack;
    [SerializeField] private ActionListAsset back_ac;

    [SerializeField] private GameObject snsContainer;

    /// <summary>
    /// Fallback object whose Interaction runs when no post-specific Interaction is found.
    /// </summary>
    private GameObject snsRandom;

    private float pos_x;

    [SerializeField] private Button btnUp;
    [SerializeField] private Button btnDown;

    [SerializeField] private List<EnhancedScroller> scroller = new List<EnhancedScroller>();
    /// <summary>
    /// One post list per scroller, in the same order as scroller, so a scroller's identify number
    /// is also its index here.
    /// </summary>
    private List<SmallList<SNSData>> _data = new List<SmallList<SNSData>>();    
    /// <summary>
    /// Selected row per scroller, parallel to _data, starting at 0 for each.
    /// </summary>
    private List<int> _selectedIndex = new List<int>();

    [SerializeField] private EnhancedScrollerCellView snsCellViewPrefab;
    [SerializeField] private EnhancedScrollerCellView snsReplyViewPrehab;

    [SerializeField] private RectTransform horizontalScroller;
    /// <summary>
    /// Half the width of one page, so a shift of twice this value moves the strip by one page.
    /// </summary>
    private float horizontalScrollWidth;
    /// <summary>
    /// One-based number of the page in view; page n shows scroller _mappingSearchPageIndex[n - 1].
    /// </summary>
    private int horizontalPage = 1;

    [SerializeField] private CanvasGroup searchPanel;
    private bool isSearchWindow;
    /// <summary>
    /// True while a page slide is tweening; every input handler ignores presses until the tween
    /// completes.
    /// </summary>
    private bool isWindowEffecting;
    [SerializeField] private Button btnCloseSearch;
    [SerializeField] private Button btnSearchWindow;
    [SerializeField] private Button btnSearchStart;
    [SerializeField] private Transform search_tags;
    private List<Toggle> search_tag_buttons = new List<Toggle>();
    private int search_tag_button_num;
    [SerializeField] private TMPro.TextMeshProUGUI searchText;
    private string oldText;
    /// <summary>
    /// Inventory ids of the toggled tags, in the order they were switched on, with no duplicates.
    /// </summary>
    private List<int> search_tag_ids = new List<int>();
    [SerializeField] private Image imageLoading;
    [SerializeField] private TMPro.TextMeshProUGUI search_msg;
    /// <summary>
    /// Maps page number minus one to a scroller index; Start adds 0 for the first page, and each
    /// successful search appends one more entry.
    /// </summary>
    private List<int> _mappingSearchPageIndex = new List<int>();    

    /// <summary>
    /// questMax counts every defined quest item, while questNow counts only those the player holds,
    /// giving a text such as "2/5".
    /// </summary>
    private int questMax = 0;
    private int questNow = 0;
    [SerializeField] private TMPro.TextMeshProUGUI questSin;

    async void Start()
    {
        Debug.Log("SNSManager Start");
        // Switches the Rewired input map so that the menu buttons used below are read.
        ACInputRewired.instance.ChangeMap("Menu");

        InitSearchTags();
        SearchTagsKey();

        // Unsubscribed in OnDestroy so that the static event stops calling into a destroyed
        // object.
        EventManager.OnInventoryAdd += OnInventoryAdd;

        // Counts enabled quest entries across all defined items, not only those held, to get the
        // quest total.
        foreach(InvItem i in KickStarter.inventoryManager.items)
        {
            if(i.GetProperty(PropQuestId).IntegerValue == QuestID && i.GetProperty(PropQuestEnable).BooleanValue )
            {
                questMax++;
            }
        }
        QuestCheck();

        // Up moves the selection one row toward the top of the current page and clamps at row 0,
        // so pressing Up on row 0 keeps it at 0.
        this.UpdateAsObservable()
            .Where(_ => KickStarter.playerInput.InputGetButtonDown("Up") || Input.GetKeyDown(KeyCode.UpArrow))
            .Where(_ => KickStarter.stateHandler.IsInGameplay())
            .Where(_ => isSearchWindow == false)
            .Where(_ => isWindowEffecting == false)
            .ThrottleFirst(TimeSpan.FromMilliseconds(300))
            .Subscribe(_ => {
                // Vertical input is ignored once horizontalPage has reached the number of active
                // children of the strip.
                if (horizontalPage >= ThreadCount())
                {
                    return;
                }
                var scrollerIndex = _mappingSearchPageIndex[horizontalPage - 1];
                _selectedIndex[scrollerIndex] = Mathf.Clamp(_selectedIndex[scrollerIndex] - 1, 0, _data[scrollerIndex].Count - 1);
                SelectedReload(horizontalPage);
            });

        this.UpdateAsObservable()
            .Where(_ => KickStarter.playerInput.InputGetButtonDown("Down") || Input.GetKeyDown(KeyCode.DownArrow))
            .Where(_ => KickStarter.stateHandler.IsInGameplay())
            .Where(_ => isSearchWindow == false)
            .Where(_ => isWindowEffecting == false)
            .ThrottleFirst(TimeSpan.FromMilliseconds(300))
            .Subscribe(_ => {
                if (horizontalPage >= ThreadCount())
                {
                    return;
                }
                var scrollerIndex = _mappingSearchPageIndex[horizontalPage - 1];
                // Down moves one row toward the end, clamped to the last index; with 4 posts, row
                // 3 stays at 3.
                _selectedIndex[scrollerIndex] = Mathf.Clamp(_selectedIndex[scrollerIndex] + 1, 0, _data[scrollerIndex].Count - 1);
                SelectedReload(horizontalPage);
            });

        //InteractionA
        this.UpdateAsObservable()
            .Where(_ => KickStarter.playerInput.InputGetButtonDown("InteractionA"))
            .Where(_ => KickStarter.stateHandler.IsInGameplay())
            .Where(_ => isSearchWindow == false)
            .Where(_ => isWindowEffecting == false)
            .ThrottleFirst(TimeSpan.FromMilliseconds(300))
            .Subscribe(a => {
                if (horizontalPage >= ThreadCount())
                {
                    return;
                }

                var scrollerIndex = _mappingSearchPageIndex[horizontalPage - 1];
                // Interacts with the first row flagged as selected; SelectedReload keeps exactly
                // one flag set per non-empty list.
                for (var i = 0; i < _data[scrollerIndex].Count; i++)
                {
                    if (_data[scrollerIndex][i].isSelected)
                    {
                        SNSInteraction(_data[scrollerIndex][i]);
                        break;
                    }
                }
            });

        // Right slides to the next page while one exists; its throttle is 800 ms, longer than the
        // 0.5 s tween.
        this.UpdateAsObservable()
            .Where(_ => KickStarter.playerInput.InputGetButtonDown("Right") || Input.GetKeyDown(KeyCode.RightArrow))
            .Where(_ => KickStarter.stateHandler.IsInGameplay())
            .Where(_ => isSearchWindow == false)
            .Where(_ => isWindowEffecting == false)
            .ThrottleFirst(TimeSpan.FromMilliseconds(800))
            .Subscribe(_ => {
                if (horizontalPage < ThreadCount())
                {
                    horizontalPage++;
                    isWindowEffecting = true;
                    // SetRelative makes the tween an offset: with a page width of 800,
                    // horizontalScrollWidth is 400 and the strip moves by -800, exactly one page.
                    horizontalScroller.GetComponent<RectTransform>().DOAnchorPosX(horizontalScrollWidth * -2, 0.5f).SetRelative().SetEase(Ease.OutQuad).OnComplete(() =>
                    {
                        isWindowEffecting = false;
                    });
                }
            });

        this.UpdateAsObservable()
            .Where(_ => KickStarter.playerInput.InputGetButtonDown("Left") || Input.GetKeyDown(KeyCode.LeftArrow))
            .Where(_ => KickStarter.stateHandler.IsInGameplay())
            .Where(_ => isSearchWindow == false)
            .Where(_ => isWindowEffecting == false)
            .ThrottleFirst(TimeSpan.FromMilliseconds(300))
            .Subscribe(_ => {
                // Left stops at page 1 and slides the strip back by one page width.
                if (horizontalPage > 1)
                {
                    horizontalPage--;
                    isWindowEffecting = true;
                    horizontalScroller.GetComponent<RectTransform>().DOAnchorPosX(horizontalScrollWidth * +2, 0.5f).SetRelative().SetEase(Ease.OutQuad).OnComplete(() =>
                    {
                        isWindowEffecting = false;
                    });
                }
            });

        // 検索ウインドウ関連
        btnCloseSearch.OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromMilliseconds(300))
            .Subscribe(x =>
            {
                SearchOff();
            });

        btnSearchWindow.OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromMilliseconds(300))
            .Subscribe(x =>
            {
                SearchProc();
            });

        btnSearchStart.OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromMilliseconds(300))
            .Subscribe(x =>
            {
            });

        // Page 1 always shows scroller 0.
        _mappingSearchPageIndex.Add(0);

        snsRandom = UtilGameObject.Find<GameObject>("SNSRandom");

        var scrollerNumber = 0;
        // Wires each scroller to this delegate and numbers it, so that GetNumberOfCells,
        // GetCellViewSize and GetCellView can find its list by identify.
        foreach (EnhancedScroller go in scroller) 
        {
            go.Delegate = this;
            // Refreshes cell views when they are recycled or change visibility so that they redraw
            // from their current data.
            go.cellViewWillRecycle = (EnhancedScrollerCellView view) =>
            {
                view.RefreshCellView();
            };
            go.cellViewVisibilityChanged = (EnhancedScrollerCellView cellView) =>
            {
                cellView.RefreshCellView();
            };
            // Each scroller starts transparent; PanelStart fades in scroller 0 and SearchProc
            // fades in a revealed result page.
            go.GetComponent<CanvasGroup>().alpha = 0;

            go.identify = scrollerNumber;

            // Hides the header that shows a result page's search text until SearchProc fills it
            // in.
            go.GetComponent<ValueTextMeshProUGUIProperty>().value.transform.parent.gameObject.SetActive(false);

            _data.Add(new SmallList<SNSData>());
            _selectedIndex.Add(0);

            scrollerNumber++;
        }
        btnUp.GetComponent<CanvasGroup>().alpha = 0;
        btnDown.GetComponent<CanvasGroup>().alpha = 0;

        await UniTask.Delay(TimeSpan.FromMilliseconds(300));

        int index;
        index = 0;

        // Builds thread t from the items sorted by post index; index counts only matching items,
        // so the row equal to _selectedIndex[t], initially 0, starts selected.
        for (var t = 0; t < thread_num; t++)
        {
            index = 0;
            foreach (var invItem in KickStarter.inventoryManager.items.OrderBy(x => x.GetProperty(PropPostIndex).IntegerValue))
            {
                
                // Keeps only items whose value at property index 2 is at least 999 and whose SNS
                // id equals this thread's id.
                if(invItem.GetProperty(PropUniqueId).IntegerValue >= 999 && invItem.GetProperty(PropSnsId).IntegerValue == SNSid[t]){
                    string someText = invItem.GetProperty(PropText).TextValue;
                    // cellSize starts at 0; ResizeScroller then reloads with _calculateLayout set,
                    // and GetCellView passes that flag to each cell view's SetData.
                    int size = 0;
                    Sprite photo = null;
                    if (invItem.GetProperty(PropPhoto).GameObjectValue != null 
                    && invItem.GetProperty(PropPhoto).GameObjectValue.GetComponent<Image>()) 
                    {
                        photo = invItem.GetProperty(PropPhoto).GameObjectValue.GetComponent<Image>().sprite;
                    }
                    // Reply posts become ReplyData with an empty name and are later drawn with the
                    // reply prefab; other posts take the item's altLabel as the name.
                    if (invItem.GetProperty(PropIsReply).IntegerValue == 1) 
                    {
                        _data[t].Add(new ReplyData
                            {
                                invId = invItem.id,
                                isSelected = index == _selectedIndex[t],
                                cellSize = size,
                                someText = someText,
                                isReply = invItem.GetProperty(PropIsReply).IntegerValue == 1,
                                title = invItem.label,
                                name = "",
                                photo = photo,
                                isTalk = invItem.GetProperty(PropIsTalk).IntegerValue == 1
                            }
                        );
                    } 
                    else 
                    {
                        _data[t].Add(new SNSData
                            {
                                invId = invItem.id,
                                isSelected = index == _selectedIndex[t],
                                cellSize = size,
                                someText = someText,
                                isReply = invItem.GetProperty(PropIsReply).IntegerValue == 1,
                                title = invItem.label,
                                name = invItem.altLabel,
                                photo = photo,
                                isTalk = invItem.GetProperty(PropIsTalk).IntegerValue == 1
                            }
                        );
                    }          
                    index++;
                }
                
            }
        }

        // Lays out all scrollers, then waits before refreshing the visible cells.
        ResizeScroller();
        await UniTask.Delay(TimeSpan.FromMilliseconds(300));
        foreach (EnhancedScroller scroller in scroller) 
        {
            scroller.RefreshActiveCellViews();
        }
        // Scrollers 1 and up are hidden pages that serve as search results, so at first
        // ThreadCount counts only the first page plus any other active children.
        for (var j = 1; j < thread_num; j++)
        {
            scroller[j].transform.parent.gameObject.SetActive(false);
        }
        // With a child width of 800, horizontalScrollWidth becomes 400 and the strip starts at x
        // 400.
        if (horizontalScroller.transform.childCount > 1) {
            horizontalScrollWidth = horizontalScroller.transform.GetChild(0).GetComponent<RectTransform>().rect.width / 2;
            horizontalScroller.GetComponent<RectTransform>().anchoredPosition = new Vector2(horizontalScrollWidth, 0);
        }
        // Waits one frame after the layout before starting the intro cutscene.
        await UniTask.DelayFrame(1);
        onStart2.Interact();
    }

    void OnDestroy()
    {
        EventManager.OnInventoryAdd -= OnInventoryAdd;
    }

    private void SearchOn()
    {
        // The flag is set before the fade, so that navigation stops at once, but clicks are
        // enabled only after the panel is fully shown.
        isSearchWindow = true;
        searchPanel.DOFade(1, 0.3f).OnComplete(() => {
            searchPanel.interactable = true;
            searchPanel.blocksRaycasts = true;
        });
    }

    private void SearchOff()
    {
        // The reverse of SearchOn: clicks stop at once, while navigation resumes only after the
        // fade-out completes.
        searchPanel.interactable = false;
        searchPanel.blocksRaycasts = false;
        searchPanel.DOFade(0, 0.3f).OnComplete(() => {
            isSearchWindow = false;
        });
    }

    private async void SearchProc()
    {
        // Shows a loading image instead of the search button during a fixed one-second wait.
        btnSearchWindow.gameObject.SetActive(false);
        imageLoading.gameObject.SetActive(true);

        await UniTask.Delay(TimeSpan.FromMilliseconds(1000));

        bool isScrollerExist = false;
        var scrIdx = 0;
        
        // Looks for a hidden result scroller whose tag list holds the same ids as the selected
        // tags; both are sorted before comparing, so the order in which tags were picked does not
        // matter.
        for (var bs = 1; bs < thread_num; bs++)
        {
            if(scroller[bs].transform.parent.gameObject.activeSelf == false){
                Debug.Log(scroller[bs].GetComponent<ValueListIntProperty>().values.OrderBy(a => a).ToString());
                Debug.Log(search_tag_ids.OrderBy(a => a).ToString());
                if (scroller[bs].GetComponent<ValueListIntProperty>().values.OrderBy(a => a).SequenceEqual(search_tag_ids.OrderBy(a => a)))
                {
                    isScrollerExist = true;
                    scrIdx = bs;
                    break;
                }
            }
        }
        
        // With no match, a message is shown for 1.5 s and the button and loading image are
        // restored without adding a page.
        if(isScrollerExist == false){
            search_msg.GetComponent<Febucci.UI.TextAnimatorPlayer>().ShowText("検索結果が多すぎるため結果を表示できません。");
            await UniTask.Delay(TimeSpan.FromMilliseconds(1500));
            btnSearchWindow.gameObject.SetActive(true);
            imageLoading.gameObject.SetActive(false);
            search_msg.text = "";
            return;
        }    

        var txt = SearchTagString();

        // The new page's mapping entry is appended at the position that equals the current active
        // count.
        _mappingSearchPageIndex.Add(scrIdx);
        // Counted before the page is activated, so with two active children _now_count is 2 and
        // the page is moved to sibling index 1.
        var _now_count = ThreadCount();

        scroller[scrIdx].transform.parent.gameObject.transform.SetSiblingIndex(_now_count - 1);

        scroller[scrIdx].transform.parent.gameObject.SetActive(true);
        scroller[scrIdx].ReloadData();

        SearchOff();

        await UniTask.DelayFrame(1);
        // Jumps the strip one page past its target and then slides back; with _now_count 2 and
        // horizontalScrollWidth 400 it moves from x -800 to 0.
        horizontalScroller.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1 * _now_count * horizontalScrollWidth, 0);
        await UniTask.DelayFrame(1);
        horizontalScroller.GetComponent<RectTransform>().DOAnchorPosX(horizontalScrollWidth * 2, 0.5f).SetRelative().SetEase(Ease.OutQuad).OnComplete(() =>
        {
            // After the scroller fades in, its header shows the tag text that was captured before
            // SearchOff.
            scroller[scrIdx].GetComponent<CanvasGroup>().DOFade(1, 0.3f).OnComplete(() => {
                var valueTextProperty = scroller[scrIdx].GetComponent<ValueTextMeshProUGUIProperty>();
                valueTextProperty.value.transform.parent.gameObject.SetActive(true);
                valueTextProperty.value.text = txt;
                btnSearchWindow.gameObject.SetActive(true);
                imageLoading.gameObject.SetActive(false);
                // With three active children this sets page 2, which reads
                // _mappingSearchPageIndex[1], the entry just appended.
                horizontalPage = ThreadCount() - 1;
                Debug.Log("horizontalPage = " + horizontalPage);
            });
        });
    }

    /// <summary>
    /// Counts the active children of the strip; this count is the number of pages and bounds
    /// horizontalPage.
    /// </summary>
    private int ThreadCount(){
        int _num = 0;
        foreach (Transform _child in horizontalScroller.transform)
        {
            if(_child.gameObject.activeSelf){
                _num++;
            }
        }
        return _num;
    }

    /// <summary>
    /// Page 0 reloads every scroller; any other page reloads only the scroller mapped to it.
    /// </summary>
    private void SelectedReload(int page = 0)
    {
        for (var j = 0; j < thread_num; j++)
        {
            if (page == 0 || j == _mappingSearchPageIndex[page - 1])
            {
                for (var i = 0; i < _data[j].Count; i++)
                {
                    // Sets the selection flags from _selectedIndex, so the previously selected row
                    // loses its flag.
                    _data[j][i].isSelected = i == _selectedIndex[j];
                }

                scroller[j].RefreshActiveCellViews();

                // When the selected row reaches the last visible cell, the scroller tweens to
                // place it at the middle of the view (offset 0.5); when it reaches the first
                // visible cell, it aligns the row with the top (offset 0).
                if (_selectedIndex[j] >= scroller[j].EndCellViewIndex)
                {
                    var jumpidx = j;
                    scroller[j].JumpToDataIndex(_selectedIndex[j], 0.5f, 0.5f, false, EnhancedScroller.TweenType.linear, 0.3f, () =>
                    {
                        scroller[jumpidx].RefreshActiveCellViews();
                    }, EnhancedScroller.LoopJumpDirectionEnum.Closest, false);
                }
                else if (_selectedIndex[j] <= scroller[j].StartCellViewIndex)
                {
                    var jumpidx = j;
                    scroller[j].JumpToDataIndex(_selectedIndex[j], 0f, 0f, false, EnhancedScroller.TweenType.linear, 0.3f, () =>
                    {
                        scroller[jumpidx].RefreshActiveCellViews();
                    }, EnhancedScroller.LoopJumpDirectionEnum.Closest, false);
                }
            }            
        }
    }

    public void PanelStart() 
    {
        // SetUpdate(true) runs the fade on unscaled time, so it still plays if the time scale is
        // 0.
        scroller[0].GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetUpdate(true);
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        // Each scroller's identify, set in Start, picks its list.
        return _data[scroller.identify].Count;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return _data[scroller.identify][dataIndex].cellSize;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        SNSCellView cellView;
        if (_data[scroller.identify][dataIndex].isReply)
        {
            // Reply rows come from the reply prefab cast to SNSReplyRight; other rows come from
            // the post prefab.
            cellView = scroller.GetCellView(snsReplyViewPrehab) as SNSReplyRight;
            cellView.name = "[ReplyRight] " + (_data[scroller.identify][dataIndex] as ReplyData).title;
        }
        else
        {
            cellView = scroller.GetCellView(snsCellViewPrefab) as SNSCellView;
            cellView.name = "[Tweet] " + _data[scroller.identify][dataIndex].title;
        }

        cellView.SetData(_data[scroller.identify][dataIndex], _calculateLayout);

        // The click subscription ends when the cell view is disabled on recycling, and it is also
        // bound to the button's lifetime.
        cellView.btn.OnClickAsObservable()
            .TakeUntilDisable(cellView)
            .Select(x => scroller.identify)
            .Subscribe(idx =>
            {
                // Reads cellView.dataIndex at click time, so a reused view reports the row it is
                // currently showing.
                var data = _data[idx][cellView.dataIndex];
                // データ選択済みならばSC本編へイベント発行
                if (data.isSelected)
                {
                    SNSInteraction(data);
                }
                else // このデータを選択状態にし、そのセルを再描画、グループ内一つ前に選択していたセルを再描画
                {
                    _selectedIndex[idx] = cellView.dataIndex;
                    // Turns the scroller index back into a page number: scroller 0 on page 1 gives
                    // IndexOf 0 + 1 = 1; an index with no page gives -1 + 1 = 0, which reloads all
                    // scrollers.
                    SelectedReload(_mappingSearchPageIndex.IndexOf(idx) + 1);
                }
            }).AddTo(cellView.btn);   

        return cellView;
    }

    public void SNSInteraction(SNSData data)
    {
        // Only posts marked as talk posts start an interaction.
        if(data.isTalk == false)
        {
            return ;
        }
        // The post item is put into the player's inventory the first time it is used.
        if(KickStarter.runtimeInventory.GetCount(data.invId) == 0)
        {
            KickStarter.runtimeInventory.Add(data.invId);
        }
        try{
            Debug.Log("Interaction: " + data.title);
            // Looks under snsContainer for an object named after the post title; a missing object
            // or any exception falls back to the SNSRandom interaction.
            var inter = UtilGameObject.Find<GameObject>("Interaction: " + data.title, true, snsContainer.transform);
            if(inter != null){
                inter.GetComponent<Interaction>().Interact();
            }else{
                snsRandom.GetComponent<Interaction>().Interact();
            }
        }catch(System.Exception){
            snsRandom.GetComponent<Interaction>().Interact();
        }
    }

    /// <summary>
    /// Two reloads per scroller: first with a height of float.MaxValue and _calculateLayout true,
    /// so that all rows fall inside the view and each cell view gets the layout flag, then at the
    /// original size with the flag cleared.
    /// </summary>
    private void ResizeScroller()
    {
        foreach (var scroller in scroller) 
        {
            var rt = scroller.GetComponent<RectTransform>();
            var before = rt.sizeDelta;
            rt.sizeDelta = new Vector2(before.x, float.MaxValue);
            _calculateLayout = true;
            scroller.ReloadData();
            rt.sizeDelta = before;
            _calculateLayout = false;
            scroller.ReloadData();
        }
    }    

    private void InitSearchTags()
    {
        // Keeps the placeholder text so that SearchTagReset can restore it.
        oldText = searchText.text;
        foreach (Transform tagButton in search_tags)
        {
            var btn = tagButton.GetComponent<Toggle>();
            search_tag_buttons.Add(btn);
            // Turned off before the subscription is added, so this reset does not go through
            // SearchTagSet.
            btn.isOn = false;
            btn.OnValueChangedAsObservable()
                .Select(x => btn)
                .Subscribe(
                    toggle =>
                    {
                        // Each toggle holds the inventory id of the tag it shows in a
                        // ValueIntegerProperty, which SearchTagsKey fills in.
                        var invId = toggle.GetComponent<ValueIntegerProperty>().value;
                        var isOn = toggle.isOn;
                        SearchTagSet(invId, isOn);
                    }
            );
        }
    }

    /// <summary>
    /// Assigns search-key items held with a count of exactly 1 to the toggles in order and hides
    /// the unused toggles; there must be at least as many toggles as such items.
    /// </summary>
    private void SearchTagsKey()
    {
        search_tag_button_num = 0;
        foreach(var invItem in KickStarter.runtimeInventory.localItems)
        {
            if(invItem.GetProperty(PropIsSearchKey).BooleanValue == true && invItem.count == 1)
            {
                var tagButton = search_tag_buttons[search_tag_button_num];
                tagButton.gameObject.SetActive(true);
                tagButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = invItem.altLabel;
                tagButton.GetComponent<ValueIntegerProperty>().value = invItem.id;
                search_tag_button_num++;
            }
        }
        for (int i = search_tag_button_num; i < search_tag_buttons.Count; i++)
        {
            search_tag_buttons[i].gameObject.SetActive(false);
        }
    }

    private void SearchTagSet(int invId, bool isOn)
    {
        // Treats search_tag_ids as a set that keeps selection order, then rebuilds the displayed
        // query.
        if(isOn == true){
            if(search_tag_ids.Contains(invId) == false){
                search_tag_ids.Add(invId);
            }
        }else{
            if(search_tag_ids.Contains(invId) == true){
                search_tag_ids.Remove(invId);
            }
        }
        searchText.text = SearchTagString();
    }

    private void SearchTagReset()
    {
        foreach (Toggle tagButton in search_tag_buttons)
        {
            // Switching a toggle off fires its handler, which removes its id and rewrites the text
            // before the placeholder is restored.
            tagButton.isOn = false;
        }
        searchText.text = oldText;
        search_tag_ids.Clear();
    }

    /// <summary>
    /// Joins the selected tags' altLabels with single spaces in selection order, so labels "A" and
    /// "B" give "A B"; no tags give an empty string.
    /// </summary>
    private string SearchTagString()
    {
        var txt = "";
        foreach(var id in search_tag_ids)
        {
            var invItem = KickStarter.inventoryManager.GetItem(id);
            if(txt != "")
            {
                txt += " ";
            }
            txt += invItem.altLabel;
        }
        return txt;
    }    

    /// <summary>
    /// Counts enabled quest items held with a count above zero, and shows them against the total
    /// from Start.
    /// </summary>
    private void QuestCheck()
    {
        questNow = 0;
        foreach(InvItem i in KickStarter.runtimeInventory.localItems)
        {
            if(i.GetProperty(PropQuestId).IntegerValue == QuestID 
                && i.GetProperty(PropQuestEnable).BooleanValue == true
                && i.count > 0)
            {
                questNow++;
            }
        }
        questSin.text = questNow.ToString() + "/" + questMax.ToString();
    }

    /// <summary>
    /// A newly added item can be a new search key or a quest item, so both displays are rebuilt.
    /// </summary>
    private void OnInventoryAdd(InvItem invItem, int amount)
    {
        SearchTagsKey();
        QuestCheck();
    }

    /// <summary>
    /// True only during ResizeScroller's first reload; GetCellView passes it to each cell view's
    /// SetData.
    /// </summary>
    bool _calculateLayout;
}
