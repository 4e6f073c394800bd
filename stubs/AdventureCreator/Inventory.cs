// Stand-in for Adventure Creator's inventory, objectives and documents: items and their properties from AC/InventoryManager (+ AC/InventoryProperties) JSON, the player's held items, objective states.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AC
{
	/** Items, property definitions (invVars), objectives and documents. Property definitions come from AC/InventoryProperties when AC/InventoryManager has none. */
	public class InventoryManager : ScriptableObject
	{
		public List<InvItem> items = new List<InvItem>();
		public List<InvVar> invVars = new List<InvVar>();
		public List<Objective> objectives = new List<Objective>();
		public List<Document> documents = new List<Document>();
		[NonSerialized] List<InvVar> definitions;

		internal void Init() => definitions = null;

		internal List<InvVar> Definitions
		{
			get
			{
				if (definitions == null)
				{
					definitions = invVars;
					if (definitions == null || definitions.Count == 0)
					{
						InventoryManager p = null;
						definitions = KickStarter.Load("InventoryProperties", ref p).invVars ?? new List<InvVar>();
					}
				}
				return definitions;
			}
		}

		public InvItem GetItem(int id) => items.Find(i => i.id == id);
		public InvItem GetItem(string label) => items.Find(i => i.label == label);
		public Objective GetObjective(int id) => objectives.Find(o => o.ID == id);
	}

	/** An item. JSON: id, label, altLabel, lineID, carryOnStart, vars [{id (or label), val, floatVal, textVal, textValLineID, gameObject}]. */
	[Serializable]
	public class InvItem
	{
		public int id;
		public string label = "";
		public string altLabel = "";
		public int lineID = -1;
		public bool carryOnStart;
		public List<InvVar> vars = new List<InvVar>();
		public Texture tex, activeTex;
		[NonSerialized] bool built;

		public InvItem() { }
		public InvItem(int id) { this.id = id; }

		public int count => KickStarter.runtimeInventory.GetCount(id);
		public override string ToString() => id + ":" + label; // as the host prints it
		public string GetLabel(int languageNumber) => KickStarter.runtimeLanguages.GetTranslation(string.IsNullOrEmpty(altLabel) ? label : altLabel, lineID, languageNumber);

		/** Each defined property, with this item's value where it gives one. */
		void Build()
		{
			built = true;
			List<InvVar> own = vars ?? new List<InvVar>();
			vars = new List<InvVar>();
			foreach (InvVar def in KickStarter.inventoryManager.Definitions)
			{
				InvVar v = def.Copy();
				InvVar o = own.Find(x => x.id == def.id && (string.IsNullOrEmpty(x.label) || x.label == def.label)) ?? own.Find(x => !string.IsNullOrEmpty(x.label) && x.label == def.label);
				if (o != null) { v.val = o.val; v.floatVal = o.floatVal; v.textVal = o.textVal ?? ""; v.textValLineID = o.textValLineID; if (!string.IsNullOrEmpty(o.gameObject)) v.gameObject = o.gameObject; own.Remove(o); }
				vars.Add(v);
			}
			vars.AddRange(own);
		}

		public InvVar GetProperty(int propertyID)
		{
			if (!built) Build();
			return vars.Find(v => v.id == propertyID);
		}

		public InvVar GetProperty(string propertyName)
		{
			if (!built) Build();
			return vars.Find(v => v.label == propertyName);
		}
	}

	public class InvInstance
	{
		int itemID;
		public InvInstance(int itemID, int count = 1) { this.itemID = itemID; Count = count; }
		public InvInstance(InvItem item, int count = 1) : this(item.id, count) { }
		public int ItemID => itemID;
		public InvItem InvItem => KickStarter.inventoryManager.GetItem(itemID);
		public int Count { get; set; }
		/** Whether the player has seen this item ("new" icon off). */
		public bool AlreadyRead { get; set; }
	}

	public class InvCollection
	{
		readonly List<InvInstance> instances = new List<InvInstance>();
		internal bool isPlayer;

		public List<InvInstance> InvInstances => instances;
		public List<InvItem> InvItems => instances.Where(i => i.Count > 0 && i.InvItem != null).Select(i => i.InvItem).ToList();
		public int GetCount(int itemID) => instances.Where(i => i.ItemID == itemID).Sum(i => i.Count);
		public InvInstance GetFirstInstance(int itemID) => instances.Find(i => i.ItemID == itemID && i.Count > 0);
		public bool Contains(int itemID) => GetCount(itemID) > 0;

		public InvInstance Add(InvInstance addInstance, bool addToFront = false)
		{
			if (addInstance == null || addInstance.InvItem == null) { ACDebug.LogWarning("Cannot add unknown inventory item " + addInstance?.ItemID); return null; }
			InvInstance have = GetFirstInstance(addInstance.ItemID);
			if (have != null) have.Count += addInstance.Count;
			else { have = addInstance; if (addToFront) instances.Insert(0, have); else instances.Add(have); }
			if (isPlayer) EventManager.Raise_InventoryAdd(have.InvItem, addInstance.Count);
			return have;
		}

		public void Delete(int itemID, int amount = -1)
		{
			InvInstance have = GetFirstInstance(itemID);
			if (have == null) return;
			int n = amount < 0 ? have.Count : Math.Min(amount, have.Count);
			have.Count -= n;
			if (have.Count <= 0) instances.Remove(have);
			if (isPlayer) EventManager.Raise_InventoryRemove(have.InvItem, n);
		}

		public void DeleteAll() => instances.Clear();
	}

	public class RuntimeInventory : MonoBehaviour
	{
		InvCollection player;

		public InvCollection PlayerInvCollection { get { if (player == null) ResetAll(); return player; } }
		public List<InvItem> localItems => PlayerInvCollection.InvItems;

		/** Empties the player's inventory and gives the items marked carryOnStart. */
		public void ResetAll()
		{
			player = new InvCollection();
			foreach (InvItem i in KickStarter.inventoryManager.items.Where(i => i.carryOnStart)) player.Add(new InvInstance(i.id, 1));
			player.isPlayer = true;
		}

		/// <summary>
		/// The selectAfter and playerID arguments are ignored, so the item always goes into the
		/// single player collection and nothing is selected. In Adventure Creator, a playerID of 0
		/// or more adds to that player's inventory when player switching is used, and selectAfter
		/// selects the added item.
		/// </summary>
		public void Add(int itemID, int amount = 1, bool selectAfter = false, int playerID = -1, bool addToFront = false) => PlayerInvCollection.Add(new InvInstance(itemID, amount), addToFront);
		public void Remove(int itemID, int amount = 1) => PlayerInvCollection.Delete(itemID, amount);
		/// <summary>
		/// The playerID argument is ignored, so the count always comes from the single player
		/// collection, unlike Adventure Creator, where it can read another player's inventory.
		/// </summary>
		public int GetCount(int itemID, int playerID = -1) => PlayerInvCollection.GetCount(itemID);
		public InvInstance GetInstance(int itemID) => PlayerInvCollection.GetFirstInstance(itemID);
		public InvInstance GetInstance(string itemName) { InvItem i = KickStarter.inventoryManager.GetItem(itemName); return i != null ? GetInstance(i.id) : null; }
		public InvItem GetItem(int itemID) => GetInstance(itemID)?.InvItem;
		public InvItem GetItem(string itemName) => GetInstance(itemName)?.InvItem;
	}

	[Serializable]
	public class ObjectiveState
	{
		public int ID;
		public string label = "";
		public ObjectiveStateType stateType;
		public ObjectiveState() { }
		public ObjectiveState(int id, string label, ObjectiveStateType type) { ID = id; this.label = label; stateType = type; }
	}

	/** An objective. JSON: ID, title; its states default to 0 Started (Active), 1 Completed, 2 Failed. */
	[Serializable]
	public class Objective
	{
		public int ID;
		public string title = "";
		public int titleLineID = -1;
		public List<ObjectiveState> states = new List<ObjectiveState>();

		public List<ObjectiveState> States
		{
			get
			{
				if (states == null || states.Count == 0)
					states = new List<ObjectiveState> { new ObjectiveState(0, "Started", ObjectiveStateType.Active), new ObjectiveState(1, "Completed", ObjectiveStateType.Complete), new ObjectiveState(2, "Failed", ObjectiveStateType.Fail) };
				return states;
			}
		}
		public string GetTitle(int languageNumber = 0) => KickStarter.runtimeLanguages.GetTranslation(title, titleLineID, languageNumber);
		public ObjectiveState GetState(int stateID) => States.Find(s => s.ID == stateID);
	}

	public class RuntimeObjectives : MonoBehaviour
	{
		internal Dictionary<int, int> stateIDs = new Dictionary<int, int>();

		public Objective GetObjective(int objectiveID) => KickStarter.inventoryManager.GetObjective(objectiveID);

		public ObjectiveState GetObjectiveState(int objectiveID)
		{
			Objective o = GetObjective(objectiveID);
			return o != null && stateIDs.TryGetValue(objectiveID, out int s) ? o.GetState(s) : null;
		}

		/// <summary>
		/// The selectAfter argument is ignored in this stub, whereas Adventure Creator uses it to
		/// select the objective once its state is set.
		/// </summary>
		public void SetObjectiveState(int objectiveID, int newStateID, bool selectAfter = false)
		{
			Objective o = GetObjective(objectiveID);
			ObjectiveState state = o?.GetState(newStateID);
			if (state == null) { ACDebug.LogWarning("No objective state " + objectiveID + ":" + newStateID); return; }
			if (stateIDs.TryGetValue(objectiveID, out int old) && old == newStateID) return;
			stateIDs[objectiveID] = newStateID;
			EventManager.Raise_ObjectiveUpdate(o, state);
		}

		public void SetObjectiveState(int objectiveID, ObjectiveStateType stateType, bool selectAfter = false)
		{
			ObjectiveState s = GetObjective(objectiveID)?.States.Find(x => x.stateType == stateType);
			if (s != null) SetObjectiveState(objectiveID, s.ID, selectAfter);
		}

		public void ResetAll() => stateIDs.Clear();
	}

	[Serializable]
	public class Document
	{
		public int ID;
		public string title = "";
	}

	public class RuntimeDocuments : MonoBehaviour
	{
		public List<int> collected = new List<int>();
		public void AddToCollection(Document document) { if (document != null && !collected.Contains(document.ID)) collected.Add(document.ID); }
		public bool DocumentIsInCollection(int documentID) => collected.Contains(documentID);
	}
}
