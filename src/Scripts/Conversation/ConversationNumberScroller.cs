/*
 * Drives a ten-cell number wheel. The up and down buttons step nowIndex and tween the scroller to
 * it, and snaps report the landed index back. After every move, whether by button or by snap, the
 * conversation manager's CheckNumLock is called so it can test the current number. Init must
 * supply the manager before any click or snap, because the click filters and callbacks dereference
 * it.
 */
using AC;
using EnhancedUI.EnhancedScroller;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ConversationNumberScroller : MonoBehaviour, IEnhancedScrollerDelegate
{

    [SerializeField] private EnhancedScroller enhancedScroller;
    [SerializeField] private ConversationNumberCell conversationNumberCell;
    [SerializeField] private Button btnUp;
    [SerializeField] private Button btnDown;

    private ConversationManager_Modify _conversationManagerModify;

    public int nowIndex = 0;

    bool calcurateCellSize = true;
    /// <summary>
    /// Set while a button jump is animating and cleared in its completion callback, so clicks
    /// during the 0.3 s tween are dropped.
    /// </summary>
    bool isProcessing = false;

    public void Init(ConversationManager_Modify conversationManagerModify) {
        _conversationManagerModify = conversationManagerModify;
        isProcessing = false;
    }


    void Start()
    {
        Debug.Log("ConversationNumberScroller Start");


        nowIndex = 0;

        // A click passes only when no jump is running and the manager is not cleared, and
        // ThrottleFirst also drops any click within 400 ms of an accepted one.
        btnUp.OnClickAsObservable()
            .Where(_ => !isProcessing)
            .Where(_ => !_conversationManagerModify.isClear)
            .ThrottleFirst(System.TimeSpan.FromMilliseconds(400f))
            .Subscribe(_ =>
            {

                isProcessing = true;

                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("NankinNumberScroll");

                // nowIndex is stepped without bounds here. A later snap overwrites it with the
                // data index the scroller reports.
                nowIndex++;

                enhancedScroller.JumpToDataIndex(nowIndex, 0, 0, true,
                           EnhancedScroller.TweenType.easeOutQuint, 0.3f, () =>
                           {
                               _conversationManagerModify.CheckNumLock();
                               isProcessing = false;
                           }, EnhancedScroller.LoopJumpDirectionEnum.Closest);


            }).AddTo(btnUp);

        btnDown.OnClickAsObservable()
            .Where(_ => !isProcessing)
            .Where(_ => !_conversationManagerModify.isClear)
            .ThrottleFirst(System.TimeSpan.FromMilliseconds(400f))
            .Subscribe(_ =>
            {

                isProcessing = true;

                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("NankinNumberScroll");

                nowIndex--;


                enhancedScroller.JumpToDataIndex(nowIndex, 0, 0, true,
                                           EnhancedScroller.TweenType.easeOutQuint, 0.3f, () =>
                                           {
                                               _conversationManagerModify.CheckNumLock();
                                               isProcessing = false;
                                           }, EnhancedScroller.LoopJumpDirectionEnum.Closest);


            }).AddTo(btnDown);



        // Snaps keep nowIndex in step with the scroller and re-run the number check.
        enhancedScroller.scrollerSnapped += (scroller, index, dataIndex, view) => {
            nowIndex = dataIndex;
            _conversationManagerModify.CheckNumLock();
        };

        // The delegate must be set before ReloadData, which asks it for the cell count, sizes and
        // views.
        enhancedScroller.Delegate = this;

        enhancedScroller.ReloadData();


    }

    public void Reset()
    {

        nowIndex = 0;

        // A zero tween time makes the jump back to index 0 immediate, with no completion callback.
        enhancedScroller.JumpToDataIndex(nowIndex, 0, 0, true,
                         EnhancedScroller.TweenType.easeOutQuint, 0f, null, EnhancedScroller.LoopJumpDirectionEnum.Closest);
    }


    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        ConversationNumberCell cellView = scroller.GetCellView(conversationNumberCell) as ConversationNumberCell;
        cellView.SetView(dataIndex);
        return cellView;
    }

    /// <summary>
    /// Ten cells map to data indices 0 to 9, each taking 360 units along the scroll axis.
    /// </summary>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {

        return 10;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 360;
    }

}
