/*
 * Turns the player left or right to face another character, choosing the side by comparing their x
 * positions. AssignValues resolves the player and the target character from parameters, and it can
 * set a starting direction from an integer parameter. Run replaces that direction based on
 * position, then sets the look direction. It can wait while the player is still turning. Skip does
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AC
{

	[System.Serializable]
	public class ActionPlayerFaceDirection : Action
	{

		public enum RelativeTo { Camera, Character }

		public int charToMoveID;
		public int charToMoveParameterID = -1;
		public int directionParameterID = -1;
		public int playerID = -1;

		public bool isInstant;
		public CharDirection direction;
		public Char charToMove;
		protected Char runtimeCharToMove;
		protected Char runtimePlayer;
		public bool isPlayer;
		[SerializeField] protected RelativeTo relativeTo;

		public override ActionCategory Category { get { return ActionCategory.Player; } }
		public override string Title { get { return "Player Face direction"; } }
		public override string Description { get { return "Makes a Character turn, either instantly or over time, to face a direction relative to the camera – i.e. up, down, left or right."; } }


		override public void AssignValues (List<ActionParameter> parameters)
		{
			runtimePlayer = AssignPlayer (playerID, parameters, charToMoveParameterID);
			runtimeCharToMove = AssignFile (parameters, charToMoveParameterID, charToMoveID, charToMove);

			if (directionParameterID >= 0)
			{
				int directionIndex = AssignInteger (parameters, directionParameterID, 0);
				// The integer parameter is cast straight to a CharDirection value.
				direction = (CharDirection) directionIndex;
			}
		}


		override public float Run ()
		{
			if (!isRunning)
			{
				isRunning = true;

				// With no target character, nothing turns and the action returns 0.
				if (runtimeCharToMove != null)
				{
					// Only non-instant turns end the player's current path; instant turns leave
					// path movement alone.
					if (!isInstant && runtimePlayer.IsMovingAlongPath ())
					{
						runtimePlayer.EndPath ();
					}

					// With the player at x 2 and the target at x 5, the direction is Right. Equal
					// x values keep the direction that was already set.
					if (runtimePlayer.transform.position.x < runtimeCharToMove.transform.position.x)
					{
						direction = CharDirection.Right;
					}
					if (runtimePlayer.transform.position.x > runtimeCharToMove.transform.position.x)
					{
						direction = CharDirection.Left;
					}

					Vector3 lookVector = AdvGame.GetCharLookVector (direction, null);
					runtimePlayer.SetLookDirection (lookVector, true);

					// willWait comes from the base Action, and the action waits only when the turn
					// is also not instant.
					if (!isInstant && willWait)
					{
						return defaultPauseTime;
					}
				}

				return 0f;
			}
			else
			{
				// This polls every default pause until the player stops turning.
				if (runtimePlayer.IsTurning ())
				{
					return defaultPauseTime;
				}

				isRunning = false;
				return 0f;
			}
		}


		override public void Skip ()
		{
		}

	}

}
