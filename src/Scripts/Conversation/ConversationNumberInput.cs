/*
 * Handles input for a number lock in a conversation. _currentNum picks one of several digit
 * columns, and SetFocus, PushUp and PushDown act on the array entries at that index. Mouse or tap
 * input shows the close button and hides the focus frames; other input hides the close button and
 * shows the current column's frame, both on enable and when the input source switches. Opening the
 * doc or log remembers the selected button, and closing the "Doc" menu during a number lock
 * restores the "Menu" input map and that selection.
 */
using AC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ConversationNumberInput : MonoBehaviour
{

    [SerializeField] private ConversationManager_Modify manager = null;

    /// <summary>
    /// Highest column index; _focuss, _upButtons and _downButtons need at least _maxNum + 1
    /// entries.
    /// </summary>
    [SerializeField] private int _maxNum = 3;
    [SerializeField] private Button _closeButton;
    [SerializeField] private Image[] _focuss = null;
    [SerializeField] private Button[] _upButtons = null;
    [SerializeField] private Button[] _downButtons = null;

    [SerializeField] private Button _docButton;
    [SerializeField] private Button _logButton;

    int _currentNum = 0;

    Button _cacheButton;


    private void OnEnable()
    {
        EventManager.OnMenuTurnOn += OnMenuTurnOn;
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
        InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;

        ChangeImage();
    }


    private void OnDisable()
    {
        // Resets to the first column so the next opening starts at index 0.
        _currentNum = 0;
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
        EventManager.OnMenuTurnOn -= OnMenuTurnOn;
        InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
    }

    public void SetNumber(int num)
    {

        // Moves relative to the current column and clamps to 0.._maxNum: with _maxNum 3 and
        // _currentNum 2, SetNumber(5) gives 7, clamped to 3, and SetNumber(-5) from 1 gives 0. It
        // does not move the focus frame; SetFocus must follow.
        _currentNum += num;

        if (_currentNum > _maxNum)
        {
            _currentNum = _maxNum;
        }

        if (_currentNum < 0)
        {
            _currentNum = 0;
        }

    }

    public void SetFocus()
    {
        // Turns every frame off, then the current one on, so only one frame is visible.
        FocusOFF();

        _focuss[_currentNum].gameObject.SetActive(true);
    }

    public void PushUp()
    {
        _upButtons[_currentNum].onClick.Invoke();
    }

    public void PushDown()
    {
        _downButtons[_currentNum].onClick.Invoke();
    }

    public void OpenDoc()
    {
        GameObject selectedObj = EventSystem.current.currentSelectedGameObject;
        _cacheButton = selectedObj != null ? selectedObj.GetComponent<Button>() : null;
        _docButton.onClick.Invoke();
    }

    public void OpenLog()
    {
        GameObject selectedObj = EventSystem.current.currentSelectedGameObject;
        _cacheButton = selectedObj != null ? selectedObj.GetComponent<Button>() : null;
        _logButton.onClick.Invoke();
    }

    public void Close()
    {

        _closeButton.onClick.Invoke();
    }


    public void FocusOFF()
    {
        foreach (Image _focus in _focuss)
        {
            _focus.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Whenever any menu turns on, the focus frames are refreshed for the current input source.
    /// </summary>
    private void OnMenuTurnOn(Menu _menu, bool isInstant)
    {

        if (InputSourceSeeker.instance.CurrentInputSource == InputSourceType.MouseOrTap)
        {

            FocusOFF();
            return;

        }

        if (InputSourceSeeker.instance.CurrentInputSource != InputSourceType.MouseOrTap)
        {

            SetFocus();

        }

    }


    private void OnMenuTurnOff(Menu menu, bool isInstant)
    {

        // Reacts only while the manager reports a number lock in progress.
        if (!manager.IsNumberLock)
        {
            return;
        }

        if (menu.title == "Doc")
        {
            Debug.Log("ConversationNumberInput OnMenuTurnOff ChangeMap Menu title:" + menu.title);
            ACInputRewired.instance.DisableAllMap();
            ACInputRewired.instance.ChangeMap("Menu");
            if (_cacheButton != null)
            {
                _cacheButton.Select();
            }
            
        }
    }

    private void ChangeImage()
    {

        InputSourceType type = InputSourceSeeker.instance.CurrentInputSource;

        if (type == InputSourceType.MouseOrTap)
        {

            _closeButton.gameObject.SetActive(true);
            FocusOFF();

        }
        else if (type != InputSourceType.MouseOrTap)
        {

            _closeButton.gameObject.SetActive(false);
            SetFocus();


        }


    }

    private void OnInputSourceChanged(InputSourceType inputType, InputSourceType previousInputType)
    {

        // Acts only on a switch between mouse or tap and other input; a change between two other
        // sources leaves the display as it is.
        if (inputType == InputSourceType.MouseOrTap && previousInputType != InputSourceType.MouseOrTap)
        {

            _closeButton.gameObject.SetActive(true);
            FocusOFF();

        }
        else if (inputType != InputSourceType.MouseOrTap && previousInputType == InputSourceType.MouseOrTap)
        {

            _closeButton.gameObject.SetActive(false);
            SetFocus();

        }



    }


}
