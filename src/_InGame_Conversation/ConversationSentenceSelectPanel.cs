/*
 * Fills a set of word buttons with shuffled sentence fragments and controls which of them can be
 * used. Init runs once per group index: it appends the words to a running pool with increasing
 * indices and keeps a per-group copy in _sentenceList. OnInputPanel shuffles the pool onto the
 * buttons and hides any button left without a word. OnInput later enables the buttons, turning off
 * those outside the chosen group when both the hint and NG flags are set, and then rebuilds
 * explicit navigation between interactable buttons. Disabling the panel clears the pool but keeps
 * _sentenceList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConversationSentenceSelectPanel : MonoBehaviour
{
	[SerializeField] private List<ConversationSentenceSelectButton> _sentenceSelects = new List<ConversationSentenceSelectButton>();
	[SerializeField] private CanvasGroup _canvasGroup;
	
	private List<Sentence> _sentences = new List<Sentence>();
	public List<List<string>> _sentenceList = new List<List<string>>();
	/// <summary>
	/// Next index to hand out; it keeps growing across Init calls and is reset only on disable, so
	/// indices stay unique within one panel session.
	/// </summary>
	private int _index;
	public bool _hintOn;
	
	public void Init(string[] array, int idx)
	{
		foreach (var word in array)
		{
			var sentence = new Sentence();
			sentence.index = _index;
			sentence.text = word;
			_sentences.Add(sentence);
			_index++;
		}
		
		//_sentenceListにidxの要素数があるか確認
		if(_sentenceList.Count > idx)
		{
			// An existing group is overwritten in place, so a second Init for the same idx
			// replaces that group's words, while the pool above still gains the new ones.
			_sentenceList[idx].Clear();
			foreach (var word in array)
			{
				_sentenceList[idx].Add(word);
			}
		}
		else
		{
			var sentenceList = new List<string>();
			foreach (var word in array)
			{
				sentenceList.Add(word);
			}
			_sentenceList.Add(sentenceList);
		}
	}

	//入力時の処理
	public void OnInputPanel(bool isHint)
	{
		// Ordering by a fresh Guid for each item gives a new random order on each call; the stored
		// index still records each word's original position.
		_sentences = _sentences.OrderBy(a => Guid.NewGuid()).ToList();
		
		var i = 0;
		foreach (var button in _sentenceSelects)
		{
			// With 3 words and 5 buttons, the first 3 buttons get words and the last 2 are hidden.
			if (i < _sentences.Count)
			{
				button.gameObject.SetActive(true);
				if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
				{
					button.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>().text = _sentences[i].text;
				}
				else
				{
					button.GetComponentInChildren<RubyTextMeshProUGUI>().UnditedText = _sentences[i].text;
				}

				button._text = _sentences[i].text;
				button._index = _sentences[i].index;
			}
			else
			{
				button.gameObject.SetActive(false);
			}
			i++;
		}
		
		_canvasGroup.alpha = 1f;
		_hintOn = isHint;
	}

	public void OnInput(int idx, bool isNg)
	{
		var list = _sentenceList[idx];
		foreach (var button in _sentenceSelects)
		{
			var str = "";
			if (Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
			{
				str = button.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>().text;
			}
			else
			{
				str = button.GetComponentInChildren<RubyTextMeshProUGUI>().text;
			}
			button.BodyButton.enabled = true;

			// The check compares the button's stored _text, not the displayed string, with the
			// group's words. For example, with both flags set and group {a, b}, a button holding c
			// is disabled while a and b stay enabled.
			if (isNg && _hintOn)
			{
				if (!list.Contains(button._text))
				{
					button.DisableButton();
				}
				else
				{
					button.EnableButton();
				}
			}
			else
			{
				button.EnableButton();
			}
		}
		
		// Navigation is rebuilt after the enable/disable pass so that directional input skips
		// buttons that are no longer interactable.
		UpdateNavigation();
	}

	public void DeInput()
	{
		foreach (var button in _sentenceSelects)
		{
			// Turning off the Button component stops clicks without changing interactable, so the
			// navigation links stay as they were.
			button.BodyButton.enabled = false;
		}
	}

	private void OnDisable()
	{
		_sentences.Clear();
		_index = 0;
		_canvasGroup.alpha = 0f;
	}

	private void UpdateNavigation()
	{
		foreach (var button in _sentenceSelects)
		{
			// Only interactable buttons get new links; the others keep their previous navigation.
			if (button.BodyButton.interactable)
			{
				// ナビゲーション設定
				var nav = button.BodyButton.navigation;

				// モードをカスタムに設定
				nav.mode = Navigation.Mode.Explicit;

				// 各方向のナビゲーションを設定
				nav.selectOnUp = FindInteractableButton(button.BodyButton, Vector2.up);
				nav.selectOnDown = FindInteractableButton(button.BodyButton, Vector2.down);
				nav.selectOnLeft = FindInteractableButton(button.BodyButton, Vector2.left);
				nav.selectOnRight = FindInteractableButton(button.BodyButton, Vector2.right);

				// ボタンにナビゲーションを適用
				button.BodyButton.navigation = nav;
			}
		}
	}
	
	// 現在の選択ボタンから指定した方向に最も近い操作可能なボタンを探す
	private Button FindInteractableButton(Button currentButton, Vector2 direction)
	{
		Button bestButton = null;
		float shortestDistance = float.MaxValue;

		foreach (var button in _sentenceSelects)
		{
			if (button.BodyButton != currentButton && button.BodyButton.interactable)
			{
				// ボタンの位置が指定した方向にあることを確認
				var toButton = (button.transform.position - currentButton.transform.position).normalized;
				// A dot product above 0.5 accepts buttons within 60 degrees of the direction. A
				// button at 45 degrees up-right therefore counts for both up and right, and the
				// nearest accepted button wins.
				if (Vector2.Dot(toButton, direction) > 0.5f)
				{
					// 距離を計算し、最も近いボタンを記録
					float distance = Vector2.Distance(currentButton.transform.position, button.transform.position);
					if (distance < shortestDistance)
					{
						shortestDistance = distance;
						bestButton = button.BodyButton;
					}
				}
			}
		}
		// Returns null when no interactable button lies in that direction, which leaves that
		// navigation link empty.
		return bestButton;
	}

	private class Sentence
	{
		/// <summary>
		/// Position in the order the words were added across Init calls, kept through the shuffle.
		/// </summary>
		public int index { get; set; }
		public string text { get; set; }
	}
}
