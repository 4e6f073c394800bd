/*
 * Turns heading tags on obtained research items into jump buttons for the research list. Items are
 * those in the player's inventory whose doc type is the research category and whose property 5
 * equals the Episode variable. For each item whose translated tag starts with "ti:", every model
 * whose '|'-separated body contains that full tag activates the next inactive button. The button
 * is labelled with the text after the colon and jumps the scroller and input selection to that
 * model's index. Tags are checked once in Start, and again for each inventory addition while the
 * component is enabled.
 */
using AC;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

//見出しジャンプ
public class DocResearchJampButton : MonoBehaviour
{
	[SerializeField] private DocResearchScroller _researchScroller;

	[FormerlySerializedAs("_docResearchInput")] [SerializeField] private DocResearchInput_Old docResearchInputOld;

	[SerializeField] private Button[] _jumpButtons;
	[SerializeField] private Button _newButton;

	/// <summary>
	/// Sorted by the Index property, and rebuilt in full by SetResearchItemData.
	/// </summary>
	List<InvItem> _GetedResearchItems = new List<InvItem>();

	/// <summary>
	/// Set to the item count minus one and used as the data index for the new button. With 5
	/// matching items it jumps to index 4.
	/// </summary>
	int _newIndex;

	/// <summary>
	/// Position of the next unused jump button. It only increases, so each button is bound once.
	/// </summary>
	int _buttonIndex;

	private void Start()
	{
		SetResearchItemData();
		var researchItemDatas = _researchScroller.GetModels();

		if(_GetedResearchItems != null)
		{
			SetJumpButton(_GetedResearchItems, researchItemDatas);
		}

		_newButton.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromMilliseconds(2000))
			.Subscribe(_ =>
			{
				_researchScroller.JumpToDataIndex(_newIndex);
				docResearchInputOld.SetSelectNum(_newIndex);
			}).AddTo(_newButton);
	}

	private void OnEnable()
	{
		// Subscribed only while enabled, and removed in OnDisable so no handler remains after the
		// object is disabled.
		EventManager.OnInventoryAdd += OnInventoryAdd;
	}

	private void OnDisable()
	{
		EventManager.OnInventoryAdd -= OnInventoryAdd;
	}

	private void OnInventoryAdd(InvItem invItem, int amount)
	{
		var researchItemDatas = _researchScroller.GetModels();

		// Property 19 holds the tag, translated into the current language. "ti:Intro" splits into
		// "ti" and "Intro".
		var tagItem = invItem.GetProperty(19);
		var tag = KickStarter.runtimeLanguages.GetTranslation(tagItem.TextValue, tagItem.textValLineID, Options.GetLanguage());
		var tagSpl = tag.Split(":");

		//本文の中で情報開示があったら一覧ボタンを作る
		if (tagSpl[0] == "ti")
		{
			int int_count = 0;
			// int_count is the model's position in the list, which is passed as the scroller's
			// data index.
			foreach (var data in researchItemDatas)
			{
				//ページ番号の取得と「|」別タグなので「|」で分ける
				var searchZenpaS = data.body.Split("|");
				//ページ内での「ti」の存在確認
				if (searchZenpaS.Contains(tag))
				{
					SetJumpButtonIndex(tagSpl[1], int_count);
				}
				int_count++;
			}
		}

		// Rebuilds the item list after the new item is handled, so _newIndex follows the updated
		// count.
		SetResearchItemData();
		_newIndex = _GetedResearchItems.Count - 1;
	}

	public void SetJumpButton(List<InvItem> items, List<DocResearchModel> models) {

		foreach(var item in items)
        {
			var tagItem = item.GetProperty(19);
			var tag = KickStarter.runtimeLanguages.GetTranslation(tagItem.TextValue, tagItem.textValLineID, Options.GetLanguage());
			var tagSpl = tag.Split(":");

			//本文の中で情報開示があったら一覧ボタンを作る
			if (tagSpl[0] == "ti")
            {
				int int_count = 0;
				foreach (var data in models)
				{
					//ページ番号の取得と「|」別タグなので「|」で分ける
					var searchZenpaS = data.body.Split("|");
					//ページ内での「ti」の存在確認
					if (searchZenpaS.Contains(tag))
					{
						SetJumpButtonIndex(tagSpl[1], int_count);
					}
					int_count++;
				}
            }

			if (_buttonIndex > _jumpButtons.Length)
            {
				break;
            }
		}
		_newIndex = _GetedResearchItems.Count - 1;
	}

	private void SetJumpButtonIndex(string name, int value) {

		// When every button is used, further matches are ignored.
		if (_jumpButtons.Length <= _buttonIndex)
		{
			return;
		}

		// If the button at the current index is already active, nothing happens and the index is
		// not advanced.
		if (_jumpButtons[_buttonIndex].gameObject.activeInHierarchy)
		{
			return;
		}

		_jumpButtons[_buttonIndex].gameObject.SetActive(true);
		_jumpButtons[_buttonIndex].GetComponentInChildren<TMPro.TextMeshProUGUI>().text = name;

		// Each subscription captures its own value, so each button keeps the model index it was
		// bound to.
		_jumpButtons[_buttonIndex].OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromMilliseconds(2000))
			.Subscribe(_ =>
			{
				//ジャンプ飛ばす
				_researchScroller.JumpToDataIndex(value);
				docResearchInputOld.SetSelectNum(value);
			})
			.AddTo(_jumpButtons[_buttonIndex]);
		_buttonIndex++;
	}

	private void SetResearchItemData()
	{
		//資料のタイプからIDを取る
		int researchId = SelrotecCommonFunc.GetDocType("調査");
		int episodeID = AC.GlobalVariables.GetVariable("Episode").IntegerValue;

		// Keeps items of the research doc type whose property 5 equals the episode, ordered by
		// their Index property.
		_GetedResearchItems = AC.KickStarter.player.Inventory.InvItems
			.Where(x => x.GetProperty((int)SelrotecDocClassEnum.DocType).IntegerValue == researchId)
			.Where(x => x.GetProperty(5).IntegerValue == episodeID)
			.OrderBy(x => x.GetProperty((int)SelrotecDocClassEnum.Index).IntegerValue).ToList();
	}
}
