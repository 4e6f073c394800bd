/*
 * Holds references to one SNS item's texts, icon, buttons and inventory item, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SNSItemManager : MonoBehaviour
{
    public TextMeshProUGUI tweet;
    public TextMeshProUGUI account;
    public Image new_icon;
    public Button btnRT;
    public Button btnLike;
    public Button btnSelect;
    public AC.InvItem item;
}
