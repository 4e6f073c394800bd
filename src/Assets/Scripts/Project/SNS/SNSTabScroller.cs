/*
 * Drives a horizontal pager of timeline cells from a list of models, acting as the
 * EnhancedScroller's data delegate. Models are added by CreateInitialTimelines, AddTimeline or
 * AddTimelineEnd; each add reloads the scroller and, except the initial load, restores the
 * previous scroll position. JumpToTimeline takes the controller's transition lock and snaps to a
 * model's data index, and OnScrollerSnapped releases the lock once the snap lands. The snapped
 * cell becomes the selected index, which the arrow buttons, the accessors and CheckEndTimeline
 * read; -1 means nothing is selected. A model whose snsID is -1 is the end entry and is drawn as
 * an end button instead of a timeline.
 */
using AC;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using DG.Tweening;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Cysharp.Threading.Tasks;

public class SNSTabScroller : MonoBehaviour, IEnhancedScrollerDelegate
{
    [SerializeField] private EnhancedScroller enhancedScroller = default;
    [SerializeField] private Indicator indicator = default;
    [SerializeField] private SNSSelectButton selectButton = default;
    [SerializeField] private SNSTimelineView timelineViewPrefab = default;
    /// <summary>
    /// Positions in this list are the scroller's data indices, so an insert shifts every later cell
    /// by one.
    /// </summary>
    private List<SNSTimelineModel> timelineModels = new List<SNSTimelineModel>();
    /// <summary>
    /// Data index of the snapped cell, or -1 when none. SelectTimeline sets it, and
    /// DeselectTImelineSelecting clears it only when that cell view exists.
    /// </summary>
    [SerializeField] int currentSelectedTimelineIndex = -1;
    private SNSUIController controller;
    public SNSUIController Controller { set { controller = value; } }

    private Subject<Unit> onJumpedSearchedTimelineSubject = new Subject<Unit>();
    public System.IObservable<Unit> OnJumpedSearchedTimeline => onJumpedSearchedTimelineSubject;
    private Subject<Unit> onJumpedTimelineCompleteSubject = new Subject<Unit>();
    public System.IObservable<Unit> OnJumpedTimelineComplete => onJumpedTimelineCompleteSubject;

    /// <summary>
    /// Set by AddTimelineEnd and passed to ShowButtons on every snap.
    /// </summary>
    private bool endTimelineviewed;

    private void Awake()
    {
        // Must be assigned before any ReloadData so the scroller pulls its cells and counts from
        // this object.
        enhancedScroller.Delegate = this;

        enhancedScroller.scrollerScrollingChanged += OnScrollerScrollingChanged;
        enhancedScroller.scrollerSnapped += OnScrollerSnapped;

        this.UpdateAsObservable()
            .Subscribe(_ =>
            {
                // When the selection has been cleared and the scroller is at rest without
                // tweening, scrolling or velocity, a snap is forced so a cell gets selected again
                // and the buttons come back.
                if (currentSelectedTimelineIndex < 0 && !enhancedScroller.IsTweening && !enhancedScroller.IsScrolling)
                {
                    if (enhancedScroller.Velocity.magnitude <= 0)
                    {
                        enhancedScroller.Snap();
                    }
                }
            })
            .AddTo(this);

        // ThrottleFirst lets one frame through per 5 seconds, so each non-end model's burning
        // counter rises once every 5 seconds. Only cells that currently exist get their display
        // refreshed.
        this.UpdateAsObservable()
            .ThrottleFirst(System.TimeSpan.FromSeconds(5))
            .Subscribe(_ =>
            {
                for (int i = 0; i < timelineModels.Count; i++)
                {
                    if (timelineModels[i].snsID != -1)
                    {
                        timelineModels[i].AddBurningCounter();

                        var timelineCell = enhancedScroller.GetCellViewAtDataIndex(i) as SNSTimelineView;
                        if (timelineCell != null)
                        {
                            timelineCell.SetBurningCounterDisplay(timelineModels[i].burningCount);
                        }
                    }
                }
            })
            .AddTo(this);

        // Right arrow. The filter keeps index + 1 inside the list, and the index is copied first
        // because JumpToTimeline deselects and resets the field to -1.
        selectButton.RightButton
            .OnClickAsObservable()
            .Where(_ => controller.InputAcceptable)
            .Where(_ => currentSelectedTimelineIndex < timelineModels.Count - 1)
            .Subscribe(_ =>
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSTimelineChange");
                selectButton.HideButtons();
                var currentSelectedIndex = currentSelectedTimelineIndex;
                // Stores the departing timeline's inner scroll position in its model before moving
                // away.
                SavedScrollPosition(currentSelectedIndex);
                JumpToTimeline(timelineModels[currentSelectedIndex + 1].snsID);
                SNSTimelineView cell = enhancedScroller.GetCellViewAtDataIndex(currentSelectedIndex + 1) as SNSTimelineView;
                // A target cell that reports IsClose is snapped to but does not get ChangeSelect.
                if (cell.IsClose == true)
                {
                    return;
                }
                cell.TimelineScroller.ChangeSelect();
            })
            .AddTo(selectButton.RightButton);

