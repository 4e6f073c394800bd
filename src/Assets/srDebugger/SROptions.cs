/*
 * Debug-panel options for skipping ahead in play. A singleton is created after the first scene
 * loads and registered as an option container. It exposes a debug-mode toggle and actions that
 * grant inventory items, activate the objectives tied to them and set global flags. Most grants
 * read an item's integer property 2 as an objective ID and activate that objective only when the
 * item is newly added. The async grants pause 1500 ms after each item. One call raises both the
 * custom property-change event and the INotifyPropertyChanged event.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AC;
using Cysharp.Threading.Tasks;
using SRF;
using SRF.Service;
using SRDebugger;
using SRDebugger.Internal;
using UnityEngine;
using UnityEngine.Scripting;

[Preserve]
public class SROptions : INotifyPropertyChanged
{
	/// <summary>
	/// Null until OnStartup runs, so Current returns null before the first scene has loaded.
	/// </summary>
	private static SROptions _current;


	/// <summary>
	/// Gets the singleton instance.
	/// </summary>
	public static SROptions Current
	{
		get { return _current; }
	}

	// Initialize the singleton
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
	public static void OnStartup()
	{
		// Each call replaces the instance and registers the new one with the options registry, so
		// its members are offered as options.
		_current = new SROptions();
		SRServiceManager.GetService<InternalOptionsRegistry>().AddOptionContainer(Current);
	}

	public bool IsDebugMode
	{
		set
		{
                    // Forwards straight to the SettingManager instance and keeps no state here;
                    // setting it does not call OnPropertyChanged.
                    Singleton<SettingManager>.Instance.IsDebugMode = value;
		}
		get
		{
			return Singleton<SettingManager>.Instance.IsDebugMode;
		}
	}

	#region INotifyPropertyChanged and OnPropertyChanged

	/// <summary>
	/// Custom event used to monitor property changes.
	///
	/// NOTE: The registered methods will be called from Background Threads. If you need to interact with
	///       Unity objects, you must cache the values and deal with it on the main thread (such as in Update).
	/// </summary>
	public event SROptionsPropertyChanged PropertyChanged;

	/// <summary>
	/// Called when a property has changed. Notifies the INotifyPropertyChanged event aswell as the custom event.
	/// </summary>
	/// <param name="propertyName">The name of the property that changed (use nameof)</param>
	public void OnPropertyChanged(string propertyName)
	{
		// The public custom event is raised first, then the handlers added through the
		// INotifyPropertyChanged interface; either may have no subscribers.
		if (PropertyChanged != null)
			PropertyChanged(this, propertyName);
		if (InterfacePropertyChangedEventHandler != null)
			InterfacePropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
	}

	private event PropertyChangedEventHandler InterfacePropertyChangedEventHandler;

	/// <summary>
	/// The explicit implementation sends interface subscribers to the private event, so they are
	/// kept apart from subscribers of the public custom event of the same name.
	/// </summary>
	event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
	{
		add { this.InterfacePropertyChangedEventHandler += value; }
		remove { this.InterfacePropertyChangedEventHandler -= value; }
	}

	#endregion

	/// <summary>
	/// These nested wrappers let option members be tagged as SROptions.DisplayName and the like.
	/// Each one only forwards its arguments to its base attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
	{
		public DisplayNameAttribute(string displayName)
			: base(displayName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class IncrementAttribute : SRDebugger.IncrementAttribute
	{
		public IncrementAttribute(double increment)
			: base(increment)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class NumberRangeAttribute : SRDebugger.NumberRangeAttribute
	{
		public NumberRangeAttribute(double min, double max)
			: base(min, max)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class SortAttribute : SRDebugger.SortAttribute
	{
		public SortAttribute(int priority)
			: base(priority)
		{
		}
	}

	[SROptions.DisplayName("1つめの仮説まで")]
	public async void Kasetu1()
	{
		// Async void, so the caller does not wait. Any exception is caught here and logged with
		// Debug.LogException.
		try
		{
			GameObject go = UtilGameObject.Find<GameObject>("仮説", false);
			if (go != null)
			{
				var docReserchItems = go.GetComponentInChildren<DocResearchItems>();
				if (docReserchItems != null)
				{
					// Needs at least one memo flag. If the flag is missing, or the object or
					// component is not found, the method returns without doing anything.
					if (docReserchItems.memoFlags.Count > 0)
					{
						int item = docReserchItems.memoFlags[0].fusenID;
						// Adds the memo flag's own item only when none is held, then activates the
						// objective whose ID is that item's property 2. An item already held is
						// left as it is.
						if (KickStarter.runtimeInventory.GetCount(item) == 0)
						{
							KickStarter.runtimeInventory.Add(item, 1, false);
							int questID =
								KickStarter.inventoryManager.GetItem(item).GetProperty(2).IntegerValue;
							KickStarter.runtimeObjectives.SetObjectiveState(questID, ObjectiveStateType.Active, false);
						}

						// Every grant step is followed by a 1500 ms pause. With three linked items
						// the run takes about 6 seconds: the flag item plus three items, four
						// pauses in all.
						await UniTask.Delay(TimeSpan.FromMilliseconds(1500));

						foreach (int docItemID in docReserchItems.memoFlags[0].invIDs)
						{
							if (KickStarter.runtimeInventory.GetCount(docItemID) == 0)
							{
								KickStarter.runtimeInventory.Add(docItemID, 1, false);
								int questID =
									KickStarter.inventoryManager.GetItem(docItemID).GetProperty(2).IntegerValue;
								KickStarter.runtimeObjectives.SetObjectiveState(questID, ObjectiveStateType.Active, false);
							}

							await UniTask.Delay(TimeSpan.FromMilliseconds(1500));
						}

						return;
					}
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	[SROptions.DisplayName("2つめの仮説まで")]
	public async void Kasetu2()
	{
		try
		{
			GameObject go = UtilGameObject.Find<GameObject>("仮説", false);
			if (go != null)
			{
				var docReserchItems = go.GetComponentInChildren<DocResearchItems>();
				if (docReserchItems != null)
				{
					// Same steps as Kasetu1 but for the second memo flag, so at least two flags
					// must exist.
					if (docReserchItems.memoFlags.Count > 1)
					{
						int item = docReserchItems.memoFlags[1].fusenID;
						if (KickStarter.runtimeInventory.GetCount(item) == 0)
						{
							KickStarter.runtimeInventory.Add(item, 1, false);
							int questID =
								KickStarter.inventoryManager.GetItem(item).GetProperty(2).IntegerValue;
							KickStarter.runtimeObjectives.SetObjectiveState(questID, ObjectiveStateType.Active, false);
						}

						await UniTask.Delay(TimeSpan.FromMilliseconds(1500));

						foreach (int docItemID in docReserchItems.memoFlags[1].invIDs)
						{
							if (KickStarter.runtimeInventory.GetCount(docItemID) == 0)
							{
								KickStarter.runtimeInventory.Add(docItemID, 1, false);
								int questID =
									KickStarter.inventoryManager.GetItem(docItemID).GetProperty(2).IntegerValue;
								KickStarter.runtimeObjectives.SetObjectiveState(questID, ObjectiveStateType.Active, false);
							}

							await UniTask.Delay(TimeSpan.FromMilliseconds(1500));
						}

						return;
					}
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	[SROptions.DisplayName("シーン解析")]
	public void ProcKaiseki()
	{
		// 全Char取得
		GameObject go0 = UtilGameObject.Find<GameObject>("_SetGeometry", false);
		if (go0 == null)
		{
			Debug.Log("_SetGeometryがありません");
			return;
		}
		GameObject goNew = null;
		// The lookup is wrapped so that a failure is only logged. goNew then stays null and the
		// second half of each pass is skipped.
		try
		{
			goNew = UtilGameObject.Find<GameObject>("_VirtualGeometry", false);
		}
		catch (Exception e)
		{
			Debug.Log("_VirtualGeometryがありません");
		}
		// Runs 100 passes because a dialogue action can switch on an option that the current pass
		// has already gone past. Later passes pick up those newly enabled options and whatever
		// they enable in turn.
		for (int count = 0; count < 100; count++)
		{

			foreach (Transform tr in go0.transform)
			{
				if (tr.gameObject.GetComponent<AC.Char>())
				{
					Debug.Log(tr.gameObject.name);
					var conv = tr.gameObject.GetComponentInChildren<Conversation>();
					if (conv == null)
						continue;

					foreach (var op in conv.options)
					{
						// Skips options that are off, and options tied to an inventory item the
						// player does not hold.
						if (!op.isOn)
							continue;
						if (op.linkToInventory && KickStarter.runtimeInventory.GetCount(op.linkedInventoryID) <= 0)
							continue;

						Debug.Log(op.label);
						// アクションで獲得
						foreach (var act in op.dialogueOption.actions)
						{
							if (act is ActionInventoryCheckAdd)
							{
								var act1 = act as ActionInventoryCheckAdd;
								int item = act1.invID;
								if (KickStarter.runtimeInventory.GetCount(item) == 0)
								{
									KickStarter.runtimeInventory.Add(item, 1, false);
									int questID =
										KickStarter.inventoryManager.GetItem(item).GetProperty(2)
											.IntegerValue;
									KickStarter.runtimeObjectives.SetObjectiveState(questID, ObjectiveStateType.Active, false);
								}
							}

							if (act is ActionDialogOption)
							{
								ActionDialogOption actDialog = act as ActionDialogOption;
								// Enabling the target option in the linked conversation is what
								// feeds the later passes.
								actDialog.linkedConversation.options[actDialog.optionNumber].isOn = true;
							}
						}

						// Options with afterChoosen set stay on and are replayed on every pass.
						// Each replay adds nothing new, because every add is guarded by a
						// zero-count check.
						if (!op.afterChoosen)
						{
							op.isOn = false;
						}
					}

				}
				// SNSボタンの時
				else if (String.Compare(tr.gameObject.name, "SNS", StringComparison.Ordinal) == 0)
				{
					foreach (var mo in tr.gameObject.GetComponentsInChildren<Interaction>())
					{
						// Drops the first 13 characters of the object name to get the item ID
						// string. A shorter name makes Substring throw, and nothing here catches
						// it, so the whole scan ends.
						string moID = mo.gameObject.name.Substring(13);
						// Add actions run only for interactions whose item has boolean property 21
						// set.
						if (KickStarter.inventoryManager.GetItem(moID).GetProperty(21).BooleanValue)
						{

							foreach (var act in mo.actions)
							{
								// アクションで獲得
								if (act is ActionInventoryCheckAdd)
								{
									var act1 = act as ActionInventoryCheckAdd;
									int item = act1.invID;
									if (KickStarter.runtimeInventory.GetCount(item) == 0)
									{
										KickStarter.runtimeInventory.Add(item, 1, false);
										int questID =
											KickStarter.inventoryManager.GetItem(item).GetProperty(2)
												.IntegerValue;
										KickStarter.runtimeObjectives.SetObjectiveState(questID, ObjectiveStateType.Active, false);
									}
								}
							}
						}
					}
				}
			}

			if (goNew != null)
			{
				foreach (Transform tr in goNew.transform)
				{
					// Unlike the first root, every processed option here is switched off, whatever
					// afterChoosen says, and no names are logged.
					if (tr.gameObject.GetComponent<AC.Char>() == null)
						continue;

					var conv = tr.gameObject.GetComponentInChildren<Conversation>();
					if (conv == null)
						continue;

					foreach (var op in conv.options)
					{
						if (!op.isOn)
							continue;
						if (op.linkToInventory && KickStarter.runtimeInventory.GetCount(op.linkedInventoryID) <= 0)
							continue;

						// アクションで獲得
						foreach (var act in op.dialogueOption.actions)
						{
							if (act is ActionInventoryCheckAdd)
							{
								var act1 = act as ActionInventoryCheckAdd;
								int item = act1.invID;
								if (KickStarter.runtimeInventory.GetCount(item) == 0)
								{
									KickStarter.runtimeInventory.Add(item, 1, false);
									int questID =
										KickStarter.inventoryManager.GetItem(item).GetProperty(2)
											.IntegerValue;
									KickStarter.runtimeObjectives.SetObjectiveState(questID, ObjectiveStateType.Active, false);
								}
							}

							if (act is ActionDialogOption)
							{
								ActionDialogOption actDialog = act as ActionDialogOption;
								actDialog.linkedConversation.options[actDialog.optionNumber].isOn = true;
							}
						}
						op.isOn = false;
					}
				}

			}
		}

		Debug.Log("解析終了");
	}

	[SROptions.DisplayName("GetItems")]
	public async void GetITems()
	{
		// Grants every item whose property 2 equals the "QuestID" global integer. It logs each
		// label and pauses 1500 ms after each match, whether or not the item was newly added.
		int questID = GlobalVariables.GetVariable("QuestID", false).IntegerValue;

		foreach (var item in KickStarter.inventoryManager.items)
		{
			if (item.GetProperty(2).IntegerValue == questID)
			{
				if (KickStarter.runtimeInventory.GetCount(item.id) == 0)
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
					int itemquestID =
						KickStarter.inventoryManager.GetItem(item.id).GetProperty(2).IntegerValue;
					KickStarter.runtimeObjectives.SetObjectiveState(itemquestID, ObjectiveStateType.Active, false);
				}

				Debug.Log(item.label);
				await UniTask.Delay(TimeSpan.FromMilliseconds(1500));
			}
		}
	}

	[SROptions.DisplayName("GetItems4_4")]
	public async void GetITems44()
	{
		int questID = GlobalVariables.GetVariable("QuestID", false).IntegerValue;

		foreach (var item in KickStarter.inventoryManager.items)
		{
			// Same as GetITems but leaves out the item whose id is 567.
			if (item.GetProperty(2).IntegerValue == questID && item.id != 567)
			{
				if (KickStarter.runtimeInventory.GetCount(item.id) == 0)
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
					int itemquestID =
						KickStarter.inventoryManager.GetItem(item.id).GetProperty(2).IntegerValue;
					KickStarter.runtimeObjectives.SetObjectiveState(itemquestID, ObjectiveStateType.Active, false);
				}

				Debug.Log(item.label);
				await UniTask.Delay(TimeSpan.FromMilliseconds(1500));
			}
		}
	}

	[SROptions.DisplayName("Item 4tu ")]
	public void Debug1()
	{
		// Items with property 2 above 1 are ignored. count numbers only the items with property 11
		// set: with six such items, the first four are added and the fifth and sixth are only
		// logged.
		int count = 0;
		foreach (var item in KickStarter.inventoryManager.items)
		{
			if (item.GetProperty(2).IntegerValue > 1)
				continue;
			if (item.GetProperty(2).IntegerValue <= 1 && item.GetProperty(11).BooleanValue)
			{
				count++;
				if (count > 4)
				{
					Debug.Log("まだ：" + item.label);
				}
				else
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
					Debug.Log(item.label);
				}

			}
			else
			{
				// Added without a held-count check and without activating any objective, unlike
				// the async grant methods.
				KickStarter.runtimeInventory.Add(item.id, 1, false);
			}
		}
	}

	[SROptions.DisplayName("Item 5tu get")]
	public void Debug2()
	{
		int count = 0;
		foreach (var item in KickStarter.inventoryManager.items)
		{
			if (item.GetProperty(2).IntegerValue > 1)
				continue;
			if (item.GetProperty(2).IntegerValue <=1 && item.GetProperty(11).BooleanValue)
			{
				count++;
				// Same as Debug1, with a limit of five flagged items.
				if (count > 5)
				{
					Debug.Log("まだ：" + item.label);
				}
				else
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
					Debug.Log(item.label);
				}

			}
			else
			{
				KickStarter.runtimeInventory.Add(item.id, 1, false);
			}
		}
	}

	[SROptions.DisplayName("ZenItem Get And Smartphone")]
	public void Debug3()
	{
		int count = 0;
		foreach (var item in KickStarter.inventoryManager.items)
		{
			if (item.GetProperty(2).IntegerValue > 1)
				continue;
			if (item.GetProperty(2).IntegerValue <=1 && item.GetProperty(11).BooleanValue)
			{
				count++;
				if (count > 5)
				{
					Debug.Log("まだ：" + item.label);
				}
				else
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
					Debug.Log(item.label);
				}

			}
			else
			{
				KickStarter.runtimeInventory.Add(item.id, 1, false);
			}
		}

		// After the grants, global boolean 5 is cleared and global boolean 7 is set.
		GlobalVariables.SetBooleanValue(5, false, true);
		GlobalVariables.SetBooleanValue(7, true, true);
	}

	[SROptions.DisplayName("SNS Flag On")]
	public void SNSFlagOn()
	{
		GlobalVariables.SetBooleanValue(10, true, true);
	}

	[SROptions.DisplayName("2syou Item all get")]
	public void Debug2_5()
	{
		foreach (var item in KickStarter.inventoryManager.items)
		{
			// Property 2 is an integer, so these two checks keep exactly the items where it equals
			// 2. Both inner branches add, so every such item is granted whatever property 11
			// holds.
			if (item.GetProperty(2).IntegerValue <= 1)
				continue;
			if (item.GetProperty(2).IntegerValue <= 2)
			{
				if (item.GetProperty(2).IntegerValue <= 2 && item.GetProperty(11).BooleanValue)
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
				}
				else
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
				}
			}
		}
	}

		[SROptions.DisplayName("3syou Item all get")]
	public void Debug3_5()
	{
		foreach (var item in KickStarter.inventoryManager.items)
		{
			// Same as Debug2_5, for items whose property 2 equals 3.
			if (item.GetProperty(2).IntegerValue <= 2)
				continue;
			if (item.GetProperty(2).IntegerValue <= 3)
			{
				if (item.GetProperty(2).IntegerValue <= 3 && item.GetProperty(11).BooleanValue)
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
				}
				else
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
				}
			}
		}
	}

	[SROptions.DisplayName("3syou kouhan Item all get")]
	public void Debug3_kouhan()
	{
		foreach (var item in KickStarter.inventoryManager.items)
		{
			// Same selection for property 2 equal to 4, followed by the same global flag changes
			// as Debug3.
			if (item.GetProperty(2).IntegerValue <= 3)
				continue;
			if (item.GetProperty(2).IntegerValue <= 4)
			{
				if (item.GetProperty(2).IntegerValue <= 4 && item.GetProperty(11).BooleanValue)
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
				}
				else
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
				}
			}
		}

		GlobalVariables.SetBooleanValue(5, false, true);
		GlobalVariables.SetBooleanValue(7, true, true);
	}

	[SROptions.DisplayName("3syou kouhan Item all get!!")]
	public void Debug3_kouhandesu()
	{
		// Grants the same items as Debug3_kouhan but leaves the global flags unchanged.
		foreach (var item in KickStarter.inventoryManager.items)
		{
			if (item.GetProperty(2).IntegerValue <= 3)
				continue;
			if (item.GetProperty(2).IntegerValue <= 4)
			{
				if (item.GetProperty(2).IntegerValue <= 4 && item.GetProperty(11).BooleanValue)
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
				}
				else
				{
					KickStarter.runtimeInventory.Add(item.id, 1, false);
				}
			}
		}

	}
}
