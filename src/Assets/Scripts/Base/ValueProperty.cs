/*
 * Components that only hold a value, a list or a text reference alongside a free-text comment so
 * these show in the Inspector; none has behaviour of its own.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using AC;

// Prefab上で値を見る用
public class ValueIntegerProperty : MonoBehaviour
{
    public int value;
    public string comment;
}
public class ValueListIntProperty : MonoBehaviour
{
    public List<int> values;
    public string comment;
}
public class ValueListInvItemProperty : MonoBehaviour
{
    public List<InvItem> values;
    public string comment;
}
public class ValueTextMeshProUGUIProperty : MonoBehaviour
{
    public TextMeshProUGUI value;
    public string comment;
}
