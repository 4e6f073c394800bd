/*
 * Runs the SNS screen's UI. Start registers click streams for the record-book, glasses and options
 * buttons, and each stream is gated by InputAcceptable, which needs no transition lock, the AC
 * gameplay state and no glasses sequence running. A record-book or options click sets the
 * transition lock, and OnMenuTurnOff releases it when the matching menu closes. The glasses flow
 * sets inGlassUsing, which stays set until OnEndActionList sees a qualifying pause-gameplay action
 * list end. A cutscene "SNS close" signal is latched in isSnsClose and consumed once, when the
 * subtitle or item-get menu closes, to append the timeline end.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using System.Linq;
using AC;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class SNSUIController : MonoBehaviour
{
    [SerializeField] private SNSTabScroller tabScroller;
    [SerializeField] private SNSSearchWindow searchWindow;
    [SerializeField] private SNSPopUp popUp;
    /// <summary>
    /// 下層フッター通知（掲示板、新規投稿時）
    /// </summary>
    [SerializeField] private FooterIndicate _footer;

    [SerializeField] private TMP_Text evidenceNumText;
    [SerializeField] private Button docButton;
    [SerializeField] private ActionListAsset docOpenActionList;
    [SerializeField] private ActionListAsset gameSave;
    [SerializeField] private SNSInfo snsInfo; //チュートリアル中にスレッドタイトルだけ透明。
    [SerializeField] private Button glassButton;
    [SerializeField] GameObject glassArrow;
    [SerializeField] GameObject prefab_glass_on_sns;
    [SerializeField] GameObject glassButtonParent;
    [SerializeField] GameObject searchGuideArrow;
    [SerializeField] GameObject searchGuideArrowAR;
    [SerializeField] private Button optButton;
    [SerializeField] private GameObject optPanel;
    [SerializeField] private ActionListAsset optAction;

    /// <summary>
    /// Assigned from outside through Manager; PlayInitialTimelineShowAnimation, SNSPostInteraction
    /// and SearchProcess dereference it, so it must be set before any of them runs.
    /// </summary>
    private SNSSceneManager manager;
    /// <summary>
    /// Written only by SetTransitionLock; while true, InputAcceptable is false and all three button
    /// streams drop clicks.
    /// </summary>
    private bool inTransition;
    /// <summary>
    /// True from the start of a glasses jump until OnEndActionList clears it; while set it blocks
    /// input, even after OnFindModeChange has returned.
    /// </summary>
    private bool inGlassUsing;
    /// <summary>
    /// Latched by the cutscene's close stream and reset in OnMenuTurnOff, so the timeline end is
    /// added once per signal.
    /// </summary>
    private bool isSnsClose;

    public SNSSearchWindow SearchWindow => searchWindow;
    public SNSPopUp PopUp => popUp;
    public SNSTabScroller TabScroller => tabScroller;
    public bool InGlassUsing => inGlassUsing;

    /// <summary>
    /// 入力受付可能か true：入力受付可能
    /// </summary>
    public bool InputAcceptable => !InTransition && IsInGamePlay && !InGlassUsing;
    /// <summary>遷移中か</summary>
    public bool InTransition => inTransition;

    /// <summary>
    /// Read from the AC state handler on every access, so InputAcceptable follows the current game
    /// state instead of a cached value.
    /// </summary>
    public bool IsInGamePlay
    {
        get
        {
            return AC.KickStarter.stateHandler.IsInGameplay();
        }
    }

    public SNSSceneManager Manager
    {
        get => manager;
        set => manager = value;
    }

    /// <summary>
    /// Hands this controller to the scroller and search window before any Start runs, and keeps the
    /// search window and pop-up hidden until they are opened.
    /// </summary>
    private void Awake()
    {
        tabScroller.Controller = this;
        searchWindow.Controller = this;
        searchWindow.gameObject.SetActive(false);
        popUp.gameObject.SetActive(false);
    }

    private void Start()
    {
        //掲示板ボタンクリックイベント登録
        docButton.OnClickAsObservable()
            .Where(_ => InputAcceptable)
            .Where(_ => !searchWindow.DuringSearch)
            .Where(_ => ACInputRewired.instance.IsEnabledMap("SNSTimeline"))
            .ThrottleFirst(TimeSpan.FromMilliseconds(1000))
            .Subscribe(x =>
            {
                // Only clicks that pass input state, an idle search and an enabled "SNSTimeline"
                // input map get here, and ThrottleFirst drops further clicks for one second. The
                // lock set here is released in OnMenuTurnOff when the "Doc" menu closes.
                SetTransitionLock(true);
                docOpenActionList.Interact();
            })
            .AddTo(docButton);
        // Stays hidden until PlayInitialTimelineShowAnimation shows it; AddTo ties the
        // subscription to the button's lifetime.
        docButton.gameObject.SetActive(false);

        //サングラスボタンクリックイベント登録
        glassButton.OnClickAsObservable()
            .TakeUntilDestroy(this)
            .Where(_ => InputAcceptable)
            .ThrottleFirst(TimeSpan.FromSeconds(1))
            .Subscribe(_ => OnFindModeChange());

        // OnFindModeChange returns early unless this parent is active in the hierarchy, so hiding
        // it also turns off the glasses button's effect. It is shown by
        // PlayInitialTimelineShowAnimation or by ShowGlassButton.
        glassButtonParent.SetActive(false);

        //設定ボタンクリックイベント登録
        optButton.OnClickAsObservable()
            .Where(_ => InputAcceptable)
            .Where(_ => optButton.isActiveAndEnabled)
            .Where(_ => !searchWindow.DuringSearch)
            .Subscribe(x =>
            {
                // This stream has no throttle, but the lock set here makes later clicks fail
                // InputAcceptable. The lock lasts until an "Options_InGame" or
                // "Options_InGame_Switch" menu closes.
                SetTransitionLock(true);
                optAction.Interact();
            })
            .AddTo(optButton);
        optButton.gameObject.SetActive(false);

        // The guide arrows are hidden as soon as the search window reports it is showing and is
        // active in the hierarchy.
        searchWindow.OnShowWindow
            .Where(_ => searchWindow.gameObject.activeInHierarchy)
            .TakeUntilDestroy(this)
            .Subscribe(_ => HideSearchArrow());

        // Any exception from finding "_Cutscenes" or subscribing to it is swallowed, so the screen
        // still starts. In that case isSnsClose stays false and OnMenuTurnOff never appends the
        // timeline end.
        try
        {
            var cutScene = UtilGameObject.Find<QuestCutScene>("_Cutscenes");
            cutScene.OnSNSCloseAsObservable
               .Subscribe(_ => isSnsClose = true);

        }
        catch (System.Exception) { }

        // AC's events are static, so each handler added here is removed in OnDestroy; that stops
        // them from calling into a destroyed controller.
        EventManager.OnActionStartSpeech += OnStartSpeech;
        EventManager.OnActionEndSpeech += OnStopSpeech;
        EventManager.OnEndActionList += OnEndActionList;
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
    }

    private void OnDestroy()
    {
        EventManager.OnActionStartSpeech -= OnStartSpeech;
        EventManager.OnActionEndSpeech -= OnStopSpeech;
        EventManager.OnEndActionList -= OnEndActionList;
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
    }

    //登場するタイムラインをセット
    public void CreateInitialTimelines(List<int> snsIDs)
    {
        tabScroller.CreateInitialTimelines(snsIDs);
    }

    //捜査状態を考慮したタイムラインをセット
    public async UniTask JumpToSearchedTimeline(int snsID, List<InvItem> searchWordItems)
    {
        await tabScroller.JumpToSearchedTimeline(snsID, searchWordItems);
        // Info is refreshed only after the scroller's jump has finished.
        snsInfo.TimelineShow();
    }

    public bool CheckIsTimelineExist(int snsID)
    {
        return tabScroller.CheckIsTimelineExist(snsID);
    }

    //タイムライン表示時のアニメーション再生
    public void PlayInitialTimelineShowAnimation()
    {
        // Besides the animation, this runs the save action list, shows the quest info and footer,
        // and reveals the buttons that Start hid.
        tabScroller.PlayInitialTimelineShowAnimation();
        gameSave.Interact();
        snsInfo.ShowInfo(manager.GetQuestID);
        snsInfo.TimelineShow();
        _footer.gameObject.SetActive(true);

        // While TutorialSNSView is set the glasses button stays hidden. During the glasses
        // tutorial, ShowGlassButton reveals it later.
        if (GlobalVariables.GetVariable("TutorialSNSView", false).BooleanValue)
        {
            glassButtonParent.SetActive(false);
        }
        else
        {
            glassButtonParent.SetActive(true);
        }
        docButton.gameObject.SetActive(true);
        optButton.gameObject.SetActive(true);
    }

    public void SetTransitionLock(bool inTransition) => this.inTransition = inTransition;

    public void SetEvidenceView(int evidenceNum, int evidenceMax)
    {
        // TMP rich text enlarges only the current count; for example, 3 of 10 becomes
        // "<size=140%>3</size>/10".
        evidenceNumText.text = $"<size=140%>{evidenceNum}</size>/{evidenceMax}";
    }

    //新規ポストの通知を付与する
    public void SNSPostInteraction(InvItem postItem, string afterfix = "")
    {
        Debug.Log("SNSPostInteraction DisableAllMap");

        // All input maps are turned off before the post is handed to the manager. The record-book
        // stream also needs the "SNSTimeline" map, so it stays blocked until that map is enabled
        // again.
        ACInputRewired.instance.DisableAllMap();
        manager.SNSPostInteraction(postItem, afterfix);
    }

    //指定した単語のリストから検索結果を返す
    public SNSSearchResult SearchProcess(List<InvItem> searchWordItems)
    {
        return manager.SearchProcess(searchWordItems);
    }

    /// <summary>
    /// 虫眼鏡ボタン押下時の処理
    /// </summary>
    private async void OnFindModeChange()
    {
        //タイムライン終了済みなら処理スキップ
        if (tabScroller.CheckEndTimeline()) { return; }
        //サングラスボタンが出てなかったら抜ける
        if (!glassButtonParent.activeInHierarchy) { return; }
        //記録簿が開いていたら抜ける
        if (PlayerMenus.GetMenuWithName("Doc").IsOn()) { return; }
        //サブタイトルフラグがあったら抜ける
        if (PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn()) { return; }
        //アイテムゲットメニューがあったら抜ける
        if (PlayerMenus.GetMenuWithName("ItemGet").IsOn()) { return; }

        //入力システムを消す
        KickStarter.stateHandler.SetInputSystem(false);

        // The AC input system has already been switched off at this point, including when this or
        // the following checks return early.
        SNSTimelineInputAdapter input = tabScroller.GetTimelineInput();
        if (input == null) { return; }

        //チュートリアル用分岐
        if (GlobalVariables.GetVariable("TutorialSNSGlassView", false).BooleanValue)
        {
            // In the glasses tutorial, the guide arrow is hidden and the scrolling that
            // ShowGlassButton locked is unlocked again.
            glassArrow.SetActive(false);
            SNSTimelineView timeline = tabScroller.GetTimelineView();
            if (timeline != null)
                timeline.TimelineScroller.SetScrollEnable(true);

            GlobalVariables.SetBooleanValue(38, false, true);
        }

        // Stops here unless the adapter reports that a selected entry can be jumped to.
        if (!input.GetCanJumpToSelectingData())
        {
            return;
        }

        //固定後でもジャンプはしたい
        SNSTimelineView timeline_chk = tabScroller.GetTimelineView();
        if (timeline_chk != null)
        {
            // Turns off vertical scrolling and sends an end-drag event so that any drag in
            // progress ends before the jump. Only this path turns scrolling off, and the end of
            // the method turns it back on.
            timeline_chk.TimelineScroller.ScrollRect.vertical = false;
            PointerEventData data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(timeline_chk.TimelineScroller.ScrollRect.gameObject, data, ExecuteEvents.endDragHandler);
        }

        // Set before the jump starts, so clicks stay blocked for the whole sequence;
        // OnEndActionList clears it later, not this method.
        inGlassUsing = true;
        // The jump is started without awaiting, so the effect prefab is created while the scroll
        // runs.
        UniTask task = input.JumpToData();
        //サングラス起動演出
        Transform uiTransform = UtilGameObject.Find<Transform>("_UI");
        GameObject glassPrefab = UnityEngine.Object.Instantiate(prefab_glass_on_sns);
        glassPrefab.transform.SetParent(uiTransform);
        await task
            ;
        // The rect is read only after the jump completes, so the cut-in targets the entry's final
        // on-screen position.
        Rect rect = input.GetRect();
        glassPrefab.GetComponent<CutinManagerSNS>().StartCut(rect);

        // Waits a fixed 1.5 seconds for the cut-in before submitting the selection.
        await UniTask.Delay(1500);

        input.GlassSubmit(true);
        //trueなら再生中なので、isTalkでtakeSceneImmediate=falseになると再生したままになるため。
        if (input._isTalk)
        {
            input._isTalk = false;
        }

        if (timeline_chk != null)
        {
            // Restored only when a timeline was found and locked above.
            timeline_chk.TimelineScroller.ScrollRect.vertical = true;
        }
    }

    public void ShowGlassButton()
    {
        // Acts only while TutorialSNSGlassView is set. It shows the button and its guide arrow and
        // locks timeline scrolling until the button is used in OnFindModeChange.
        if (!GlobalVariables.GetVariable("TutorialSNSGlassView", false).BooleanValue) { return; }

        glassButtonParent.SetActive(true);
        glassArrow.SetActive(true);

        //タイムラインをロック
        SNSTimelineView timeline = tabScroller.GetTimelineView();
        if (timeline != null)
            timeline.TimelineScroller.SetScrollEnable(false);
    }

    public void ShowSearchArrow()
    {
        // The language arrow is switched only when both arrow references are set, with Arabic
        // using its own arrow. The timeline's own arrow is still shown either way.
        if (searchGuideArrow != null && searchGuideArrowAR != null)
        {
            if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                searchGuideArrowAR.SetActive(true);
            }
            else
            {
                searchGuideArrow.SetActive(true);
            }
        }
        SNSTimelineView timeline = tabScroller.GetTimelineView();
        if (timeline != null)
        {
            timeline.searchArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors ShowSearchArrow and is called from the search window's show event.
    /// </summary>
    private void HideSearchArrow()
    {
        if (searchGuideArrow != null && searchGuideArrowAR != null)
        {
            if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
            {
                searchGuideArrowAR.SetActive(false);
            }
            else
            {
                searchGuideArrow.SetActive(false);
            }
        }
        SNSTimelineView timeline = tabScroller.GetTimelineView();
        if (timeline != null)
        {
            timeline.searchArrow.SetActive(false);
        }
    }

    private void OnStartSpeech()
    {
        // The options panel is hidden while an AC speech plays and shown again when it ends.
        optPanel.SetActive(false);
    }

    private void OnStopSpeech()
    {
        optPanel.SetActive(true);
    }

    private void OnEndActionList(ActionList actionList, ActionListAsset actionListAsset, bool isSkipping)
    {
        // An action list with no asset gets an empty name, which never matches "SNSRandom".
        var localAssetName = (actionListAsset != null) ? actionListAsset.name : string.Empty;

        //サングラスアクションの終了イベント
        if (InGlassUsing)
        {
            // Glasses mode ends only when a pause-gameplay action list finishes whose name is
            // neither "SNSGlassesON" nor "SNSPostOnClick" and whose asset is not "SNSRandom"; any
            // other kind of list leaves the flag set.
            if ((actionList.name != "SNSGlassesON") &&
                (actionList.name != "SNSPostOnClick") &&
                (localAssetName != "SNSRandom") &&
                (actionList.actionListType == ActionList.ActionListType.PauseGameplay))
            {
                Debug.Log("OnEndActionList isGlassButtonActive " + actionList.name);
                inGlassUsing = false;
            }
        }
    }

    private void OnMenuTurnOff(Menu _menu, bool isInstant)
    {
        // Closing the subtitle or item-get menu after a cutscene close signal appends the timeline
        // end once, without awaiting it.
        if (_menu.title == "SubtitlesBG" || _menu.title == "ItemGet")
        {
            if (isSnsClose)
            {
                isSnsClose = false;
                tabScroller.AddTimelineEnd().Forget();
            }
        }

        // Releases the lock that the record-book click set.
        if (_menu.title == "Doc")
        {
            SetTransitionLock(false);
        }

        // Releases the lock that the options click set.
        if (_menu.title == "Options_InGame" || _menu.title == "Options_InGame_Switch")
        {
            SetTransitionLock(false);
        }
    }
}
