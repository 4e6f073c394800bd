using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using Cysharp.Threading.Tasks;
using Rewired;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InfoInput : MonoBehaviour
{
	List<Button> _SelectButtons = new List<Button>();
	int _currentSelect;
	int _maxSelect;

	[SerializeField] RectTransform _infoBack;
	[SerializeField] RectTransform _infoPanel;
	[SerializeField] InGameInfoGuide _infoGuide;
	[SerializeField] public GameObject todoArrow;
	[SerializeField] GameObject infoArrow;

	private void Start()
	{
		// Each stream takes only the first event in every 0.3 seconds, so holding a direction
		// moves one button per 0.3 seconds.
		this.UpdateAsObservable()
			.Where(_ => ACInputRewired.instance.GetButton("TODOVertical"))
			.TakeUntilDestroy(this)
			.ThrottleFirst(TimeSpan.FromSeconds(0.3f))
			.Subscribe(_ => VerticalUp());
		this.UpdateAsObservable()
			.Where(_ => ACInputRewired.instance.GetNegativeButton("TODOVertical"))
			.TakeUntilDestroy(this)
			.ThrottleFirst(TimeSpan.FromSeconds(0.3f))
			.Subscribe(_ => VerticalDown());
		// Submit fires only while cancel is not held, and cancel only while submit is not held, so
		// pressing both together does nothing.
		this.UpdateAsObservable()
			.Where(_ => ACInputRewired.instance.GetButtonDown("TODOSubmit") & !ACInputRewired.instance.GetButton("TODOCancel"))
			.TakeUntilDestroy(this)
			.ThrottleFirst(TimeSpan.FromSeconds(0.3f))
			.Subscribe(_ => TODOSubmit());
		this.UpdateAsObservable()
			.Where(_ => ACInputRewired.instance.GetButtonDown("TODOCancel") & !ACInputRewired.instance.GetButton("TODOSubmit"))
			.TakeUntilDestroy(this)
			.ThrottleFirst(TimeSpan.FromSeconds(0.3f))
			.Subscribe(_ =>
			        {
				        InfoDeSelect();
				        KickStarter.stateHandler.SetMovementSystem(true);
				        KickStarter.stateHandler.SetInteractionSystem(true);
				        ACInputRewired.instance.ChangeMap("InGame");
			        });
	}

	public async void InfoSelect()
	{
		if (PlayerMenus.GetMenuWithName("InGame").IsOff())
		{
			return;
		}
		_SelectButtons.Clear();
		// The selection order follows the order returned by GetComponentsInChildren, keeping only
		// buttons whose own GameObject is active.
		foreach (var item in _infoPanel.gameObject.GetComponentsInChildren<Button>())
		{
			if (item.gameObject.activeSelf) 
			{
				_SelectButtons.Add(item);
			}
		}
		if (_SelectButtons.Count == 0)
		{
			return;
		}
		KickStarter.player.Halt(true);
		ACInputRewired.instance.DisableAllMap();
		KickStarter.stateHandler.SetMovementSystem(false);
		KickStarter.stateHandler.SetInteractionSystem(false);
		// This is the index of the last button; with 3 buttons the selection ranges from 0 to 2.
		_maxSelect = _SelectButtons.Count - 1;
		_infoBack.gameObject.SetActive(true);
		_infoGuide.ChangeTodo();
		// While the tutorial flag is set, the to-do arrow is shown and the info arrow is hidden.
		if (AC.GlobalVariables.GetVariable("TutorialTodoView", false).BooleanValue)
		{
			todoArrow.SetActive(true);
			infoArrow.SetActive(false);
		}
		await UniTask.DelayFrame(10);
        _currentSelect = 0;
		_SelectButtons[0].Select();
		ACInputRewired.instance.ChangeMap("TODO");
		
	}
	public void ShowArrow()
	{
		todoArrow.SetActive(true);
	}
	public void HideArrow()
	{
		todoArrow.SetActive(false);
	}
	public void BackPanelDeactive()
	{
		_infoBack.gameObject.SetActive(false);
	}

	private void VerticalUp()
	{
		// The selection stops at the first button and does not wrap; VerticalDown likewise stops
		// at _maxSelect.
		if (_currentSelect == 0)
		{
			return;
		}
		_currentSelect--;
		_SelectButtons[_currentSelect].Select();
	}

	private void VerticalDown()
	{
		if (_currentSelect == _maxSelect)
		{
			return;
		}
		_currentSelect++;
        _SelectButtons[_currentSelect].Select();
    }


	private void InfoDeSelect()
	{
		ACInputRewired.instance.DisableAllMap();
		_SelectButtons.Clear();
		_maxSelect = 0;
		_currentSelect = 0;
		_infoBack.gameObject.SetActive(false);
		_infoGuide.ChangeInGame();
		todoArrow.SetActive(false);
		// Clears the EventSystem selection so that no button stays selected after the panel
		// closes.
		EventSystem.current.SetSelectedGameObject(null);

	}
	private void TODOSubmit()
	{
		if (_SelectButtons == null)
		{
			return;
		}
		// Invokes the selected button's click handlers, then closes selection. Unlike cancel, this
		// path does not restore movement, interaction or the InGame map.
		_SelectButtons[_currentSelect].onClick.Invoke();
		InfoDeSelect();
	}

}
