// Stand-in for Adventure Creator's EventManager: the static events the game subscribes to, raised by the other parts of the stand-in.
using System;
using System.Reflection;
using UnityEngine;

namespace AC
{
	public class EventManager : MonoBehaviour
	{
		public delegate void Delegate_OnMenuTurnOn(Menu menu, bool isInstant);
		public delegate void Delegate_OnMenuTurnOff(Menu menu, bool isInstant);
		public delegate void Delegate_OnMenuElementClick(Menu menu, MenuElement element, int slot, int buttonPressed);
		public delegate void Delegate_OnInventory(InvItem invItem, int amount);
		public delegate void Delegate_OnVariableChange(GVar variable);
		public delegate void Delegate_OnChangeLanguage(int language);
		public delegate void Delegate_OnBeforeChangeScene(string nextSceneName);
		public delegate void Delegate_OnAfterChangeScene(LoadingGame loadingGame);
		public delegate void Delegate_Generic();
		public delegate void Delegate_OnBeginActionList(ActionList actionList, ActionListAsset actionListAsset, int startingIndex, bool isSkipping);
		public delegate void Delegate_OnEndActionList(ActionList actionList, ActionListAsset actionListAsset, bool isSkipping);
		public delegate void Delegate_OnSave(int saveID);
		public delegate void Delegate_OnSaveFile(SaveFile saveFile);
		public delegate void Delegate_OnGameState(GameState gameState);
		public delegate void Delegate_OnSpeech(Speech speech);
		public delegate void Delegate_OnSpeechToken(Char speakingCharacter, int lineID, string tokenKey, string tokenValue);
		public delegate string Delegate_OnRequestSpeechTokenReplacement(Speech speech, string tokenKey, string tokenValue);
		public delegate void Delegate_OnObjectiveUpdate(Objective objective, ObjectiveState state);
		public delegate void Delegate_OnHotspot(Hotspot hotspot);
		public delegate void Delegate_OnHotspotInteract(Hotspot hotspot, Hotspot.Button button);
		public delegate void Delegate_Conversation(Conversation conversation);
		public delegate void Delegate_OnClickConversation(Conversation conversation, int optionID);
		public delegate void Delegate_OnCharacterEndPath(Char character, Paths path);

		public static event Delegate_OnMenuTurnOn OnMenuTurnOn;
		public static event Delegate_OnMenuTurnOff OnMenuTurnOff;
		public static event Delegate_OnMenuElementClick OnMenuElementClick;
		/// <summary>
		/// Unlike the other members here, and unlike Adventure Creator, where it is an event, this
		/// is a plain static delegate field. Outside code can therefore overwrite or invoke it
		/// directly, and += still adds a handler.
		/// </summary>
		public static Delegate_OnInventory OnInventoryAdd;
		public static event Delegate_OnInventory OnInventoryRemove;
		public static event Delegate_OnVariableChange OnVariableChange;
		public static event Delegate_OnChangeLanguage OnChangeLanguage;
		public static event Delegate_OnBeforeChangeScene OnBeforeChangeScene;
		public static event Delegate_OnAfterChangeScene OnAfterChangeScene;
		public static event Delegate_Generic OnStartScene, OnFinishLoading, OnRestartGame, OnCheckItemGet, OnActionStartSpeech, OnActionEndSpeech;
		public static event Delegate_OnBeginActionList OnBeginActionList;
		public static event Delegate_OnEndActionList OnEndActionList;
		public static event Delegate_OnSave OnBeforeSaving;
		public static event Delegate_OnSaveFile OnBeforeLoading;
		public static event Delegate_OnSaveFile OnFinishSaving, OnFailSaving;
		public static event Delegate_OnGameState OnEnterGameState, OnExitGameState;
		public static event Delegate_OnSpeech OnStartSpeech_Alt, OnStopSpeech_Alt;
		public static event Delegate_OnSpeechToken OnSpeechToken;
		public static event Delegate_OnRequestSpeechTokenReplacement OnRequestSpeechTokenReplacement;
		public static event Delegate_OnObjectiveUpdate OnObjectiveUpdate;
		public static event Delegate_OnHotspot OnHotspotTurnOn, OnHotspotTurnOff, OnHotspotStopMovingTo;
		public static event Delegate_OnHotspotInteract OnHotspotInteract, OnHotspotReach;
		public static event Delegate_Conversation OnStartConversation, OnEndConversation;
		public static event Delegate_OnClickConversation OnClickConversation;
		public static event Delegate_OnCharacterEndPath OnCharacterEndPath;