        // Left arrow, the mirror of the right one. The filter requires index > 0, so index - 1 is
        // at least 0.
        selectButton.LeftButton
            .OnClickAsObservable()
            .Where(_ => controller.InputAcceptable)
            .Where(_ => currentSelectedTimelineIndex > 0)
            .Subscribe(_ =>
            {
                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSTimelineChange");
                selectButton.HideButtons();
                var currentSelectedIndex = currentSelectedTimelineIndex;
                SavedScrollPosition(currentSelectedIndex);
                // Read before JumpToTimeline runs, so it still equals the copied index.
                JumpToTimeline(timelineModels[currentSelectedTimelineIndex - 1].snsID);
                SNSTimelineView cell = enhancedScroller.GetCellViewAtDataIndex(currentSelectedIndex - 1) as SNSTimelineView;
                if (cell.IsClose == true)
                {
                    return;
                }
                cell.TimelineScroller.ChangeSelect();
            })
            .AddTo(selectButton.LeftButton);
    }

    /// <summary>
    /// Models shown here skip the show animation on select and wait for
    /// PlayInitialTimelineShowAnimation instead. Horizontal dragging is turned off, so pages move
    /// only through jumps. The list must be non-empty, since element 0 is read.
    /// </summary>
    public void CreateInitialTimelines(List<int> snsIDs)
    {
        foreach (var id in snsIDs)
        {
            var model = new SNSTimelineModel(id);
            model.playShowAnimationOnSelect = false;
            model.playShowAnimationAfterStartEvent = true;
            timelineModels.Add(model);
        }
        enhancedScroller.ReloadData();
        enhancedScroller.ScrollRect.horizontal = false;
        JumpToTimeline(timelineModels[0].snsID);
    }

    /// <summary>
    /// Insert position: before a selected end entry, so the end stays last; otherwise after the
    /// selection, or at the tail when nothing is selected. For example, [A,B,End] with End selected
    /// (index 2) becomes [A,B,New,End], and with A selected (index 0) becomes [A,New,B,End].
    /// </summary>
    public void AddTimeline(int snsID, List<InvItem> searchWordItems = null)
    {
        var scrollPos = enhancedScroller.ScrollPosition;
        SavedScrollPosition(currentSelectedTimelineIndex);
        var model = new SNSTimelineModel(snsID);

        if (searchWordItems != null)
        {
            model.searchWordItems = searchWordItems;
        }

        // The index >= 0 test comes first so the list is never indexed with -1.
        if (currentSelectedTimelineIndex >= 0 && timelineModels[currentSelectedTimelineIndex].snsID == -1)
        {
            timelineModels.Insert(currentSelectedTimelineIndex, model);
        }
        else if (currentSelectedTimelineIndex >= 0)
        {
            timelineModels.Insert(currentSelectedTimelineIndex + 1, model);
        }
        else
        {
            timelineModels.Add(model);
        }

        enhancedScroller.ReloadData();
        enhancedScroller.ScrollRect.horizontal = false;
        // Restores the pre-reload position so the view does not move. No snap happens here.
        enhancedScroller.ScrollPosition = scrollPos;
    }

    /// <summary>
    /// Appends the end entry and keeps the view in place. It then holds the transition lock, waits
    /// 400 ms of unscaled time, and force-jumps to the end entry with a 0.5 s tween, awaiting the
    /// tween time too. Both waits are cancelled if this object is destroyed.
    /// </summary>
    public async UniTask AddTimelineEnd()
    {
        endTimelineviewed = true;
        var scrollPos = enhancedScroller.ScrollPosition;
        Debug.Log("AddTimelineEnd scrollPosition = " + scrollPos);
        SavedScrollPosition(currentSelectedTimelineIndex);
        var model = new SNSTimelineModel(-1);
        timelineModels.Add(model);
        enhancedScroller.ReloadData();
        enhancedScroller.ScrollRect.horizontal = false;
        enhancedScroller.ScrollPosition = scrollPos;
        Debug.Log("AddTimelineEnd enhancedScroller.ScrollPosition = " + enhancedScroller.ScrollPosition);
        controller.SetTransitionLock(true);
        await UniTask.Delay(400, true, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());

        Debug.Log("AddTimelineEnd enhancedScroller.ScrollPosition2 = " + enhancedScroller.ScrollPosition);

        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSTimelineChange");
        var snapTime = 0.5f;
        // forceSelect bypasses the InTransition guard that the lock set just above would otherwise
        // trip.
        JumpToTimeline(-1, snapTime, true);
        await UniTask.Delay(Mathf.FloorToInt(snapTime * 1000), true, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
        Debug.Log("AddTimelineEnd enhancedScroller.ScrollPosition3 = " + enhancedScroller.ScrollPosition);
    }

    /// <summary>
    /// Returns early while the controller is in transition unless forced. Otherwise it takes the
    /// lock, which OnScrollerSnapped releases. The lock is taken before the lookup, so an unknown
    /// snsID returns with the lock still set.
    /// </summary>
    public void JumpToTimeline(int snsID, float snapTweenTime = 0.35f, bool forceSelect = false)
    {
        if (controller.InTransition && !forceSelect)
        {
            return;
        }
        controller.SetTransitionLock(true);

        var model = timelineModels.FirstOrDefault(x => x.snsID == snsID);
        if (model == null)
        {
            return;
        }
        // Clears the selection so the index stays -1 while the snap is moving.
        DeselectTImelineSelecting();
        int dataIndex = timelineModels.IndexOf(model);
        var cell = enhancedScroller.GetCellViewAtDataIndex(dataIndex);
        if (cell != null)
        {
            SNSTimelineView startCell = cell as SNSTimelineView;
            startCell.SetTimelinePosition();
        }
        enhancedScroller.SnapToDataIndex(dataIndex, snapTweenTime);
        // The indicator is 1-based, so data index 0 of 3 models shows 1 of 3.
        indicator.SetIndcatorDisplay(dataIndex + 1, timelineModels.Count);
    }

    /// <summary>
    /// Order: lock, hide buttons, yield a frame, then wait until the popup is inactive. If the
    /// timeline is missing it is added and given 400 ms. Then it unlocks, jumps with a forced 0.5 s
    /// snap that locks again, waits out the snap, and signals OnJumpedSearchedTimeline.
    /// </summary>
    public async UniTask JumpToSearchedTimeline(int snsID, List<InvItem> searchWordItems)
    {
        controller.SetTransitionLock(true);

        selectButton.HideButtons();
        await UniTask.Yield(this.GetCancellationTokenOnDestroy());

        await UniTask.WaitWhile(() => controller.PopUp.gameObject.activeInHierarchy, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());

        if (CheckIsTimelineExist(snsID) == false)
        {
            AddTimeline(snsID, searchWordItems);
            await UniTask.Delay(400, true, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
        }

        controller.SetTransitionLock(false);
        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSTimelineChange");
        var snapTime = 0.5f;
        JumpToTimeline(snsID, snapTime, true);
        await UniTask.Delay(Mathf.FloorToInt(snapTime * 1000), true, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());

        onJumpedSearchedTimelineSubject.OnNext(Unit.Default);
    }

    /// <summary>
    /// The index is recorded even when no cell view exists for it.
    /// </summary>
    private void SelectTimeline(int index)
    {
        currentSelectedTimelineIndex = index;
        var cell = enhancedScroller.GetCellViewAtDataIndex(index);
        if (cell != null)
        {
            SNSTimelineView selectedTimeline = cell as SNSTimelineView;
            selectedTimeline.SetSelected(true);
        }
    }

    /// <summary>
    /// When the selected cell view no longer exists, neither the view nor the index is cleared.
    /// </summary>
    private void DeselectTImelineSelecting()
    {
        if (currentSelectedTimelineIndex >= 0)
        {
            var cell = enhancedScroller.GetCellViewAtDataIndex(currentSelectedTimelineIndex);
            if (cell != null)
            {
                SNSTimelineView selectedTimeline = cell as SNSTimelineView;
                selectedTimeline.SetSelected(false);
                currentSelectedTimelineIndex = -1;
            }
        }
    }

    /// <summary>
    /// Returns without action when there is no cell view, including index -1, or when the cell has
    /// no model.
    /// </summary>
    private void SavedScrollPosition(int index)
    {
        var cell = enhancedScroller.GetCellViewAtDataIndex(index);
        if (cell == null)
        {
            return;
        }
        SNSTimelineView timelineCell = cell as SNSTimelineView;

        if (timelineCell.snsTimelineModel == null)
        {
            return;
        }

        var scroll = timelineCell.ScrollPosition;
        timelineCell.snsTimelineModel.scrollPosition = scroll;
    }

    /// <summary>
    /// Linear search by snsID; CheckTimelineModel below performs the same test.
    /// </summary>
    public bool CheckIsTimelineExist(int snsID)
    {
        foreach (var model in timelineModels)
        {
            if (model.snsID == snsID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts the show animation for each flagged model whose cell exists, and clears the flag even
    /// when the cell is missing. The completion callback emits and then completes the subject, so
    /// subscribers see only the first completion.
    /// </summary>
    public void PlayInitialTimelineShowAnimation()
    {
        foreach (var timeline in timelineModels)
        {
            if (timeline.playShowAnimationAfterStartEvent == true)
            {
                var timelineview = enhancedScroller.GetCellViewAtDataIndex(timelineModels.IndexOf(timeline)) as SNSTimelineView;
                timelineview?.ShowTimeline(false, delegate 
                {
                    onJumpedTimelineCompleteSubject.OnNext(Unit.Default);
                    onJumpedTimelineCompleteSubject.OnCompleted();
                }).Forget();
                timeline.playShowAnimationAfterStartEvent = false;
            }
        }
    }

    #region EnhancedScroller Handlers
    /// <summary>
    /// Any scroll start clears the selection and hides the buttons. The Update watcher above
    /// re-snaps once motion stops.
    /// </summary>
    void OnScrollerScrollingChanged(
        EnhancedScroller scroller,
        bool scrolling)
    {
        if (scrolling)
        {
            DeselectTImelineSelecting();
            selectButton.HideButtons();
        }
    }

    /// <summary>
    /// The end of every snap: selects the landed cell, plays its one-time show animation if
    /// flagged, updates the indicator and buttons, and releases the transition lock.
    /// </summary>
    void OnScrollerSnapped(
        EnhancedScroller scroller,
        int cellIndex,
        int dataIndex,
        EnhancedScrollerCellView cellView)
    {
        DeselectTImelineSelecting();

        if (cellView != null)
        {
            SelectTimeline(dataIndex);
            var timeline = (SNSTimelineView)cellView;
            if (timelineModels[dataIndex].playShowAnimationOnSelect)
            {
                timeline.ShowTimeline(false).Forget();
                timelineModels[dataIndex].playShowAnimationOnSelect = false;
            }
        }

        indicator.SetIndcatorDisplay(dataIndex + 1, timelineModels.Count);

        // Computed from the field, not dataIndex. If cellView was null the index stays -1, so with
        // 3 models isRightExist is true (-1 < 2) and isLeftExist is false.
        var isRightExist = currentSelectedTimelineIndex < timelineModels.Count - 1;
        var isLeftExist = currentSelectedTimelineIndex > 0;
        selectButton.ShowButtons(isRightExist, isLeftExist, endTimelineviewed);
        controller.SetTransitionLock(false);
    }
    #endregion

    #region EnhancedScroller Implements
    public bool CheckTimelineModel(int snsID)
    {
        foreach (var model in timelineModels)
        {
            if (model.snsID == snsID)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Requires a selection; with index -1 the list indexer throws.
    /// </summary>
    public bool CheckEndTimeline()
    {
        if (timelineModels[currentSelectedTimelineIndex].snsID == -1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cell views are recycled from the prefab pool, so each one is re-initialised from its model.
    /// The end entry gets an end button and no SetTimelinePosition; any other entry gets
    /// CreateTimeline and then SetTimelinePosition.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        SNSTimelineView timelineView = scroller.GetCellView(timelineViewPrefab) as SNSTimelineView;

        timelineView.Controller = controller;
        if (timelineModels[dataIndex].snsID == -1)
        {
            timelineView.CreateEndButton(timelineModels[dataIndex]);
            return timelineView;
        }
        timelineView.CreateTimeline(timelineModels[dataIndex]);

        timelineView.SetTimelinePosition();
        return timelineView;
    }

    /// <summary>
    /// Every page has the prefab's size, whatever the data index.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return timelineViewPrefab.CellSize;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return timelineModels.Count;
    }
    #endregion

    /// <summary>
    /// This accessor and the two below return null when the scroller has no cell view at the
    /// selected index.
    /// </summary>
    public SNSTimelineInputAdapter GetTimelineInput()
    {
        var cell = enhancedScroller.GetCellViewAtDataIndex(currentSelectedTimelineIndex);
        if (cell == null)
        {
            return null;
        }
        SNSTimelineView selectedTimeline = cell as SNSTimelineView;
        return selectedTimeline.SnsTimelineInput;
    }

    public SNSTimelineView GetTimelineView()
    {
        var cell = enhancedScroller.GetCellViewAtDataIndex(currentSelectedTimelineIndex);
        if (cell == null)
        {
            return null;
        }
        SNSTimelineView selectedTimeline = cell as SNSTimelineView;
        return selectedTimeline;
    }

    public TMP_Text GetSearchBoxText()
    {
        var cell = enhancedScroller.GetCellViewAtDataIndex(currentSelectedTimelineIndex);
        if (cell == null)
        {
            return null;
        }
        SNSTimelineView selectedTimeline = cell as SNSTimelineView;
        return selectedTimeline.SearchBoxText;
    }
}
