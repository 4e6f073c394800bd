// Stand-in for Adventure Creator's ActionLists: Action (both API generations), ActionList / Cutscene / Interaction / DialogueOption / ActionListAsset run their Actions as AC does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
	public enum ParameterType { GameObject, InventoryItem, GlobalVariable, LocalVariable, String, Float, Integer, Boolean, UnityObject, Document, ComponentVariable, PopUp, Vector3 }

	[Serializable]
	public class ActionParameter
	{
		public int ID;
		public string label = "";
		public ParameterType parameterType = ParameterType.Integer;
		public int intValue = -1;
		public float floatValue;
		public string stringValue = "";
		public GameObject gameObject;
		public UnityEngine.Object objectValue;
	}

	/** An Action. Old generation: the constructor sets isDisplayed/category/title/description; new generation overrides Category/Title/Description. */
	[Serializable]
	public abstract class Action
	{
		public int id;
		public bool isDisplayed = true, isEnabled = true;
		public ActionCategory category = ActionCategory.Custom;
		public string title = "", description = "", comment = "";
		public bool isRunning, willWait, isAssetFile;
		public float defaultPauseTime = -1f;
		[NonSerialized] public ActionList parentList;

		public virtual ActionCategory Category => category;
		public virtual string Title => title;
		public virtual string Description => description;

		public virtual float Run() { isRunning = false; return 0f; }
		public virtual void Skip() => Run();
		public virtual void AssignValues(List<ActionParameter> parameters) => AssignValues();
		public virtual void AssignValues() { }
		public virtual void AssignParentList(ActionList actionList) { parentList = actionList; isAssetFile = actionList is RuntimeActionList; }

		public static T CreateNew<T>() where T : Action => Activator.CreateInstance<T>();

		protected static ActionParameter GetParameterWithID(List<ActionParameter> parameters, int id) => id < 0 || parameters == null ? null : parameters.Find(p => p.ID == id);

		protected T AssignFile<T>(List<ActionParameter> parameters, int parameterID, int constantID, T field, bool doLog = true) where T : UnityEngine.Object
		{
			ActionParameter p = GetParameterWithID(parameters, parameterID);
			if (p != null)
			{
				if (p.objectValue is T o) return o;
				if (p.gameObject != null) return typeof(T) == typeof(GameObject) ? p.gameObject as T : p.gameObject.GetComponent(typeof(T)) as T;
			}
			// constantID is ignored here; Adventure Creator uses a nonzero constantID to find the
			// scene object.
			return field;
		}
		/// <summary>
		/// Returns field unchanged, ignoring constantID, where Adventure Creator would look the
		/// object up by it.
		/// </summary>
		protected T AssignFile<T>(int constantID, T field) where T : UnityEngine.Object => field;
		protected GameObject AssignFile(List<ActionParameter> parameters, int parameterID, int constantID, GameObject field) => AssignFile<GameObject>(parameters, parameterID, constantID, field);

		protected int AssignInteger(List<ActionParameter> parameters, int parameterID, int field) { ActionParameter p = GetParameterWithID(parameters, parameterID); return p != null ? p.intValue : field; }
		protected float AssignFloat(List<ActionParameter> parameters, int parameterID, float field) { ActionParameter p = GetParameterWithID(parameters, parameterID); return p != null ? p.floatValue : field; }
		protected string AssignString(List<ActionParameter> parameters, int parameterID, string field) { ActionParameter p = GetParameterWithID(parameters, parameterID); return p != null ? p.stringValue : field; }
		protected bool AssignBoolean(List<ActionParameter> parameters, int parameterID, bool field) { ActionParameter p = GetParameterWithID(parameters, parameterID); return p != null ? p.intValue == 1 : field; }
		protected int AssignInvItemID(List<ActionParameter> parameters, int parameterID, int field) => AssignInteger(parameters, parameterID, field);
		protected int AssignVariableID(List<ActionParameter> parameters, int parameterID, int field) => AssignInteger(parameters, parameterID, field);
		/// <summary>
		/// Ignores playerID and the parameter and always returns KickStarter.player; Adventure
		/// Creator can return another player by ID or parameter.
		/// </summary>
		protected Player AssignPlayer(int playerID, List<ActionParameter> parameters, int playerParameterID) => KickStarter.player;
	}

	/** A list of Actions run in order: AssignParentList, AssignValues, Run; if that returns a time, Run again after it while isRunning, waiting the seconds it returns (a negative value waits one frame). */
	public class ActionList : MonoBehaviour
	{
		/** The list types as members of ActionList (ActionList.ActionListType.PauseGameplay). */
		public static class ActionListType
		{
			public const AC.ActionListType PauseGameplay = AC.ActionListType.PauseGameplay, RunInBackground = AC.ActionListType.RunInBackground;
		}

		public List<Action> actions = new List<Action>();
		public AC.ActionListType actionListType = AC.ActionListType.PauseGameplay;
		public ActionListSource source = ActionListSource.InScene;
		public ActionListAsset assetFile;
		public bool useParameters, isSkippable = true;
		public List<ActionParameter> parameters = new List<ActionParameter>();
		[NonSerialized] public Conversation conversation;
		Coroutine running;
		int current;
		bool failed;

		internal virtual ActionListAsset Asset => null;

		public virtual void Interact() => Interact(0, true);

		public void Interact(int index, bool addToSkipQueue)
		{
			if (source == ActionListSource.AssetFile && assetFile != null) { assetFile.Interact(); return; }
			if (!gameObject.activeInHierarchy) { ACDebug.LogWarning("Cannot run ActionList '" + name + "': its GameObject is disabled"); return; }
			if (running != null) { StopCoroutine(running); running = null; }
			Coroutine c = StartCoroutine(RunList(index));
			if (c != null && !c.m_Done) running = c; // a list whose Actions all ended at once is not running (as AC)
		}

		public bool IsRunning() => running != null;
		public bool AreActionsRunning() => running != null;

		IEnumerator RunList(int start)
		{
			KickStarter.actionListManager.Add(this);
			EventManager.Raise_BeginActionList(this, Asset, start, false);
			KickStarter.stateHandler.CheckState();
			failed = false;
			for (current = start; current < actions.Count && !failed; current++)
			{
				Action a = actions[current];
				if (a == null || !a.isEnabled) continue;
				float t = Step(a, true);
				if (t != 0f) while (a.isRunning && !failed) // as AC: a returned time is waited only while the Action says it is running
				{
					if (t < 0f) yield return null;
					else yield return new WaitForSeconds(t);
					t = Step(a, false);
				}
			}
			running = null;
			End(false);
		}

		float Step(Action a, bool first)
		{
			try
			{
				if (first)
				{
					a.AssignParentList(this);
					a.AssignValues(parameters);
					a.isRunning = false;
				}
				return a.Run();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				failed = true;
				return 0f;
			}
		}

		void End(bool skipped)
		{
			KickStarter.actionListManager.Remove(this);
			EventManager.Raise_EndActionList(this, Asset, skipped);
			KickStarter.stateHandler.CheckState();
			Conversation c = conversation;
			conversation = null;
			if (c != null && !skipped) c.Interact();
			OnEnd();
		}

		protected virtual void OnEnd() { }

		/** Ends the list at once, running the Skip of the Actions not yet done. */
		public void Skip()
		{
			if (running == null) return;
			StopCoroutine(running);
			running = null;
			for (; current < actions.Count; current++)
			{
				Action a = actions[current];
				if (a == null || !a.isEnabled) continue;
				try { a.AssignParentList(this); a.AssignValues(parameters); a.Skip(); a.isRunning = false; }
				catch (Exception e) { Debug.LogException(e); }
			}
			End(true);
		}

		public void Kill()
		{
			if (running == null) return;
			StopCoroutine(running);
			running = null;
			conversation = null;
			End(false);
		}
	}

	public class Cutscene : ActionList { }
	public class Interaction : ActionList { }
	public class DialogueOption : ActionList { }

	/** Runs an ActionListAsset's Actions on a persistent object. */
	public class RuntimeActionList : ActionList
	{
		internal ActionListAsset asset;
		internal override ActionListAsset Asset => asset;
		protected override void OnEnd() => Destroy(gameObject);
	}

	public class ActionListAsset : ScriptableObject
	{
		public List<Action> actions = new List<Action>();
		public ActionListType actionListType = ActionListType.PauseGameplay;
		public bool useParameters, isSkippable = true;
		public List<ActionParameter> DefaultParameters = new List<ActionParameter>();

		public RuntimeActionList Interact() => Interact(DefaultParameters);

		public RuntimeActionList Interact(List<ActionParameter> parameters)
		{
			GameObject go = new GameObject("ActionList: " + name);
			UnityEngine.Object.DontDestroyOnLoad(go);
			RuntimeActionList l = go.AddComponent<RuntimeActionList>();
			l.asset = this;
			l.actions = actions;
			l.actionListType = actionListType;
			l.parameters = parameters ?? new List<ActionParameter>();
			l.Interact();
			return l;
		}

		public void KillAllInstances() { foreach (RuntimeActionList l in KickStarter.actionListManager.Running.OfType<RuntimeActionList>().Where(l => l.asset == this).ToList()) l.Kill(); }
	}

	public class ActionListManager : MonoBehaviour
	{
		readonly List<ActionList> running = new List<ActionList>();

		internal List<ActionList> Running { get { running.RemoveAll(l => l == null); return running; } }
		internal void Add(ActionList l) { if (!running.Contains(l)) running.Add(l); }
		internal void Remove(ActionList l) => running.Remove(l);
		internal bool IsGameplayBlocked() => Running.Any(l => l.actionListType == ActionListType.PauseGameplay);

		public bool IsListRunning(ActionList actionList) => Running.Contains(actionList);
		public bool IsListRunning(ActionListAsset asset) => Running.OfType<RuntimeActionList>().Any(l => l.asset == asset);
		public void KillAllLists() { foreach (ActionList l in Running.ToList()) l.Kill(); }
		public void EndCutscene() { foreach (ActionList l in Running.Where(l => l.actionListType == ActionListType.PauseGameplay && l.isSkippable).ToList()) l.Skip(); }
	}
}
