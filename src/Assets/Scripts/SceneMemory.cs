/*
 * Asset that holds an inventory item list and a global variable list.
 */
using System.Collections.Generic;
using UnityEngine;
using AC;

/*
  シーン遷移時にInventoryとVariablesの状態を保存しようするためのクラス
 */
public class SceneMemory : ScriptableObject
{
	public List<InvItem> inventory;
	public List<GVar> variables;
}
