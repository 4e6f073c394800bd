/*
 * Handles the research tab's input in two states read from DocResearch. In Index, the current
 * Selectable moves along Unity navigation links. In Memo, _selectMemo steps through the visible
 * rows of DocResearchScroller. Submit in Index clicks the current button, disables all input maps
 * and waits up to 0.5 s for the scroller to produce the target row; then it restores the Doc map
 * and selects that row. Cancel, and submit in Memo, close an open picture first and otherwise the
 * memo. InitializeInput must run before any navigation, because the directional methods read
 * _currentButton.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using AC;

public class DocResearchInput : MonoBehaviour,IDocInput
{
    [SerializeField] Button _CloseButton = default;
    [SerializeField] DocResearch _docResearch;
    [SerializeField] DocResearchScroller _docResearchScroller;
    [SerializeField] Button _closePicButton;
    /// <summary>
    /// Focus in Index state; InitializeInput and IndexSelect assign it, and it is selected again
    /// when input leaves mouse/tap.
    /// </summary>
    Selectable _currentButton;
    /// <summary>
    /// Entry 1 is used when the Episode global variable is 6, and entry 0 otherwise.
    /// </summary>
    [SerializeField] Selectable[] _firstSelectables = default;
    /// <summary>
    /// Last reachable memo row, from GetEnableSelect: the number of visible models minus one.
    /// </summary>
    private int _maxIndex;
    /// <summary>
    /// Data index of the memo row targeted in Memo state; the up and down guards keep it between 1
    /// and _maxIndex.
    /// </summary>
    private int _selectMemo;
    /// <summary>
    /// Row view object the scroller returned for _selectMemo; GetViewButton reads its Button.
    /// </summary>
    GameObject _currentView;
    [SerializeField] Button _closeMemoButton;

    private void OnEnable()
    {
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
        InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;
    }
    private void OnDisable()
    {
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
        InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
    }
    public void VerticalUp()
    {
        switch (_docResearch.docResearchState)
        {
            case DocResearch.DocResearchState.Index:

                Selectable up = _currentButton.navigation.selectOnUp;
                IndexSelect(up);

                break;
            case DocResearch.DocResearchState.Memo:

                //見る状態
                if (_closePicButton.gameObject.activeInHierarchy)
                {
                    break;
                }

                // Moving up stops at data index 1.
                if (_selectMemo==1)
                {
                    break;
                }

                _selectMemo--;
                // The row is read from the scroller only once the jump finishes, through the
                // callback.
                _docResearchScroller.JumpToDataIndex(_selectMemo, () => Select());

                break;
        }
    }

    public void VerticalDown()
    {
        switch (_docResearch.docResearchState)
        {
            case DocResearch.DocResearchState.Index:

                Selectable down = _currentButton.navigation.selectOnDown;
                IndexSelect(down);

                break;
            case DocResearch.DocResearchState.Memo:

                //見る状態
                if (_closePicButton.gameObject.activeInHierarchy)
                {
                    break;
                }


                // Moving down stops at _maxIndex; for example, five visible models give 4.
                if (_selectMemo == _maxIndex)
                {
                    break;
                }


                _selectMemo++;
                _docResearchScroller.JumpToDataIndex(_selectMemo, () => Select());

                break;
        }
    }

    public void HorizontalRight()
    {
        switch (_docResearch.docResearchState)
        {
            case DocResearch.DocResearchState.Index:

                Selectable right = _currentButton.navigation.selectOnRight;
                IndexSelect(right);
                break;
        }
    }

    public void HorizontalLeft()
    {
        switch (_docResearch.docResearchState)
        {
            case DocResearch.DocResearchState.Index:

                Selectable left = _currentButton.navigation.selectOnLeft;
                IndexSelect(left);
                break;
        }
    }

    public async void Submit()
    {
        // Ignored while the detail open/close sequence plays, so presses cannot overlap that
        // animation.
        if (_docResearch.DetailOpenCloseSequencePlaying)
        {
            return;
        }
        switch (_docResearch.docResearchState)
        {
            case DocResearch.DocResearchState.Index:

                (_currentButton as Button).onClick.Invoke();
                // After the index button's click, the memo cursor starts on the last visible row;
                // for example, three visible models give 2.
                _maxIndex=GetEnableSelect();
                _selectMemo = _maxIndex;
                // All maps stay disabled until the wait below ends, so no input reaches the
                // scroller while its row is prepared.
                ACInputRewired.instance.DisableAllMap();

                var timeoutController = new TimeoutController();

                try
                {
                    var timeoutToken = timeoutController.Timeout(TimeSpan.FromSeconds(0.5f));
                    var destroyCancellationToken = this.GetCancellationTokenOnDestroy();

                    // The linked token cancels on the 0.5 s timeout or when this object is
                    // destroyed; cancellation throws into the catch block.
                    var linkedCancellationToken = CancellationTokenSource.CreateLinkedTokenSource(timeoutToken, destroyCancellationToken).Token;
                    // The wait also ends when the scroller object is inactive, so a hidden
                    // scroller does not keep the wait going until the timeout.
                    await UniTask.WaitUntil(() => _docResearchScroller.PostSelecting(_selectMemo) != null || !_docResearchScroller.gameObject.activeInHierarchy,cancellationToken: linkedCancellationToken);

                    timeoutController.Reset();
                    ACInputRewired.instance.ChangeMap("Doc");
                    // A row is selected only if the state became Memo and this object is still
                    // active.
                    if (this.gameObject.activeInHierarchy && _docResearch.docResearchState == DocResearch.DocResearchState.Memo)
                    {
                        Select();
                    }
                }
                catch (Exception)
                {
                    // Only a timeout restores the Doc map. Cancellation caused by destruction
                    // leaves the maps disabled.
                    if (timeoutController.IsTimeout())
                    {
                        Debug.Log("UniTask待機：0.5f秒立ったためタイムアウト、強制続行");
                        ACInputRewired.instance.ChangeMap("Doc");
                        if (this.gameObject.activeInHierarchy && _docResearch.docResearchState == DocResearch.DocResearchState.Memo)
                        {
                            Select();
                        }
                    }
                }

                break;

            case DocResearch.DocResearchState.Memo:

                //見る状態
                if (_closePicButton.gameObject.activeInHierarchy)
                {
                    // An open picture is closed first and the scroller jumps back to the current
                    // row, the same as in CloseMemo.
                    _closePicButton.onClick.Invoke();
                    _docResearchScroller.JumpToDataIndex(_selectMemo, () => Select());
                    break;
                }

                // Otherwise the focused row's own Button is clicked; a row without one does
                // nothing.
                var viewButton = GetViewButton();
                if (viewButton == null)
                {
                    break;
                }
                viewButton.onClick.Invoke();

                break;
        }
    }

    public void Cancel()
    {
        if (_docResearch.DetailOpenCloseSequencePlaying)
        {
            return;
        }

        switch (_docResearch.docResearchState)
        {
            // In Memo state this closes the picture or the memo; any other state clicks the
            // research close button.
            case DocResearch.DocResearchState.Memo:

                CloseMemo();
                break;

            default:
                _CloseButton.onClick.Invoke();
                break;
        }
    }

    void Select()
    {
       // When PostSelecting gives null, the previous _currentView is kept.
       var obj= _docResearchScroller.PostSelecting(_selectMemo);
        if (obj!=null)
        {
            _currentView = obj;
        }
    }
    public void Write()
    {

    }

    public void InitializeInput()
    {
        if (GlobalVariables.GetVariable("Episode").IntegerValue==6)
        {
            _currentButton = _firstSelectables[1];

        }
        else
        {
            _currentButton = _firstSelectables[0];
        }
        // Mouse or tap users get no forced focus; for any other source the button is selected at
        // once.
        if (InputSourceSeeker.instance.CurrentInputSource!=InputSourceType.MouseOrTap)
        {
            _currentButton.Select();
        }
        
    }

    void CloseMemo()
    {
        switch (_docResearch.docResearchState)
        {
            case DocResearch.DocResearchState.Memo:
                if (_closePicButton.gameObject.activeInHierarchy)
                {
                    _closePicButton.onClick.Invoke();
                    _docResearchScroller.JumpToDataIndex(_selectMemo, () => Select());
                    break;
                }
                // With no picture open, the memo closes and focus returns to the index button that
                // opened it.
                _closeMemoButton.onClick.Invoke();
                _currentButton.Select();
                break;

            default: break;
        }
    }

    private void OnMenuTurnOff(Menu _menu, bool isInstant)
    {
        // After the subtitles close, focus goes to the episode's first selectable, not to
        // _currentButton.
        if (_menu.title=="SubtitlesBG")
        {
            if (GlobalVariables.GetVariable("Episode").IntegerValue == 6)
            {
                _firstSelectables[1].Select();
                return;
            }
            _firstSelectables[0].Select();
        }
    }

    void IndexSelect(Selectable select)
    {
        if (select == null)
        {
            return;
        }
        // A target whose parent CanvasGroup is fully transparent is treated as hidden and skipped.
        // The parent must carry a CanvasGroup.
        var canvasGroup = select.transform.parent.gameObject.GetComponent<CanvasGroup>();
        if (canvasGroup.alpha==0)
        {
            return;
        }
        // The cast requires every navigation target to be a Button.
        if (!((Button)select).enabled) return;
        _currentButton = select;
        select.Select();
    }

    int GetEnableSelect()
    {
        // Counts the models with isView set; the decrement turns the count into the last index, so
        // zero visible models give -1.
        var models=_docResearchScroller.GetModels();
        int index=0;
        foreach (var model in models)
        {
            if (model.isView)
            {
                index++;
            }
        }
        index--;
        return index;
    }
    Button GetViewButton()
    {
        // Returns null when the current view has no Button.
        if (_currentView.TryGetComponent(out Button button))
        {
            return button;
        }
        return null;
    }

    private void OnInputSourceChanged(InputSourceType inputType, InputSourceType previousInputType)
    {
        if (inputType==InputSourceType.MouseOrTap)
        {
            return;
        }

        if (_docResearch.docResearchState == DocResearch.DocResearchState.Index)
        {
            _currentButton.Select();
            return;
        }
        
        if (_docResearch.docResearchState == DocResearch.DocResearchState.Memo)
        {
            // Moving from mouse/tap to another source in Memo state works out the cursor from the
            // scroll position. The row at the middle of the scroller's height becomes _selectMemo,
            // kept within 0 to _maxIndex.
            var sizeHeight = _docResearchScroller.GetComponent<RectTransform>().sizeDelta.y;
            _maxIndex = GetEnableSelect();
            _selectMemo = _docResearchScroller.Scroller.GetCellViewIndexAtPosition(_docResearchScroller.Scroller.ScrollPosition + sizeHeight / 2);
            if (_selectMemo<=0)
            {
                _selectMemo = 0;
            }else if (_selectMemo>_maxIndex)
            {
                _selectMemo = _maxIndex;
            }

            // If a vertical button is already held, the cursor only moves one step and no jump
            // happens here.
            if (ACInputRewired.instance.GetButton("DocVertical"))
            {
                _selectMemo++;
                return;
            }else if (ACInputRewired.instance.GetNegativeButton("DocVertical"))
            {
                _selectMemo--;
                return;
            }
            _docResearchScroller.JumpToDataIndex(_selectMemo, () => Select());
        }

    }

}
