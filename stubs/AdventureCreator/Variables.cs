// Stand-in for Adventure Creator's variables, options and translations: global/local variables that hold values and raise OnVariableChange, options kept in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
	/** A variable. JSON: id, label, type ("Boolean", "Integer", "Float", "String"), val (int; bool as 0/1), floatVal, textVal, options (kept in the options data, not in saves). */
	[Serializable]
	public class GVar
	{
		public int id;
		public string label = "";
		public string type = "Boolean";
		public int val;
		public float floatVal;
		public string textVal = "";
		public int textValLineID = -1;
		public bool options;
		[NonSerialized] internal bool live;

		public bool BooleanValue { get => val == 1; set => Set(value ? 1 : 0, floatVal, textVal); }
		public int IntegerValue { get => val; set => Set(value, floatVal, textVal); }
		public float FloatValue { get => floatVal; set => Set(val, value, textVal); }
		public string TextValue { get => textVal; set => Set(val, floatVal, value ?? ""); }
		public void SetStringValue(string newValue, int newLineID = -1) { if (newLineID >= 0) textValLineID = newLineID; TextValue = newValue; }

		public override string ToString() => id + ":" + label + "=" + GetValue(); // as the host prints it
		public string GetValue()
		{
			switch (type)
			{
				case "Boolean": return BooleanValue ? "True" : "False";
				case "Integer": case "PopUp": return val.ToString();
				case "Float": return floatVal.ToString(System.Globalization.CultureInfo.InvariantCulture);
				default: return textVal;
			}
		}

		internal void Set(int v, float f, string t)
		{
			bool changed = v != val || f != floatVal || t != textVal;
			val = v; floatVal = f; textVal = t;
			if (changed && live)
			{
				if (options) Options.SaveLinkedVariables();
				EventManager.Raise_VariableChange(this);
			}
		}

		public bool IsGlobalVariable() => KickStarter.runtimeVariables.globalVars.Contains(this);
		public GVar Copy() { GVar v = (GVar)MemberwiseClone(); v.live = false; return v; }
	}

	/** An inventory property or scene attribute; gameObject names a Resources prefab for GameObjectValue. */
	[Serializable]
	public class InvVar : GVar
	{
		public string gameObject = "";
		[NonSerialized] GameObject go;
		public GameObject GameObjectValue
		{
			get { if (go == null && !string.IsNullOrEmpty(gameObject)) go = Resources.Load<GameObject>(gameObject); return go; }
			set { go = value; }
		}
		public new InvVar Copy() => (InvVar)base.Copy();
	}

	public class VariablesManager : ScriptableObject
	{
		public List<GVar> vars = new List<GVar>();
	}

	public partial class GlobalVariables
	{
		public static List<GVar> GetAllVars() => KickStarter.runtimeVariables.globalVars;
		public static GVar GetVariable(int id, bool synchronise = false) => GetAllVars().Find(v => v.id == id);
		public static GVar GetVariable(string label, bool synchronise = false) => GetAllVars().Find(v => v.label == label);

		static GVar Var(int id)
		{
			GVar v = GetVariable(id);
			if (v == null) ACDebug.LogWarning("Global variable " + id + " not found");
			return v;
		}

		public static bool GetBooleanValue(int id, bool synchronise = true) => Var(id)?.BooleanValue ?? false;
		public static int GetIntegerValue(int id, bool synchronise = true) => Var(id)?.IntegerValue ?? 0;
		public static float GetFloatValue(int id, bool synchronise = true) => Var(id)?.FloatValue ?? 0f;
		public static string GetStringValue(int id, bool synchronise = true, int languageNumber = 0)
		{
			GVar v = Var(id);
			return v == null ? "" : KickStarter.runtimeLanguages.GetTranslation(v.TextValue, v.textValLineID, languageNumber);
		}
		public static void SetBooleanValue(int id, bool value, bool synchronise = true) { GVar v = Var(id); if (v != null) v.BooleanValue = value; }
		public static void SetIntegerValue(int id, int value, bool synchronise = true) { GVar v = Var(id); if (v != null) v.IntegerValue = value; }
		public static void SetFloatValue(int id, float value, bool synchronise = true) { GVar v = Var(id); if (v != null) v.FloatValue = value; }
		public static void SetStringValue(int id, string value, bool synchronise = true) { GVar v = Var(id); if (v != null) v.TextValue = value; }
	}

	public class LocalVariables : MonoBehaviour
	{
		public List<GVar> localVars = new List<GVar>();

		void Awake() { foreach (GVar v in localVars) v.live = true; }

		public static List<GVar> GetAllVars() => KickStarter.localVariables.localVars;

		public static GVar GetVariable(int id, LocalVariables localVariables = null)
		{
			if (localVariables == null) localVariables = KickStarter.localVariables;
			GVar v = localVariables.localVars.Find(x => x.id == id);
			if (v != null) v.live = true;
			return v;
		}
	}

	/** Component variables. */
	public class Variables : MonoBehaviour
	{
		public List<GVar> vars = new List<GVar>();
		public GVar GetVariable(int id) => vars.Find(v => v.id == id);
		public GVar GetVariable(string label) => vars.Find(v => v.label == label);
	}

	public struct SpeechLog
	{
		public string fullText, textWithRichTextTags, speakerName;
		public int lineID;
	}

	public class RuntimeVariables : MonoBehaviour
	{
		public List<GVar> globalVars = new List<GVar>();
		readonly List<SpeechLog> speechLog = new List<SpeechLog>();

		void Awake() => ResetAll();

		/** Back to the VariablesManager's initial values; option-linked variables take their stored values. */
		public void ResetAll()
		{
			globalVars = KickStarter.variablesManager.vars.Select(v => { GVar c = v.Copy(); c.live = true; return c; }).ToList();
			Options.LoadLinkedVariables(globalVars);
		}

		public List<SpeechLog> GetSpeechLog() => new List<SpeechLog>(speechLog);
		public void ClearSpeechLog() => speechLog.Clear();
		internal void AddSpeechLog(SpeechLog log) => speechLog.Add(log);
	}

	[Serializable]
	public class OptionsData
	{
		public int language;
		public bool showSubtitles = true;
		public float musicVolume = 0.6f, sfxVolume = 0.9f, speechVolume = 1f;
		public List<VarValue> linkedVariables = new List<VarValue>();
	}

	/** Options (language, volumes, option-linked variables) of the active profile, kept in PlayerPrefs. */
	public class Options : MonoBehaviour
	{
		static OptionsData data;
		static bool hooked;
		const string Key = "Options_0";

		public static OptionsData optionsData
		{
			get
			{
				if (data == null)
				{
					if (!hooked) { hooked = true; EngineLoop.OnReset += () => data = null; }
					string json = PlayerPrefs.GetString(Key, "");
					data = AcJson.Read<OptionsData>(json) ?? new OptionsData();
				}
				return data;
			}
		}

		public static void SavePrefs()
		{
			PlayerPrefs.SetString(Key, AcJson.Write(optionsData));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// This stub always reports profile 0, whereas AC returns the profile currently selected by
		/// the player.
		/// </summary>
		public static int GetActiveProfileID() => 0;
		public static int GetLanguage() => optionsData.language;

		public static void SetLanguage(int language)
		{
			optionsData.language = language;
			SavePrefs();
			EventManager.Raise_ChangeLanguage(language);
		}

		public static void SetMusicVolume(float v) { optionsData.musicVolume = v; SavePrefs(); }
		public static void SetSFXVolume(float v) { optionsData.sfxVolume = v; SavePrefs(); }
		public static void SetSpeechVolume(float v) { optionsData.speechVolume = v; SavePrefs(); }

		internal static void SaveLinkedVariables()
		{
			optionsData.linkedVariables = KickStarter.runtimeVariables.globalVars.Where(v => v.options).Select(VarValue.Of).ToList();
			SavePrefs();
		}

		internal static void LoadLinkedVariables(List<GVar> vars)
		{
			foreach (VarValue s in optionsData.linkedVariables) s.ApplyTo(vars.Find(x => x.id == s.id && x.options));
		}
	}

	[Serializable]
	public class Language
	{
		public string name = "";
		public bool isDisabled;
	}

	/** A translatable line: lineID, the original text and its translations (index = language - 1). */
	[Serializable]
	public class SpeechLine
	{
		public int lineID;
		public string text = "";
		public List<string> translations = new List<string>();
	}

	public class SpeechManager : ScriptableObject
	{
		public List<Language> languages = new List<Language>();
		public List<SpeechLine> lines = new List<SpeechLine>();
		public bool canSkipWithMouseClicks = true;
		public bool displayForever;
		public float screenTimeFactor = 0.1f, minimumDisplayTime = 1f;
		public List<Language> Languages => languages;
		public SpeechLine GetLine(int lineID) => lines.Find(l => l.lineID == lineID);
	}

	public class RuntimeLanguages : MonoBehaviour
	{
		public string GetTranslation(int lineID) => GetTranslation(lineID, Options.GetLanguage());
		public string GetTranslation(int lineID, int language) { SpeechLine l = KickStarter.speechManager.GetLine(lineID); return l == null ? "" : GetTranslation(l.text, lineID, language); }

		public string GetTranslation(string originalText, int lineID, int language, AC_TextType textType = AC_TextType.Custom)
		{
			if (language <= 0 || lineID < 0) return originalText;
			SpeechLine line = KickStarter.speechManager.GetLine(lineID);
			if (line == null || language - 1 >= line.translations.Count || string.IsNullOrEmpty(line.translations[language - 1])) return originalText;
			return line.translations[language - 1];
		}
	}
}
