/*
 * Most tests go through Begin, which starts the input source and sound objects and turns on the
 * Scene menu that holds the characters and AC Conversations. The commands then drive conversations
 * with ActionVarSet, presses, clicks and waits. Each panel test sets its own global variable (24,
 * 39, 30 or 35) before ActionConversation, and the system window and lock tests expect it cleared
 * afterwards. String variables 23 and 25 supply the prompt text. Line reads the subtitle text, so
 * most checks compare the reply spoken after a choice, alongside TMP texts, sprite names,
 * CanvasGroup alphas and variable values.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using AC;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Conversation panels, system window, sentence puzzle, number lock, speech display and backlog.
    /// Data/Conversation: the Conversation, SubtitlesBG and SpeechLog menu canvases, and a "Scene" canvas holding the characters and AC Conversations.</summary>
    public class ConversationTests : GameTest
    {
        static string Dir([CallerFilePath] string f = "") => Path.Combine(Path.GetDirectoryName(f), "Data", "Conversation");
        /// <summary>
        /// Computed once per instance from this file's path via CallerFilePath.
        /// </summary>
        readonly string data = Dir();

        /// <summary>
        /// Added before each test's Start so the menu canvases and the Scene canvas can be found.
        /// </summary>
        public ConversationTests() => Resources.Folders.Add(data);

        /// <summary>
        /// The Scene menu is shown before the test's commands run, because those commands name
        /// conversations and characters inside it.
        /// </summary>
        void Begin(params string[] commands) { Start("InputSourceSeeker", "ACSoundSupporter"); Run("menu Scene on"); Run(commands); }
        static T Get<T>(string path) where T : Component => HostScene.Find(path).GetComponent<T>();
        static string Text(string path) => Get<TMP_Text>(path).text;
        /// <summary>
        /// The current subtitle line, read after each reply.
        /// </summary>
        static string Line => Text("SubtitlesBG/Text/Line");
        /// <summary>
        /// Global variable by id, for the flags and text the panels read and write.
        /// </summary>
        static GVar Var(int id) => GlobalVariables.GetVariable(id);

        [Fact]
        public void ChoosingAnOptionRunsItAndMarksItChosen()
        {
            // One negative vertical press lights the second of three dots. A dot counts as lit
            // when it has an active first child.
            Begin("action ActionConversation conversation=Talk", "wait 0.5", "press -UIVertical", "wait 0.8");
            Assert.Equal(new[] { false, true, false }, HostScene.Find("Normal/Indicator/Dots").GetComponentsInChildren<IndicatorDot>().Select(d => d.transform.childCount > 0 && d.transform.GetChild(0).gameObject.activeSelf));
            // Submitting runs the selected option, whose reply becomes the first Line. After 3 s
            // more, that option is marked chosen.
            Run("press UISubmit", "wait 1");
            Assert.Equal("被害者は学生です", Line);
            Run("wait 3");
            var options = Get<Conversation>("Scene/Talk").options;
            Assert.True(options[1].hasBeenChosen);
            // The cells list the option labels in this order, and the third cell's New badge is
            // hidden with alpha 0.
            var cells = HostScene.Find("Normal/Panel/Scroller").GetComponentsInChildren<ConversationChoiceView>();
            Assert.Equal(new[] { "噂について", "雑談", "被害者について" }, cells.Select(c => c.GetComponentInChildren<TMP_Text>().text));
            Assert.Equal(0f, cells[2].transform.Find("New").GetComponent<CanvasGroup>().alpha);
            Run("press -UIVertical", "wait 0.8", "press UISubmit", "wait 3.5"); // 雑談 is afterChoosen: it stays new
            Assert.Equal("いい天気ね", Line);
            Assert.False(options[2].hasBeenChosen);
            Assert.False(Var(33).BooleanValue);
        }

        [Fact]
        public void AQuestionIsSelectedAndChosenByPad()
        {
            // Variable 24 is set true and the prompt put in 23 before Ask opens. One vertical
            // press gives Q1 the q_on sprite.
            Begin("action ActionVarSet variableID=24 boolValue=True", "action ActionVarSet variableID=23 stringValue=何を聞く？",
                "action ActionConversation conversation=Ask", "wait 0.5", "press -UIVertical", "wait 0.3");
            Assert.Equal("何を聞く？", Text("Question/Text"));
            Assert.Equal("q_on", Get<UnityEngine.UI.Image>("Question/Q1").sprite.name);
            Run("click Conversation/Question/Text", "press OpenDoc", "wait 0.3"); // nothing selected
            Assert.True(PlayerMenus.GetMenuWithName("Doc").IsOn());
            Run("menu Doc off", "wait 0.3");
            // A positive vertical press and then submit pick a question with its own reply. Two
            // seconds later no conversation is active.
            Run("press UIVertical", "press UISubmit", "wait 0.8");
            Assert.Equal("まだ分からない", Line);
            Run("wait 2");
            Assert.Null(KickStarter.playerInput.activeConversation);
            Time.timeScale = 0f; // paused, by mouse: each question shows as selected
            Run("mouse 10 10", "action ActionVarSet variableID=24 boolValue=True", "action ActionConversation conversation=Ask", "wait 0.5");
            Time.timeScale = 1f;
            Assert.Equal(Color.white, Get<UnityEngine.UI.Image>("Question/Q1").color);
        }

        [Fact]
        public void ACardIsPickedBySubmit()
        {
            Start("CardSelectInput", "InputSourceSeeker", "ACSoundSupporter");
            // card_select gets a CanvasGroup here so its alpha can be read after the submit.
            Run("add CardSelectInput/card_select CanvasGroup", "press UISubmit", "wait 1");
            // The missing cardTurn animation is only logged. The submit still hides card_select
            // and shows card_select_CanvasGroup.
            Assert.Contains("not found: cardTurn", Output.ToString());
            Assert.Equal(0f, Get<CanvasGroup>("CardSelectInput/card_select").alpha);
            Assert.Equal(1f, Get<CanvasGroup>("CardSelectInput/card_select_CanvasGroup").alpha);
        }

        [Fact]
        public void TheSystemWindowRunsTheChosenAnswer()
        {
            // Variable 39 is set true and the question put in 25. Clicking the first of the two
            // answers runs its reply and clears 39 again.
            Begin("action ActionVarSet variableID=39 boolValue=True", "action ActionVarSet variableID=25 stringValue=セーブしますか？",
                "action ActionConversation conversation=Sys", "wait 0.5");
            Assert.Equal("セーブしますか？", Text("System/Window/Message"));
            Assert.Equal(new[] { "はい", "いいえ" }, new[] { Text("Window/B0/Label"), Text("Window/B1/Label") });
            Run("click System/Window/B0/Btn", "wait 0.5");
            Assert.Equal("セーブしました", Line);
            Assert.False(Var(39).BooleanValue);
        }

        [Fact]
        public void InArabicTheSystemWindowIsMirrored()
        {
            Begin();
            // Arabic is set after Begin but before the conversation opens. The B1 label object is
            // then hidden, and B1 runs the same answer that B0 does in Japanese.
            Options.SetLanguage((int)LocalizeLanguage.Arabic);
            Run("action ActionVarSet variableID=39 boolValue=True", "action ActionConversation conversation=Sys", "wait 0.5");
            Assert.False(HostScene.Find("Window/B1/Label").activeSelf);
            Run("click System/Window/B1/Btn", "wait 0.5"); // mirrored: "はい" is on the right
            Assert.Equal("セーブしました", Line);
        }

        /// <summary>
        /// Opens the word list for sentence line L{line}, finds the select button whose _text
        /// equals the word, and clicks it by object name. First throws if no button has that word.
        /// </summary>
        void Pick(int line, string word)
        {
            Run($"click Conversation/Sentence/L{line}/Btn", "wait 0.2");
            var button = HostScene.Find("Sentence/Select").GetComponentsInChildren<ConversationSentenceSelectButton>().First(b => b._text == word);
            Run("click Conversation/Sentence/Select/" + button.name, "wait 1.1");
        }

        void Submit(string first, string second) { Pick(0, first); Pick(1, second); Run("click Conversation/Sentence/Submit", "wait 1.8"); }

        [Fact]
        public void TheSentencePuzzleJudgesTheAnswer()
        {
            Begin("action ActionVarSet variableID=30 boolValue=True", "action ActionVarSet variableID=23 stringValue=犯人と動機は？",
                "action ActionConversation conversation=Puzzle", "wait 0.5");
            Assert.Equal("犯人と動機は？", Text("Sentence/Text"));
            // The first word is a ruby-tagged string, matched against _text exactly with its tags.
            // This pair is wrong, so the NG branch runs and its missing animation is logged.
            Submit("<r=あざみ>薊</r>", "恨み");
            Assert.Contains("not found: BrainSubmitNG", Output.ToString());
            Assert.StartsWith("s_hint", Get<UnityEngine.UI.Image>("Sentence/L0/Btn").sprite.name); // back from NG: the wrong word is marked
            Submit("ジャスミン", "恨み");
            // Removing "\r" and matching the following newline keeps "BrainSubmitNG" from
            // counting. The right pair also writes the joined sentence to string variable 26.
            Assert.Contains("not found: BrainSubmit\n", Output.ToString().Replace("\r", ""));
            Assert.Equal("犯人はジャスミンです動機は恨みだ", Var(26).TextValue);
            Assert.Equal("正解です", Line);
        }

        [Fact]
        public void AfterThreeWrongAnswersOnlyTheLinesWordsStayChoosable()
        {
            Begin("action ActionVarSet variableID=30 boolValue=True", "action ActionConversation conversation=Puzzle", "wait 0.5");
            for (int i = 0; i < 3; i++) Submit("<r=あざみ>薊</r>", "金");
            Run("click Conversation/Sentence/L0/Btn", "wait 0.2");
            var enabled = HostScene.Find("Sentence/Select").GetComponentsInChildren<ConversationSentenceSelectButton>().Where(b => b.BodyButton.interactable).Select(b => b._text);
            Assert.Equal(new[] { "<r=あざみ>薊</r>", "ジャスミン" }, enabled.OrderBy(w => w.Length).Reverse());
        }

        [Fact]
        public void TheNumberLockOpensOnlyForItsNumber()
        {
            // Integer variable 35 set to 1 opens the lock, and one vertical press logs the dialled
            // code against the answer: 1000 against 2000.
            Begin("action ActionVarSet variableID=35 intValue=1", "action ActionConversation conversation=Lock", "wait 0.5", "press UIVertical", "wait 0.6");
            Assert.Contains("Answer: 1000 / 2000", Output.ToString());
            Run("press OpenDoc", "wait 0.3"); // nothing selected in the lock
            Assert.True(PlayerMenus.GetMenuWithName("Doc").IsOn());
            // Cancelling gives the closed reply and resets variable 35 to 0.
            Run("menu Doc off", "wait 0.3", "press UICancel", "wait 0.3");
            Assert.Equal("開かない", Line);
            Assert.Equal(0, Var(35).IntegerValue);
            // On the second try, the second wheel is turned up (0100) and back down, then the
            // first wheel is turned up twice. That reaches 2000, which opens the lock.
            Run("wait 2", "action ActionVarSet variableID=35 intValue=1", "action ActionConversation conversation=Lock", "wait 0.5",
                "press UIHorizontal", "press UIVertical", "wait 0.6", "press -UIVertical", "wait 0.6", "press -UIHorizontal", "press UIVertical", "wait 0.6", "press UIVertical", "wait 2.2");
            Assert.Contains("Answer: 0100 / 2000", Output.ToString()); // the second wheel turned
            Assert.Contains("Answer: 2000 / 2000", Output.ToString());
            Assert.Equal("開いた", Line);
        }

        [Fact]
        public void SpeechShowsPortraitsBubbleAndBacklog()
        {
            // SetCanvas shows both portraits in idle poses and SetSpeech marks Azami as speaking
            // before the backlog is opened.
            Begin("action ActionSpeech speaker=Azami messageText=事件の話をしよう", "call SubtitlesBG SubtitlesBG.SetCanvas true true Azami Jasmin idle idle",
                "call SubtitlesBG SubtitlesBG.SetSpeech Azami", "wait 1", "click SubtitlesBG/Log", "wait 0.2");
            var cells = HostScene.Find("SpeechLog").GetComponentsInChildren<SpeechLogCellView>(); // opened while the first line plays
            // Each log cell pairs the speaker's display name with the message text.
            Assert.Equal(new[] { "あざみ:事件の話をしよう" }, cells.Select(c => c.transform.Find("Name").GetComponent<TMP_Text>().text + ":" + c.transform.Find("Message").GetComponent<TMP_Text>().text));
            // After the second speaker's line, the left and right portraits carry the expected
            // sprites, and the right bubble shows the name at full alpha.
            Run("menu SpeechLog off", "action ActionSpeech speaker=Jasmin messageText=聞かせて", "call SubtitlesBG SubtitlesBG.SetSpeech Jasmin", "wait 0.5");
            Assert.Equal("聞かせて", Line);
            Assert.Equal(("azami_new", "jasmin_portrait"), (Get<UnityEngine.UI.Image>("SubtitlesBG/CharL").sprite.name, Get<UnityEngine.UI.Image>("SubtitlesBG/CharR").sprite.name));
            Assert.Equal("ジャスミン", Text("SubtitlesBG/FukiR/Name"));
            Assert.Equal(1f, Get<CanvasGroup>("SubtitlesBG/FukiR").alpha);
            // A right-side Swap puts the new portrait on CharRSwap and renames the right bubble,
            // while a left-side Add fills slot Left0.
            Run("action ActionSpeechSwap method=Swap chooseLeftRight=Right speaker=Meguriya", "wait 0.4");
            Assert.Equal("meguriya_portrait", Get<UnityEngine.UI.Image>("SubtitlesBG/CharRSwap").sprite.name);
            Assert.Equal("廻屋", Text("SubtitlesBG/FukiR/Name"));
            Run("action ActionSpeechSwap method=Add chooseLeftRight=Left speaker=Azami", "wait 0.4");
            Assert.Equal(1f, Get<CanvasGroup>("SubtitlesBG/Left0").alpha); // the added character shows
            // The Skip button sets dialog.isSkip and switches its icon to the on sprite.
            Run("click SubtitlesBG/Skip", "wait 0.2");
            Assert.True(KickStarter.dialog.isSkip);
            Assert.Equal("skip_icon_on", Get<UnityEngine.UI.Image>("SubtitlesBG/Skip/Icon").sprite.name);
        }

        [Fact]
        public void TheRightPortraitKeepsItsOwnHeight()
        {
            Begin("action ActionSpeech speaker=Azami messageText=はい");
            // CharL and CharR start at different heights. SetCanvas moves CharR to x 1200 but
            // leaves its own y of -50 instead of CharL's 100.
            Get<RectTransform>("SubtitlesBG/CharL").anchoredPosition = new Vector2(-400, 100);
            Get<RectTransform>("SubtitlesBG/CharR").anchoredPosition = new Vector2(400, -50);
            Run("call SubtitlesBG SubtitlesBG.SetCanvas true true Azami Jasmin idle idle");
            Assert.Equal(new Vector2(1200, -50), Get<RectTransform>("SubtitlesBG/CharR").anchoredPosition);
        }

        [Fact]
        public void AMovieIsSkippedOnlyWhenHeld()
        {
            Start("MovieSkipInput", "InputSourceSeeker");
            // Holding Start for 1 s does not skip the movie, while holding it for 3.2 s does, so
            // the hold time needed lies between the two.
            Run("hold Start", "wait 1", "release Start", "wait 0.5");
            Assert.DoesNotContain("ムービースキップ！", Output.ToString());
            Run("hold Start", "wait 3.2");
            Assert.Contains("ムービースキップ！", Output.ToString());
        }
    }
}
