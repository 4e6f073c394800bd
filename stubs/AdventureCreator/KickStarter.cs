// Stand-in for Adventure Creator (namespace AC): KickStarter, the managers' data (AC/*.json under Resources) and the persistent "_AC" object holding the runtime parts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AC
{
	public enum GameState { Normal, Cutscene, DialogOptions, Paused }
	public enum CharDirection { Up, Down, Left, Right, UpLeft, DownLeft, UpRight, DownRight }
	public enum FadeType { fadeIn, fadeOut }
	public enum LoadingGame { No, InSameScene, InNewScene, JustSwitchingPlayer }
	public enum VariableLocation { Global, Local, Component }
	public enum GetVarMethod { EnteredValue, GlobalVariable, LocalVariable, ComponentVariable }
	public enum SaveTimeDisplay { None, DateOnly, TimeAndDate, CustomFormat }
	public enum CursorDisplay { Always, OnlyWhenPaused, Never }
	public enum ObjectiveStateType { Active, Complete, Fail }
	public interface ITranslatable { string GetTranslatableString(int index); int GetTranslationID(int index); }

	public class KickStarter : MonoBehaviour
	{
		static GameObject root;
		static bool hooked;
		static SettingsManager _settings; static InventoryManager _inventory; static MenuManager _menus;
		static SpeechManager _speech; static VariablesManager _variables; static CursorManager _cursor;

		static GameObject Root
		{
			get
			{
				if (root == null)
				{
					if (!hooked) { hooked = true; EngineLoop.OnReset += Clear; }
					root = new GameObject("_AC") { hideFlags = HideFlags.HideInHierarchy };
					DontDestroyOnLoad(root);
				}
				return root;
			}
		}

		static void Clear()
		{
			root = null; _settings = null; _inventory = null; _menus = null; _speech = null; _variables = null; _cursor = null;
			EventManager.ClearAll();
		}

		internal static T Part<T>() where T : Component
		{
			GameObject r = Root;
			T c = r.GetComponent<T>();
			return c != null ? c : r.AddComponent<T>();
		}

		static T InScene<T>(string name) where T : Component
		{
			T c = FindObjectOfType<T>();
			if (c != null) return c;
			GameObject go = GameObject.Find(name);
			if (go == null) go = new GameObject(name);
			return go.AddComponent<T>();
		}

		internal static T Load<T>(string path, ref T cache) where T : ScriptableObject
		{
			if (cache == null)
			{
				cache = Resources.Load<T>("AC/" + path);
				if (cache == null) cache = ScriptableObject.CreateInstance<T>();
			}
			return cache;
		}

		public static SettingsManager settingsManager => Load("SettingsManager", ref _settings);
		public static InventoryManager inventoryManager { get { if (_inventory == null) Load("InventoryManager", ref _inventory).Init(); return _inventory; } }
		public static MenuManager menuManager => Load("MenuManager", ref _menus);
		public static SpeechManager speechManager => Load("SpeechManager", ref _speech);
		public static VariablesManager variablesManager => Load("VariablesManager", ref _variables);
		public static CursorManager cursorManager => Load("CursorManager", ref _cursor);

		public static StateHandler stateHandler => Part<StateHandler>();
		public static PlayerInput playerInput => Part<PlayerInput>();
		public static PlayerMenus playerMenus => Part<PlayerMenus>();
		public static RuntimeInventory runtimeInventory => Part<RuntimeInventory>();
		public static RuntimeVariables runtimeVariables => Part<RuntimeVariables>();
		public static RuntimeObjectives runtimeObjectives => Part<RuntimeObjectives>();
		public static RuntimeDocuments runtimeDocuments => Part<RuntimeDocuments>();
		public static RuntimeLanguages runtimeLanguages => Part<RuntimeLanguages>();
		public static PlayerCursor playerCursor => Part<PlayerCursor>();
		public static PlayerInteraction playerInteraction => Part<PlayerInteraction>();
		public static SceneChanger sceneChanger => Part<SceneChanger>();
		public static SaveSystem saveSystem => Part<SaveSystem>();
		public static Dialog dialog => Part<Dialog>();
		public static ActionListManager actionListManager => Part<ActionListManager>();
		public static EventManager eventManager => Part<EventManager>();
		public static LocalVariables localVariables => InScene<LocalVariables>("_SceneManager");
		public static SceneSettings sceneSettings => InScene<SceneSettings>("_SceneManager");
		/** The scene's MainCamera: on the main camera, or on a new "MainCamera" object. */
		public static MainCamera mainCamera
		{
			get
			{
				MainCamera m = FindObjectOfType<MainCamera>();
				if (m != null) return m;
				Camera c = Camera.main;
				if (c == null) { GameObject go = new GameObject("MainCamera") { tag = "MainCamera" }; c = go.AddComponent<Camera>(); }
				return c.gameObject.AddComponent<MainCamera>();
			}
		}

		/** The scene's Player; as AC spawns its player prefab in each scene, one is made when the scene has none. */
		public static Player player { get { Player p = FindObjectOfType<Player>(); return p != null ? p : new GameObject("Player").AddComponent<Player>(); } }
		public static Camera CameraMain { get { Camera c = Camera.main; return c != null ? c : mainCamera.Camera; } }

		/** Resets inventory, variables, objectives and menus, then loads the scene anew. */
		public static void RestartGame(bool rebuildMenus, string newSceneName, bool forceReload = true)
		{
			actionListManager.KillAllLists();
			dialog.KillDialog(true, true);
			playerInput.activeConversation = null;
			runtimeInventory.ResetAll();
			runtimeVariables.ResetAll();
			runtimeObjectives.ResetAll();
			runtimeDocuments.collected.Clear();
			stateHandler.ResetSystems();
			EventManager.Raise_RestartGame();
			if (rebuildMenus) playerMenus.RebuildMenus();
			sceneChanger.ChangeScene(newSceneName, false, forceReload);
		}
	}

	public class SettingsManager : ScriptableObject
	{
		public string saveFileName = "Save";
		public SaveTimeDisplay saveTimeDisplay = SaveTimeDisplay.DateOnly;
		public string customSaveFormat = "yyyy/MM/dd HH:mm";
		public int musicTracks;
		public int maxSaves = 20;
		public List<string> scenes = new List<string>();
		public List<InvVar> sceneAttributes = new List<InvVar>();
		[NonSerialized] List<MusicStorage> music;
		public string SavePrefix => saveFileName;
		public List<MusicStorage> musicStorages
		{
			get
			{
				if (music == null) { music = new List<MusicStorage>(); for (int i = 0; i < musicTracks; i++) music.Add(new MusicStorage { ID = i }); }
				return music;
			}
		}
	}

	public class CursorManager : ScriptableObject
	{
		public CursorDisplay cursorDisplay = CursorDisplay.Always;
	}

	public class References
	{
		public SettingsManager settingsManager => KickStarter.settingsManager;
		public InventoryManager inventoryManager => KickStarter.inventoryManager;
		public MenuManager menuManager => KickStarter.menuManager;
		public SpeechManager speechManager => KickStarter.speechManager;
		public VariablesManager variablesManager => KickStarter.variablesManager;
		public CursorManager cursorManager => KickStarter.cursorManager;
	}

	public static class AdvGame
	{
		public static References GetReferences() => new References();

		public static Vector3 GetCharLookVector(CharDirection direction, Char _character = null)
		{
			switch (direction)
			{
				case CharDirection.Up: return Vector3.up;
				case CharDirection.Down: return Vector3.down;
				case CharDirection.Left: return Vector3.left;
				case CharDirection.Right: return Vector3.right;
				case CharDirection.UpLeft: return (Vector3.up + Vector3.left).normalized;
				case CharDirection.UpRight: return (Vector3.up + Vector3.right).normalized;
				case CharDirection.DownLeft: return (Vector3.down + Vector3.left).normalized;
				default: return (Vector3.down + Vector3.right).normalized;
			}
		}

		/** Replaces [var:ID] and [localvar:ID] tokens with the variables' values. */
		public static string ConvertTokens(string text, int languageNumber = 0)
		{
			if (string.IsNullOrEmpty(text)) return text;
			// Only [var:ID] and [localvar:ID] tokens are replaced, and languageNumber is ignored,
			// so values are never translated. A token whose ID has no variable keeps its original
			// text. Adventure Creator's ConvertTokens also handles other token kinds.
			return System.Text.RegularExpressions.Regex.Replace(text, @"\[(var|localvar):(\d+)\]", m =>
			{
				int id = int.Parse(m.Groups[2].Value);
				GVar v = m.Groups[1].Value == "var" ? GlobalVariables.GetVariable(id) : LocalVariables.GetVariable(id);
				return v != null ? v.GetValue() : m.Value;
			});
		}
	}

	public static class ACDebug
	{
		/// <summary>
		/// The context argument is dropped here, so these log lines do not link to an object in the
		/// Unity console. Adventure Creator's ACDebug passes the context on to Unity's logger.
		/// </summary>
		public static void Log(object message, UnityEngine.Object context = null) => Debug.Log("[AC] " + message);
		public static void LogWarning(object message, UnityEngine.Object context = null) => Debug.LogWarning("[AC] " + message);
		public static void LogError(object message, UnityEngine.Object context = null) => Debug.LogError("[AC] " + message);
	}

	public static class UnityVersionHandler
	{
		public static LocalVariables GetLocalVariablesOfGameObject(GameObject gameObject) => gameObject != null ? gameObject.GetComponent<LocalVariables>() : null;
	}
}
