// Stand-in for the stock Adventure Creator Actions the game builds or inspects (menu state, pause, dialogue option, speech, conversation, variable, inventory, scene, save).
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	[System.Serializable] public class ActionMenuState : Action
	{
		public enum MenuChangeType { TurnOnMenu, TurnOffMenu, LockMenu, UnlockMenu }
		public MenuChangeType changeType = MenuChangeType.TurnOnMenu;
		public string menuToChange = "";
		public bool doFade = true;
		public override ActionCategory Category => ActionCategory.Menu;
		public override string Title => "Change state";

		public override float Run()
		{
			if (isRunning) { isRunning = false; return 0f; }
			Menu m = PlayerMenus.GetMenuWithName(menuToChange);
			if (m == null) return 0f;
			switch (changeType)
			{
				case MenuChangeType.TurnOnMenu: m.TurnOn(doFade); break;
				case MenuChangeType.TurnOffMenu: m.TurnOff(doFade); break;
				case MenuChangeType.LockMenu: m.isLocked = true; m.TurnOff(doFade); break;
				case MenuChangeType.UnlockMenu: m.isLocked = false; break;
			}
			if (willWait && doFade && m.fadeSpeed > 0f) { isRunning = true; return m.fadeSpeed; }
			return 0f;
		}

		public static ActionMenuState CreateNew_TurnOnMenu(string menuToTurnOn, bool unlockMenu = true, bool doFade = true, bool waitUntilFinish = false)
		{
			if (unlockMenu) { Menu m = PlayerMenus.GetMenuWithName(menuToTurnOn); if (m != null) m.isLocked = false; }
			ActionMenuState a = CreateNew<ActionMenuState>();
			a.changeType = MenuChangeType.TurnOnMenu; a.menuToChange = menuToTurnOn; a.doFade = doFade; a.willWait = waitUntilFinish;
			return a;
		}

		public static ActionMenuState CreateNew_TurnOffMenu(string menuToTurnOff, bool lockMenu = false, bool doFade = true, bool waitUntilFinish = false)
		{
			ActionMenuState a = CreateNew<ActionMenuState>();
			a.changeType = lockMenu ? MenuChangeType.LockMenu : MenuChangeType.TurnOffMenu; a.menuToChange = menuToTurnOff; a.doFade = doFade; a.willWait = waitUntilFinish;
			return a;
		}
	}

	[System.Serializable] public class ActionPause : Action
	{
		public float timeToPause;
		public override ActionCategory Category => ActionCategory.Engine;
		public override string Title => "Wait";

		public override float Run()
		{
			if (isRunning) { isRunning = false; return 0f; }
			isRunning = true;
			return timeToPause > 0f ? timeToPause : defaultPauseTime;
		}

		public override void Skip() => isRunning = false;

		public static ActionPause CreateNew(float waitTime) { ActionPause a = CreateNew<ActionPause>(); a.timeToPause = waitTime; return a; }
	}

	[System.Serializable] public class ActionDialogOption : Action
	{
		public enum SwitchType { On, Off }
		public SwitchType switchType = SwitchType.On;
		public Conversation linkedConversation;
		public int optionNumber;
		public override ActionCategory Category => ActionCategory.Dialogue;
		public override string Title => "Toggle option";

		public override float Run()
		{
			if (linkedConversation != null && optionNumber >= 0 && optionNumber < linkedConversation.options.Count)
				linkedConversation.options[optionNumber].isOn = switchType == SwitchType.On;
			return 0f;
		}
	}

	/** A character (or the narrator) says a line; waits until it ends unless it plays in the background. */
	[System.Serializable] public class ActionSpeech : Action
	{
		public bool isPlayer, isBackground;
		public Char speaker;
		public string messageText = "";
		public int lineID = -1;
		Speech speech;
		public override ActionCategory Category => ActionCategory.Dialogue;
		public override string Title => "Play speech";

		public override float Run()
		{
			if (!isRunning)
			{
				speech = KickStarter.dialog.StartDialog(isPlayer ? KickStarter.player : speaker, messageText, isBackground, lineID);
				if (isBackground) return 0f;
				isRunning = true;
				return defaultPauseTime;
			}
			if (speech != null && speech.isAlive) return defaultPauseTime;
			isRunning = false;
			return 0f;
		}

		public override void Skip() { if (speech != null) speech.EndMessage(); isRunning = false; }
	}

	[System.Serializable] public class ActionConversation : Action
	{
		public Conversation conversation;
		public override ActionCategory Category => ActionCategory.Dialogue;
		public override string Title => "Start conversation";
		public override float Run() { if (conversation != null) conversation.Interact(); return 0f; }
	}

	[System.Serializable] public class ActionVarSet : Action
	{
		public VariableLocation location = VariableLocation.Global;
		public int variableID;
		public int intValue;
		public float floatValue;
		public BoolValue boolValue = BoolValue.True;
		public string stringValue = "";
		public override ActionCategory Category => ActionCategory.Variable;
		public override string Title => "Set";

		/// <summary>
		/// This stub only assigns a fixed value of the variable's type, while Adventure Creator's
		/// Variable: Set can also increase the variable by a value, set a random value or use a
		/// formula.
		/// </summary>
		public override float Run()
		{
			GVar v = location == VariableLocation.Local ? LocalVariables.GetVariable(variableID) : GlobalVariables.GetVariable(variableID);
			if (v == null) { ACDebug.LogWarning("No variable " + variableID); return 0f; }
			switch (v.type)
			{
				case "Boolean": v.BooleanValue = boolValue == BoolValue.True; break;
				case "Float": v.FloatValue = floatValue; break;
				case "String": v.TextValue = stringValue; break;
				default: v.IntegerValue = intValue; break;
			}
			return 0f;
		}
	}

	[System.Serializable] public class ActionInventorySet : Action
	{
		public enum InvAction { Add, Remove }
		public InvAction invAction = InvAction.Add;
		public int invID, amount = 1;
		public override ActionCategory Category => ActionCategory.Inventory;
		public override string Title => "Add or remove";

		public override float Run()
		{
			if (invAction == InvAction.Add) KickStarter.runtimeInventory.Add(invID, amount);
			else KickStarter.runtimeInventory.Remove(invID, amount);
			return 0f;
		}
	}

	[System.Serializable] public class ActionSceneSwitch : Action
	{
		public string sceneName = "";
		public override ActionCategory Category => ActionCategory.Scene;
		public override string Title => "Switch";
		public override float Run() { KickStarter.sceneChanger.ChangeScene(sceneName, true); return 0f; }
	}

	/** Saves into or loads a slot; slotVarID >= 0 takes the slot from that integer global variable. */
	[System.Serializable] public class ActionSaveHandle : Action
	{
		public enum SaveHandling { LoadGame, SaveGame, ContinueFromLastSave }
		public SaveHandling saveHandling = SaveHandling.SaveGame;
		public int saveIndex, slotVarID = -1;
		public override ActionCategory Category => ActionCategory.Save;
		public override string Title => "Save or load";

		public override float Run()
		{
			int id = slotVarID >= 0 ? GlobalVariables.GetIntegerValue(slotVarID) : saveIndex;
			switch (saveHandling)
			{
				case SaveHandling.SaveGame: KickStarter.saveSystem.SaveGame(id); break;
				case SaveHandling.LoadGame: KickStarter.saveSystem.LoadGame(id); break;
				default: KickStarter.saveSystem.ContinueGame(); break;
			}
			return 0f;
		}
	}
}
