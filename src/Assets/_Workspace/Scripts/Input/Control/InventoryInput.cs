/*
 * Makes inventory item buttons react to being selected as well as clicked. Prev and Next turn
 * pages through the arrow buttons, then click whichever item is now selected so its handler runs
 * for the new page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventoryInput : MenuInput
{
	
	[SerializeField] private Button leftArrowButton;
	[SerializeField] private Button rightArrowButton;

	[SerializeField] private List<Button> itemButtons;

	private void Start()
	{   
		//アイテムボタンにターゲットセットのイベント登録
		foreach (Button itemButton in itemButtons)
		{	//EventTriggerを追加
			// Each item gets a new EventTrigger whose Select entry calls the item's own onClick,
			// so navigating onto an item fires the same handler as clicking it.
			EventTrigger trigger = itemButton.gameObject.AddComponent<EventTrigger>();

			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.Select;
			entry.callback.AddListener((eventData)=> { itemButton.onClick.Invoke();});

			trigger.triggers.Add(entry);

		}
	}

	protected void Update() 
	{
		base.Update();
		
		if(ACInputRewired.instance.GetButtonDown("Prev")  && leftArrowButton.gameObject.activeInHierarchy)
		{
			leftArrowButton.onClick.Invoke();
			var button = EventSystem.current.currentSelectedGameObject != null ? EventSystem.current.currentSelectedGameObject.GetComponent<Button>() : null;
			if(button != null)
			{
				button.onClick.Invoke();
			}
		}
		else if(ACInputRewired.instance.GetButtonDown("Next")  && rightArrowButton.gameObject.activeInHierarchy)
		{
			rightArrowButton.onClick.Invoke();
			var button = EventSystem.current.currentSelectedGameObject != null ? EventSystem.current.currentSelectedGameObject.GetComponent<Button>() : null;
			if(button != null)
			{
				button.onClick.Invoke();
			}
		}
	}

}
