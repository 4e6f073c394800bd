// Stand-in for Adventure Creator's characters, hotspots, speech (Dialog/Speech, the speech log) and conversations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace AC
{
	public class Char : MonoBehaviour
	{
		public string speechLabel = "";
		public int lineID = -1;
		public Sprite portraitSprite;
		public float walkSpeedScale = 2f;
		public Vector3 lookDirection = Vector3.down;
		Vector3? target;

		public string GetName(int languageNumber = 0) => string.IsNullOrEmpty(speechLabel) ? name : KickStarter.runtimeLanguages.GetTranslation(speechLabel, lineID, languageNumber);
		public Sprite GetPortraitSprite() => portraitSprite;
		public Animator GetAnimator() => GetComponentInChildren<Animator>();
		public bool IsMovingAlongPath() => target.HasValue;
		/// <summary>
		/// Always false in this stub; in Adventure Creator it reports whether the character is
		/// still rotating.
		/// </summary>
		public bool IsTurning() => false;
		public float GetMoveSpeed(bool reduceNonFacing = false) => target.HasValue ? walkSpeedScale : 0f;
		/// <summary>
		/// Sets the direction at once, ignoring isInstant; Adventure Creator turns the character
		/// gradually unless isInstant is true.
		/// </summary>
		public void SetLookDirection(Vector3 lookDir, bool isInstant) => lookDirection = lookDir;
		/// <summary>
		/// Ignores run and usePathfinding and heads straight for the point at walkSpeedScale;
		/// Adventure Creator can run and path around obstacles.
		/// </summary>
		public void MoveToPoint(Vector3 point, bool run = false, bool usePathfinding = false) => target = point;
		public void Halt(bool haltTurning = true) => target = null;

		public void EndPath()
		{
			if (!target.HasValue) return;
			target = null;
			EventManager.Raise_CharacterEndPath(this, null);
		}

		/** Walks towards the point it was sent to; on arrival the path ends. */
		protected virtual void Update()
		{
			if (!target.HasValue) return;
			transform.position = Vector3.MoveTowards(transform.position, target.Value, walkSpeedScale * Time.deltaTime);
			if ((transform.position - target.Value).sqrMagnitude < 0.0001f) EndPath();
		}
	}

	public class NPC : Char { }

	public class Player : Char
	{
		public bool toggleRun;
		DetectHotspots detector;

		public DetectHotspots hotspotDetector
		{
			get
			{
				if (detector == null) detector = GetComponentInChildren<DetectHotspots>();
				if (detector == null) detector = gameObject.AddComponent<DetectHotspots>();
				return detector;
			}
		}

		public InvCollection Inventory => KickStarter.runtimeInventory.PlayerInvCollection;
	}

	/** The nearest switched-on hotspot within radius of the player. */
	public class DetectHotspots : MonoBehaviour
	{
		public float radius = 1.5f;

		public Hotspot NearestHotspot
		{
			get
			{
				Vector3 p = transform.position;
				return FindObjectsOfType<Hotspot>().Where(h => h.IsOn() && (h.transform.position - p).magnitude <= radius)
					.OrderBy(h => (h.transform.position - p).sqrMagnitude).FirstOrDefault();
			}
		}

		public Hotspot GetSelected() => NearestHotspot;
	}

	public class Hotspot : MonoBehaviour
	{
		/** An interaction of the hotspot (AC's Button). */
		[Serializable]
		public class Button
		{
			public Interaction interaction;
			public ActionListAsset assetFile;
			public bool isDisabled;
		}

		public string hotspotName = "";
		public int lineID = -1;
		public bool isOn = true;
		public Button useButton = new Button();
		public List<Button> useButtons = new List<Button>();

		public bool IsOn() => isOn && gameObject.activeInHierarchy;
		public string GetName(int languageNumber) => KickStarter.runtimeLanguages.GetTranslation(string.IsNullOrEmpty(hotspotName) ? name : hotspotName, lineID, languageNumber);
		/** AC's PlayerInteraction, which takes mouse clicks on hotspots, runs in a scene with hotspots. */
		void Awake() => _ = KickStarter.playerInteraction;

		public void TurnOn() { isOn = true; EventManager.Raise_Hotspot(this, 0); }
		public void TurnOff() { isOn = false; EventManager.Raise_Hotspot(this, 1); }

		/** Raises OnHotspotInteract and OnHotspotReach, then runs the use interaction. */
		public void RunUseInteraction(int useIndex = 0)
		{
			Button b = useIndex < useButtons.Count ? useButtons[useIndex] : useButton;
			EventManager.Raise_HotspotInteract(this, b, false);
			EventManager.Raise_HotspotInteract(this, b, true);
			if (b == null || b.isDisabled) return;
			if (b.interaction != null) b.interaction.Interact();
			else if (b.assetFile != null) b.assetFile.Interact();
		}
	}

	/** A line being spoken. */
	public class Speech
	{
		public Char speaker;
		public bool isBackground, isAlive = true;
		public int LineID;
		public SpeechLog log;
		public string FullText = "";
		internal float elapsed, duration;
		internal bool preventSkipping;

		public Char GetSpeakingCharacter() => speaker;
		public void EndMessage(bool forceOff = false) => KickStarter.dialog.EndSpeech(this);
	}

	/** Speech: lines last minimumDisplayTime + screenTimeFactor per character (or until skipped), skip mode ends them at once. */
	public class Dialog : MonoBehaviour
	{
		public bool isSkip;
		public string[] SpeechEventTokenKeys = new string[0];
		readonly List<Speech> speeches = new List<Speech>();

		public void SwitchSkip() => isSkip = !isSkip;
		public void SkipChange(bool skip) => isSkip = skip;
		public bool IsAnySpeechPlaying(bool ignoreBackgroundSpeech = false) => speeches.Any(s => s.isAlive && !(ignoreBackgroundSpeech && s.isBackground));

		public Speech StartDialog(Char speaker, string text, bool isBackground = false, int lineID = -1, bool noAnimation = false, bool preventSkipping = false)
		{
			if (speaker != null) foreach (Speech old in speeches.Where(s => s.speaker == speaker).ToList()) EndSpeech(old);
			SpeechManager sm = KickStarter.speechManager;
			Speech speech = new Speech { speaker = speaker, isBackground = isBackground, LineID = lineID, preventSkipping = preventSkipping };
			text = KickStarter.runtimeLanguages.GetTranslation(text ?? "", lineID, Options.GetLanguage(), AC_TextType.Speech);
			foreach (string key in SpeechEventTokenKeys ?? new string[0])
				text = Regex.Replace(text, @"\[" + Regex.Escape(key) + @":([^\]]*)\]", m =>
				{
					EventManager.Raise_SpeechToken(speaker, lineID, key, m.Groups[1].Value);
					return EventManager.Raise_SpeechTokenReplacement(speech, key, m.Groups[1].Value);
				});
			speech.FullText = text;
			speech.duration = sm.displayForever && !isBackground ? float.MaxValue : sm.minimumDisplayTime + sm.screenTimeFactor * text.Length;
			speech.log = new SpeechLog { fullText = Regex.Replace(text, "<[^>]*>", ""), textWithRichTextTags = text, speakerName = speaker != null ? speaker.GetName(0) : "", lineID = lineID };
			speeches.Add(speech);
			KickStarter.runtimeVariables.AddSpeechLog(speech.log);
			KickStarter.playerMenus.UpdateAppear(); // speech menus are on when the line starts, so their scripts hear it
			EventManager.Raise_Speech(speech, true);
			EventManager.Raise_ActionSpeech(true);
			return speech;
		}

		internal void EndSpeech(Speech speech)
		{
			if (!speech.isAlive) return;
			speech.isAlive = false;
			speeches.Remove(speech);
			EventManager.Raise_Speech(speech, false);
			EventManager.Raise_ActionSpeech(false);
			if (!IsAnySpeechPlaying()) KickStarter.playerMenus.UpdateAppear();
		}

		public void EndSpeechByCharacter(Char character) { foreach (Speech s in speeches.Where(s => s.speaker == character).ToList()) EndSpeech(s); }
		public void KillDialog(bool stopCharacter, bool forceMenusOff) { foreach (Speech s in speeches.ToList()) EndSpeech(s); }

		bool SkipPressed()
		{
			PlayerInput input = KickStarter.playerInput;
			if (input.InputGetButtonDown("SkipSpeech")) return true;
			if (!KickStarter.speechManager.canSkipWithMouseClicks) return false;
			if (input.InputGetButtonDown("InteractionA")) return true;
			try { return Input.GetMouseButtonDown(0); } catch (Exception) { return false; }
		}

		void Update()
		{
			if (speeches.Count == 0) return;
			bool skip = speeches.Any(s => !s.isBackground && !s.preventSkipping && s.elapsed > 0.1f) && SkipPressed();
			foreach (Speech s in speeches.ToList())
			{
				s.elapsed += Time.deltaTime;
				if (s.elapsed >= s.duration || (isSkip && s.elapsed >= 0.1f) || (skip && !s.isBackground && !s.preventSkipping && s.elapsed > 0.1f)) EndSpeech(s);
			}
		}
	}

	public enum ConversationAction { ReturnToConversation, Stop, RunOtherConversation }

	/** A conversation option (ID counts from 1). afterChoosen: choosing it neither marks it chosen nor turns it off. */
	[Serializable]
	public class ButtonDialog
	{
		public int ID;
		public string label = "";
		public int lineID = -1;
		public bool isOn = true, isLocked, hasBeenChosen, afterChoosen, autoTurnOff, linkToInventory;
		public int linkedInventoryID;
		public DialogueOption dialogueOption;
		public ConversationAction conversationAction = ConversationAction.Stop;

		public bool CanShow() => isOn && (!linkToInventory || KickStarter.runtimeInventory.GetCount(linkedInventoryID) > 0);
	}

	public class Conversation : MonoBehaviour
	{
		public List<ButtonDialog> options = new List<ButtonDialog>();

		void Awake() { for (int i = 0; i < options.Count; i++) if (options[i].ID <= 0) options[i].ID = i + 1; }

		/** Makes this the active conversation: its options are shown (DuringConversation menus turn on). */
		public void Interact()
		{
			Awake();
			PlayerInput input = KickStarter.playerInput;
			if (input.activeConversation == this) return;
			input.activeConversation = this;
			EventManager.Raise_Conversation(this, true);
			KickStarter.playerMenus.UpdateAppear();
			KickStarter.stateHandler.CheckState();
		}

		public void TurnOn() => Interact();
		public void TurnOff() { if (KickStarter.playerInput.activeConversation == this) KickStarter.playerInput.EndConversation(); }
		public bool IsActive() => KickStarter.playerInput.activeConversation == this;

		/** Chooses the slot-th option shown. */
		public void RunOption(int slot)
		{
			List<ButtonDialog> shown = options.Where(o => o.CanShow()).ToList();
			if (slot >= 0 && slot < shown.Count) RunOption(shown[slot]);
		}

		public void RunOption(ButtonDialog option)
		{
			Awake();
			EventManager.Raise_ClickConversation(this, option.ID);
			if (!option.afterChoosen) { option.hasBeenChosen = true; if (option.autoTurnOff) option.isOn = false; }
			KickStarter.playerInput.EndConversation();
			if (option.dialogueOption == null) return;
			if (option.conversationAction == ConversationAction.ReturnToConversation) option.dialogueOption.conversation = this;
			option.dialogueOption.Interact();
		}
	}
}
