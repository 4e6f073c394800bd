/*
 * Refreshes the objective state of every quest and rebuilds the active-quests text of a
 * QuestSystem found by name. The first Run does the update and pauses for one default pause. The
 * second call finishes. Skip calls Run once, so it updates only when the action is not already
 * running.
 */
using System.Collections.Generic;

namespace AC
{
    [System.Serializable]
    public class ActionQuestCheck : Action
    {
        public int constantID;
        public int parameterID = -1;
        private QuestSystem qs;

        public ActionQuestCheck()
        {
            this.isDisplayed = true;
            category = ActionCategory.Objective;
            title = "QuestCheck";
            description = "Makes a Character talk, or – if no Character is specified – displays a message. Subtitles only appear if they are enabled from the Options menu. A 'thinking' effect can be produced by opting to not play any animation.";
        }

        override public void AssignValues(List<ActionParameter> parameters)
        {
            // The QuestSystem is looked up again on each AssignValues, and Run needs it to be
            // non-null.
            qs = UtilGameObject.Find<QuestSystem>("QuestSystem", false, null);
        }

        override public float Run()
        {
            if (!isRunning)
            {
                isRunning = true;
                // Every quest is updated before the string is rebuilt, so the text reflects the
                // new objective states.
                foreach (QuestSystem.Quest quest in qs.quests)
                {
                    quest.OnObjectiveUpdate();
                }
                qs.UpdateActiveQuestsString();
                return defaultPauseTime;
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
    }
}
