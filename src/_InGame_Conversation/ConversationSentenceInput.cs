/*
 * Routes controller and shortcut input for the sentence screen and keeps pad or keyboard focus on
 * a usable button. Clicking a sentence button records its line and moves focus to the first
 * interactable select button. Clicking a select button sends focus back to that line one frame
 * later. Cancel, OpenDoc and OpenLog press the return, document and log buttons. The last selected
 * button is cached so it can regain focus when the Doc menu closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ConversationSentenceInput : MonoBehaviour
{
	[SerializeField] private ConversationManager_Modify manager;
	[SerializeField] private ConversationSentenceButton[] _sentenceButtons;
	[SerializeField] private ConversationSentenceSelectButton[] _selectButtons;
	[SerializeField] private Button _returnSentenceButton;
	[SerializeField] private Button _docButton;
	[SerializeField] private Button _logButton;
	private Button _cacheButton;
	/// <summary>
	/// Index of the line whose sentence button was clicked last; OnSelect and Cancel return focus
	/// to it.
	/// </summary>
	private int _currentLine;

	private List<System.IDisposable> _disposables = new List<System.IDisposable>();

	private void OnEnable()
	{
		InputSourceSeeker.instance.OnInputSourceChanged += OnInputSourceChanged;
		EventManager.OnMenuTurnOff += OnMenuTurnOff;
		
		// The cached focus target starts at the first sentence button, so closing Doc restores
		// focus there if nothing else was cached.
		_cacheButton = _sentenceButtons[0].BodyButton;
		Array.ForEach(_sentenceButtons, x =>
		{
			_disposables.Add(
				x.ClickSubject.Subscribe(OnSentence));
		});

		Array.ForEach(_selectButtons, x =>
		{
			_disposables.Add(
				x.ClickSubject.Subscribe(_ => OnSelect()));
		});
	}

	private void OnDisable()
	{
		InputSourceSeeker.instance.OnInputSourceChanged -= OnInputSourceChanged;
		EventManager.OnMenuTurnOff -= OnMenuTurnOff;
		
		_disposables.ForEach(x => x.Dispose());
	}
	
	private void OnSentence(int index)
	{
		_currentLine = index;
		foreach (var button in _selectButtons)
		{
			if (button.BodyButton.interactable)
			{
				button.BodyButton.Select();
				return;
			}
		}
	}

	private async void OnSelect()
	{
		// Waits until the last post-late-update point of the frame before moving focus back to the
		// line's sentence button.
		await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);
		
		_sentenceButtons[_currentLine].BodyButton.Select();
	}

	public void Cancel()
	{
		if(!manager.IsSentenceSelecting)
			return;
		
		_returnSentenceButton.onClick.Invoke();
		_sentenceButtons[_currentLine].BodyButton.Select();
	}

	public void OpenDoc()
	{
		if(!_docButton.isActiveAndEnabled)
			return;

		var selectButton = EventSystem.current.currentSelectedGameObject;
		if (selectButton != null)
			_cacheButton = selectButton.GetComponent<Button>();
		
		_docButton.onClick.Invoke();
	}

	public void OpenLog()
	{
		if(!_logButton.isActiveAndEnabled)
			return;
		
		var selectButton = EventSystem.current.currentSelectedGameObject;
		if (selectButton != null)
			_cacheButton = selectButton.GetComponent<Button>();
		
		_logButton.onClick.Invoke();
	}
	
	private void OnMenuTurnOff(Menu menu, bool isInstant)
	{
		if(!manager.IsSentence)
			return;

		// Only the Doc menu triggers a restore: input switches to the map named Menu and the
		// cached button, if any, regains focus.
		if (menu.title == "Doc")
		{
			Debug.Log("ConversationSentenceInput OnMenuTurnOff ChangeMap Menu title:" + menu.title);
			ACInputRewired.instance.DisableAllMap();
			ACInputRewired.instance.ChangeMap("Menu");
			if(_cacheButton != null)
				_cacheButton.Select();
		}
	}
	
	private void OnInputSourceChanged(InputSourceType inputType, InputSourceType previousInputType)
	{
		// Acts only when input moves away from mouse or tap. A selection that already belongs to
		// the active button group is kept. Otherwise focus goes to the first interactable select
		// button, or to the first sentence button.
		if (inputType != InputSourceType.MouseOrTap && previousInputType == InputSourceType.MouseOrTap)
		{
			if(manager.IsSentenceSelecting)
			{
				var currentSelectedObject = EventSystem.current.currentSelectedGameObject;
				if(!_selectButtons.Select(x => x.BodyButton.gameObject).Contains(currentSelectedObject))
				{
					foreach (var button in _selectButtons)
					{
						if (button.BodyButton.interactable)
						{
							button.BodyButton.Select();
							return;
						}
					}
				}
			}
			else
			{
				var currentSelectedObject = EventSystem.current.currentSelectedGameObject;
				if(!_sentenceButtons.Select(x => x.BodyButton.gameObject).Contains(currentSelectedObject))
					_sentenceButtons[0].BodyButton.Select();
			}
		}
	}
}
