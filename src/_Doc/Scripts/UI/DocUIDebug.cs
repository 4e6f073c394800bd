/*
 * On Awake, gives the player one instance of every inventory item whose DocType property is one of
 * the six document types, so that all document tabs can be filled for testing.
 */
using UnityEngine;
using AC;

public class DocUIDebug : MonoBehaviour
{
    void Awake()
    {
        foreach(InvItem item in KickStarter.inventoryManager.items)
        {
            // An item passes only if its DocType integer equals one of the listed types. Every
            // other item is skipped.
            if (item.GetProperty((int)DocProperty.DocProperty.DocType).IntegerValue != (int)DocProperty.DocType.Research &&
                item.GetProperty((int)DocProperty.DocProperty.DocType).IntegerValue != (int)DocProperty.DocType.Diagram &&
                item.GetProperty((int)DocProperty.DocProperty.DocType).IntegerValue != (int)DocProperty.DocType.SELROTEC &&
                item.GetProperty((int)DocProperty.DocProperty.DocType).IntegerValue != (int)DocProperty.DocType.SELROTECList &&
                item.GetProperty((int)DocProperty.DocProperty.DocType).IntegerValue != (int)DocProperty.DocType.DataBase &&
                item.GetProperty((int)DocProperty.DocProperty.DocType).IntegerValue != (int)DocProperty.DocType.People)
            {
                continue;
            }
            // A new instance with count 1 is added for each matching item. Nothing checks whether
            // the player already holds it.
            KickStarter.runtimeInventory.PlayerInvCollection.Add(new InvInstance(item.id, 1));
            Debug.Log("DocUIDebug: Add Item: " + item.id.ToString());
        }
    }
}
