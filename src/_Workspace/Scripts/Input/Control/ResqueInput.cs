/*
 * Rebuilds the rescue menu each time the AC menu titled Resque turns on. It switches to the Menu
 * map, shows one button per existing save labelled with a localized episode number, wires each
 * click to run an ActionList for that save, and links the last shown button and the close button
 * for navigation. Closing, by button, UICancel or right click, turns the menu off and returns
 * focus to the title screen.
 */
using AC;
using UniRx;
using System;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using TMPro;
using Cysharp.Threading.Tasks;

public class ResqueInput : MonoBehaviour
{
    [SerializeField] private ResqueManager resqueManager;
    [SerializeField] private Button closeButton;
    [SerializeField] private ActionListAsset loadGameAction;

	//Axis stuff
	protected Vector2 axisInput;
	private readonly System.Collections.Generic.HashSet<Selectable> subscribed = new System.Collections.Generic.HashSet<Selectable>(); // 購読はボタンごとに一度だけ

	private void OnEnable()
	{
		EventManager.OnMenuTurnOn += OnMenuTurnOn;
	}

	private void OnDisable()
	{
		EventManager.OnMenuTurnOn -= OnMenuTurnOn;
	}

	private void OnMenuTurnOn(Menu _menu, bool isInstant)
	{
		if (_menu.title == "Resque")
		{
			Debug.Log("Resque Menu Turned On");
			// ビューが表示された瞬間に、UIインプットのマップに変更する
			ACInputRewired.instance.DisableAllMap();
			ACInputRewired.instance.ChangeMap("Menu");


			// Save ID and episode number advance together for every button, shown or not: the
			// third button checks save 14 and is labelled episode 4.
			int saveID = 12;

			int currentEpisode = 2;
			Selectable firstButton = null;
			Selectable lastButton = null;
			foreach (var btn in resqueManager.episodeButtons)
			{
				// Hidden first and shown again only when its save exists.
				btn.gameObject.SetActive(false);
				if (SaveSystem.DoesSaveExist(saveID, saveID, true))
				{
					btn.gameObject.SetActive(true);

					if (firstButton == null)
					{
						firstButton = btn;
					}

					// Arabic fills bodyTextAR from formatTextAR; the other label is hidden so only
					// one shows.
					if (AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic)
					{
						TMP_Text txt = btn.GetComponentInChildren<OptionsElement>().bodyTextAR;
						txt.text = string.Format(resqueManager.formatTextAR.text, currentEpisode);
						btn.GetComponentInChildren<OptionsElement>().bodyText.gameObject.SetActive(false);
						txt.gameObject.SetActive(true);
					}
					else
					{
						TMP_Text txt = btn.GetComponentInChildren<OptionsElement>().bodyText;
						txt.text = string.Format(resqueManager.formatText.text, currentEpisode);
						btn.GetComponentInChildren<OptionsElement>().bodyTextAR.gameObject.SetActive(false);
						txt.gameObject.SetActive(true);
					}



					// A per-iteration copy, because saveID keeps changing after the loop and the
					// lambda needs this button's value.
					int saveIDCpy = saveID;
					// Add is true only the first time a button is seen, so reopening the menu does
					// not stack handlers; Where drops clicks while the button is hidden.
					if (subscribed.Add(btn)) btn
						.OnClickAsObservable()
						.ThrottleFirst(TimeSpan.FromMilliseconds(1000)) // 最初の操作だけ反映させ、連打による連続入力を防ぐ
						.Where(_ => btn.gameObject.activeSelf)
						.Subscribe(_ =>
						{
							Debug.Log("Load Button Clicked " + saveIDCpy);
							// The save ID goes into global integer variable 41 before the
							// GameObject named Resque runs its ActionList; a lookup failure is
							// caught and logged.
							GlobalVariables.SetIntegerValue(41, saveIDCpy, true);

							try
							{
								var data = UtilGameObject.Find<GameObject>("Resque", false);
								Debug.Log("Resque ActionList found");
								data.GetComponent<ActionList>().Interact();
							}
							catch (System.Exception)
							{
								Debug.Log("Resque ActionList not found");
							}

						});

					lastButton = btn;
				}
				saveID++;
				currentEpisode++;
			}

			//最後の要素と閉じるボタンに移動インプットを追加する
			if (lastButton != null)
			{
				Navigation lastButtonNavigation = new Navigation();
				lastButtonNavigation.mode = Navigation.Mode.Explicit;
				// The last button keeps its up target and goes down to close; close keeps its down
				// target and goes up to the last button. With no saves neither changes.
				lastButtonNavigation.selectOnUp = lastButton.navigation.selectOnUp;
				lastButtonNavigation.selectOnDown = closeButton;
				lastButton.navigation = lastButtonNavigation;
				//下のナビはその際に残しておく
				Navigation closeButtonNavigation = new Navigation();
				closeButtonNavigation.mode = Navigation.Mode.Explicit;
				closeButtonNavigation.selectOnUp = lastButton;
				closeButtonNavigation.selectOnDown = closeButton.navigation.selectOnDown;
				closeButton.navigation = closeButtonNavigation;
			}


			//最初の要素があればそれを選択し、一つもなかった場合に閉じるを選択する
			if (firstButton != null)
			{
				firstButton.Select();
			}
			else
			{
				closeButton.Select();
			}

			// Closeボタンが押されたらOptionsのメインメニューに戻る
			if (subscribed.Add(closeButton)) closeButton.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromMilliseconds(500))
				.Subscribe(_ => OnCloseButtonClick())
				.AddTo(closeButton);
		}
	}

	private async void OnCloseButtonClick()
	{
		Debug.Log("Close Button Clicked");
		var menu = PlayerMenus.GetMenuWithName("Resque");

		if(menu != null)
		{
			// Only when a menu named Resque exists: plays the close ActionList by name, turns the
			// menu off, then re-enables title focus.
			Singleton<ACSoundSupporter>.s_Instance.InteractActionList("Options_Title_Resque_Close_OnClick");
			menu.TurnOff(true);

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
		}

	}

	private ActionList CreateActionList()
	{
		ActionList resqueActionList = this.gameObject.GetComponent<ActionList>();
		if(resqueActionList != null)
		{
			return resqueActionList;
		}

		return this.gameObject.AddComponent<ActionList>();

	}

	protected void Update()
	{
		// UICancel and right click both go through the close button, so its 500 ms throttle merges
		// them.
		if (ACInputRewired.instance.GetButtonDown("UICancel"))
		{
			closeButton.onClick.Invoke();
		}

		if (Input.GetMouseButtonDown(1))
		{
			closeButton.onClick.Invoke();
		}
	}

}
