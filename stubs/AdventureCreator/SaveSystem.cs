// Stand-in for Adventure Creator's save system: variables, inventory, objectives and scene written as JSON save files under Application.persistentDataPath and read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace AC
{
	internal static class AcJson
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string Write<T>(T value) => JsonSerializer.Serialize(value, options);
		public static T Read<T>(string json) where T : class { try { return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize<T>(json, options); } catch (Exception) { return null; } }
	}

	public class VarValue
	{
		public int id, val;
		public float floatVal;
		public string textVal = "";
		public static VarValue Of(GVar v) => new VarValue { id = v.id, val = v.val, floatVal = v.floatVal, textVal = v.textVal };
		public void ApplyTo(GVar v) { if (v != null) v.Set(val, floatVal, textVal ?? ""); }
	}

	public class SaveData
	{
		public string scene = "";
		public List<VarValue> globalVars = new List<VarValue>();
		public List<int[]> inventory = new List<int[]>();
		public Dictionary<int, int> objectives = new Dictionary<int, int>();
		public List<int> documents = new List<int>();
	}

	public class SaveFile
	{
		public int saveID, profileID, updatedTime;
		public string label, fileName, screenshotFilename;
		public Texture2D screenShot;
		public bool isAutoSave;

		public SaveFile(int saveID, int profileID, string label, string fileName, Texture2D screenShot, string screenshotFilename, int boolValue = 0, int updatedTime = 0)
		{
			this.saveID = saveID; this.profileID = profileID; this.label = label; this.fileName = fileName;
			this.screenShot = screenShot; this.screenshotFilename = screenshotFilename; this.updatedTime = updatedTime;
			isAutoSave = saveID == 0;
		}
	}

	/** The save-file handler, in the synchronous shape the game's own handler implements. */
	public interface iSaveFileHandler
	{
		string GetDefaultSaveLabel(int saveID);
		void DeleteAll(int profileID);
		bool Delete(SaveFile saveFile);
		void Save(SaveFile saveFile, string dataToSave);
		string Load(SaveFile saveFile, bool doLog);
		void LoadAsync(SaveFile saveFile, bool doLog, System.Action<string> action);
		bool SupportsSaveThreading();
		List<SaveFile> GatherSaveFiles(int profileID, List<string> foundSaveFileExists = null);
		List<SaveFile> GatherImportFiles(int profileID, int boolID, string separateProjectName, string separateFilePrefix);
		SaveFile GetSaveFile(int saveID, int profileID);
		void SaveScreenshot(SaveFile saveFile);
		void ExistsSaveFiles(int profileID, System.Action<List<string>> action);
		void CopyTrialSaveData(int profileID);
		bool IsTrialSaveExists();
	}

	/** Save files as files: persistentDataPath/PREFIX_ID.save; trial saves are copied from persistentDataPath/Trial. */
	public class SaveFileHandler_SystemFile : iSaveFileHandler
	{
		static string Dir => KickStarter.saveSystem.PersistentDataPath;
		static string TrialDir => Path.Combine(Dir, "Trial");
		static string FileName(int saveID, int profileID) => KickStarter.settingsManager.SavePrefix + SaveSystem.GenerateSaveSuffix(saveID, profileID) + SaveSystem.GetSaveExtension();

		public string GetDefaultSaveLabel(int saveID) => saveID == 0 ? SaveSystem.AutosaveLabel : SaveSystem.SaveLabel + " " + saveID;
		public void DeleteAll(int profileID) { foreach (SaveFile f in GatherSaveFiles(profileID)) Delete(f); }

		public bool Delete(SaveFile saveFile)
		{
			string path = Path.Combine(Dir, saveFile.fileName);
			if (!File.Exists(path)) return false;
			File.Delete(path);
			ACDebug.Log("File deleted: " + saveFile.fileName);
			return true;
		}

		public void Save(SaveFile saveFile, string dataToSave)
		{
			bool ok = false;
			try
			{
				Directory.CreateDirectory(Dir);
				File.WriteAllText(Path.Combine(Dir, saveFile.fileName), dataToSave);
				ACDebug.Log("File written: " + saveFile.fileName);
				ok = true;
			}
			catch (Exception e) { ACDebug.LogWarning("Could not save data to file '" + saveFile.fileName + "'. Exception: " + e.Message); }
			KickStarter.saveSystem.OnFinishSaveRequest(saveFile, ok);
		}

		public string Load(SaveFile saveFile, bool doLog)
		{
			string path = Path.Combine(Dir, saveFile.fileName);
			if (!File.Exists(path)) return "";
			if (doLog) ACDebug.Log("File read: " + saveFile.fileName);
			return File.ReadAllText(path);
		}

		public void LoadAsync(SaveFile saveFile, bool doLog, System.Action<string> action) => action?.Invoke(Load(saveFile, doLog));
		public bool SupportsSaveThreading() => false;

		public List<SaveFile> GatherSaveFiles(int profileID, List<string> foundSaveFileExists = null)
		{
			List<SaveFile> l = new List<SaveFile>();
			for (int i = 0; i < KickStarter.settingsManager.maxSaves; i++) { SaveFile f = GetSaveFile(i, profileID); if (f != null) l.Add(f); }
			return l;
		}

		/// <summary>
		/// This stub always returns an empty list and ignores its arguments, whereas AC's handler
		/// gathers save files from a separate project so they can be imported.
		/// </summary>
		public List<SaveFile> GatherImportFiles(int profileID, int boolID, string separateProjectName, string separateFilePrefix) => new List<SaveFile>();

		public SaveFile GetSaveFile(int saveID, int profileID)
		{
			string name = FileName(saveID, profileID);
			string path = Path.Combine(Dir, name);
			if (!File.Exists(path)) return null;
			int t = (int)(File.GetLastWriteTimeUtc(path) - new DateTime(2000, 1, 1)).TotalSeconds;
			return new SaveFile(saveID, profileID, GetDefaultSaveLabel(saveID), name, null, "", 0, t);
		}

		/// <summary>
		/// This stub writes nothing, whereas AC's handler stores the save's screenshot image
		/// alongside the save file.
		/// </summary>
		public void SaveScreenshot(SaveFile saveFile) { }

		public void ExistsSaveFiles(int profileID, System.Action<List<string>> action)
		{
			List<string> names = Directory.Exists(Dir) ? Directory.GetFiles(Dir, "*" + SaveSystem.GetSaveExtension()).Select(Path.GetFileName).ToList() : new List<string>();
			action?.Invoke(names);
		}

		public void CopyTrialSaveData(int profileID)
		{
			if (!IsTrialSaveExists()) return;
			foreach (string f in Directory.GetFiles(TrialDir, "*" + SaveSystem.GetSaveExtension()))
			{
				string to = Path.Combine(Dir, Path.GetFileName(f));
				if (!File.Exists(to)) { File.Copy(f, to); ACDebug.Log("Trial save copied: " + Path.GetFileName(f)); }
			}
		}

		public bool IsTrialSaveExists() => Directory.Exists(TrialDir) && Directory.GetFiles(TrialDir, "*" + SaveSystem.GetSaveExtension()).Length > 0;
	}

	public class SaveSystem : MonoBehaviour
	{
		public const string SaveLabel = "Save", AutosaveLabel = "Autosave", ImportLabel = "Import";
		iSaveFileHandler handler;
		List<SaveFile> found;

		public iSaveFileHandler SaveFileHandler { get => handler ?? (handler = new SaveFileHandler_SystemFile()); set => handler = value; }
		public string PersistentDataPath => Application.persistentDataPath;
		public List<SaveFile> foundSaveFiles { get { if (found == null) GatherSaveFiles(); return found; } }

		public static string GenerateSaveSuffix(int saveID, int profileID = -1) => profileID > 0 ? "_" + saveID + "_" + profileID : "_" + saveID;
		public static string GetSaveExtension() => ".save";
		public static bool DoesSaveExist(int elementSlot, int saveID = -1, bool useSaveID = false)
		{
			int id = useSaveID ? saveID : elementSlot;
			return KickStarter.saveSystem.foundSaveFiles.Any(f => f.saveID == id);
		}

		public void GatherSaveFiles() => found = SaveFileHandler.GatherSaveFiles(Options.GetActiveProfileID());
		public int GetNumSaves() => foundSaveFiles.Count;
		public SaveFile GetSaveFile(int saveID) => foundSaveFiles.Find(f => f.saveID == saveID);

		/** Looks for the save files on disk, then calls back. */
		public void CheckSaveDataExistence(System.Action callback)
		{
			int profile = Options.GetActiveProfileID();
			SaveFileHandler.ExistsSaveFiles(profile, names =>
			{
				found = SaveFileHandler.GatherSaveFiles(profile, names);
				callback?.Invoke();
			});
		}

		public void CopyTrialSaveData()
		{
			SaveFileHandler.CopyTrialSaveData(Options.GetActiveProfileID());
			GatherSaveFiles();
		}

		public void SaveNewGame() { int id = 1; while (foundSaveFiles.Any(f => f.saveID == id)) id++; SaveGame(id); }

		public void SaveGame(int saveID)
		{
			EventManager.Raise_BeforeSaving(saveID);
			SaveData d = new SaveData
			{
				scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name,
				globalVars = KickStarter.runtimeVariables.globalVars.Where(v => !v.options).Select(VarValue.Of).ToList(),
				inventory = KickStarter.runtimeInventory.PlayerInvCollection.InvInstances.Select(i => new[] { i.ItemID, i.Count, i.AlreadyRead ? 1 : 0 }).ToList(),
				objectives = new Dictionary<int, int>(KickStarter.runtimeObjectives.stateIDs),
				documents = KickStarter.runtimeDocuments.collected.ToList(),
			};
			int profile = Options.GetActiveProfileID();
			string name = KickStarter.settingsManager.SavePrefix + GenerateSaveSuffix(saveID, profile) + GetSaveExtension();
			SaveFile file = new SaveFile(saveID, profile, SaveFileHandler.GetDefaultSaveLabel(saveID), name, null, "", 0, 0);
			SaveFileHandler.Save(file, AcJson.Write(d));
		}

		/** Called by the handler once a save is written. */
		public void OnFinishSaveRequest(SaveFile saveFile, bool wasSuccesful)
		{
			GatherSaveFiles();
			EventManager.Raise_FinishSaving(saveFile, wasSuccesful);
		}

		public bool LoadGame(int saveID)
		{
			SaveFile file = SaveFileHandler.GetSaveFile(saveID, Options.GetActiveProfileID());
			SaveData d = file != null ? AcJson.Read<SaveData>(SaveFileHandler.Load(file, true)) : null;
			if (d == null) { ACDebug.LogWarning("Could not load game: save " + saveID + " not found"); return false; }
			EventManager.Raise_BeforeLoading(file);
			KickStarter.actionListManager.KillAllLists();
			List<GVar> vars = KickStarter.runtimeVariables.globalVars;
			foreach (VarValue v in d.globalVars) v.ApplyTo(vars.Find(x => x.id == v.id && !x.options));
			InvCollection inv = KickStarter.runtimeInventory.PlayerInvCollection;
			inv.DeleteAll();
			foreach (int[] i in d.inventory) inv.InvInstances.Add(new InvInstance(i[0], i[1]) { AlreadyRead = i.Length > 2 && i[2] == 1 });
			KickStarter.runtimeObjectives.stateIDs = new Dictionary<int, int>(d.objectives);
			KickStarter.runtimeDocuments.collected = d.documents.ToList();
			KickStarter.sceneChanger.Change(d.scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == d.scene ? LoadingGame.InSameScene : LoadingGame.InNewScene);
			return true;
		}

		public void ContinueGame()
		{
			SaveFile last = foundSaveFiles.OrderByDescending(f => f.updatedTime).FirstOrDefault();
			if (last != null) LoadGame(last.saveID);
		}

		public void DeleteSave(int saveID)
		{
			SaveFile f = SaveFileHandler.GetSaveFile(saveID, Options.GetActiveProfileID());
			if (f != null) SaveFileHandler.Delete(f);
			GatherSaveFiles();
		}
	}
}
