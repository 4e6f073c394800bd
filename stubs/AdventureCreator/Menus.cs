// Stand-in for Adventure Creator's menus: menus by title from AC/MenuManager JSON, each with a runtime canvas (a Resources prefab or a blank Canvas) shown while the menu is on; TurnOn/TurnOff raise OnMenuTurnOn/Off.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AC
{
	public enum MenuTransition { Fade, Pan, FadeAndPan, Zoom, None }

	/** JSON: menus [{title, transitionType ("None", "Fade", ...; fades last fadeSpeed seconds), appearType ("Manual", "DuringGameplay", "DuringConversation", "WhenSpeechPlays", "DuringCutscene", "ExceptWhenPaused", "DuringGameplayAndConversations"), pauseWhenEnabled, fadeSpeed, canvas (Resources prefab path), elements [{title, type ("Button", "Label", "Cycle", "Slider", "Toggle", "InventoryBox", "DialogList", "SavesList"), label, ui (name of the UI Button under the canvas; a Cycle's: its text)}]}] */
	public class MenuManager : ScriptableObject
	{
		public List<Menu> menus = new List<Menu>();
	}

	[Serializable]
	public class Menu
	{
		public int id;
		public string title = "";
		public string appearType = "Manual";
		public bool pauseWhenEnabled;
		public float fadeSpeed;
		public MenuTransition transitionType = MenuTransition.None;
		public bool isLocked;
		public string canvas = "";
		public List<MenuElement> elements = new List<MenuElement>();
		[NonSerialized] bool isOn;
		[NonSerialized] public float transitionProgress;
		[NonSerialized] Canvas runtimeCanvas;

		public AppearType AppearType => Enum.TryParse(appearType, out AppearType a) ? a : AC.AppearType.Manual;

		public Canvas RuntimeCanvas
		{
			get
			{
				if (runtimeCanvas == null)
				{
					GameObject prefab = string.IsNullOrEmpty(canvas) ? null : Resources.Load<GameObject>(canvas);
					GameObject go = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(title);
					go.name = title;
					UnityEngine.Object.DontDestroyOnLoad(go);
					runtimeCanvas = go.GetComponent<Canvas>();
					if (runtimeCanvas == null) runtimeCanvas = go.AddComponent<Canvas>();
					foreach (MenuElement e in elements) e.LinkUI(this, go.transform);
					go.SetActive(isOn);
				}
				return runtimeCanvas;
			}
			set { runtimeCanvas = value; if (value != null) value.gameObject.SetActive(isOn); }
		}

		internal void Build()
		{
			elements = (elements ?? new List<MenuElement>()).Select(MenuElement.Make).ToList();
			isOn = false; transitionProgress = 0f;
			if (runtimeCanvas != null) UnityEngine.Object.Destroy(runtimeCanvas.gameObject);
			runtimeCanvas = null;
			_ = RuntimeCanvas;
		}

		public bool IsOn() => isOn;
		public bool IsOff() => !isOn && transitionProgress <= 0f;
		public bool IsVisible() => isOn || transitionProgress > 0f;
		public bool IsFading() => isOn ? transitionProgress < 1f : transitionProgress > 0f;
		bool Fades(bool doFade) => doFade && transitionType != MenuTransition.None && fadeSpeed > 0f;

		public bool TurnOn(bool doFade = true)
		{
			if (isOn || isLocked) return false;
			isOn = true;
			if (!Fades(doFade)) transitionProgress = 1f;
			RuntimeCanvas.gameObject.SetActive(true);
			ApplyFadeAlpha();
			foreach (MenuSlider s in elements.OfType<MenuSlider>()) s.ShowVolume(this);
			foreach (MenuCycle c in elements.OfType<MenuCycle>()) c.UpdateLabel(Options.GetLanguage());
			EventManager.Raise_MenuTurnOn(this, !doFade);
			return true;
		}

		public bool TurnOff(bool doFade = true)
		{
			if (!isOn) return false;
			isOn = false;
			EventManager.Raise_MenuTurnOff(this, !doFade);
			if (!isOn && !Fades(doFade)) HideCanvas();
			return true;
		}

		public void ForceOff(bool resetPositions = false)
		{
			if (isOn) TurnOff(false);
			else HideCanvas();
		}

		internal void HideCanvas()
		{
			transitionProgress = 0f;
			if (runtimeCanvas != null) runtimeCanvas.gameObject.SetActive(false);
		}

		/** Advances a fade: the canvas's CanvasGroup alpha follows the progress; a faded-out menu's canvas is hidden. */
		internal void UpdateTransition(float dt)
		{
			if (isOn ? transitionProgress >= 1f : transitionProgress <= 0f) return;
			float step = fadeSpeed > 0f ? dt / fadeSpeed : 1f;
			transitionProgress = Mathf.Clamp01(transitionProgress + (isOn ? step : -step));
			ApplyFadeAlpha();
			if (!isOn && transitionProgress <= 0f) HideCanvas();
		}

		void ApplyFadeAlpha()
		{
			if (runtimeCanvas == null || (transitionType != MenuTransition.Fade && transitionType != MenuTransition.FadeAndPan)) return;
			CanvasGroup g = runtimeCanvas.GetComponent<CanvasGroup>();
			if (g != null) g.alpha = transitionProgress;
		}

		public MenuElement GetElementWithName(string elementName) => elements.Find(e => e.title == elementName);
	}

	[Serializable]
	public class MenuElement
	{
		public string title = "";
		public string type = "";
		public string label = "";
		public string ui = "";
		public bool isVisible = true;
		[NonSerialized] public Menu parentMenu;

		public bool IsVisible => isVisible;

		internal static MenuElement Make(MenuElement d)
		{
			MenuElement e;
			switch (d.type)
			{
				case "Button": e = d as MenuButton ?? new MenuButton(); break;
				case "Label": e = d as MenuLabel ?? new MenuLabel(); break;
				case "Cycle": e = new MenuCycle(); break;
				case "Slider": e = d as MenuSlider ?? new MenuSlider(); break;
				case "Toggle": e = new MenuToggle(); break;
				case "InventoryBox": e = new MenuInventoryBox(); break;
				case "DialogList": e = new MenuDialogList(); break;
				case "SavesList": e = new MenuSavesList(); break;
				default: e = d.GetType() == typeof(MenuElement) ? new MenuElement() : d; break;
			}
			e.title = d.title; e.type = d.type; e.label = d.label; e.ui = d.ui; e.isVisible = d.isVisible;
			return e;
		}

		internal void LinkUI(Menu menu, Transform root)
		{
			parentMenu = menu;
			if (string.IsNullOrEmpty(ui)) return;
			Transform t = Find(root, ui);
			UnityEngine.UI.Button b = t != null ? t.GetComponent<UnityEngine.UI.Button>() : null;
			if (t != null && this is MenuLabel l) l.LinkText(t.GetComponent<TMPro.TMP_Text>());
			if (b != null) b.onClick.AddListener(() => ProcessClick(menu, 0, 0));
		}

		/** The element's ui object: under the menu's canvas, or by scene path. */
		protected T LinkedUI<T>(Menu menu) where T : Component => (Find(menu.RuntimeCanvas.transform, ui) ?? GameObject.Find(ui)?.transform)?.GetComponent<T>();

		protected static Transform Find(Transform t, string name)
		{
			if (t.name == name) return t;
			foreach (Transform c in t) { Transform f = Find(c, name); if (f != null) return f; }
			return null;
		}

		/// <summary>
		/// The language number is ignored in this stub and the raw label is returned, whereas
		/// Adventure Creator returns the label translated into that language.
		/// </summary>
		public virtual string GetLabel(int slot, int languageNumber) => label;

		/** What a click on the element does; then OnMenuElementClick is raised. */
		public virtual void ProcessClick(Menu _menu, int _slot, int buttonPressed)
		{
			OnClick(_menu, _slot);
			EventManager.Raise_MenuElementClick(_menu, this, _slot, buttonPressed);
		}

		protected virtual void OnClick(Menu menu, int slot) { }
	}

	/** A button; buttonClickType "TurnOffMenu" ("$type": "AC.MenuButton" in JSON) turns its menu off when clicked. */
	[Serializable]
	public class MenuButton : MenuElement
	{
		public AC_ButtonClickType buttonClickType = AC_ButtonClickType.RunActionList;
		protected override void OnClick(Menu menu, int slot) { if (buttonClickType == AC_ButtonClickType.TurnOffMenu) menu.TurnOff(); }
	}
	/** A label; labelType "DialogueLine" / "DialogueSpeaker" ("$type": "AC.MenuLabel" in JSON) shows the line / speaker of each speech that starts in its ui text (through its typewriter, if it has one). */
	[Serializable]
	public class MenuLabel : MenuElement
	{
		public string labelType = "Normal";
		[NonSerialized] TMPro.TMP_Text linked;

		/** A Normal label shows its text, tokens such as [var:34] replaced, while its menu is on. */
		internal void Refresh() { if (linked != null && label != "") linked.text = AdvGame.ConvertTokens(KickStarter.runtimeLanguages.GetTranslation(label, -1, Options.GetLanguage())); }

		internal void LinkText(TMPro.TMP_Text text)
		{
			if (labelType == "Normal") linked = text;
			if (text == null || labelType == "Normal") return;
			EventManager.OnStartSpeech_Alt += s =>
			{
				if (text == null) return;
				string v = labelType == "DialogueSpeaker" ? (s.speaker != null ? s.speaker.GetName(Options.GetLanguage()) : "") : s.FullText;
				Febucci.UI.TextAnimatorPlayer p = text.GetComponent<Febucci.UI.TextAnimatorPlayer>();
				if (p != null && labelType == "DialogueLine") p.ShowText(v); else text.text = v;
			};
		}
	}

	[Serializable]
	public class MenuCycle : MenuElement
	{
		public int selected;
		public List<string> optionsArray = new List<string>();
		[NonSerialized] public string displayText = "";
		[NonSerialized] TMPro.TMP_Text uiText;

		/** The translated label, shown in the cycle's ui text (a child of the canvas, or a scene path) while its menu is on. */
		public void UpdateLabel(int languageNumber)
		{
			displayText = KickStarter.runtimeLanguages.GetTranslation(label, -1, languageNumber);
			if (parentMenu == null || !parentMenu.IsOn() || string.IsNullOrEmpty(ui)) return;
			if (uiText == null) uiText = LinkedUI<TMPro.TMP_Text>(parentMenu);
			if (uiText != null) uiText.text = displayText;
		}
		protected override void OnClick(Menu menu, int slot) { if (optionsArray.Count > 0) selected = (selected + 1) % optionsArray.Count; }
	}

	/** A slider ("$type": "AC.MenuSlider" in JSON); sliderType "Speech", "Music", "SFX": its uGUI Slider (ui: a child of the canvas, or a scene path when the menu's UI is in the scene) sets that volume of the Options, and shows it when the menu turns on. */
	[Serializable]
	public class MenuSlider : MenuElement
	{
		public float amount = 1f;
		public AC_SliderType sliderType = AC_SliderType.CustomScript;
		[NonSerialized] UnityEngine.UI.Slider uiSlider;

		internal void ShowVolume(Menu menu)
		{
			if (sliderType > AC_SliderType.SFX || string.IsNullOrEmpty(ui)) return;
			if (uiSlider == null)
			{
				uiSlider = LinkedUI<UnityEngine.UI.Slider>(menu);
				if (uiSlider == null) return;
				uiSlider.onValueChanged.AddListener(v =>
				{
					amount = v;
					if (sliderType == AC_SliderType.Speech) Options.SetSpeechVolume(v);
					else if (sliderType == AC_SliderType.Music) Options.SetMusicVolume(v);
					else Options.SetSFXVolume(v);
				});
			}
			OptionsData o = Options.optionsData;
			amount = sliderType == AC_SliderType.Speech ? o.speechVolume : sliderType == AC_SliderType.Music ? o.musicVolume : o.sfxVolume;
			uiSlider.SetValueWithoutNotify(amount);
		}
	}
	[Serializable] public class MenuToggle : MenuElement { public bool isOn; protected override void OnClick(Menu menu, int slot) => isOn = !isOn; }
	/// <summary>
	/// In this stub the box has an empty body and lists nothing, whereas Adventure Creator fills
	/// its slots from the inventory.
	/// </summary>
	[Serializable] public class MenuInventoryBox : MenuElement { }

	/** The options of the active conversation; a click on a slot chooses that option. */
	[Serializable]
	public class MenuDialogList : MenuElement
	{
		protected override void OnClick(Menu menu, int slot)
		{
			Conversation c = KickStarter.playerInput.activeConversation;
			if (c != null) c.RunOption(slot);
		}
	}

	/** Save slots; a click saves into (or loads) the slot. */
	[Serializable]
	public class MenuSavesList : MenuElement
	{
		public AC_SaveListType saveListType;
		protected override void OnClick(Menu menu, int slot)
		{
			if (saveListType == AC_SaveListType.Save) KickStarter.saveSystem.SaveGame(slot);
			else KickStarter.saveSystem.LoadGame(slot);
		}
	}

	public class PlayerMenus : MonoBehaviour
	{
		List<Menu> menus;

		List<Menu> Menus { get { if (menus == null) RebuildMenus(); return menus; } }

		public void RebuildMenus()
		{
			menus = KickStarter.menuManager.menus ?? new List<Menu>();
			foreach (Menu m in menus) m.Build();
			UpdateAppear();
		}

		public static Menu GetMenuWithName(string menuName)
		{
			Menu m = KickStarter.playerMenus.Menus.Find(x => x.title == menuName);
			if (m == null) ACDebug.LogWarning("Couldn't find menu with the name '" + menuName + "'");
			return m;
		}

		/// <summary>
		/// includeDuplicates is ignored here, so duplicated menus are never returned, whereas
		/// Adventure Creator also lists its copies (such as those made for subtitles) when it is
		/// true.
		/// </summary>
		public static List<Menu> GetMenus(bool includeDuplicates = false) => KickStarter.playerMenus.Menus;

		public EventSystem EventSystem
		{
			get
			{
				if (EventSystem.current != null) return EventSystem.current;
				GameObject go = new GameObject("EventSystem");
				DontDestroyOnLoad(go);
				return go.AddComponent<EventSystem>();
			}
		}

		public bool ArePauseMenusOn() => Menus.Any(m => m.IsOn() && m.pauseWhenEnabled);

		/** Turns the menus whose appear type follows the game's state (gameplay, conversation, speech, cutscene, pause) on or off. */
		internal void UpdateAppear()
		{
			if (menus == null || !KickStarter.stateHandler.menuSystem) return;
			GameState s = KickStarter.stateHandler.gameState;
			bool speech = KickStarter.dialog.IsAnySpeechPlaying();
			bool conv = KickStarter.playerInput.activeConversation != null;
			foreach (Menu m in menus)
			{
				bool on;
				switch (m.AppearType)
				{
					case AppearType.DuringGameplay: on = s == GameState.Normal; break;
					case AppearType.DuringConversation: on = conv && s == GameState.DialogOptions; break;
					case AppearType.DuringGameplayAndConversations: on = s == GameState.Normal || conv; break;
					case AppearType.WhenSpeechPlays: on = speech; break;
					case AppearType.DuringCutscene: on = s == GameState.Cutscene; break;
					case AppearType.ExceptWhenPaused: on = s != GameState.Paused; break;
					default: continue;
				}
				if (on) m.TurnOn(); else m.TurnOff();
			}
		}

		void Update()
		{
			if (menus == null) return;
			foreach (Menu m in menus)
			{
				m.UpdateTransition(Time.unscaledDeltaTime);
				if (m.IsOn()) foreach (MenuElement e in m.elements) (e as MenuLabel)?.Refresh();
			}
		}
	}
}
