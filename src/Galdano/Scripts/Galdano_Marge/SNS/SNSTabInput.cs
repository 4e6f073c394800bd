/*
 * Routes controller input for an SNS screen among its timeline, search window and popup by keeping
 * a current state and switching ACInputRewired to the input map for that state. Start maps events
 * from the tab scroller, search window and popup to state changes. It also polls named actions
 * every frame through throttled Update streams that call the handlers. Most handlers do nothing
 * while the SubtitlesBG or ItemGet menu is on, and otherwise forward the action by invoking a UI
 * button's onClick. OnMenuTurnOff re-applies the stored state's map when certain menus close, so
 * code that disables all maps does not lose the state.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// SNS_TabScroller, SNS_SearchWindow, SNS_Popupからの入力を受け付けるInputクラス
/// 操作状態が一つの時はタイムラインの入力クラスに入力が移るが、
/// 2つ以上状態が被ることがある場合、Stateで状態を持ち、それに応じた処理を実行する。
/// </summary>
public class SNSTabInput : BaseInput
{
    /// <summary>
    /// True only when a menu titled "Doc" exists and is not off; a missing menu counts as closed.
    /// </summary>
    public Boolean IsDocUIOpen
    {
        get 
        {
            AC.Menu menu = AC.PlayerMenus.GetMenuWithName("Doc");

            if (menu == null)
            {
                return false;
            }

            return !menu.IsOff();
        }
    }


    [SerializeField]
    private SNSUIController controller;
    [SerializeField]
    private SNSSearchWindow _snsSearchWindow;
    [SerializeField]
    private SNSTabScroller _snsTabScroller;
    [SerializeField]
    private SNSPopUp _popUp;
    [SerializeField]
    private SNSSelectButton _snsSelectButton;
    [SerializeField]
    private Button _popUpCloseButton;
    [SerializeField]
    private Button _docButton;
    [SerializeField]
    private Button _glassButton;
    [SerializeField]
    private Button _optButton;
    /// <summary>
    /// Highlighted search-window entry: 0 to count-1 are word toggles, and an index equal to the
    /// toggle count means the search button.
    /// </summary>
    private int _toggleIndex;
    /// <summary>
    /// Latched true on every frame the ItemGet menu is on, and cleared in OnMenuTurnOff. While it
    /// is set, a SubtitlesBG close does not restore the input map.
    /// </summary>
    private bool _itemGeted;
    /// <summary>
    /// Set when the doc button is triggered from input and cleared when the Doc menu turns off.
    /// While set, submit and glasses input are ignored, and OnMenuTurnOff skips its other branches.
    /// </summary>
    private bool _DocOpened;

    /// <summary>
    /// Last requested state. Passing it back to ChangeSNSInputstate re-applies its map after
    /// something has disabled all maps.
    /// </summary>
    [SerializeField]
    private SNSstate _snsState;
    private GameObject virtualCursor;
    public enum SNSstate
    {
        NoInput,
        Timeline,
        SearchWindow,
        Popup
    }

    private void Start()
    {
        // All maps start disabled; Timeline is first entered only when the scroller reports a
        // completed jump.
        ChangeSNSInputstate(SNSstate.NoInput);
        _snsTabScroller.OnJumpedTimelineComplete.TakeUntilDestroy(this).Subscribe(_ => { ChangeSNSInputstate(SNSstate.Timeline); });
        _snsSearchWindow.OnShowWindow.Where(_ => _snsSearchWindow.gameObject.activeInHierarchy).TakeUntilDestroy(this).Subscribe(_ => { ChangeSNSInputstate(SNSstate.SearchWindow); });
        _popUp.OnShowPopup.TakeUntilDestroy(this).Subscribe(_ => { ChangeSNSInputstate(SNSstate.Popup); });
        _snsSearchWindow.SearchButton.OnClickAsObservable().TakeUntilDestroy(this).ThrottleFirst(System.TimeSpan.FromSeconds(0.5f)).Subscribe(_ => { OnSearched(); });
        // Hiding the search window returns to Timeline only when the popup close button is
        // inactive, so a popup that is still showing keeps the Popup state.
        _snsSearchWindow.OnHideWindow.Where(_ => !_popUpCloseButton.IsActive()).TakeUntilDestroy(this).Subscribe(_ => { ChangeSNSInputstate(SNSstate.Timeline); });

        _snsSearchWindow.OnPositivePopupClose.TakeUntilDestroy(this).Subscribe(_ => { OnPositivePopupClose();});
        _snsSearchWindow.OnNegativePopupClose.TakeUntilDestroy(this).Subscribe(_ => { ChangeSNSInputstate(SNSstate.SearchWindow); });
        // Each stream checks a named action every frame. ThrottleFirst passes the first hit and
        // drops the rest for its window, so a held GetButton action repeats every 0.2 s, while
        // GetButtonDown fires once per press.
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetButtonDown("SearchSubmit")).ThrottleFirst(System.TimeSpan.FromSeconds(0.2f)).TakeUntilDestroy(this).Subscribe(_ => { OnSearchSubmit(); });
        // Holding the positive SearchVertical direction calls SelectUp, and the negative direction
        // on the next stream calls SelectDown.
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetButton("SearchVertical")).ThrottleFirst(System.TimeSpan.FromSeconds(0.2f)).TakeUntilDestroy(this).Subscribe(_ => { SelectUp(); });
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetNegativeButton("SearchVertical")).ThrottleFirst(System.TimeSpan.FromSeconds(0.2f)).TakeUntilDestroy(this).Subscribe(_ => { SelectDown(); });
        this.UpdateAsObservable().Where(_ => _popUpCloseButton.gameObject.activeInHierarchy).Where(_ => ACInputRewired.instance.GetButtonDown("PopupSubmit")).ThrottleFirst(System.TimeSpan.FromSeconds(1.0f)).TakeUntilDestroy(this).Subscribe(_ => { PopupClose(); });
        // Timeline scrolling goes to the scroller's current timeline input, which can be null, so
        // each call checks for it first.
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetButton("TimelineVertical")).Where(_ => controller.InputAcceptable).ThrottleFirst(System.TimeSpan.FromSeconds(0.2f)).TakeUntilDestroy(this).Subscribe(_ =>
        {
            var timelineInput = _snsTabScroller.GetTimelineInput();
            if (timelineInput == null) { return; }
            timelineInput.SelectUp();
        });
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetNegativeButton("TimelineVertical")).Where(_ => controller.InputAcceptable).ThrottleFirst(System.TimeSpan.FromSeconds(0.2f)).TakeUntilDestroy(this).Subscribe(_ =>
        {
            var timelineInput = _snsTabScroller.GetTimelineInput();
            if (timelineInput == null) { return; }
            timelineInput.SelectDown();
        });
        // A shortcut fires only when its button is pressed this frame and the other shortcut
        // buttons are not held, so pressing two of them together triggers neither.
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetButtonDown("TimelineSubmit") & !ACInputRewired.instance.GetButton("OpenSNSDoc") & !ACInputRewired.instance.GetButton("SNSGlasses") & !ACInputRewired.instance.GetButton("OnKeyword")).Where(_ => controller.InputAcceptable).ThrottleFirst(System.TimeSpan.FromSeconds(0.3f)).TakeUntilDestroy(this).Subscribe(_ => { OnSubmit(); });
        // Doc and options also accept input while the search window is open and no search is
        // running, even if the controller is not accepting input.
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetButtonDown("OpenSNSDoc") & !ACInputRewired.instance.GetButton("TimelineSubmit") & !ACInputRewired.instance.GetButton("SNSGlasses") & !ACInputRewired.instance.GetButton("OnKeyword") & !ACInputRewired.instance.GetButton("Setting")).Where(_ => controller.InputAcceptable || (_snsSearchWindow.gameObject.activeInHierarchy && !_snsSearchWindow.DuringSearch)).ThrottleFirst(System.TimeSpan.FromSeconds(0.5f)).TakeUntilDestroy(this).Subscribe(_ => { OnOpenDoc();});
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetButtonDown("Setting") & !ACInputRewired.instance.GetButton("TimelineSubmit") & !ACInputRewired.instance.GetButton("OpenSNSDoc") & !ACInputRewired.instance.GetButton("SNSGlasses") & !ACInputRewired.instance.GetButton("OnKeyword")).Where(_ => controller.InputAcceptable || (_snsSearchWindow.gameObject.activeInHierarchy && !_snsSearchWindow.DuringSearch)).ThrottleFirst(System.TimeSpan.FromSeconds(0.5f)).TakeUntilDestroy(this).Subscribe(_ => { OnOpenOption(); });
        // Glasses work only in the Timeline state, and presses are throttled to one per second.
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetButtonDown("SNSGlasses") & !ACInputRewired.instance.GetButton("OpenSNSDoc") & !ACInputRewired.instance.GetButton("TimelineSubmit") & !ACInputRewired.instance.GetButton("OnKeyword") & !ACInputRewired.instance.GetButton("Setting")).Where(_ => _snsState == SNSstate.Timeline).ThrottleFirst(System.TimeSpan.FromSeconds(1.0f)).TakeUntilDestroy(this).Subscribe(_ => { OnGlasses(); });
        // Paging left or right works only while the matching arrow button is shown.
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetNegativeButton("TimelineHorizontal")).Where(_ => _snsSelectButton.LeftButton.gameObject.activeInHierarchy).Where(_ => controller.InputAcceptable).ThrottleFirst(System.TimeSpan.FromSeconds(0.5f)).TakeUntilDestroy(this).Subscribe(_ => { OnPrev(); });
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetButton("TimelineHorizontal")).Where(_ => _snsSelectButton.RightButton.gameObject.activeInHierarchy).Where(_ => controller.InputAcceptable).ThrottleFirst(System.TimeSpan.FromSeconds(0.5f)).TakeUntilDestroy(this).Subscribe(_ => { OnNext(); });
        this.UpdateAsObservable().Where(_ => ACInputRewired.instance.GetButtonDown("OnKeyword") & !ACInputRewired.instance.GetButton("OpenSNSDoc") & !ACInputRewired.instance.GetButton("TimelineSubmit") & !ACInputRewired.instance.GetButton("SNSGlasses")).Where(_ => !_popUpCloseButton.IsActive()).Where(_ => controller.InputAcceptable).ThrottleFirst(System.TimeSpan.FromSeconds(0.1f)).TakeUntilDestroy(this).Subscribe(_ => { OnKeyword(); });

        // Sets _itemGeted on every frame the ItemGet menu is on, so it stays true until
        // OnMenuTurnOff clears it.
        this.UpdateAsObservable().TakeUntilDestroy(this).Where(_ => AC.PlayerMenus.GetMenuWithName("ItemGet").IsOn()).Subscribe(_ => { _itemGeted = true; });
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Menu turn-off events are handled only while this component is enabled; OnDisable removes
        // the handler.
        AC.EventManager.OnMenuTurnOff += OnMenuTurnOff;
    }

    private void OnDisable()
    {
        AC.EventManager.OnMenuTurnOff -= OnMenuTurnOff;
    }

    /// <summary>
    /// Records the state, then applies its map; NoInput disables every map instead of choosing one.
    /// </summary>
    private void ChangeSNSInputstate(SNSstate snsState)
    {
        _snsState = snsState;

        if (snsState == SNSstate.NoInput)
        {
            ACInputRewired.instance.DisableAllMap();
        }

        if (snsState == SNSstate.Timeline)
        {
            ACInputRewired.instance.ChangeMap("SNSTimeline");
        }

        if (snsState == SNSstate.SearchWindow)
        {
            ACInputRewired.instance.ChangeMap("SNSSearchWindow");
        }

        if (snsState == SNSstate.Popup)
        {
            ACInputRewired.instance.ChangeMap("SNSPopup");
        }
    }

    void OnSubmit()
    {
        if (AC.PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn()) { return; }
        if (AC.PlayerMenus.GetMenuWithName("ItemGet").IsOn()) { return; }
        if (_DocOpened) { return; }

        // PostSubmit is called only when the scroller has a current timeline input.
        var timelineInput = _snsTabScroller.GetTimelineInput();
        if (timelineInput == null) { return; }
        timelineInput.PostSubmit();
    }

    void OnOpenDoc()
    {
        if (AC.PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn()) { return; }
        if (AC.PlayerMenus.GetMenuWithName("ItemGet").IsOn()) { return; }
        // Doc does not open from here while the search window is visible. The flag is set before
        // the click so that the Doc menu closing clears it.
        if (_snsSearchWindow.gameObject.activeInHierarchy) { return; }
        _DocOpened = true;
        _docButton.onClick.Invoke();
    }

    void OnOpenOption()
    {
        if (AC.PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn()) { return; }
        if (AC.PlayerMenus.GetMenuWithName("ItemGet").IsOn()) { return; }
        _optButton.onClick.Invoke();
    }

    void OnGlasses()
    {
        if (AC.PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn()) { return; }
        if (AC.PlayerMenus.GetMenuWithName("ItemGet").IsOn()) { return; }
        if (_DocOpened) { return; }
        _glassButton.onClick.Invoke();
    }

    void OnPrev()
    {
        if (AC.PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn()) { return; }
        if (AC.PlayerMenus.GetMenuWithName("ItemGet").IsOn()) { return; }
        // Selection is cleared first so no UI element stays selected after paging.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        _snsSelectButton.LeftButton.onClick.Invoke();
    }

    void OnNext()
    {
        if (AC.PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn()) { return; }
        if (AC.PlayerMenus.GetMenuWithName("ItemGet").IsOn()) { return; }
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        _snsSelectButton.RightButton.onClick.Invoke();
    }

    /// <summary>
    /// With no word toggles nothing happens. Otherwise the selected object is activated: a Toggle
    /// through a synthetic pointer click so it flips as if clicked, or a Button through onClick.
    /// </summary>
    void OnSearchSubmit()
    {
        if (_snsSearchWindow.GetWordToggleCount() == 0) { return; }
        var go = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        if (go == null) { return; }
        if (go.TryGetComponent<Toggle>( out var toggle))
        {
            var pointerEventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            toggle.OnPointerClick(pointerEventData);
        }else if (go.TryGetComponent<Button>(out var button)) {
            button.onClick.Invoke();
        }
    }

    /// <summary>
    /// Example with 3 toggles: from index 3 (the search button) the search image is deselected and
    /// index 2 is selected. At index 0 nothing moves.
    /// </summary>
    void SelectUp()
    {
        if (_toggleIndex == _snsSearchWindow.GetWordToggleCount()) { _snsSearchWindow.ChangeDeSelectedSearchImage(); }
        if (_toggleIndex == 0 ) { return; }
        _toggleIndex--;

        _snsSearchWindow.GetWordToggle(_toggleIndex).Select();
    }

    void SelectDown()
    {
        // Example with 3 toggles: max is 2, so from index 2 the index becomes 3 and the search
        // button is selected, unless the button is disabled. With 0 toggles, max is -1 and the
        // index goes straight to 0, which means the search button.
        var _maxToggleCount = _snsSearchWindow.GetWordToggleCount() - 1;
        if (_toggleIndex >= _maxToggleCount)
        {
            if(_snsSearchWindow.SearchButton.enabled == false) { return; }
            _toggleIndex = _maxToggleCount + 1;

            _snsSearchWindow.SearchButton.Select();
            _snsSearchWindow.ChangeSelectedSearchImage();
            return; 
        }
        _toggleIndex++;

        _snsSearchWindow.GetWordToggle(_toggleIndex).Select();
    }

    void OnKeyword()
    {
        if (AC.PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn()) { return; }
        if (AC.PlayerMenus.GetMenuWithName("ItemGet").IsOn()) { return; }

        // Maps are disabled while the window toggles. The window's show and hide events set the
        // next state, and OnSearchWindow restores the map itself when there is no box text.
        ACInputRewired.instance.DisableAllMap();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        OnSearchWindow();
        // The window's visibility is read after the toggle; a window that has just opened starts
        // with its first toggle selected.
        if (_snsSearchWindow.gameObject.activeInHierarchy) 
        {
            _toggleIndex = 0;

            if (_snsSearchWindow.GetWordToggleCount() == 0) { return; }

            _snsSearchWindow.GetWordToggle(0).Select();
            _snsSearchWindow.ChengeToggleImage(0);
        }
        else
        {
            _snsSearchWindow.ChangeDeSelectedSearchImage();
        }
    }

    void PopupClose()
    {
        // Input stays off while the close button runs. The state is then set by whichever
        // search-window event follows.
        ChangeSNSInputstate(SNSstate.NoInput);
        _popUpCloseButton.onClick.Invoke();
    }

    private void OnPositivePopupClose()
    {
        // Input stays off until the scroller reports a jump to the searched timeline; First makes
        // this a one-shot subscription. The Timeline map returns one second after the jump.
        ChangeSNSInputstate(SNSstate.NoInput);
        _snsTabScroller.OnJumpedSearchedTimeline.First().Subscribe(async _ =>
        {
            await UniTask.Delay(System.TimeSpan.FromMilliseconds(1000));
            ChangeSNSInputstate(SNSstate.Timeline);
        });
    }

    /// <summary>
    /// Input is disabled during the search, and the search button's highlight and the selection are
    /// cleared.
    /// </summary>
    void OnSearched()
    {
        ChangeSNSInputstate(SNSstate.NoInput);
        _snsSearchWindow.ChangeDeSelectedSearchImage();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Async void lets this event handler await the delay in the subtitle and item branch.
    /// </summary>
    async void OnMenuTurnOff(AC.Menu _menu, bool isInstant)
    {
        if (_menu.title == "Doc") 
        {
            // Closing Doc re-applies the stored map and restores the search-window selection from
            // _toggleIndex. An index past the last toggle selects the search button, matching
            // SelectDown.
            ChangeSNSInputstate(_snsState);
            _DocOpened = false;

            if (_snsSearchWindow.gameObject.activeInHierarchy)
            {
                if (_snsSearchWindow.GetWordToggleCount() > 0)
                {
                    var _maxToggleCount = _snsSearchWindow.GetWordToggleCount() - 1;
                    if (_toggleIndex > _maxToggleCount)
                    {
                        _snsSearchWindow.SearchButton.Select();
                    }
                    else
                    {
                        _snsSearchWindow.GetWordToggle(_toggleIndex).Select();
                    }
                }
            }
        }

        // The Doc branch has already cleared the flag, so this return applies only when another
        // menu closes while Doc is open.
        if (_DocOpened) { return; }

        // For subtitle and item menus, maps stay disabled for 0.5 s before being restored.
        if (_menu.title == "SubtitlesBG" || _menu.title == "ItemGet")
        {
            Debug.Log("SNSTabInput OnMenuTurnOff DisableAllMap");
            ACInputRewired.instance.DisableAllMap();
            await UniTask.Delay(System.TimeSpan.FromSeconds(0.5));

            // _snsState is read after the delay, so any state change made during the wait is the
            // one restored.
            if (_menu.title == "SubtitlesBG" & !_itemGeted) { ChangeSNSInputstate (_snsState); }
            if (_menu.title == "ItemGet") { ChangeSNSInputstate (_snsState); }
            _itemGeted = false;
        }

        // Options menus restore the stored map at once, with no delay.
        if (_menu.title == "Options_InGame" || _menu.title == "Options_InGame_Switch")
        {
            Debug.Log("SNSTabInput OnMenuTurnOff DisableAllMap Others " + _menu.title);
            ACInputRewired.instance.DisableAllMap();
            ChangeSNSInputstate(_snsState);
        }
    }

    /// <summary>
    /// Toggles the search window. With null box text the window is left as it is and the stored map
    /// is restored, because OnKeyword disabled every map before calling here.
    /// </summary>
    void OnSearchWindow()
    {
        var _boxText = _snsTabScroller.GetSearchBoxText();
        if(_boxText == null) { ChangeSNSInputstate(_snsState); return; }
		if (_snsSearchWindow.gameObject.activeInHierarchy) 
        {
            _snsSearchWindow.HideWindow();
            return; 
        }
        _snsSearchWindow.ShowWindow(_boxText);
    }
}
