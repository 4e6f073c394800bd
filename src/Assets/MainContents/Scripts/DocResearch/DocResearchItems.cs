/*
 * Serializable data containers for research memos: memo item ID lists, memo flags that link IDs to
 * an Interaction and inventory IDs, a memo clear ID, and SNS-to-inventory ID pairs.
 */
using AC;
using UnityEngine;

//旧
[System.Serializable]
public class DocResearchSNSInventory
{
    public int snsID;
    public int invID;
}

//旧
[System.Serializable]
public class DocResearchItemMemoFlag
{
    public int getID;
    public int fusenID;
    public Interaction interaction;

    public System.Collections.Generic.List<int> invIDs = new System.Collections.Generic.List<int>();
}

[System.Serializable]
public class DocResearchItems : MonoBehaviour
{
    public System.Collections.Generic.List<string> memoItemIDs = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<DocResearchItemMemoFlag> memoFlags = new System.Collections.Generic.List<DocResearchItemMemoFlag>();
    /// <summary>
    /// Starts at -1, distinct from any non-negative ID.
    /// </summary>
    public int memoClearID = -1;

    public System.Collections.Generic.List<DocResearchSNSInventory> snsInvIDs = new System.Collections.Generic.List<DocResearchSNSInventory>();
}
