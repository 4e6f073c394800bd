/*
 * Sets the useNewAssets flag of a character's dialog animation component to isAnimatorNew.
 * AssignValues resolves the character, either the player by playerID or a scene character from
 * constantID, parameterID or the speaker field. Run applies the flag in a single call and returns
 * zero, so the list continues at once.
 */
using UnityEngine;

namespace AC
{
	[System.Serializable]
	public class ActionCharacterAnimatorChange : Action
	{

		public int constantID;
		public bool isPlayer;
		public Char speaker;
		protected Char runtimeSpeaker;
		public int parameterID = -1;
		public int playerID = -1;
		public bool isAnimatorNew;

		public override ActionCategory Category { get { return ActionCategory.Character; } }
		public override string Title { get { return "Character Aniamtor Change"; } }
		public override string Description { get { return "Makes a Character turn, either instantly or over time, to face a direction relative to the camera – i.e. up, down, left or right."; } }

		public override void AssignValues (System.Collections.Generic.List<ActionParameter> parameters)
		{
			if (isPlayer)
			{
				runtimeSpeaker = AssignPlayer (playerID, parameters, parameterID);
			}
			else
			{
				runtimeSpeaker = AssignFile (parameters, parameterID, constantID, speaker);
			}

		}

		public override float Run ()
		{
			runtimeSpeaker.GetComponent<CharDialogAnimationItem>().useNewAssets = isAnimatorNew;
			return 0f;
		}

		public override void Skip ()
		{

			Run ();
		}

	}

}
