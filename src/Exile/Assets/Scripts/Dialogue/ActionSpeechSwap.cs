/*
 * Adventure Creator Action that forwards to the scene's SubtitlesBG: Swap and Add pass the side,
 * the speaker resolved in AssignValues and anime, while Move passes the side, move_x and duration.
 * Run returns 0, so the list continues at once; Skip calls Run, so a skipped list still applies
 * the change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AC
{

	[System.Serializable]
	public class ActionSpeechSwap : Action
	{

		public enum ChooseLeftRight { Left, Right }
		public enum SwapMethod { Swap, Add, Move }

		public SwapMethod method;
		public ChooseLeftRight chooseLeftRight;
		public int constantID;
		public bool isPlayer;
		public Char speaker;
		protected Char runtimeSpeaker;
		public int parameterID = -1;
		public int playerID = -1;
		public string anime = "";
		public float move_x;
		public float duration = 0.3f;

		public override ActionCategory Category { get { return ActionCategory.Dialogue; } }
		public override string Title { get { return "Speech Swap"; } }
		public override string Description { get { return "Swaps, adds or moves a speaker's portrait on the left or right of the subtitles."; } }

		public override void AssignValues (List<ActionParameter> parameters)
		{
			if (isPlayer)
			{
				// runtimeSpeaker is used only by Swap and Add; Move ignores it.
				runtimeSpeaker = AssignPlayer (playerID, parameters, parameterID);
			}
			else
			{
				runtimeSpeaker = AssignFile (parameters, parameterID, constantID, speaker);
			}
		}

		public override float Run ()
		{
			// Without a SubtitlesBG in the scene the Action does nothing and the list still
			// proceeds.
			SubtitlesBG subtitlesBG = Object.FindObjectOfType<SubtitlesBG>();
			if (subtitlesBG == null)
			{
				return 0f;
			}

			switch (method)
			{
				case SwapMethod.Swap:
					subtitlesBG.Swap (chooseLeftRight, runtimeSpeaker, anime);
					break;
				case SwapMethod.Add:
					subtitlesBG.Add (chooseLeftRight, runtimeSpeaker, anime);
					break;
				case SwapMethod.Move:
					// Move gets no speaker or anime, only the horizontal offset and the duration.
					subtitlesBG.Move (chooseLeftRight, move_x, duration);
					break;
			}
			return 0f;
		}

		public override void Skip ()
		{
			Run ();
		}

	}

}
