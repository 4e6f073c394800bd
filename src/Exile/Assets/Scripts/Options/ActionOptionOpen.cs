/*
 * Opens the options menu that suits the current scene: Options_Title when the scene's name
 * contains Title, otherwise Options_InGame. Run acts while isRunning is false and never sets it.
 * If the menu cannot be turned on, Run returns zero. If willWait is set, Run returns the menu's
 * fadeSpeed so the list waits for the fade.
 */
using UnityEngine;
using DG.Tweening;

namespace AC
{
    [System.Serializable]
	public class ActionOptionOpen : Action
	{
		public int constantID;

		public bool isPlayer;
		public Char speaker;
		protected Char runtimeSpeaker;
		public int parameterID = -1;
		public int playerID = -1;

		public ActionOptionOpen ()
		{
			isDisplayed = true;
			category = ActionCategory.Menu;
			title = "Open OptionsMenu";
			description = "状況に応じて対応するオプションメニューを表示します. インゲーム/タイトルの違いやPFによってオプションメニューが変わるため本Actionを通してオプションを呼び出す必要があります.";
		}


		override public float Run ()
		{
			if (!isRunning)
			{
				string now_menu;
				int idx = SceneChanger.CurrentSceneIndex; 
				if (KickStarter.sceneChanger.IndexToName(idx).Contains("Title")){
					now_menu = "Options_Title";
				}else{
					now_menu = "Options_InGame";
				}

				Menu menu = PlayerMenus.GetMenuWithName(now_menu);
				if (!menu.TurnOn())
				{
					isRunning = false;
					return 0f;
				}
				if (willWait)
				{
					return menu.fadeSpeed;
				}
			}

			return 0f;
			
		}
	}
}
