/*
 * Loads, unloads, unloads all or preloads music through the sound supporter's addressable music
 * manager, and can keep the action list waiting until a loaded track's clip is present. Run does
 * nothing when no sound supporter instance exists. Its first call issues the request, and later
 * calls poll the settings manager's music storage for the clip.
 */
using System.Collections.Generic;

namespace AC
{

	[System.Serializable]
	public class ActionLoadMusic : Action
	{
		public int trackID;
		public int trackIDParameterID = -1;

		public bool willWaitComplete;
		public MusicLoadAction loadAction;
		protected bool isLoading;

		public override ActionCategory Category { get { return ActionCategory.Sound; } }
		public override string Title { get { return "Load music"; } }
		public override string Description { get { return "Load music from Addressable."; } }


		override public void AssignValues (List<ActionParameter> parameters)
		{
			// trackID is replaced by an integer parameter when trackIDParameterID refers to one.
			trackID = AssignInteger (parameters, trackIDParameterID, trackID);
		}

		override public float Run ()
		{
			if (!Singleton<ACSoundSupporter>.s_InstanceExists)
			{
				return 0f;
			}

			if (!isRunning)
			{
				if (loadAction == MusicLoadAction.Load)
				{
					Singleton<ACSoundSupporter>.s_Instance.AddressableMusicManager.Load(trackID);
				}
				else if (loadAction == MusicLoadAction.Unload)
				{
					Singleton<ACSoundSupporter>.s_Instance.AddressableMusicManager.Unload(trackID);
				}
				else if (loadAction == MusicLoadAction.UnloadAll)
				{
					Singleton<ACSoundSupporter>.s_Instance.AddressableMusicManager.UnloadAll();
				}
				else if (loadAction == MusicLoadAction.Preload)
				{
					Singleton<ACSoundSupporter>.s_Instance.AddressableMusicManager.Preload();
				}

				// Only Load can wait; every other mode returns 0 and finishes on this call.
				if (loadAction == MusicLoadAction.Load && willWaitComplete)
				{
					isRunning = true;
					return defaultPauseTime;
				}
				else
				{
					return 0f;
				}
			}
			else
			{
				// trackID is used as an index into musicStorages here, so it must be within that
				// list's range.
				if (KickStarter.settingsManager.musicStorages[trackID].audioClip)
				{
					isRunning = false;
					return 0f;
				}

				return defaultPauseTime;
			}
		}
	}
}
