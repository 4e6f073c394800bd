/*
 * Drives the nested post list of one SNS timeline. It turns the timeline model's items into
 * SNSPostGroupModel entries, serves them to an EnhancedScroller as its delegate, and wires each
 * post view's buttons to selection and interaction. Selection lives in each model's selected flag
 * plus the timeline model's selectNum, and every selecting path here first clears the earlier
 * selection through DeselectPostSelecting. After a selection, SelectStart arms a one-second timer
 * that shakes the focused post's sentence, and closing the "Doc" menu re-arms that timer if no
 * shake has happened yet. Controller must be assigned before any button, timer or submit path
 * runs, since they all read it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using EnhancedScrollerDemos.NestedLinkedScrollers;
using UniRx;
using DG.Tweening;
using AC;
using UnityEngine;
using UnityEngine.UI;

public class SNSTimelineScroller : MonoBehaviour, IEnhancedScrollerDelegate {
    [SerializeField] private SNSTimelineView snsTimelineView;
    [SerializeField] private EnhancedScroller enhancedScroller;
    [SerializeField] private SNSPostGroupView postGroupViewPrefab;
    [SerializeField] private ScrollRectEx scrollRect;
    
    //シナリオAPI
    private SNSUIController controller;
    
    /// <summary>
    /// Holds the same SNSPostGroupModel objects as the timeline model's postModels list, so the
    /// selected, alreadyRead and glassAleadyRead flags set here stay with that timeline model
    /// across SetTimeline calls.
    /// </summary>
    private List<SNSPostGroupModel> postGroupModels = new List<SNSPostGroupModel>();
    /// <summary>
    /// Passed to every post view's SetView; it starts true, and ResizeScroller leaves it false
    /// after its measuring pass.
    /// </summary>
    private bool calcurateCellSize = true;

    public SNSUIController Controller {
        set {
            controller = value;
        }
    }

    public float ScrollPosition {
        get {
            return enhancedScroller.ScrollPosition;
        }
        set  {
            enhancedScroller.SetScrollPositionImmediately( value );
        }
    }
    public bool scrollerIsTweening {
        get {return enhancedScroller.IsTweening; }
    }

    public ScrollRectEx ScrollRect {
        get {
            return scrollRect;
        }
    }

    /// <summary>
    /// True while a menu named "Doc" exists and is not off; the post and reply buttons ignore
    /// clicks during that time.
    /// </summary>
    public bool IsDocUIOpen {
        get {
            Menu menu = PlayerMenus.GetMenuWithName("Doc");
            if (menu == null) return false;   
            return (menu.IsOff() == false);
        }
    }

    /// <summary>
    /// Registers as the scroller's data delegate and hooks view creation, so button subscriptions
    /// are made once per instantiated view rather than on every recycle.
    /// </summary>
    private void Awake() {
        enhancedScroller.Delegate = this;

        enhancedScroller.cellViewInstantiated += this.OnViewInstantiated;
    }

    private float lastScrollPosition;
    
    private ReactiveProperty<bool> isScrolling = new ReactiveProperty<bool>( false );
    private float scrollStopThreshold = 1.1f;

    private IDisposable scrollStopDisposable;
    private UniRx.CompositeDisposable focusViewDisposable = new CompositeDisposable();

    private UniRx.CompositeDisposable subscriptions = new CompositeDisposable();

    /// <summary>
    /// Delay in milliseconds between a selection and the focus shake that SelectStart schedules.
    /// </summary>
    private const float delayMilliseconds = 1000.0f;

    #region Evnet OnMenuTurnOff
    private void OnEnable() {
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
    }

    private void OnDisable() {
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
    }

	/// <summary>
	/// Only a close of the "Doc" menu counts, and only while isShaked is false, so a shake that
	/// already ran is not repeated; SelectStart then restarts the full delay.
	/// </summary>
	private void OnMenuTurnOff(Menu _menu, bool isInstant)
	{
		if (_menu.title != "Doc") return;
        if (isShaked) return;

        SelectStart();
	}
    #endregion

    private SNSPostGroupView animateView;

    /// <summary>
    /// A selectNum of -1 means nothing is focused, and no shake starts.
    /// </summary>
    private void StartFocusViewProcessing() {
        int index = GetFocusedIndex();
        if( index == -1 ) return;
        OnFocusView( index );
    }

    /// <summary>
    /// Clears focusViewDisposable and stops the shake on the last view that was shaken, if there is
    /// one.
    /// </summary>
    private void StopFocusViewProcessing() {
		focusViewDisposable.Clear();
        if (animateView != null)
		    animateView.StopShakeSentence();
	}

    private int GetFocusedIndex() {
		return snsTimelineView.snsTimelineModel.selectNum;
	}

	/// <summary>
	/// Resets isFocus on every model first, so at most the post at index is focused. A post whose
	/// glass is already read stays unfocused, and a post with no active view gets the flag but no
	/// shake.
	/// </summary>
	private void OnFocusView( int index ) {

		for( int i = 0; i < postGroupModels.Count; i++ ) {
			postGroupModels[i].isFocus = false;
		}
		
		if( postGroupModels[index].glassAleadyRead ) return;
		
		postGroupModels[index].isFocus = true;

        var view = enhancedScroller.GetCellViewAtDataIndex( index ) as SNSPostGroupView;
        if( view == null ) return;
        animateView = view;
		view.ShakeSentence();
	}

    private void OnDestroy() {
        subscriptions.Dispose();
    }

    /// <summary>
    /// The post list is built once per timeline model and cached in postModels: inventory items
    /// whose property 14 equals snsID and whose property 2 is at least 999, ordered by property 5.
    /// Non-reply posts copy the timeline's burningCount. Cell sizes are measured only on the first
    /// call for a model; later calls just reload.
    /// </summary>
    public void SetTimeline(SNSTimelineModel timelineModel) {
        postGroupModels.Clear();
        if (timelineModel.postModels == null) {
            timelineModel.postModels = new List<SNSPostGroupModel>();

            int snsID = timelineModel.snsID;
            foreach (var postItem in KickStarter.inventoryManager.items
                .Where(x => x.GetProperty(14).IntegerValue == snsID && x.GetProperty(2).IntegerValue >= 999)
                .OrderBy(x => x.GetProperty(5).IntegerValue).ToList()) {
                var postItemModel = new SNSPostGroupModel(postItem);
                if(postItemModel.isReply == false)
                    postItemModel.burningCount = timelineModel.burningCount;
                timelineModel.postModels.Add(postItemModel);
            }
        }
        postGroupModels.AddRange(timelineModel.postModels);

        if (!timelineModel.cellSizeCalcurated) {
            ResizeScroller();
            timelineModel.cellSizeCalcurated = true;
        } else {
            enhancedScroller.ReloadData();
        }
    }

    /// <summary>
    /// Only the first non-reply post shows the counter, and only if its view is currently active.
    /// </summary>
    public void SetBurningCounterDisplay(int count) {
        int index = postGroupModels.FindIndex(x => x.isReply == false);
        if (index >= 0) {
            var view = enhancedScroller.GetCellViewAtDataIndex( index ) as SNSPostGroupView;
            if(view != null)
                view.SetBurningCounterDisplay(count);
        }
    }

    /// <summary>
    /// The scroller's height is set to float.MaxValue so one reload lays out views across the list
    /// while calcurateCellSize is true. The original size is then restored and a second reload runs
    /// with the flag false. GetCellViewSize reads each model's cellSize, so the second layout uses
    /// the sizes left in the models by the first pass.
    /// </summary>
    private void ResizeScroller() {
        RectTransform scrollerRectTransform = enhancedScroller.GetComponent<RectTransform>();
        Vector2 size = scrollerRectTransform.sizeDelta;
        scrollerRectTransform.sizeDelta = new Vector2(size.x, float.MaxValue);
        calcurateCellSize = true;
        enhancedScroller.ReloadData();
        scrollerRectTransform.sizeDelta = size;
        calcurateCellSize = false;
        enhancedScroller.ReloadData();
    }

    /// <summary>
    /// Subscriptions live as long as their buttons through AddTo. They read view.dataIndex at click
    /// time instead of capturing an index, so a recycled view acts on the post it currently shows.
    /// A click passes only while the controller accepts input, gameplay is active, "Doc" is closed
    /// and the input-system flag is false; the post button also drops clicks for 0.2 seconds after
    /// one passes.
    /// </summary>
    private void OnViewInstantiated(EnhancedScroller scroller, EnhancedScrollerCellView view) {
        var postView = (SNSPostGroupView)view;
        //投稿ボタンを押したときの処理
        postView.PostButton.OnClickAsObservable()
                .Where(_ => controller.InputAcceptable)
                .Where(_ => KickStarter.stateHandler.IsInGameplay() && IsDocUIOpen == false)
                .Where(_ => KickStarter.stateHandler.GetInputSystem() == false)
                .ThrottleFirst(TimeSpan.FromSeconds(0.2))
                .Subscribe(_ => {
                    OnClickPostButton(postView, postGroupModels[view.dataIndex], view.dataIndex);
                })
                .AddTo(postView.PostButton);

        //返信ボタンを押したときの処理
        postView.ReplyButton.OnClickAsObservable()
                .Where(_ => controller.InputAcceptable)
                .Where(_ => KickStarter.stateHandler.IsInGameplay() && IsDocUIOpen == false)
                .Where(_ => KickStarter.stateHandler.GetInputSystem() == false)
                .Subscribe(_ => {
                    // The reply button uses the same handler as the post button.
                    OnClickPostButton(postView, postGroupModels[view.dataIndex], view.dataIndex);
                })
                .AddTo(postView.ReplyButton);
    }

    /// <summary>
    /// Two-tap flow. The first tap on an unselected post selects it, syncs the timeline input to
    /// dataIndex and arms the focus timer. A tap on the already selected post plays its
    /// interaction, but only for a talk post while neither the "SubtitlesBG" nor the "ItemGet" menu
    /// is on.
    /// </summary>
    private void OnClickPostButton(SNSPostGroupView postView, SNSPostGroupModel postModel, int dataIndex) {
        
        if (postModel.selected) {
            //タップしたリプライを選択している場合
            
            if (postModel.isTalk) {
                //タップしたリプライが台詞だったら

                if (PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn()) return;  //被るとポップアップ破綻
                if (PlayerMenus.GetMenuWithName("ItemGet").IsOn()) return;  //被り防止、後に入ったほうが再生できないので、閉じる際に進行対策

                if(GlobalVariables.GetVariable("TutorialSNSView", false).BooleanValue) {
                    GlobalVariables.SetBooleanValue(37, false);
                    snsTimelineView.tutorialArrow.SetActive(false);
                    snsTimelineView.TimelineScroller.SetScrollEnable(true);
                }

                // Global boolean 33 receives the read state from before this interaction, because
                // alreadyRead becomes true only afterwards; the first tap stores false and later
                // taps store true.
                GlobalVariables.SetBooleanValue(33, postModel.alreadyRead);
                controller.SNSPostInteraction(postModel.postDataItem);
                postModel.alreadyRead = true;
                postView.SetPickIcon(postModel.isTalk, postModel.alreadyRead);
            }
        } else {
            
            //タップしたリプライを選択していない場合
            //リプライを選択している場合は非選択状態にする
            DeselectPostSelecting();
            postModel.selected = true;
            postView.ChangeSelectedState( true );
			controller.TabScroller.GetTimelineInput().MouseSelect( dataIndex );
            SelectStart();
        }
    }

    /// <summary>
    /// Clears only the first selected model it finds. The view is restored only if it is active; an
    /// off-screen post just loses the flag and is rebuilt from its model by GetCellView.
    /// </summary>
    public void DeselectPostSelecting() {
        int index = postGroupModels.FindIndex(x => x.selected == true);
        if (index >= 0) {
            //リプライ選択済みであれば選択状態を解除する
            postGroupModels[index].selected = false;
            var view = enhancedScroller.GetCellViewAtDataIndex(index) as SNSPostGroupView;
            if (view != null) {
                view.ChangeSelectedState(false);
                view.ResetView( postGroupModels[ index ] );
            }
        }
    }
    
    public bool IsSelectingPost() {
        return ( postGroupModels.FindIndex(x => x.selected == true) >= 0 );
    }

    #region IEnhancedScrollerDelegate Inherited
    /// <summary>
    /// Takes a recycled or new view for the prefab and rebuilds it from the model at dataIndex;
    /// ResetView runs before SetView on every call because views are reused across indices.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        var postView = scroller.GetCellView(postGroupViewPrefab) as SNSPostGroupView;
        postView.ResetView( postGroupModels[ dataIndex ] );
        postView.SetView(postGroupModels[dataIndex], calcurateCellSize, scrollRect);
        return postView;
    }

    /// <summary>
    /// Sizes come from the models rather than the views; see ResizeScroller for the pass that runs
    /// with calcurateCellSize true.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
        return postGroupModels[dataIndex].cellSize;
    }

    public int GetNumberOfCells(EnhancedScroller scroller) {
        return postGroupModels.Count;
    }

    public int GetNumberOfIndex() {
        return postGroupModels.Count;
    }

    #endregion

    /// <summary>
    /// Tweens to dataIndex and records it as selectNum at once, before the tween ends. With cell
    /// offset 0.5, the post's middle aligns 37% of the way along the viewport, or 50% when property
    /// 15 holds a GameObject whose Image has a sprite. The ease-in-quad tween takes 0.1 seconds,
    /// then jumpComplete runs.
    /// </summary>
    public void JumpToDataIndex(int dataIndex, System.Action jumpComplete) {
        InvItem item = postGroupModels[dataIndex].postDataItem;
        Sprite image = null;

        if (item.GetProperty(15).GameObjectValue != null
            && item.GetProperty(15).GameObjectValue.GetComponent<Image>()) {
            image = item.GetProperty(15).GameObjectValue.GetComponent<Image>().sprite;
        }

        bool isExistImage = image != null;
        float enhancedScrollerScrollerPosition = 0.37f;
        if (isExistImage) {
            enhancedScrollerScrollerPosition = 0.5f;
        }

        this.enhancedScroller.JumpToDataIndex(
            dataIndex, 
            enhancedScrollerScrollerPosition,
            0.5f, 
            true, EnhancedScroller.TweenType.easeInQuad, 0.1f, 
            jumpComplete,
            EnhancedScroller.LoopJumpDirectionEnum.Closest,
            false
        );
        snsTimelineView.snsTimelineModel.selectNum = dataIndex;
    }

    /// <summary>
    ///	RectTransformから更新後のRect情報を取得
    /// </summary>
    public Rect GetRectFromRectTransform(int dataIndex) {
        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so corners 0
        // and 2 give the screen minimum and maximum; a null camera treats them as overlay
        // coordinates. For example, screen corners (100, 200) and (300, 260) give Rect(100, 200,
        // 200, 60). The view must be active for there to be a transform to read.
        var view = enhancedScroller.GetCellViewAtDataIndex(dataIndex);
        var tr = view.GetComponent<RectTransform>();
        var wc = new Vector3[4];
        tr.GetWorldCorners(wc);
        float sx = RectTransformUtility.WorldToScreenPoint(null, wc[0]).x;
        float sy = RectTransformUtility.WorldToScreenPoint(null, wc[0]).y;
        float ex = RectTransformUtility.WorldToScreenPoint(null, wc[2]).x;
        float ey = RectTransformUtility.WorldToScreenPoint(null, wc[2]).y;
        return new Rect(sx, sy, ex - sx, ey - sy);
    }
    /// <summary>
    /// Set once the delayed focus shake has run, and cleared whenever SelectStart re-arms the
    /// timer.
    /// </summary>
    private bool isShaked = false;

    /// <summary>
    /// Removing the earlier timer from the composite disposes it, so only the newest selection's
    /// timer can fire. The timer emits once and shakes only if the controller is not in transition
    /// and some post is still selected; otherwise isShaked stays false.
    /// </summary>
    public void SelectStart() {
        isShaked = false;
        if (scrollStopDisposable != null) subscriptions.Remove(scrollStopDisposable);

        StopFocusViewProcessing();

        scrollStopDisposable = 
        Observable.Timer(TimeSpan.FromMilliseconds(delayMilliseconds))
            .Where(x => !controller.InTransition)
            .Where(x => IsSelectingPost())
        .Subscribe(_ => {
            StartFocusViewProcessing();
            isShaked = true;
        }).AddTo(subscriptions);
    }

    /// <summary>
    /// Selects the post at selectNum and scrolls to it; nothing happens when that post has no
    /// active view.
    /// </summary>
    public void ChangeSelect(){
        var postView = enhancedScroller.GetCellViewAtDataIndex(snsTimelineView.snsTimelineModel.selectNum) as SNSPostGroupView;
        if (postView == null) { return; }
        var postModel = postGroupModels[snsTimelineView.snsTimelineModel.selectNum];
        if (postModel == null) { return; }

        DeselectPostSelecting();
        postModel.selected = true;
        postView.ChangeSelectedState(true);
        JumpToDataIndex(snsTimelineView.snsTimelineModel.selectNum, ()=>{});
    }

    /// <summary>
    /// Does the same selection as a tap, driven by index: it stores dataIndex as selectNum and
    /// re-arms the focus timer, but does not scroll.
    /// </summary>
    public void PostSelecting(int dataIndex){
        var postView = enhancedScroller.GetCellViewAtDataIndex(dataIndex) as SNSPostGroupView;
        if (postView == null) { return; }
        var postModel = postGroupModels[dataIndex];
        if (postModel == null) { return; }

        DeselectPostSelecting();
        postModel.selected = true;
        postView.ChangeSelectedState(true);
        snsTimelineView.snsTimelineModel.selectNum = dataIndex;
        SelectStart();

    }

    /// <summary>
    /// Plays a post's interaction without the tap path's selected, talk and menu checks, then runs
    /// callback. If the post has no active view, it returns before either step, so callback is
    /// skipped.
    /// </summary>
    public void PostSubmit(int dataIndex, System.Action callback){
        var postView = enhancedScroller.GetCellViewAtDataIndex(dataIndex) as SNSPostGroupView;
        if (postView == null) {
            return;
        }
        var postModel = postGroupModels[dataIndex];
        if (postModel == null) {
            return;
        }

        if (GlobalVariables.GetVariable("TutorialSNSView", false).BooleanValue) {
            GlobalVariables.SetBooleanValue(37, false);
            snsTimelineView.tutorialArrow.SetActive(false);
            snsTimelineView.TimelineScroller.SetScrollEnable(true);
        }

        GlobalVariables.SetBooleanValue(33, postModel.alreadyRead);
        controller.SNSPostInteraction(postModel.postDataItem);
        postModel.alreadyRead = true;
        postView.SetPickIcon(postModel.isTalk, postModel.alreadyRead);

        callback();
    }

	/// <summary>
	/// Marks the glass as read at once, which keeps OnFocusView from focusing this post later. When
	/// isInteraction is set, the "_inv" interaction starts one second afterwards through DOVirtual.
	/// callback always receives true, but it is only called when the post has an active view.
	/// </summary>
	public void GlassSubmit(int dataIndex, bool isInteraction, Action<bool> callback){
        Debug.Log("Scroller GlassSubmit");

        var postView = enhancedScroller.GetCellViewAtDataIndex(dataIndex) as SNSPostGroupView;
        if (postView == null) {
            return;
        }
        var postModel = postGroupModels[dataIndex];
        if (postModel == null) {
            return;
        }

        postView.GlassSubmit(postModel);
        if(isInteraction)
            DOVirtual.DelayedCall( 1f, ()=>{
                controller.SNSPostInteraction(postModel.postDataItem, "_inv");
            });
        postModel.glassAleadyRead = true;
        postView.SetGlassIcon(postModel.glassAleadyRead);
        callback(true);
    }

    /// <summary>
    /// Toggles only vertical dragging on the ScrollRect; GetScrollerEnable reads the same flag
    /// back.
    /// </summary>
    public void SetScrollEnable(bool enable) {
        scrollRect.vertical = enable;
    }

    public bool GetScrollerEnable() {
        return scrollRect.vertical;
    }

    public void SetScrollPosition(float position) {
        enhancedScroller.SetScrollPositionImmediately(position);
    }
}
