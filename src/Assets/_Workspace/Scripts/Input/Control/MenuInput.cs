/*
 * Drives a menu's navigation from Rewired actions. When Adventure Creator turns on the menu whose
 * title matches menuName, the "Menu" map is switched on and firstSelected is cleared, either at
 * once or after the menu's transition finishes. The next Update then picks the first active
 * selectable if nothing has focus. Every frame, Update also reads the UI axes to restore lost
 * focus and routes cancel and submit presses to the close and submit buttons. Subclasses can
 * override Update and the three hooks below it.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using AC;

public class MenuInput : BaseInput
{
    [SerializeField] protected List<Selectable> firstSelectableObjects;
	[SerializeField] protected Button closeButton;
	[SerializeField] protected Button submitButton;
	
	[SerializeField] protected bool inputEnableAfterTransition = true;
	private bool firstSelected = false;	
	protected Vector2 axisInput;

	protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.OnMenuTurnOn += OnMenuTurnOn;
    }

    protected void OnDisable()
    {
        EventManager.OnMenuTurnOn -= OnMenuTurnOn;	
    }

    private bool IsInit;
	[SerializeField] private string menuName;
    private void OnMenuTurnOn(AC.Menu _menu, bool isInstant)
    {
		// With an empty menuName, this component ignores every menu.
		if (menuName == "")
		{
			return;
		}

		if (_menu.title != menuName)
		{
			return;
		}

		// ステート遷移の終了タイミングを取得してからインプットを有効にする
		if (inputEnableAfterTransition && _menu.transitionType != MenuTransition.None)
        {
			// Polls each frame until transitionProgress reaches 1 and acts only once through
			// First. AddTo ends the wait if this component is destroyed first.
			this
				.UpdateAsObservable()
				.First(_ => _menu.transitionProgress >= 1.0f)
				.Subscribe(_ =>
				{
					Debug.Log("MenuInput OnMenuTurnOn ChangeMap Menu title:" + _menu.title);
					ACInputRewired.instance.ChangeMap("Menu");
					firstSelected = false;
				})
				.AddTo(this);
		}
        else
        {
			Debug.Log("MenuInput OnMenuTurnOn ChangeMap Menu title:" + _menu.title);
			ACInputRewired.instance.ChangeMap("Menu");
			firstSelected = false;
		}
		
    }

	void SelectFirstObject()
	{
		// Takes the first entry that is not null and is active; if no entry qualifies, nothing
		// gets selected.
		foreach (var firstSelectableObject in firstSelectableObjects)
        {
            if (firstSelectableObject != null && firstSelectableObject.IsActive())
            {
                firstSelectableObject.Select();
                return;
            }
        }
	}

    protected virtual void Update()
    {
		// Runs once per map switch. The flag is set even when something already had focus, so an
		// existing selection is kept.
		if(firstSelected == false)
		{
			if(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
			{
				SelectFirstObject();
			}
			firstSelected = true;
		}

        axisInput.x = ACInputRewired.instance.GetAxis("UIHorizontal");
		axisInput.y = ACInputRewired.instance.GetAxis("UIVertical");
		
	    // フォーカスが外れてたら、戻す
		if (axisInput.magnitude > ACInputRewired.instance.ButtonDeadZone && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
        {
			FocusRecover();
		}
        
		if(ACInputRewired.instance.GetButtonDown("UICancel") && closeButton != null && closeButton.gameObject.activeInHierarchy)
		{
            OnUICancel();;
		}
		else if(ACInputRewired.instance.GetButtonDown("UISubmit") && submitButton != null && submitButton.gameObject.activeInHierarchy)
		{
            OnUISubmit();
		}
    }

	protected virtual void FocusRecover()
	{
		if(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
		{
			SelectFirstObject();
		}
	}

	protected virtual void OnUICancel()
	{
		closeButton.onClick.Invoke();
	}

	protected virtual void OnUISubmit()
	{
		submitButton.onClick.Invoke();
	}
}
