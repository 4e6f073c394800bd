/*
 * Ends the current conversation through player input and finishes at once. Skip calls Run, so a
 * skipped list still closes the conversation.
 */
using UnityEngine;
using DG.Tweening;

namespace AC
{
    [System.Serializable]
    public class ActionDialogueEndConversation : Action
    {
        /// <summary>
        /// 会話を終了する.
        /// </summary>
        public ActionDialogueEndConversation()
        {
            this.isDisplayed = true;
            category = ActionCategory.Dialogue;
            title = "End Conversation";
            description = "Makes a Character talk, or – if no Character is specified – displays a message. Subtitles only appear if they are enabled from the Options menu. A 'thinking' effect can be produced by opting to not play any animation.";
        }

        override public float Run()
        {
            // Returning 0 lets the action list continue on the same frame.
            KickStarter.playerInput.EndConversation();
            return 0f;
        }


        override public void Skip()
        {
            Run();
        }
    }
}
