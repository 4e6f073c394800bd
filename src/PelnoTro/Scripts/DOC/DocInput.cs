/*
 * Routes controller input for the Doc menu to one of four tab handlers kept in a list, chosen by
 * the number of the tab currently shown. Start fills the list and subscribes throttled per-frame
 * streams for directions, submit and cancel; each stream forwards to the handler at _id. Update
 * handles the previous and next tab buttons by clicking the neighbouring tab button and then
 * refreshing the index. Menu events switch the Rewired map. On the first Doc open, all maps stay
 * disabled until the research tab's show animation reports; after that the Doc map is enabled and
 * the current handler is initialised. SetIndex must run after each tab change so that _id follows
 * the manager's showing tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx.Triggers;
using UnityEngine.UI;
using System;
using UniRx;
using AC;

public class DocInput : BaseInput
{
    [SerializeField] DocUIManager_Modify _manager;
    [SerializeField] DocTabButton[] _docTabButtons;

    [SerializeField] DocResearchInput docResearchInput;
    [SerializeField] DocDiagramInput _docDiagramInput;
    [SerializeField] DocSelrotecInput _docSelrotecInput;
    [SerializeField] DocDataBaseInput _dataBaseInput;

    [SerializeField] DocResearch _docResearch;

    /// <summary>
    /// SetIndex uses the int value of the showing tab as a position in this list, so the order in
    /// which SetInterface adds handlers must match that enum's values.
    /// </summary>
    List<IDocInput> _docInputs = new List<IDocInput>();

    /// <summary>
    /// Position in _docInputs of the handler that receives every forwarded input; only SetIndex
    /// assigns it.
    /// </summary>
    private int _id;
    /// <summary>
    /// Set by the item-get event and cleared on the next SubtitlesBG or ItemGet close. While it is
    /// set, closing the subtitles does not bring back the Doc map.
    /// </summary>
    private bool _itemGeted = false;
    /// <summary>
    /// Stays false until the first Doc open finishes its tab animation or a Brain menu closes; it
    /// decides whether OnMenuTurnOn waits for the animation.
    /// </summary>
    bool isInit = false;

    /// <summary>
    /// Subscription to the research tab's show animation; it is disposed when the Doc menu turns
    /// off.
    /// </summary>
    IDisposable _disposable;

    protected void Start()
    {
        SetInterface();

        // A held button repeats through ThrottleFirst: while the positive vertical axis is held,
        // VerticalUp fires at most once per 0.3 s of unscaled time, so scrolling still works when
        // time scale is zero.
        this.UpdateAsObservable()
            .Where(_ => ACInputRewired.instance.GetButton("DocVertical"))
            .TakeUntilDestroy(this)
            .ThrottleFirst(System.TimeSpan.FromSeconds(0.3f), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
            {
                _docInputs[_id].VerticalUp();
            });

        this.UpdateAsObservable()
            .Where(_ => ACInputRewired.instance.GetNegativeButton("DocVertical"))
            .TakeUntilDestroy(this)
            .ThrottleFirst(System.TimeSpan.FromSeconds(0.3f), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
            {
                _docInputs[_id].VerticalDown();
            });

        this.UpdateAsObservable()
            .Where(_ => ACInputRewired.instance.GetButton("DocHorizontal"))
            .TakeUntilDestroy(this)
            .ThrottleFirst(System.TimeSpan.FromSeconds(0.3f), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
            {
                _docInputs[_id].HorizontalRight();
            });

        this.UpdateAsObservable()
            .Where(_ => ACInputRewired.instance.GetNegativeButton("DocHorizontal"))
            .TakeUntilDestroy(this)
            .ThrottleFirst(System.TimeSpan.FromSeconds(0.3f), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
            {
                _docInputs[_id].HorizontalLeft();
            });

        // Submit needs a fresh press with none of cancel, prev or next held, so pressing these
        // together does nothing; the cancel stream below mirrors this rule.
        this.UpdateAsObservable()
            .Where(_ => ACInputRewired.instance.GetButtonDown("DocSubmit")&&!ACInputRewired.instance.GetButton("DocCancel")&&!ACInputRewired.instance.GetButton("DocPrev")&&!ACInputRewired.instance.GetButton("DocNext"))
            .TakeUntilDestroy(this)
            .ThrottleFirst(System.TimeSpan.FromSeconds(0.3f),Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
            {
                _docInputs[_id].Submit();
            });

        this.UpdateAsObservable()
            .Where(_ => ACInputRewired.instance.GetButtonDown("DocCancel") && !ACInputRewired.instance.GetButton("DocSubmit") && !ACInputRewired.instance.GetButton("DocPrev") && !ACInputRewired.instance.GetButton("DocNext"))
            .TakeUntilDestroy(this)
            .ThrottleFirst(System.TimeSpan.FromSeconds(0.3f), Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe(x =>
            {
                _docInputs[_id].Cancel();
            });

        // The right mouse button also cancels. Because GetMouseButton is true on every frame it is
        // held, it uses a longer 0.8 s throttle.
        this.UpdateAsObservable()
           .Where(_ => Input.GetMouseButton(1))
           .TakeUntilDestroy(this)
           .ThrottleFirst(System.TimeSpan.FromSeconds(0.8f), Scheduler.MainThreadIgnoreTimeScale)
           .Subscribe(x =>
           {
               _docInputs[_id].Cancel();
           });



    }
    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.OnMenuTurnOn += new EventManager.Delegate_OnMenuTurnOn(this.OnMenuTurnOn);
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
        EventManager.OnCheckItemGet += OnCheckItemGet;
        InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;
    }
    /// <summary>
    /// Removes the same handlers, so events raised while this object is disabled no longer reach
    /// it.
    /// </summary>
    void OnDisable()
    {
        EventManager.OnMenuTurnOn -= new EventManager.Delegate_OnMenuTurnOn(this.OnMenuTurnOn);
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
        EventManager.OnCheckItemGet -= OnCheckItemGet;
        InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
    }



    private void Update()
    {
        // Prev is checked first and each branch returns, so pressing both buttons in one frame
        // only moves to the previous tab.
        if (ACInputRewired.instance.GetButtonDown("DocPrev"))
        {
            PrevTab();
            return;
        }
        if (ACInputRewired.instance.GetButtonDown("DocNext"))
        {
            NextTab();
            return;
        }
    }
    private void OnMenuTurnOn(Menu _menu, bool isInstant)
    {
        if (_menu.title.CompareTo("Doc") != 0)
        {
            return;
        }

        // First open: input stays fully disabled until OnShowTabAnime emits, so presses during the
        // opening animation are dropped.
        if (!isInit)
        {
            Debug.Log("DocInput OnMenuTurnOn ChangeMap DisableAllMap");
            ACInputRewired.instance.DisableAllMap();

            _disposable = this._docResearch.OnShowTabAnime.TakeUntilDestroy(this).Subscribe(x =>
            {
                Debug.Log("DocInput OnMenuTurnOn OnShowTabAnime ChangeMap Doc");
                ChengeMapDoc();
                
                SetIndex();

                isInit = true;
            }); 
            return;
        }
        Debug.Log("DocInput OnMenuTurnOn ChangeMap Doc");
        ChengeMapDoc();
       
        SetIndex();
    }
    private void OnMenuTurnOff(Menu _menu,bool isInstant)
    {
        // Closing the subtitles or the item-get popup first disables all maps. The Doc map always
        // returns for ItemGet, but for SubtitlesBG only when no item was got since the last such
        // close.
        if (_menu.title == "SubtitlesBG" || _menu.title == "ItemGet")
        {
            Debug.Log("DocInput OnMenuTurnOff  ChangeMap DisableAllMap");
            ACInputRewired.instance.DisableAllMap();
            if (_menu.title=="SubtitlesBG" &&_itemGeted==false)
            {
                Debug.Log("DocInput OnMenuTurnOff  ChangeMap Doc title = " + _menu.title);
                ChengeMapDoc();
            }
            if (_menu.title=="ItemGet")
            {
                Debug.Log("DocInput OnMenuTurnOff  ChangeMap Doc title = " + _menu.title);
                ChengeMapDoc();
            }
            _itemGeted = false;
        }


        // A Brain close also performs the one-time SetIndex while isInit is still false, then
        // enables the Doc map.
        if (_menu.title=="Brain")
        {
            Debug.Log("DocInput OnMenuTurnOff  ChangeMap Doc title = " + _menu.title);
            if (!isInit)
            {
                SetIndex();
                isInit = true;
            }
            ChengeMapDoc();
        }
        if (_menu.title=="InGame")
        {
            Debug.Log("DocInput OnMenuTurnOff Ingame changemapdoc");
            ChengeMapDoc();
        }
        // Only a closing Doc menu ends the animation subscription.
        if (_menu.title.CompareTo("Doc")!=0)
        {
            return;
        }
        _disposable.Dispose();
    }
    private void OnCheckItemGet()
    {

        _itemGeted = true;
    }
    void SetInterface()
    {
        _docInputs.Clear();
        _docInputs.Add(docResearchInput);
        _docInputs.Add(_docDiagramInput);
        _docInputs.Add(_docSelrotecInput);
        _docInputs.Add(_dataBaseInput);
    }
    private void ChengeMapDoc()
    {
        ACInputRewired.instance.ChangeMap("Doc");
    }

    void NextTab()
    {
        // Each tab clicks the next tab's button; for example, Diagram clicks button 2, which is
        // SELROTEC. DataBase is last and does nothing. SetIndex runs after the click so that _id
        // reads the tab the manager now reports.
        switch (_manager.ShowingTab)
        {
            case DocTabType.Research:
                _docTabButtons[1].BodyButton.onClick.Invoke();
                SetIndex();
                break;
            case DocTabType.Diagram:
                _docTabButtons[2].BodyButton.onClick.Invoke();
                SetIndex();
                break;

            case DocTabType.SELROTEC:
                _docTabButtons[3].BodyButton.onClick.Invoke();
                SetIndex();
                break;
            case DocTabType.DataBase:
                break;
        }
    }
    void PrevTab()
    {
        // Mirror of NextTab. Research is not listed, so it falls to default and the tab stays the
        // same.
        switch(_manager.ShowingTab)
        {
            case DocTabType.Diagram:
                _docTabButtons[0].BodyButton.onClick.Invoke();
                SetIndex();
                break;

            case DocTabType.SELROTEC:
                _docTabButtons[1].BodyButton.onClick.Invoke();
                SetIndex();
                break;

            case DocTabType.DataBase:
                _docTabButtons[2].BodyButton.onClick.Invoke();
                SetIndex();
                break;

            default:
                break;
        }
    }

    public void SetIndex()
    {
        // Example: a showing tab whose value is 3, with four handlers, gives _id 3 and initialises
        // the DataBase entry. Any value at or past the list count only logs an error and skips
        // initialisation.
        _id = (int)_manager.ShowingTab;
        if ( _docInputs.Count<=_id)
        {
            Debug.LogError("DocInput SetIndex _docInputs.Count <= _id");
            return;
        }
        _docInputs[_id].InitializeInput();
    }
    private void OnInputSourceChanged(InputSourceType inputType, InputSourceType previousInputType)
    {
        // The handler is re-initialised only when input moves from mouse/tap to another source;
        // this reselects its first button for controller navigation.
        if (inputType!=InputSourceType.MouseOrTap && previousInputType == InputSourceType.MouseOrTap)
        {
            SetIndex();
        }
    }
}
