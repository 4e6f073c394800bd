/*
 * Finishes immediately: Run clears the running flag and returns 0, so the action list moves
 * straight on without saving or loading anything.
 */
namespace AC
{

	[System.Serializable]
	public class ActionSaveMemory : Action
	{

		public string saveFileName = "";

		public override ActionCategory Category { get { return ActionCategory.Save; } }
		public override string Title { get { return "Save Memory"; } }
		public override string Description { get { return "Saves and loads save-game files"; } }


		override public float Run ()
		{
			isRunning = false;
			return 0f;
		}


		protected void PerformSaveOrLoad ()
		{
		}

	}

}
