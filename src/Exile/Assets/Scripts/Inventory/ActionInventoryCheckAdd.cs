/*
 * Adds an inventory item only when none is held, activates the objective whose index is stored in
 * the item's property 2, and may announce the pickup. Properties 21, 24 and 25 choose the
 * announcement. Property 25 opens the DocGet menu after half a second. Property 24 opens ItemGet
 * in its easy layout. Property 21 opens ItemGet after storing the translated details text in a
 * global string. AssignValues must run before Run, because it resolves the item ID and both menus.
 * When Run acts, it returns the default pause, and the next call clears isRunning.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace AC
{
    [System.Serializable]
    public class ActionInventoryCheckAdd : Action
    {
        public int parameterID = -1;
        public int invID;
        protected int invNumber;
        public string search = "";
        public ActionInventoryCheckAdd()
        {
            this.isDisplayed = true;
            category = ActionCategory.Inventory;
            title = "CheckAndAdd";
            description = "This is a blank Action template.";
        }


        override public void AssignValues(List<ActionParameter> parameters)
        {
            invID = AssignInvItemID(parameters, parameterID, invID);
            _menu = PlayerMenus.GetMenuWithName("ItemGet");

            _menuDoc = PlayerMenus.GetMenuWithName("DocGet");
        }

        Menu _menu;
        Menu _menuDoc;
        override public float Run()
        { 
            if (!isRunning)
            {
                if (KickStarter.runtimeInventory)
                {
                    int invCount = -1;
                    // When the item is already held, or there is no runtime inventory, nothing is
                    // added and Run returns zero.
                    if (KickStarter.runtimeInventory.GetCount(invID) == 0)
                    {
                        //まずはじめに追加してしまう。
                        KickStarter.runtimeInventory.Add(invID, 1, false, invCount, false);
                        InvItem item = KickStarter.inventoryManager.GetItem(invID);
                        int ObjIdx = item.GetProperty(2).IntegerValue;
                        KickStarter.runtimeObjectives.SetObjectiveState(ObjIdx, ObjectiveStateType.Active);
                        // Objective indexes of 900 or more end the action here, after the add and
                        // the objective update, with no announcement and no pause.
                        if (ObjIdx >= 900)
                        {
                            return 0f;
                        }

                        /*
                         事前にインベントリ列に入力しておいた
                         入力列に応じて処理を変える
                         * 
                         */

                        bool has_subtiltle = item.GetProperty(21).BooleanValue;
                        bool bIsGetEasy = item.GetProperty(24).BooleanValue;
                        bool bIsGetDoc = item.GetProperty(25).BooleanValue;

                        // No menu is shown unless at least one of the three flags is true.
                        if (bIsGetEasy | bIsGetDoc | has_subtiltle)
                        {
                            isRunning = true;

                            KickStarter.eventManager.Call_InventoryCheckAdd();

                            // The delayed lambda below captures this variable, not its current
                            // value. So when both the document and easy flags are set, the
                            // document menu, which opens 0.5 seconds later, receives Easy.
                            ItemGetUIManage.UIType uiType = ItemGetUIManage.UIType.Info;

                            if (bIsGetDoc)
                            {
                                // The DOTween delayed call opens the document menu half a second
                                // after the add, apart from the action list's own pause.
                                DOVirtual.DelayedCall(0.5f, () =>
                                {
                                    _menuDoc.TurnOn(true);
                                    _menuDoc.RuntimeCanvas.GetComponent<DocGetUIManager>().SetCanvas(item, uiType);
                                });
                            }
                            if (bIsGetEasy)
                            {
                                uiType = ItemGetUIManage.UIType.Easy;
                                _menu.TurnOn(true);
                                _menu.RuntimeCanvas.GetComponent<ItemGetUIManage>().SetCanvas(item, uiType);
                            }
                            else if(has_subtiltle)
                            {
                                InvVar property = item.GetProperty("details");
                                // Translates the item's details text into the current language
                                // before it is stored in the global string.
                                string text = KickStarter.runtimeLanguages.GetTranslation(property.TextValue, property.textValLineID, Options.GetLanguage());
                                GlobalVariables.SetStringValue(34, text);
                                _menu.TurnOn(true);
                                _menu.RuntimeCanvas.GetComponent<ItemGetUIManage>().SetCanvas(item, uiType);
                            }
                        }
                        // This line is reached whether or not a menu was opened, so every fresh
                        // add below objective 900 pauses for defaultPauseTime.
                        isRunning = true;
                        return defaultPauseTime;
                    }
                }
                return 0f;
            }
            else
            {
                isRunning = false;
                return 0f;
            }
        }


        override public void Skip()
        {
            Run();
        }


        public static ActionInventoryCheckAdd CreateNew_Add(int itemID, int amountToAdd = 1, int playerID = -1)
        {
            ActionInventoryCheckAdd newAction = CreateNew<ActionInventoryCheckAdd>();
            newAction.invID = itemID;
            return newAction;
        }
    }
}
