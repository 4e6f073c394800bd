/*
 * Drives the options screen. It waits until the screen is fully shown, then switches to the Menu
 * input map and selects the first control. It forwards submit, cancel and horizontal input to the
 * OptionsManager on the same object, and hands focus back to the title screen on leaving. Whether
 * LastSubmittedElement is null decides if input acts on element headers or on an opened element's
 * content.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

public class OptionsInput : BaseInput
{
    [SerializeField] protected Selectable firstSelectableObject;

    [SerializeField] private Button continueButton;

    private OptionsManager manager;

    private bool firstSelected = false;
    protected Vector2 axisInput;

    private void Awake()
    {
        // OnEnable uses manager without a null check, so OptionsManager must sit on this same
        // GameObject.
        manager = GetComponent<OptionsManager>();

        // ThrottleFirst lets one click through and drops further clicks for 500 ms, so repeated
        // presses hand focus back only once.
        continueButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(500)).Subscribe(_ =>
        {
            try
            {
                TitleInput titleInput = UtilGameObject.Find<TitleInput>("_UI/Canvas", false);
                if (titleInput != null)
                {
                    titleInput.EnableAllFocus();
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        });
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        Debug.Log("OptionsInput OnEnable");

        ACInputRewired.instance.DisableAllMap();
        InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;

        // Cleared so OnInputSourceChanged cannot reselect anything before the delayed subscription
        // below makes the first selection.
        firstSelected = false;
        manager.Cursor.HideCursor();
        manager.Cursor.gameObject.SetActive(false);

        // ビューが表示された瞬間にInputManageのマップをリロードする
        manager.ObserveEveryValueChanged(x => x.CanvasGroupAlpha)
            .DelayFrame(1)
            .First(alpha => alpha >= 1.0f)
            .Subscribe(_ =>
            {
                // Runs once. The alpha is watched every frame and delayed a frame, First completes
                // on the first value of 1 or more, and AddTo disposes the stream if this object is
                // destroyed first.
                this.GetComponent<OptionsInput>().ChangeMapMenu();
                firstSelectableObject.Select();
                firstSelected = true;
                // With mouse or tap the cursor stays hidden; otherwise it is shown and set to
                // follow the selection.
                if (InputSourceSeeker.instance.CurrentInputSource == InputSourceType.MouseOrTap)
                {
                    return;
                }
                else
                {
                    manager.Cursor.gameObject.SetActive(true);
                    manager.Cursor.ChaseTargetEnable = true;
                }

            }).AddTo(this);
    }

    private void OnDisable()
    {
        InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
    }

    protected void Update()
    {
        axisInput.x = ACInputRewired.instance.GetAxis("UIHorizontal");
        axisInput.y = ACInputRewired.instance.GetAxis("UIVertical");

        // フォーカスが外れてたら、戻す
        if (axisInput.magnitude > ACInputRewired.instance.ButtonDeadZone &&
            EventSystem.current.currentSelectedGameObject == null
            && firstSelectableObject != null)
        {
            firstSelectableObject.Select();
        }

        // UI操作
        if (ACInputRewired.instance.GetButtonDown("UISubmit"))
        {
            OnUISubmit();
        }
        else if (ACInputRewired.instance.GetButtonDown("UICancel"))
        {
            OnUICancel();
        }

        // Right click also cancels, and the return skips the horizontal handling for that frame.
        if (Input.GetMouseButtonDown(1))
        {
            OnUICancel();
            return;
        }

        // Left and right change values only while an element is open; both change calls get true
        // for the positive direction and false for the negative one.
        if (ACInputRewired.instance.GetButtonDown("UIHorizontal") && manager.LastSubmittedElement != null)
        {
            manager.LanguageChange(true);
            manager.ResolutionChange(true);
        }
        else if (ACInputRewired.instance.GetNegativeButtonDown("UIHorizontal") && manager.LastSubmittedElement != null)
        {
            manager.LanguageChange(false);
            manager.ResolutionChange(false);
        }
    }

    public void ChangeMapMenu()
    {
        ACInputRewired.instance.ChangeMap("Menu");
    }

    protected void OnUISubmit()
    {
        if (manager.LastSubmittedElement != null)
        {
            manager.OnElementContentSubmitted();
        }
        else
        {
            try
            {
                // With nothing selected or no parent this throws; the caught
                // NullReferenceException makes the submit a no-op. The exit button's header is
                // never forwarded.
                OptionsElement optionsElement = EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<OptionsElement>();
                if (optionsElement != null && optionsElement.elementType != OptionsElement.ElementType.ExitButton)
                {
                    manager.OnElementHeaderButtonSubmitted(optionsElement);
                }
            }
            catch (NullReferenceException)
            {

            }
        }
    }

    protected void OnUICancel()
    {
        if (manager.LastSubmittedElement != null)
        {
            manager.OnElementContentSubmitted();
        }
        else
        {
            // This also fires the throttled handler from Awake, which likewise calls
            // EnableAllFocus.
            continueButton.onClick.Invoke();

            try
            {
                TitleInput titleInput = UtilGameObject.Find<TitleInput>("_UI/Canvas", false);
                if (titleInput != null)
                {
                    titleInput.EnableAllFocus();
                }

            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
    }

    protected virtual void OnInputSourceChanged(InputSourceType type, InputSourceType previousType)
    {
        // Only a switch away from mouse or tap, after the first selection has been made, reselects
        // the first control and shows the cursor.
        if (previousType == InputSourceType.MouseOrTap && firstSelectableObject != null && firstSelected)
        {
            firstSelectableObject.Select();
            manager.Cursor.gameObject.SetActive(true);
            manager.Cursor.ChaseTargetEnable = true;
        }
    }
}
