/*
 * Holds the action list until the menu named by stringValue is closed. The first Run always marks
 * the action running and pauses. Later calls end the action once that menu is no longer on.
 */
using System.Collections.Generic;

namespace AC
{
    [System.Serializable]
    public class ActionInventoryMenuWait : Action
    {
        public int parameterID = -1;
        public int invID;
        protected int invNumber;
        public string stringValue;

        public ActionInventoryMenuWait()
        {
            this.isDisplayed = true;
            category = ActionCategory.Inventory;
            title = "MenuWait";
            description = "This is a blank Action template.";
        }


        override public void AssignValues(List<ActionParameter> parameters)
        {
            invID = AssignInvItemID(parameters, parameterID, invID);
        }


        override public float Run()
        {
            UnityEngine.Debug.Log(PlayerMenus.GetMenuWithName(this.stringValue).IsOn());
            // isRunning starts false, so the list waits at least one default pause even when the
            // menu is already closed. The menu is looked up by name on each call, including for
            // the log line above.
            if (isRunning && !PlayerMenus.GetMenuWithName(this.stringValue).IsOn())
            {
                isRunning = false;
                return 0f;
            }
            else
            {
                isRunning = true;
                return defaultPauseTime;
            }
        }
    }
}
