/*
 * Tweens a CanvasGroup's alpha to 1 or 0 with DOTween. The duration comes from the entered
 * fadeSpeed or from a global or local float variable. AssignParentList supplies the local
 * variables that AssignValues may read. AssignValues also resolves the CanvasGroup and, when
 * isAnimationChange is set, freezes the first child Animator on the chosen state. That Animator
 * returns to normal speed when the tween completes or the action is skipped, so its animation
 * plays only after the fade.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace AC
{

	[System.Serializable]
	public class ActionCanvasGroupFade : Action
	{

		public int constantID;
		public CanvasGroup canvasGroupFader;
		protected CanvasGroup runtimeCanvasGroupFader;

		public FadeType fadeType;
		public float fadeSpeed;
		/// <summary>
		/// This is the duration Run uses. It equals fadeSpeed for entered values, and the
		/// variable's float otherwise.
		/// </summary>
		private float _fadeSpeed;
		public GetVarMethod getVarMethod;

		public int parameterID = -1;
		public int parameterMethodID = -1;
		protected LocalVariables localVariables;
		public int variableID;
		public int variableNumber;
		protected GVar runtimeVariable;

		private Animator _animator;
		public string animationState = "idle";
		public bool isAnimationChange;

		public override ActionCategory Category { get { return ActionCategory.Object; } }
		public override string Title { get { return "Fade canvasGroup"; } }
		public override string Description { get { return "Fades a canvasGroup in or out."; } }


		override public void AssignValues (List<ActionParameter> parameters)
		{
			runtimeCanvasGroupFader = AssignFile <CanvasGroup> (parameters, parameterID, constantID, canvasGroupFader);
			runtimeVariable = null;
			switch (getVarMethod)
			{
			case GetVarMethod.EnteredValue:
				_fadeSpeed = fadeSpeed;
				break;
			case GetVarMethod.GlobalVariable:
				// parameterID is used here for the variable ID as well as for the CanvasGroup
				// lookup above.
				variableID = AssignVariableID (parameters, parameterID, variableID);
				runtimeVariable = GlobalVariables.GetVariable (variableID);
				_fadeSpeed = runtimeVariable.FloatValue;
				break;
			case GetVarMethod.LocalVariable:
				// Asset-file lists do not read local variables, so _fadeSpeed keeps whatever value
				// it already held.
				if (!isAssetFile)
				{
				variableID = AssignVariableID (parameters, parameterID, variableID);
				runtimeVariable = LocalVariables.GetVariable (variableID, localVariables);
				_fadeSpeed = runtimeVariable.FloatValue;
				}
				break;
			default:
				_fadeSpeed = fadeSpeed;
				break;
			}

			if (isAnimationChange)
			{
				_animator = runtimeCanvasGroupFader.gameObject.GetComponentInChildren<Animator>();
				if (_animator != null)
				{
					// Speed 0 at normalized time 0 holds the state on its first frame until the
					// fade ends.
					_animator.speed = 0f;
					_animator.Play(animationState, -1, 0f);
					Debug.Log("animator speed 0");
				}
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
			if (runtimeCanvasGroupFader == null)
			{
				return 0f;
			}

			if (!isRunning)
			{
				isRunning = true;

				float newAlpha = fadeType == FadeType.fadeIn ? 1 : 0;

				// DOFade starts from the current alpha, so a group already at the target just
				// waits out the duration.
				runtimeCanvasGroupFader.DOFade(newAlpha, _fadeSpeed).OnComplete(() => {
					if (isAnimationChange && _animator != null)
					{
						_animator.speed = 1f;
					}
				});

				// Without willWait, the list moves on at once while the tween keeps running. With
				// willWait, the list waits _fadeSpeed seconds and the next call clears isRunning.
				if (willWait)
				{
					return _fadeSpeed;
				}
			}
			else
			{
				isRunning = false;
			}

			return 0f;
		}


		override public void Skip()
		{
			if (runtimeCanvasGroupFader != null)
			{
				// Skipping jumps straight to the final alpha without a tween.
				runtimeCanvasGroupFader.alpha = fadeType == FadeType.fadeIn ? 1 : 0;
			}
			if (isAnimationChange && _animator != null)
			{
				_animator.speed = 1f;
			}
		}


		/**
		 * <summary>Creates a new instance of the 'Object: CanvasGroup fade' Action</summary>
		 * <param name = "canvasGroupFaderToAffect">The CanvasGroup to affect</param>
		 * <param name = "fadeType">The type of fade to affect, in or out</param>
		 * <param name = "waitUntilFinish">If True, then the Action will wait until the fade has finished before continuing</param>
		 * <returns>The generated Action</param>
		 */

		public static ActionCanvasGroupFade CreateNew (CanvasGroup canvasGroupFaderToAffect, FadeType fadeType, float transitionTime = 1f, bool waitUntilFinish = false)
		{
			// transitionTime becomes fadeSpeed, which is the duration Run uses when the entered
			// value is selected.
			ActionCanvasGroupFade newAction = CreateNew <ActionCanvasGroupFade> ();
			newAction.canvasGroupFader = canvasGroupFaderToAffect;
			newAction.fadeType = fadeType;
			newAction.fadeSpeed = transitionTime;
			newAction.willWait = waitUntilFinish;
			return newAction;
		}

	}

}
