/*
 * Writes several global variables, then adds one of every inventory item whose property 2 is at or
 * below objectiveID and logs each item's label. AssignValues caches the inventory manager from the
 * game references, and Run iterates that manager's items. Run finishes in a single call: it clears
 * isRunning and returns one second.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace AC
{
    [System.Serializable]
    public class ActionInventoryDebug : Action
    {
        public int objectiveID;
        private InventoryManager inventoryManager;

        public ActionInventoryDebug()
        {
            this.isDisplayed = true;
            category = ActionCategory.Custom;
            title = "Inventory Debug";
            description = "Inventory item get";
        }


        override public void AssignValues(List<ActionParameter> parameters)
        {
            if (inventoryManager == null)
            {
                if (AdvGame.GetReferences().inventoryManager)
                {
                    inventoryManager = AdvGame.GetReferences().inventoryManager;
                }
            }
        }

        override public float Run()
        {
            int invcount = 0;
            // Stores objectiveID plus one, so an objectiveID of 3 writes 4.
            GlobalVariables.SetIntegerValue(6, objectiveID + 1);
            GlobalVariables.SetBooleanValue(13, true);
            GlobalVariables.SetBooleanValue(14, true);
            GlobalVariables.SetBooleanValue(15, true);

            foreach (InvItem item in inventoryManager.items)
            {
                // For example, with objectiveID 3, items whose property 2 holds 0 through 3 are
                // added, and items holding 4 or more are not.
                if (item.GetProperty(2).IntegerValue <= objectiveID)
                {
                    invcount++;
                    UnityEngine.Debug.Log(item.label);
                    KickStarter.runtimeInventory.Add(item.id, 1, false, -1);
                }
            }
            isRunning = false;
            return 1f;
        }
    }
}
