// Stand-in for Adventure Creator's state handler, input, cursor, interaction, scene changer, scene settings, camera and music parts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AC
{
	/** The game state (gameplay, cutscene, conversation, paused) and the systems switched on and off by the game. */
	public class StateHandler : MonoBehaviour
	{
		bool inputOn = true, interactionOn = true, movementOn = true;
		internal bool menuSystem = true;
		GameState last = GameState.Normal;

		public GameState gameState
		{
			get
			{
				if (KickStarter.playerMenus.ArePauseMenusOn()) return GameState.Paused;
				if (KickStarter.actionListManager.IsGameplayBlocked()) return GameState.Cutscene;
				if (KickStarter.playerInput.activeConversation != null) return GameState.DialogOptions;
				return GameState.Normal;
			}
		}

		public bool IsInGameplay() { GameState s = gameState; return s == GameState.Normal || s == GameState.DialogOptions; }
		public bool CanInteract() => interactionOn && inputOn && gameState == GameState.Normal;

		public void SetInputSystem(bool state) => inputOn = state;
		public void SetInteractionSystem(bool state) => interactionOn = state;
		public void SetMovementSystem(bool state) => movementOn = state;
		public void SetMenuSystem(bool state) => menuSystem = state;
		/** This game's copy of AC: true while the input system is turned off (the callers act only while it is false, i.e. in normal play). */
		public bool GetInputSystem() => !inputOn;
		public bool GetInteractionSystem() => interactionOn;
		public bool GetMovementSystem() => movementOn;
		internal void ResetSystems() { inputOn = interactionOn = movementOn = menuSystem = true; }

		public Music GetMusicEngine() => KickStarter.Part<Music>();

		void Update() => CheckState();

		/** Raises OnExitGameState/OnEnterGameState and updates the menus that follow the state. */
		internal void CheckState()
		{
			GameState now = gameState;
			if (now == last) return;
			GameState old = last;
			last = now;
			EventManager.Raise_GameState(old, now);
			KickStarter.playerMenus.UpdateAppear();
		}
	}

	public class PlayerInput : MonoBehaviour
	{
		public delegate bool InputButtonDelegate(string buttonName);
		public delegate float InputAxisDelegate(string axisName);
		public InputButtonDelegate InputGetButtonDownDelegate, InputGetButtonUpDelegate, InputGetButtonDelegate;
		public InputAxisDelegate InputGetAxisDelegate, InputGetAxisRawDelegate;
		public Conversation activeConversation;

		static bool Try(Func<bool> f) { try { return f(); } catch (Exception) { return false; } }

		public bool InputGetButtonDown(string buttonName, bool showError = false) => InputGetButtonDownDelegate != null ? InputGetButtonDownDelegate(buttonName) : Try(() => Input.GetButtonDown(buttonName));
		public bool InputGetButtonUp(string buttonName, bool showError = false) => InputGetButtonUpDelegate != null ? InputGetButtonUpDelegate(buttonName) : Try(() => Input.GetButtonUp(buttonName));
		public bool InputGetButton(string buttonName, bool showError = false) => InputGetButtonDelegate != null ? InputGetButtonDelegate(buttonName) : Try(() => Input.GetButton(buttonName));
		public float InputGetAxis(string axisName)
		{
			if (InputGetAxisDelegate != null) return InputGetAxisDelegate(axisName);
			try { return Input.GetAxis(axisName); } catch (Exception) { return 0f; }
		}


		public void EndConversation()
		{
			Conversation c = activeConversation;
			if (c == null) return;
			activeConversation = null;
			EventManager.Raise_Conversation(c, false);
			KickStarter.playerMenus.UpdateAppear();
			KickStarter.stateHandler.CheckState();
		}
	}

	public class PlayerCursor : MonoBehaviour
	{
		public bool ForceOffCursor { get; set; }
	}

	public class PlayerInteraction : MonoBehaviour
	{
		internal Hotspot movingTo;
		public Hotspot GetHotspotMovingTo() => movingTo;
		public bool IsMouseOverHotspot() => GetHotspotUnderMouse() != null;

		/** The switched-on hotspot whose 2D box collider holds the mouse's world point (through the main camera, at the hotspot's depth). */
		Hotspot GetHotspotUnderMouse()
		{
			Camera cam = KickStarter.CameraMain;
			Vector3 m = Input.mousePosition;
			return FindObjectsOfType<Hotspot>().FirstOrDefault(h => h.IsOn() && h.GetComponent<BoxCollider2D>() is BoxCollider2D c &&
				c.OverlapPoint(cam.ScreenToWorldPoint(new Vector3(m.x, m.y, h.transform.position.z - cam.transform.position.z))));
		}

		/** A mouse click on a hotspot in gameplay runs its use interaction. */
		void Update()
		{
			if (!Input.GetMouseButtonDown(0) || !KickStarter.stateHandler.CanInteract()) return;
			Hotspot h = GetHotspotUnderMouse();
			if (h != null) h.RunUseInteraction();
		}

		public void StopMovingToHotspot()
		{
			Hotspot h = movingTo;
			if (h == null) return;
			movingTo = null;
			Player p = KickStarter.player;
			if (p != null) p.EndPath();
			EventManager.Raise_Hotspot(h, 2);
		}
	}

	/** Changes scenes through SceneManager, raising OnBeforeChangeScene, then OnAfterChangeScene and OnStartScene (or OnFinishLoading) once the scene is active. */
	public class SceneChanger : MonoBehaviour
	{
		string pending;
		int waited;
		LoadingGame pendingLoading;

		public static int CurrentSceneIndex => NameToIndex(SceneManager.GetActiveScene().name);

		static int NameToIndex(string name)
		{
			List<string> scenes = KickStarter.settingsManager.scenes;
			int i = scenes.IndexOf(name);
			if (i < 0) { scenes.Add(name); i = scenes.Count - 1; }
			return i;
		}

		public string IndexToName(int index)
		{
			List<string> scenes = KickStarter.settingsManager.scenes;
			return index >= 0 && index < scenes.Count ? scenes[index] : "";
		}

		public void ChangeScene(int sceneIndex, bool saveRoomData, bool forceReload = false) => ChangeScene(IndexToName(sceneIndex), saveRoomData, forceReload);

		/// <summary>
		/// The saveRoomData and forceReload arguments are ignored in this stub, whereas AC records
		/// the current scene's state for later revisits when saveRoomData is set.
		/// </summary>
		public void ChangeScene(string sceneName, bool saveRoomData, bool forceReload = false) => Change(sceneName, LoadingGame.No);

		internal void Change(string sceneName, LoadingGame loading)
		{
			if (string.IsNullOrEmpty(sceneName)) { ACDebug.LogWarning("No scene to change to"); return; }
			NameToIndex(sceneName);
			EventManager.Raise_BeforeChangeScene(sceneName);
			KickStarter.dialog.KillDialog(true, true);
			KickStarter.playerInput.activeConversation = null;
			pending = sceneName;
			waited = 0;
			pendingLoading = loading;
			SceneManager.sceneLoaded -= Loaded;
			SceneManager.sceneLoaded += Loaded;
			SceneManager.LoadScene(sceneName);
		}

		void Loaded(Scene scene, LoadSceneMode mode) { if (scene.name == pending) Done(); }
		void OnDestroy() => SceneManager.sceneLoaded -= Loaded;
		void Update() { if (pending != null && SceneManager.GetActiveScene().name == pending && ++waited > 2) Done(); }

		void Done()
		{
			pending = null;
			EventManager.Raise_AfterChangeScene(pendingLoading);
			if (pendingLoading == LoadingGame.No) EventManager.Raise_StartScene();
			else EventManager.Raise_FinishLoading();
			KickStarter.stateHandler.CheckState();
		}
	}

	/** The scene's attributes (SettingsManager.sceneAttributes, values set per scene). */
	public class SceneSettings : MonoBehaviour
	{
		public List<InvVar> attributes;
		void Awake() { if (attributes == null) attributes = KickStarter.settingsManager.sceneAttributes.Select(a => a.Copy()).ToList(); }
		public InvVar GetAttribute(int ID) { Awake(); return attributes.Find(a => a.id == ID); }
	}

	public class MainCamera : MonoBehaviour
	{
		/// <summary>
		/// Fading here only moves this alpha toward its target, and nothing is drawn, whereas AC
		/// draws a fade overlay over the screen.
		/// </summary>
		float fadeAlpha, fadeTarget, fadeSpeed;
		public Camera Camera { get { Camera c = GetComponent<Camera>(); return c != null ? c : UnityEngine.Camera.main; } }
		public bool isFading() => fadeAlpha != fadeTarget;
		public float GetFadeAlpha() => fadeAlpha;
		public void FadeIn(float duration) { fadeTarget = 0f; fadeSpeed = duration; if (duration <= 0f) fadeAlpha = 0f; }
		public void FadeOut(float duration) { fadeTarget = 1f; fadeSpeed = duration; if (duration <= 0f) fadeAlpha = 1f; }
		void Update() { if (isFading()) fadeAlpha = Mathf.MoveTowards(fadeAlpha, fadeTarget, fadeSpeed > 0f ? Time.deltaTime / fadeSpeed : 1f); }
	}

	[Serializable]
	public class MusicStorage
	{
		public int ID;
		public AudioClip audioClip;
	}

	/** Background music: plays SettingsManager.musicStorages tracks on an AudioSource. */
	public class Music : MonoBehaviour
	{
		AudioSource Source { get { AudioSource s = GetComponent<AudioSource>(); return s != null ? s : gameObject.AddComponent<AudioSource>(); } }

		/// <summary>
		/// This stub ignores isQueued and fadeTime and uses trackID as a list index, starting the
		/// clip at once, whereas AC can queue a track and fade it in.
		/// </summary>
		public void Play(int trackID, bool loop = true, bool isQueued = false, float fadeTime = 0f)
		{
			List<MusicStorage> l = KickStarter.settingsManager.musicStorages;
			if (trackID < 0 || trackID >= l.Count) { ACDebug.LogWarning("No music track " + trackID); return; }
			AudioSource s = Source;
			s.clip = l[trackID].audioClip;
			s.loop = loop;
			s.Play();
		}

		/// <summary>
		/// The fade time and storeCurrentIndex are ignored here, so the music stops at once,
		/// whereas AC can fade the music out.
		/// </summary>
		public void StopAll(float fadeTime = 0f, bool storeCurrentIndex = true)
		{
			Source.Stop();
		}
	}

	public class Sound : MonoBehaviour
	{
		public AudioSource audioSource;
		public void Play() { if (audioSource == null) audioSource = GetComponent<AudioSource>(); if (audioSource != null) audioSource.Play(); }
		public void Stop() { if (audioSource != null) audioSource.Stop(); }
	}

	/// <summary>
	/// This stub has no members, whereas AC's Paths holds the waypoint nodes that characters
	/// follow.
	/// </summary>
	public class Paths : MonoBehaviour
	{
	}
}
