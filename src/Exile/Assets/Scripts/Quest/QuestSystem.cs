/*
 * Mirrors Adventure Creator objective states into Quest entries and builds a newline-joined string
 * of active quest titles in the current language. UpdateActiveQuestsString reads only the cached
 * isActive flags, so each Quest's OnObjectiveUpdate must run first for the text to reflect current
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using AC;

/** クエスト(ACのObjective)の状態を保持し、進行中のクエストの文字列を作る */
public class QuestSystem : MonoBehaviour
{
    [System.Serializable]
    public class Quest
    {
        public int objectiveID;
        public bool isActive;
        public bool isComplete;

        /** ACのObjectiveの状態から更新する */
        public void OnObjectiveUpdate()
        {
            ObjectiveState state = KickStarter.runtimeObjectives.GetObjectiveState(objectiveID);
            // A missing state leaves both flags false.
            isActive = state != null && state.stateType == ObjectiveStateType.Active;
            isComplete = state != null && state.stateType == ObjectiveStateType.Complete;
        }
    }

    public List<Quest> quests = new List<Quest>();
    public TMP_Text activeQuestsText;
    public string activeQuestsString;

    /** 進行中のクエストのタイトルを並べた文字列を作り直す */
    public void UpdateActiveQuestsString()
    {
        activeQuestsString = string.Join("\n", quests.Where(x => x.isActive)
            .Select(x => KickStarter.inventoryManager.GetObjective(x.objectiveID).GetTitle(Options.GetLanguage())));
        if (activeQuestsText != null)
        {
            activeQuestsText.text = activeQuestsString;
        }
    }
}
