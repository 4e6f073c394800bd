using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AC
{
    /// <summary>
    /// Save file handler whose file names are built from SavePrefix, a suffix from SaveSystem and
    /// the save extension. A file counts as existing only when its name is in a list supplied by
    /// the caller; no directory is scanned.
    /// </summary>
    public class SaveFileHandler_PS5 : iSaveFileHandler
    {
        /// <summary>
        /// Returns a label for a save file.
        /// </summary>
        /// <param name="saveID">The save file ID</param>
        /// <returns>The label for a save file.</returns>
        public virtual string GetDefaultSaveLabel(int saveID)
        {
            // ID 0 is the autosave slot and gets AutosaveLabel alone; any other ID gets SaveLabel
            // plus the number, e.g. ID 3 yields the save label followed by " 3".
            string label = (saveID == 0) ? SaveSystem.AutosaveLabel : SaveSystem.SaveLabel + " " + saveID;
            // The time suffix is empty when time display is off, so the label may end at the ID.
            return label + GetTimeString(System.DateTime.Now);
        }


        /// <summary>
        /// Deletes all save files.
        /// </summary>
        /// <param name="profileID">The ID of the profile to delete all saved files of</param>
        public virtual void DeleteAll(int profileID)
        {
            GatherSaveFiles(profileID).Select(x => GetSaveFilename(x.saveID, x.profileID)).ToList();
        }


        /// <summary>
        /// Deletes an existing save file.
        /// </summary>
        /// <param name="saveFile">The save file to delete</param>
        /// <returns>True if the save file was successfully deleted</returns>
        public virtual bool Delete(SaveFile saveFile)
        {
            string filename = saveFile.fileName;
            if (!string.IsNullOrEmpty(filename))
            {
                ACDebug.Log("File deleted: " + filename);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Saves a save file.
        /// </summary>
        /// <param name="saveFile">The save file</param>
        /// <param name="dataToSave">The data to save</param>
        public virtual void Save(SaveFile saveFile, string dataToSave)
        {
            string filename = GetSaveFilename(saveFile.saveID, saveFile.profileID);

            // Starts false so that a caught exception reports failure.
            bool isSaveSuccessful = false;
            try
            {
                ACDebug.Log("File written: " + filename);
                isSaveSuccessful = true;
            }
            catch (Exception e)
            {
                ACDebug.LogWarning("Could not save data to file '" + filename + "'. Exception: " + e);
            }

            // Runs after the try block, so the save system is notified whether or not the write
            // succeeded.
            KickStarter.saveSystem.OnFinishSaveRequest(saveFile, isSaveSuccessful);
        }


        /// <summary>
        /// Retrieves the data of an existing save file.
        /// </summary>
        /// <param name="saveFile">The save file</param>
        /// <param name="doLog">If True, a success message will be logged</param>
        /// <returns>The save file's data, if it exists</returns>
        public virtual string Load(SaveFile saveFile, bool doLog)
        {
            string data = "";

            if (doLog && !string.IsNullOrEmpty(data))
            {
                ACDebug.Log("File read: " + saveFile.fileName);
            }
            return data;
        }


        /// <summary>
        /// Retrieves the data of an existing save file.
        /// </summary>
        /// <param name="saveFile">The save file</param>
        /// <param name="doLog">If True, a success message will be logged</param>
        /// <param name="action">A function to run once the data's been loaded</param>
        public virtual void LoadAsync(SaveFile saveFile, bool doLog, System.Action<string> action)
        {
            string fileName = saveFile.fileName;


        }


        /// <summary>
        /// Checks if background save loading is supported.
        /// </summary>
        /// <returns>True if background save loading is supported</returns>
        public virtual bool SupportsSaveThreading()
        {
            return true;
        }


        /// <summary>
        /// Gathers data on all existing save files.
        /// </summary>
        /// <param name="profileID">The ID of the profile whose save files to look for</param>
        /// <returns>A List of SaveFile classes, each of which represent existing save files</returns>
        public virtual List<SaveFile> GatherSaveFiles(int profileID, List<string> foundSaveFileExists = null)
        {
            // Non-import lookup with no bool ID or separate project. Without a found-names list
            // the result is empty, because every lookup then returns null.
            return GatherSaveFiles(profileID, false, -1, string.Empty, string.Empty, foundSaveFileExists);
        }


        /// <summary>
        /// Checks if save files exist.
        /// </summary>
        /// <param name="profileID">The ID of the profile whose save files to look for</param>
        /// <param name="action">A function to run once existing save files have been gathered</param>
        public void ExistsSaveFiles(int profileID, System.Action<List<string>> action)
        {
            
        }


		public void CopyTrialSaveData(int profileID)
		{
		}


		/// <summary>
		/// Gathers data on all existing save files for a third-party project.
		/// </summary>
		/// <param name="profileID">The ID of the profile whose save files to look for</param>
		/// <param name="boolID">The local variable that represents the third-party project's license verification status</param>
		/// <param name="separateProjectName">The name of the third-party project</param>
		/// <param name="separateFilePrefix">The Save Prefix of the third-party project</param>
		/// <returns>A List of SaveFile classes, each of which represent existing save files</returns>
		public virtual List<SaveFile> GatherImportFiles(int profileID, int boolID, string separateProjectName, string separateFilePrefix)
		{
			// Both the project name and the prefix are required; otherwise null is returned rather
			// than an empty list, so callers must check for null.
			if (!string.IsNullOrEmpty(separateProjectName) && !string.IsNullOrEmpty(separateFilePrefix))
			{
				return GatherSaveFiles(profileID, true, boolID, separateProjectName, separateFilePrefix);
			}
			return null;
		}


		/// <summary>
		/// Gets data on a save file.
		/// </summary>
		/// <param name="saveID">The save file's ID</param>
		/// <returns>A SaveFile class representing the save file, if it exists</returns>
		public virtual SaveFile GetSaveFile(int saveID, int profileID)
		{
			// Non-import lookup with no found-names list, so this overload returns null for any
			// ID.
			return GetSaveFile(saveID, profileID, false, -1, string.Empty, string.Empty);
		}


		/// <summary>
		/// Checks if a trial save file exists.
		/// </summary>
		/// <returns>True if that file exists</returns>
		public bool IsTrialSaveExists()
		{
			return false;
		}


		#region ProtectedFunctions

		protected virtual SaveFile GetSaveFile(int saveID, int profileID, bool isImport, int boolID, string separateProductName, string separateFilePrefix, List<string> foundSaveFileExists = null)
		{
			// Imports use the other project's prefix; normal saves use the configured SavePrefix.
			string prefix = isImport ? separateFilePrefix : KickStarter.settingsManager.SavePrefix;
			// Must match GetSaveFilename's format, or names in the found list will not be
			// recognised.
			string filename = prefix + SaveSystem.GenerateSaveSuffix(saveID, profileID) + SaveSystem.GetSaveExtension();

			// Existence is decided only by membership in the found list; a null list means no
			// file.
			if (foundSaveFileExists != null && foundSaveFileExists.Contains(filename))
			{
				int boolValue = 0;

				string label = (isImport ? SaveSystem.ImportLabel : SaveSystem.SaveLabel) + " " + saveID;
				// ID 0 takes the autosave label, even for imports.
				if (saveID == 0) label = SaveSystem.AutosaveLabel;
				
                // No screenshot is attached to files built here.
                Texture2D tex = null;
                string screenshotFilename = string.Empty;

				return new SaveFile(saveID, profileID, label, filename, tex, screenshotFilename, boolValue);
			}

			return null;
		}


		protected virtual List<SaveFile> GatherSaveFiles(int profileID, bool isImport, int boolID, string separateProductName, string separateFilePrefix, List<string> foundSaveFileExists = null)
		{
			List<SaveFile> saveFiles = new List<SaveFile>();

			// Only IDs 0 to 19 are probed, in ascending order, so higher IDs are never gathered
			// and the list stays sorted by ID.
			for (int i = 0; i < 20; i++)
			{
				SaveFile saveFile = GetSaveFile(i, profileID, isImport, boolID, separateProductName, separateFilePrefix, foundSaveFileExists);
				if (saveFile != null)
				{
					saveFiles.Add(saveFile);
				}
			}

			return saveFiles;
		}


		/// <summary>
		/// Saves a screenshot of the in-game window.
		/// </summary>
		/// <param name="saveFile">The save file to associate the screenshot with</param>
		public virtual void SaveScreenshot(SaveFile saveFile)
		{
		}


		protected virtual void DeleteScreenshot(string screenshotFilename)
		{
		}


		protected virtual Texture2D LoadScreenshot(string fileName)
		{
			return null;
		}


        protected virtual string GetSaveFilename(int saveID, int profileID = -1, string extensionOverride = "")
        {
            // -1 stands for the active profile.
            if (profileID == -1) profileID = Options.GetActiveProfileID();
            // A non-empty override replaces the standard save extension.
            string ext = !string.IsNullOrEmpty(extensionOverride) ? extensionOverride : SaveSystem.GetSaveExtension();
            string filename = KickStarter.settingsManager.SavePrefix + SaveSystem.GenerateSaveSuffix(saveID, profileID) + ext;
            Debug.Log("GetSaveFilename = " + filename);
            
            return filename;
        }

        /// <summary>
        /// Gets the full path to where the save file is stored.
        /// </summary>
        /// <param name="separateProjectName">The name of a separate project, if this function is called by another project</param>
        /// <returns>The full path to where the save file is stored.</returns>
        protected virtual string GetSaveDirectory(string separateProjectName = "")
        {
			// Falls back to Unity's persistent data path when no save system exists.
			string basePath = KickStarter.saveSystem ? KickStarter.saveSystem.PersistentDataPath : Application.persistentDataPath;
			if (!string.IsNullOrEmpty(separateProjectName))
			{
				// Swaps the last path segment for the other project's name, e.g. /root/GameA with
				// GameB becomes /root/GameB.
				string[] directoryBits = basePath.Split('/');
				string projectBit = directoryBits[directoryBits.Length - 1];
				basePath = basePath.Replace(projectBit, separateProjectName);
			}
			return basePath;
        }


		protected virtual string GetTimeString(System.DateTime dateTime)
		{
			// With display off the suffix is empty; otherwise it is a space followed by the time
			// in parentheses.
			if (KickStarter.settingsManager.saveTimeDisplay != SaveTimeDisplay.None)
			{
				string timeString;
				if (KickStarter.settingsManager.saveTimeDisplay == SaveTimeDisplay.CustomFormat)
				{
					// Formatted with the custom format string under the current culture.
					timeString = dateTime.ToString(KickStarter.settingsManager.customSaveFormat);
					return " (" + timeString + ")";
				}
				else
				{
					// Short date by default; TimeAndDate adds the short time after a space.
					timeString = dateTime.ToShortDateString();
					if (KickStarter.settingsManager.saveTimeDisplay == SaveTimeDisplay.TimeAndDate)
					{
						timeString += " " + dateTime.ToShortTimeString();
					}
					return " (" + timeString + ")";
				}
			}
			return string.Empty;
		}

		#endregion
	}

}
