/*
 * Presents one SNS timeline as a cell of an outer EnhancedScroller. It either fills an inner
 * SNSTimelineScroller with posts or swaps the timeline for a close panel, and it manages the
 * search box and the show and hide fades. The Controller setter passes the controller on to the
 * inner scroller. It must run before Start, which reads controller.SearchWindow and wires button
 * filters that query the controller on every click. snsTimelineModel holds the current model,
 * whose selectNum the inner scroller uses for focus.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;
using UniRx;
using System;
using AC;
using DG.Tweening;
using Cysharp.Threading.Tasks;

public class SNSTimelineView : EnhancedScrollerCellView
{
    [SerializeField] CanvasGroup viewCanvasGroup;
    [SerializeField] CanvasGroup timelineCanvasGroup;
    [SerializeField] SNSTimelineScroller timelineScroller;
    [SerializeField] SNSSearchResultView searchResultView;

    [SerializeField] Button searchBoxButton;
    [SerializeField] TMP_Text searchBoxText;
    [SerializeField] TMP_Text searchBoxTextAR;
    [SerializeField] private Canvas searchCanvas;
    [SerializeField] SNSTimelineInputAdapter _snsTimelineInput;

    [SerializeField] GameObject closePanel;
    [SerializeField] Button closePanelButton;

    public SNSTimelineModel snsTimelineModel;
    public GameObject tutorialArrow;
    public GameObject searchArrow;
    /// <summary>
    /// Id of the last loaded timeline; it is -1 until then, so the first CreateTimeline always
    /// builds the list.
    /// </summary>
    int snsID = -1;
    private RectTransform bodyRectTr;

    private SNSUIController controller;
    public SNSUIController Controller {
        set {
            this.controller = value;
            this.timelineScroller.Controller = value;
        }
    }

    public SNSTimelineInputAdapter SnsTimelineInput
    {
        get
        {
            return this._snsTimelineInput;
        }

    }
    public SNSTimelineScroller TimelineScroller
    {
        get
        {
            return this.timelineScroller;
        }

    }

    public Button ClosePanelButton
    {
        get
        {
            return this.closePanelButton;
        }
    }

    /// <summary>
    /// Arabic uses a separate text object, and Start activates only the object this property
    /// returns.
    /// </summary>
    public TMP_Text SearchBoxText {
        get {
            if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic) {  //AR language
                return this.searchBoxTextAR;
            } else {
                return this.searchBoxText;
            }
        }
    }

    public bool IsClose {
        get { return this.closePanel.activeSelf; }
    }

    /// <summary>
    /// Width of this cell's own RectTransform, fetched once and cached.
    /// </summary>
    public float CellSize {
        get {
            if (this.bodyRectTr == null) {
                this.bodyRectTr = GetComponent<RectTransform>();
            }
            return this.bodyRectTr.sizeDelta.x;
        }
    }

    /// <summary>
    /// The search button drops repeat clicks for 0.3 seconds and passes only while the controller
    /// accepts input and the input-system flag is false. The box text is copied once from the
    /// search window's keyword field.
    /// </summary>
    private void Start() {
        this.searchBoxButton.OnClickAsObservable()
                            .ThrottleFirst(TimeSpan.FromSeconds(0.3f))
                            .Where(_ => this.controller.InputAcceptable)
                            .Where(_ => KickStarter.stateHandler.GetInputSystem() == false)
                            .Subscribe(_ => {
                                this.OnClickSearchButton();
                            })
                            .AddTo(this.searchBoxButton);
        
        if(Options.GetLanguage() == (int)LocalizeLanguage.Arabic) {  //AR language
            this.searchBoxText.gameObject.SetActive(false);
            this.searchBoxTextAR.gameObject.SetActive(true);
            this.searchBoxTextAR.text = this.controller.SearchWindow.keyWordSearch.text;
        } else {
            this.searchBoxTextAR.gameObject.SetActive(false);
            this.searchBoxText.gameObject.SetActive(true);
            this.searchBoxText.text = this.controller.SearchWindow.keyWordSearch.text;
        }

        // With the same filters, closing plays a sound, locks controller transitions, then closes
        // the interaction on the "_Cutscenes" object.
        this.closePanelButton.OnClickAsObservable()
                             .ThrottleFirst(TimeSpan.FromSeconds(0.3f))
                             .Where(_ => this.controller.InputAcceptable)
                             .Where(_ => KickStarter.stateHandler.GetInputSystem() == false)
                             .Subscribe(_ => {
                                Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSEnd");
                                controller.SetTransitionLock(true);
                                Debug.Log("closePanelButton.OnClickAsObservable()");
                                UtilGameObject.Find<QuestCutScene>("_Cutscenes").CloseInteract(true);
                            })
                            .AddTo(this.closePanelButton);
    }

    /// <summary>
    /// Loading the same snsID again only resets the panels and clears selection, keeping the inner
    /// scroller's posts and position. A new id rebuilds the posts, shows or hides the search words,
    /// and then either shows the timeline at once or keeps it hidden for a later show animation.
    /// CreateEndButton also records snsID, so a following CreateTimeline with that id takes the
    /// early return.
    /// </summary>
    public void CreateTimeline(SNSTimelineModel model) {
        this.searchResultView.Init();
        this.timelineCanvasGroup.gameObject.SetActive(true);
        this.closePanel.SetActive(false);
        snsTimelineModel = model;
        if (snsID == model.snsID) {
            SetSelected(false);
            return;
        }
        snsID = model.snsID;
        timelineScroller.SetTimeline(model);
        if(model.searchWordItems.Count <= 0) {
            this.searchResultView.HideSearchWords();
        } else {
            this.searchResultView.ShowSearchWords(model.searchWordItems);
        }

        if (model.playShowAnimationOnSelect || model.playShowAnimationAfterStartEvent) {
            HideTimeline();
        } else {
            ShowTimeline(true,null).Forget();
        }
        SetSelected(false);
    }

    /// <summary>
    /// Replaces the timeline with the close panel; it hides the view only when a show animation is
    /// pending.
    /// </summary>
    public void CreateEndButton(SNSTimelineModel model) {
        this.timelineCanvasGroup.gameObject.SetActive(false);
        this.closePanel.SetActive(true);
        snsTimelineModel = model;
        snsID = model.snsID;
        
        if (model.playShowAnimationOnSelect || model.playShowAnimationAfterStartEvent) {
            HideTimeline();
        }
    }

    public void SetBurningCounterDisplay(int counter) {
        this.timelineScroller.SetBurningCounterDisplay(counter);
    }

    /// <summary>
    /// A selected view draws its search canvas above the others (sorting order 4 instead of 1) and
    /// tints every renderer under the view group white; deselection also clears the selected post.
    /// </summary>
    public void SetSelected(bool selected) {
        if (selected) {
            searchCanvas.sortingOrder = 4;
            ChangeViewColor(Color.white);
        } else {
            searchCanvas.sortingOrder = 1;
        }

        if (!selected) {
            timelineScroller.DeselectPostSelecting();
        }
    }

    public float ScrollPosition {
        get {
            return this.timelineScroller.ScrollPosition;
        }
        set {
            this.timelineScroller.ScrollPosition = value;
        }
    }

    public void HideTimeline() {
        this.viewCanvasGroup.alpha = 0;
        this.viewCanvasGroup.blocksRaycasts = false;
        this.viewCanvasGroup.interactable = false;
        this.timelineCanvasGroup.alpha = 0;
        this.timelineCanvasGroup.blocksRaycasts = false;
        this.timelineCanvasGroup.interactable = false;
    }

    /// <summary>
    /// Instant mode only restores visibility and input and ignores callBack. Otherwise the timeline
    /// starts 150 units low and scrolled to the top. The outer view fades in over 0.3 seconds while
    /// the timeline slides up and fades in over 0.75 seconds, all on unscaled time. Input stays
    /// blocked until a matching 750 ms unscaled delay ends. Only this path shows the tutorial arrow
    /// with scrolling locked and selects post 0, which arms the focus timer.
    /// </summary>
    public async UniTask ShowTimeline(bool instant, TweenCallback callBack = null){
        if (instant) {
            this.viewCanvasGroup.alpha = 1;
            this.viewCanvasGroup.blocksRaycasts = true;
            this.viewCanvasGroup.interactable = true;
            this.timelineCanvasGroup.alpha = 1;
            this.timelineCanvasGroup.blocksRaycasts = true;
            this.timelineCanvasGroup.interactable = true;
            return;
        }

        int showDurationMillSec = 750;

        HideTimeline();
        var timeLineCanvasGroupRT = this.timelineCanvasGroup.GetComponent<RectTransform>();
        timeLineCanvasGroupRT.anchoredPosition = new Vector2(timeLineCanvasGroupRT.anchoredPosition.x, -150f);
        timelineScroller.ScrollPosition = 0;

        DOTweenModuleUI.DOFade(viewCanvasGroup, 1f, 0.3f).SetUpdate(true);
        
        DOTweenModuleUI.DOAnchorPosY(timeLineCanvasGroupRT, 0, showDurationMillSec * 0.001f, false)
                        .SetEase(Ease.OutCirc)
                        .SetUpdate( true );
        DOTweenModuleUI.DOFade(timelineCanvasGroup, 1f, showDurationMillSec * 0.001f)
                        .SetUpdate(true)
                        .OnComplete(callBack);
        
        await UniTask.Delay(showDurationMillSec, true);

        viewCanvasGroup.blocksRaycasts = true;
        viewCanvasGroup.interactable = true;
        timelineCanvasGroup.blocksRaycasts = true;
        timelineCanvasGroup.interactable = true;

        if (GlobalVariables.GetVariable("TutorialSNSView", false).BooleanValue) {
            this.tutorialArrow.SetActive(true);
            this.timelineScroller.SetScrollEnable(false);
        }
        
        this.timelineScroller.PostSelecting(0);
        
    }

    /// <summary>
    /// Input maps are disabled before the toggle. An open window that is not mid-search hides; in
    /// every other case the window opens with the text box that matches the language.
    /// </summary>
    private void OnClickSearchButton() {
        Debug.Log("SNSTimelineView OnClickSearchButton DisableAllMap");
        Singleton<ACSoundSupporter>.s_Instance.InteractActionList("SNSPostOnClick");
        ACInputRewired.instance.DisableAllMap();
        if (this.controller.SearchWindow.gameObject.activeInHierarchy && !this.controller.SearchWindow.DuringSearch) {
            this.controller.SearchWindow.HideWindow();
        } else {
            this.controller.SearchWindow.ShowWindow(this.SearchBoxText);
        }
    }

    private void ChangeViewColor(Color col){
        foreach ( CanvasRenderer cr in viewCanvasGroup.GetComponentsInChildren<CanvasRenderer> () ) {
            cr.SetColor(col);
        }
    }

    /// <summary>
    /// Restores the scroll offset stored on the current model, so snsTimelineModel must already be
    /// set by CreateTimeline or CreateEndButton.
    /// </summary>
    public void SetTimelinePosition() {
        this.timelineScroller.SetScrollPosition(snsTimelineModel.scrollPosition);
    }


}
