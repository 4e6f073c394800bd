/*
 * Holds an Inspector-editable list of info entries, each an ID, a suiri flag and sub IDs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InGameInfoItem
{
    public int invID;
    public bool isSuiri;
    public List<int> subIDs = new List<int>();
}

public class InGameInfoManager : MonoBehaviour
{
    public List<InGameInfoItem> inGameInfoItems = new List<InGameInfoItem>();
}
