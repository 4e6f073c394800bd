/*
 * Switches the sentence screen between browsing lines and choosing a word for one line. It does
 * this by reordering cover rectangles among their siblings and turning the line and submit buttons
 * on or off. OnSelect opens choosing for one line index and passes that index and the isNg flag to
 * the select panel. OnSentence closes choosing, re-enables every line, and unlocks submit once
 * each line has a choice. Init sets the browsing layout, and IsSelecting reports which state is
 * current.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ConversationSentenceFocus : MonoBehaviour
{
	[SerializeField] private ConversationSentenceSelectPanel _conversationSentenceSelectPanel;
	[SerializeField] private ConversationSentenceSubmit _sentenceSubmit;
	[SerializeField] private Button _returnSentenceButton;
	[SerializeField] private RectTransform _selectCover;
	[SerializeField] private RectTransform _submitCover;
	[SerializeField] private RectTransform[] _sentenceCovers;
	[SerializeField] private ConversationSentenceLine[] _sentenceLines;
	
	private bool isSelecting;
	public bool IsSelecting => isSelecting;

	public async void OnSelect(int index, bool isNg)
	{
		_submitCover.SetAsLastSibling();
		_sentenceSubmit.BodyButton.enabled = false;
		
		var i = 0;
		foreach (var cover in _sentenceCovers)
		{
			if (i == index)
			{
				// A rect moved to the end of its parent's children draws over earlier siblings, so
				// every cover except the chosen line's ends up in front. _sentenceLines is read
				// with the same counter, so it must be at least as long as _sentenceCovers.
				cover.SetAsFirstSibling();
			}
			else
			{
				cover.SetAsLastSibling();
			}
			_sentenceLines[i].btn.BodyButton.enabled = false;
			i++;
		}
		
		_selectCover.SetAsFirstSibling();
		_returnSentenceButton.gameObject.SetActive(true);
		
		_conversationSentenceSelectPanel.OnInput(index, isNg);
		isSelecting = true;

		await UniTask.DelayFrame(1, PlayerLoopTiming.LastPostLateUpdate);
	}

	public void OnSentence()
	{
		EventSystem.current.SetSelectedGameObject(null);
		
		_selectCover.SetAsLastSibling();
		_returnSentenceButton.gameObject.SetActive(false);
		_conversationSentenceSelectPanel.DeInput();

		var i = 0;
		foreach (var cover in _sentenceCovers)
		{
			cover.SetAsFirstSibling();
			_sentenceLines[i].btn.BodyButton.enabled = true;
			i++;
		}

		// A line with idxSelect -1 has no choice yet. Choices of 2, 0, 1 open submit, while any -1
		// keeps it covered and disabled. An empty line array also opens it.
		if (!Array.Exists(_sentenceLines, x => x.idxSelect == -1))
		{
			_submitCover.SetAsFirstSibling();
			_sentenceSubmit.BodyButton.enabled = true;
			_sentenceSubmit.BodyButton.interactable = true;
		}
		else
		{
			_submitCover.SetAsLastSibling();
			_sentenceSubmit.BodyButton.enabled = false;
			_sentenceSubmit.BodyButton.interactable = false;
		}

		isSelecting = false;
	}

	public void Init()
	{
		_submitCover.SetAsLastSibling();
		_selectCover.SetAsLastSibling();
		Array.ForEach(_sentenceCovers, x => x.SetAsFirstSibling());

		isSelecting = false;
	}
}
