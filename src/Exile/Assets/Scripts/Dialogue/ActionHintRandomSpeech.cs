/*
 * Picks one random line from a translatable block of text and stores it in a global string
 * variable. line_buffer holds all candidate lines separated by newlines, and it is translated into
 * the current language before being split and sampled. The action then pauses for one default
 * pause before it finishes. The ITranslatable methods return the same string and ID for every
 * index.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
namespace AC
{
    [System.Serializable]
    public class ActionHintRandomSpeech : Action, ITranslatable
    {
        [SerializeField]
        public int lineID_1 = -1;
        public string line_buffer;
        [SerializeField]
        public int var_number;
        public ActionHintRandomSpeech()
        {
            this.isDisplayed = true;
            category = ActionCategory.Dialogue;
            title = "Hint Random Speech";
            description = "This is a blank Action template.";
        }

        override public void AssignValues(List<ActionParameter> parameters)
        {
        }


        override public float Run()
        {
            if (!isRunning)
            {
                string all_line = KickStarter.runtimeLanguages.GetTranslation(line_buffer,
                     this.lineID_1, Options.GetLanguage());
                //行に分解し乱数でひとつ引っ張る。
                string[] lines = all_line.Split('\n');
                int line_length = lines.Length;
                // The integer Random.Range excludes its upper bound, so three lines give 0, 1 or
                // 2. A trailing newline adds an empty last entry that can be picked.
                int select = UnityEngine.Random.Range(0, line_length);
                // var_number is passed as the global variable's ID.
                GlobalVariables.SetStringValue(this.var_number, lines[select]);
                isRunning = true;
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

        /// <summary>
        /// index is ignored because the action has only one translatable string.
        /// </summary>
        public string GetTranslatableString(int index)
        {
            return this.line_buffer;
        }


        public int GetTranslationID(int index)
        {
            return this.lineID_1;
        }
    }
}
