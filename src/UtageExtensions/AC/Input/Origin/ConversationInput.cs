/*
 * Routes controller and mouse input on a conversation screen to whichever sub-mode
 * ConversationManager_Modify reports: question, sentence, number lock, system window, or the
 * normal choice list. The modes are checked in that order each frame, and all input is skipped
 * during a transition. Each mode forwards presses to its own input component or to the manager,
 * and a right click cancels or closes in every mode except question. It also listens to
 * InputSourceSeeker, so that switching to or from mouse/tap shows or hides the close image and
 * moves button focus between pointer and controller styles.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ConversationInput : MenuInput
{
    [SerializeField]
    private GameObject _closeImage;
    [SerializeField]
    private ConversationManager_Modify manager;
    [SerializeField]
    private ConversationQuestionInput questionInput;
    [SerializeField]
    private ConversationSentenceInput sentenceInput;
    [SerializeField]
    private ConversationNumberInput numberInput;

    [SerializeField]
    private SystemWindowUI _systemWindowUI;

    /// <summary>
    /// Shared by the normal and sentence handlers. While it is true, further vertical, cancel and
    /// doc presses are ignored until the awaited delay clears it; submit and sentence-mode OpenLog
    /// do not check it.
    /// </summary>
    private bool pushed = false;

    #region System
    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed on enable and removed in OnDisable, so the shared event stops calling this
        // screen once it is disabled. ChangeImage then matches the close image to the current
        // source, since no change event has fired yet.
        InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;
        ChangeImage();
    }

    private void OnDisable()
    {
        base.OnDisable();
        InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
    }

    protected override void Update()
    {
        // Returning before base.Update also pauses the base class's per-frame handling during
        // transitions.
        if (manager.InTransition)
            return;

        base.Update();

        // The order sets precedence: if several mode flags were set at once, only the first match
        // handles input in this frame.
        if(manager.IsQuestion)
        {
            CheckInputOnQuestion();
            return;
        }
        if (manager.IsSentence)
        {
            CheckInputOnSentence();
            return;
        }
        if(manager.IsNumberLock)
        {
            CheckInputOnNumLock();
            return;
        }
        if(manager.IsSystemWindow)            
        {         
            CheckInputOnSystemWindow();
            return;
        }

        CheckInputOnNormal();

        
    }
    #endregion

    private void CheckInputOnSystemWindow()
    {
        // System Window
        if (ACInputRewired.instance.GetButtonDown("UICancel"))
        {
           // Cancel and right click both trigger the window's last button, and both can fire in
           // the same frame.
           _systemWindowUI.InvokeLastButton();
        }

        if (Input.GetMouseButtonDown(1))
        {
            _systemWindowUI.InvokeLastButton();
        }
    }

    // ここから各種処理
    private async void CheckInputOnNormal()
    {
        // Runs as async void so it can hold pushed for 0.5 s without blocking Update. Positive
        // UIVertical selects the upper choice and negative selects the lower one, and a second
        // vertical press within 0.5 s is ignored. If the object is destroyed, the delay is
        // cancelled and the reset of pushed is not reached.
        if (ACInputRewired.instance.GetButtonDown("UIVertical") && pushed==false)
        {
            pushed = true;
            manager.SelectUpChoice();
            await UniTask.Delay(System.TimeSpan.FromSeconds(0.5f), false, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
            pushed = false;
        }
        else if (ACInputRewired.instance.GetNegativeButtonDown("UIVertical") && pushed==false)
        {
            pushed = true;
            manager.SelectDownChoice();
            await UniTask.Delay(System.TimeSpan.FromSeconds(0.5f), false, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
            pushed = false;
        }
        else if (ACInputRewired.instance.GetButtonDown("UISubmit") &&
            !ACInputRewired.instance.GetButtonDown("UIHorizontal") &&
            !ACInputRewired.instance.GetNegativeButtonDown("UIHorizontal") )
        {
            // Reached only when UISubmit is down and UIHorizontal was not pressed in either
            // direction in this frame.
            Debug.Log("Submit");
            manager.SubmitChoice();
        }
        // Right click presses the manager's close button, independently of the branches above in
        // the same frame.
        if (Input.GetMouseButtonDown(1))
        {
            manager.btnClose.onClick.Invoke();
        }
    }
    private void CheckInputOnQuestion()
    {
        //Document
        if (ACInputRewired.instance.GetButtonDown("OpenDoc"))
        {
            questionInput.OpenDoc();
            return;
        }
        //Log
        if (ACInputRewired.instance.GetButtonDown("OpenLog"))
        {
            questionInput.OpenLog();
            return;
        }
        //Exit
        if (ACInputRewired.instance.GetButtonDown("Setting") || ACInputRewired.instance.GetButtonDown("UICancel"))
        {
            // While the Doc or SpeechLog menu is open, Setting and cancel are left to that menu
            // instead of opening the options.
            if (AC.PlayerMenus.GetMenuWithName("Doc").IsOn()) return;
            if (AC.PlayerMenus.GetMenuWithName("SpeechLog").IsOn()) return;
            questionInput.OpenOption();
        }       
    }

    private async void CheckInputOnSentence()
    {
        if (ACInputRewired.instance.GetButtonDown("UICancel") && pushed == false)
        {
            pushed = true;
            sentenceInput.Cancel();
            await UniTask.Delay(System.TimeSpan.FromSeconds(1f), false, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
            pushed = false;
                
        }//Document
        else if (ACInputRewired.instance.GetButtonDown("OpenDoc") && pushed == false)
        {
            pushed = true;
            sentenceInput.OpenDoc();
                
            await UniTask.Delay(System.TimeSpan.FromSeconds(1f), false, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
            pushed = false;
        }
        //Log
        else if (ACInputRewired.instance.GetButtonDown("OpenLog"))
        {
            sentenceInput.OpenLog();
        }
        // GetMouseButton is true on every frame the right button is held, so the 1 s lock is what
        // limits a held button to one Cancel per second.
        if (Input.GetMouseButton(1) && pushed == false)
        {
            pushed = true;
            sentenceInput.Cancel();
                
            await UniTask.Delay(System.TimeSpan.FromSeconds(1f), false, PlayerLoopTiming.Update, this.GetCancellationTokenOnDestroy());
            pushed = false;
        }            
    }

    private void CheckInputOnNumLock()
    {
        if (ACInputRewired.instance.GetButtonDown("UIVertical"))
        {
            numberInput.PushUp();
        }
        else if (ACInputRewired.instance.GetNegativeButtonDown("UIVertical"))
        {
            numberInput.PushDown();
        }
        else if (ACInputRewired.instance.GetButtonDown("UIHorizontal"))
        {
            // Right passes +1 and left passes -1 to SetNumber, each followed by SetFocus.
            numberInput.SetNumber(1);
            numberInput.SetFocus();
        }
        else if (ACInputRewired.instance.GetNegativeButtonDown("UIHorizontal"))
        {
            numberInput.SetNumber(-1);
            numberInput.SetFocus();
        }
        else if (ACInputRewired.instance.GetButtonDown("UICancel"))
        {
            numberInput.Close();                
        }
        //Document
        else if (ACInputRewired.instance.GetButtonDown("OpenDoc"))
        {
            numberInput.OpenDoc();
        }
        //Log
        else if (ACInputRewired.instance.GetButtonDown("OpenLog"))
        {
            numberInput.OpenLog();
        }

        // Checked separately from the chain above, so a cancel press and a right click in the same
        // frame call Close twice.
        if (Input.GetMouseButtonDown(1))
        {
            numberInput.Close();
        }
    }

    /// <summary>
    /// Acts only in question mode. With axisInput.y at zero or above it selects the first question
    /// button; otherwise it selects the last button that is active in the hierarchy, so pressing
    /// down from no focus lands on the bottom entry.
    /// </summary>
    protected override void FocusRecover()
    {
        if (manager.IsQuestion)
        {
            List<ConversationQuestionButton> questionBtns = manager.QuestionBtns;
            if(axisInput.y >= 0)
            {
                questionBtns[0].BodyButton.Select();            
            }
            else
            {
                for (int i=questionBtns.Count-1; i >= 0; i--)
                {
                    if (questionBtns[i].gameObject.activeInHierarchy)
                    {
                        questionBtns[i].BodyButton.Select();
                        break;
                    }                
                }
            }
        }
    }

    private void ChangeImage()
    {
        // The close image is shown only for MouseOrTap; every other source hides it.
        InputSourceType inputSourceType = InputSourceSeeker.instance.CurrentInputSource;
        switch (inputSourceType)
        {
            case InputSourceType.MouseOrTap:
                _closeImage.SetActive(true);
                break;
            default:
                _closeImage.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Ignored during transitions; otherwise it clicks the inherited closeButton rather than
    /// manager.btnClose, which the right click uses.
    /// </summary>
    protected override void OnUICancel()
    {
        if (!manager.InTransition)
        {
            closeButton.onClick.Invoke();
        }
    }

    private void OnInputSourceChanged(InputSourceType inputType, InputSourceType previousInputType)
    {
        // Only a switch into or out of MouseOrTap toggles the image; a change between two
        // non-pointer sources leaves it as it is.
        if (inputType == InputSourceType.MouseOrTap && previousInputType != InputSourceType.MouseOrTap)
        {
            _closeImage.SetActive(true);
        }
        else if (inputType != InputSourceType.MouseOrTap && previousInputType == InputSourceType.MouseOrTap)
        {
            _closeImage.SetActive(false);
        }
        if (manager.IsQuestion)
        {
            // Entering pointer mode restyles each active question button for the mouse, then
            // returns and skips the number-lock block below.
            if (inputType == InputSourceType.MouseOrTap && previousInputType != InputSourceType.MouseOrTap)
            {
                Debug.Log(manager.QuestionBtns.Count);
                foreach (var q in manager.QuestionBtns)
                {

                    if(q.gameObject.activeInHierarchy)
                        q.SetButtonDisplayForMouseOrTap();
                }
                return;
            }
            else if (inputType != InputSourceType.MouseOrTap && previousInputType == InputSourceType.MouseOrTap)
            {
                // Leaving pointer mode gives focus back to the first question. If that button is
                // already the EventSystem selection, its OnSelect is called directly instead of
                // Select; the other active buttons are deselected.
                List<ConversationQuestionButton> ques = manager.QuestionBtns;
                for (int i=0; i<ques.Count; i++)
                {
                    if (i == 0)
                    {
                        if (EventSystem.current.currentSelectedGameObject == ques[i].gameObject)
                        {
                            ques[i].OnSelect();
                        }
                        else
                        {
                            ques[i].BodyButton.Select();
                        }
                    }
                    else
                    {
                        if(ques[i].gameObject.activeInHierarchy)
                            ques[i].OnDeselect();
                    }
                }
            }
        }
        // Number lock drops its focus for pointer input and restores it for other sources.
        if (manager.IsNumberLock)
        {
            if (inputType == InputSourceType.MouseOrTap && previousInputType != InputSourceType.MouseOrTap)
            {
                numberInput.FocusOFF();
            }
            else if (inputType != InputSourceType.MouseOrTap && previousInputType == InputSourceType.MouseOrTap)
            {
                numberInput.SetFocus();
            }
        }
    }
}
