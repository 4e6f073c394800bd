/*
 * Pauses an action list for a number of seconds read from a float variable instead of an entered
 * value. AssignParentList picks the local variables of the list's GameObject and falls back to the
 * scene's. AssignValues then fetches the global, local or component variable and copies its float
 * into timeToPause. Run waits that long once, then clears isRunning and returns zero on the next
 * call.
 */
using System.Collections.Generic;

namespace AC
{

	[System.Serializable]
	public class ActionPauseCustom : Action
	{

		private float timeToPause;
		public VariableLocation location;
		protected LocalVariables localVariables;
		public Variables variables;
		public int variablesConstantID;
		public int variableID;
		public int variableNumber;
		protected GVar runtimeVariable;
		public int parameterID = -1;

		public override ActionCategory Category { get { return ActionCategory.Engine; } }
		public override string Title { get { return "WaitCustom"; } }
		public override string Description { get { return "Waits a set time before continuing."; } }


		override public void AssignValues (List<ActionParameter> parameters)
		{
			runtimeVariable = null;
			switch (location)
			{
			case VariableLocation.Global:
				variableID = AssignVariableID (parameters, parameterID, variableID);
				runtimeVariable = GlobalVariables.GetVariable (variableID);
				break;
			case VariableLocation.Local:
				// Asset-file lists skip local variables, which leaves runtimeVariable null and
				// timeToPause unchanged.
				if (!isAssetFile)
				{
					variableID = AssignVariableID (parameters, parameterID, variableID);
					runtimeVariable = LocalVariables.GetVariable (variableID, localVariables);
				}
				break;
			case VariableLocation.Component:
				runtimeVariable = AssignFile <Variables> (variablesConstantID, variables).GetVariable (variableID);
				break;
			}

			if (runtimeVariable != null)
			{
				timeToPause = runtimeVariable.FloatValue;
			}
		}


		override public void AssignParentList (ActionList actionList)
		{
			if (actionList != null)
			{
				localVariables = UnityVersionHandler.GetLocalVariablesOfGameObject (actionList.gameObject);
			}

			if (localVariables == null)
			{
				localVariables = KickStarter.localVariables;
			}

			base.AssignParentList (actionList);
		}


		override public float Run ()
		{
			if (!isRunning)
			{
				isRunning = true;
				// A negative value such as -1 falls back to defaultPauseTime. A value of zero is
				// returned as is, so there is no pause.
				if (timeToPause < 0f)
				{
					return defaultPauseTime;
				}
				return timeToPause;
			}
			else
			{
				isRunning = false;
				return 0f;
			}
		}

	}

}