		internal static void ClearAll()
		{
			foreach (FieldInfo f in typeof(EventManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		}

		/** Raised just before the ItemGet / DocGet / subtitle menus open for a newly added item. */
		public void Call_InventoryCheckAdd() => OnCheckItemGet?.Invoke();

		internal static void Raise_MenuTurnOn(Menu m, bool instant) => OnMenuTurnOn?.Invoke(m, instant);
		internal static void Raise_MenuTurnOff(Menu m, bool instant) => OnMenuTurnOff?.Invoke(m, instant);
		internal static void Raise_MenuElementClick(Menu m, MenuElement e, int slot, int button) => OnMenuElementClick?.Invoke(m, e, slot, button);
		internal static void Raise_InventoryAdd(InvItem i, int n) => OnInventoryAdd?.Invoke(i, n);
		internal static void Raise_InventoryRemove(InvItem i, int n) => OnInventoryRemove?.Invoke(i, n);
		internal static void Raise_VariableChange(GVar v) => OnVariableChange?.Invoke(v);
		internal static void Raise_ChangeLanguage(int l) => OnChangeLanguage?.Invoke(l);
		internal static void Raise_BeforeChangeScene(string s) => OnBeforeChangeScene?.Invoke(s);
		internal static void Raise_AfterChangeScene(LoadingGame l) => OnAfterChangeScene?.Invoke(l);
		internal static void Raise_StartScene() => OnStartScene?.Invoke();
		internal static void Raise_FinishLoading() => OnFinishLoading?.Invoke();
		internal static void Raise_RestartGame() => OnRestartGame?.Invoke();
		internal static void Raise_ActionSpeech(bool start) { if (start) OnActionStartSpeech?.Invoke(); else OnActionEndSpeech?.Invoke(); }
		internal static void Raise_BeginActionList(ActionList l, ActionListAsset a, int i, bool skip) => OnBeginActionList?.Invoke(l, a, i, skip);
		internal static void Raise_EndActionList(ActionList l, ActionListAsset a, bool skip) => OnEndActionList?.Invoke(l, a, skip);
		internal static void Raise_BeforeSaving(int id) => OnBeforeSaving?.Invoke(id);
		internal static void Raise_BeforeLoading(SaveFile f) => OnBeforeLoading?.Invoke(f);
		internal static void Raise_FinishSaving(SaveFile f, bool ok) { if (ok) OnFinishSaving?.Invoke(f); else OnFailSaving?.Invoke(f); }
		internal static void Raise_GameState(GameState old, GameState now) { OnExitGameState?.Invoke(old); OnEnterGameState?.Invoke(now); }
		internal static void Raise_Speech(Speech s, bool start) { if (start) OnStartSpeech_Alt?.Invoke(s); else OnStopSpeech_Alt?.Invoke(s); }
		internal static void Raise_SpeechToken(Char c, int lineID, string key, string value) => OnSpeechToken?.Invoke(c, lineID, key, value);
		internal static string Raise_SpeechTokenReplacement(Speech s, string key, string value) => OnRequestSpeechTokenReplacement?.Invoke(s, key, value) ?? "";
		internal static void Raise_ObjectiveUpdate(Objective o, ObjectiveState s) => OnObjectiveUpdate?.Invoke(o, s);
		internal static void Raise_Hotspot(Hotspot h, int kind) { if (kind == 0) OnHotspotTurnOn?.Invoke(h); else if (kind == 1) OnHotspotTurnOff?.Invoke(h); else OnHotspotStopMovingTo?.Invoke(h); }
		internal static void Raise_HotspotInteract(Hotspot h, Hotspot.Button b, bool reach) { if (reach) OnHotspotReach?.Invoke(h, b); else OnHotspotInteract?.Invoke(h, b); }
		internal static void Raise_Conversation(Conversation c, bool start) { if (start) OnStartConversation?.Invoke(c); else OnEndConversation?.Invoke(c); }
		internal static void Raise_ClickConversation(Conversation c, int optionID) => OnClickConversation?.Invoke(c, optionID);
		internal static void Raise_CharacterEndPath(Char c, Paths p) => OnCharacterEndPath?.Invoke(c, p);
	}
}
