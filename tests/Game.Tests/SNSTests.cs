using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The in-game SNS. Data/SNS: the scene (SNS.json: UI, manager, tab scroller, input, search window, pop-up, timeline
    /// and post templates), timelines 1 and 2 at start (posts "今日 赤い傘 の女を 駅 で見た" talkable + a reply with the keywords 噂, 女; one post),
    /// timeline 3 found by the words 赤い傘+駅; talking to post_a adds evidence 10 of quest 5.
    /// </summary>
    public class SNSTests : GameTest
    {
        /// <summary>
        /// Fixtures are found beside this source file, not the build output, so the Data folder
        /// need not be copied on build.
        /// </summary>
        static readonly string Data = Path.Combine(Path.GetDirectoryName(Here()), "Data", "SNS");
        /// <summary>
        /// The compiler fills p with this file's path at the call site; passing an argument would
        /// override it.
        /// </summary>
        static string Here([CallerFilePath] string p = "") => p;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test.
        /// </summary>
        public SNSTests() => Resources.Folders.Add(Data);

        void StartSNS()
        {
            Start("SNS", "_SetGeometry", "ACSoundSupporter", "SNSUIController", "SNSSceneManager", "SNSTabScroller", "SNSTabInput");
            Run("wait 2");
        }

        static string Timelines => Program.Show(HostScene.Find("SNS/Tab/Scroller/Container"));
        /// <summary>
        /// The field is private, so renaming it in SNSTabScroller must be mirrored here, or
        /// GetField returns null and the cast throws.
        /// </summary>
        static int SelectedTimeline => (int)typeof(SNSTabScroller).GetField("currentSelectedTimelineIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(Object.FindObjectOfType<SNSTabScroller>());

        [Fact]
        public void TimelineTalkGlassesAndTabs()
        {
            StartSNS();
            Assert.Contains("今日 赤い傘 の女を 駅 で見た", Timelines);
            Assert.Contains("第二タイムラインの投稿", Timelines);
            Assert.Contains("赤い傘の女を探せ", Show("Info"));
            Run("add SNSCounter SNSCountUpManager", "set SNSCounter SNSCountUpManager.enabledProperty 22", "call SNSCounter SNSCountUpManager.AfterUpdate", "wait 0.5");
            Assert.Equal("/3", HostScene.Find("SNSCounter/totalCountText").GetComponent<TMPro.TMP_Text>().text); // a counter set to count the search words counts them in its total too

            Run("press TimelineSubmit", "wait 4"); // the first post is selected: talk to it
            Assert.Contains("<size=140%>1</size>/1", Show("UI/evidenceNumText"));
            Assert.DoesNotContain("赤い傘の女を探せ", Show("Info"));
            Assert.Contains("pickIconOff", Timelines);

            Run("press SNSGlasses", "wait 4"); // each keyword is coloured where it stands
            Assert.Contains("今日 <color=#FFC926>赤い傘</color> の女を <color=#FFC926>駅</color> で見た", Timelines);
            Run("press SNSGlasses", "wait 4"); // and a second look colours nothing twice
            Assert.Contains("今日 <color=#FFC926>赤い傘</color> の女を <color=#FFC926>駅</color> で見た", Timelines);

            Run("press -TimelineVertical", "wait 1.5");
            Assert.Contains("ApplyShakeffect", Output.ToString()); // the reply selected shakes
            // Split gives one more piece than there are matches; only the before and after counts
            // are compared, so the extra piece cancels out.
            var talks = Output.ToString().Split("SNSPostInteraction").Length;
            Run("press TimelineSubmit", "wait 2"); // and, not talkable, is not submitted, as a click does not
            Assert.Equal(talks, Output.ToString().Split("SNSPostInteraction").Length);
            Run("press SNSGlasses", "wait 4"); // the reply's keywords too
            Assert.Contains("それって<color=#FFC926>噂</color>の<color=#FFC926>女</color>?", Timelines);
            Run("press TimelineHorizontal", "wait 1.5");
            Assert.Equal(1, SelectedTimeline);

            Time.timeScale = 0; // paused: the animated show runs on unscaled time, and ends
            var second = HostScene.Find("SNS/Tab/Scroller/Container/Timeline#1");
            // The returned task is dropped; the wait below gives the show its time to end.
            _ = second.GetComponent<SNSTimelineView>().ShowTimeline(false);
            Run("wait 1.5");
            Assert.True(second.transform.Find("TL").GetComponent<CanvasGroup>().interactable);
        }

        [Fact]
        public void ClickToTalkThenTheTimelineEndCloses()
        {
            StartSNS();
            // The trailing slash lets each target's name be appended directly.
            const string posts = "SNS/Tab/Scroller/Container/Timeline/TL/Scroller/ES/Container/Post/";
            // The first post starts selected, so the reply is clicked first to move the selection
            // away from Post#0.
            Run($"click {posts}Reply#1", "wait 0.5", $"click {posts}Post#0", "wait 0.5"); // the first click selects
            Assert.Contains("<size=140%>0</size>/1", Show("UI/evidenceNumText"));
            Run($"click {posts}Post#0", "wait 0.5"); // the second talks
            Assert.Contains("<size=140%>1</size>/1", Show("UI/evidenceNumText"));

            Run("call _Cutscenes QuestCutScene.CloseInteract True", "wait 6"); // as the quest's ActionList: when the lines end, the end is added
            Assert.Equal(2, SelectedTimeline);
            Assert.True(HostScene.Find("SNS/Tab/Scroller/Container/Timeline#2").transform.Find("closePanel").gameObject.activeSelf);
            Run("click SNS/Tab/Scroller/Container/Timeline/closePanelButton#2", "wait 0.5");
            Assert.True(PlayerMenus.GetMenuWithName("SubtitlesBG").IsOn()); // the close cutscene speaks
            Run("wait 6");
            // Three separators give four pieces, so three dots mean the two start timelines plus
            // the one end.
            Assert.Equal(3, Show("SNS/Tab/Indicator").Split("Dot(Clone)").Length - 1); // and no second end follows
        }

        [Fact]
        public void KeywordSearchAddsTheFoundTimeline()
        {
            StartSNS();
            // Submit toggles 赤い傘, down, Submit toggles 駅, down twice past the third word onto the
            // search button, then Submit searches.
            Run("press OnKeyword", "wait 0.5", "press SearchSubmit", "wait 0.3", "press -SearchVertical", "wait 0.3",
                "press SearchSubmit", "wait 0.3", "press -SearchVertical", "wait 0.3", "press -SearchVertical", "wait 0.3",
                "press SearchSubmit", "wait 2");
            Assert.Contains("bodyLabel_Success", Show("SNS/PopUp"));
            Run("press PopupSubmit", "wait 3");
            Assert.Equal(1, SelectedTimeline);
            // The found timeline is inserted as the second child, matching SelectedTimeline 1.
            var found = Program.Show(HostScene.Find("SNS/Tab/Scroller/Container").transform.GetChild(1).gameObject);
            Assert.Contains("駅の赤い傘、また出たらしい", found);
            Assert.Contains("W1 [TextMeshProUGUI \"赤い傘\"]", found); // its SNSSearchResultView shows the words
            Assert.Contains("W2 [TextMeshProUGUI \"駅\"]", found);
        }

        [Fact]
        public void FailedAndDuplicatedSearchesShowInTheWindow() // 3 is found by 赤い傘+駅, 1 (shown at start) by 女
        {
            StartSNS();
            // Each click flips a toggle, so chosen words carry over from one call to the next.
            string Search(int word) { Run($"click SearchWindow/bodyRectTr/Word(Clone)/Toggle#{word}", "wait 0.3", "click SearchWindow/Search", "wait 2"); return Show("SNS/PopUp"); }
            Run("press TimelineHorizontal", "wait 1.5", "click SNS/Tab/Scroller/Container/Timeline/searchBoxButton#1", "wait 0.5");
            Assert.False(HostScene.Find("SearchWindow/Search").GetComponent<UnityEngine.UI.Button>().enabled); // no word: no search (NoSelect)
            // With only 赤い傘 chosen, the words are part of a search but not all of it.
            Assert.Contains("bodyLabel_FailedResultOver [", Search(0)); // 赤い傘: part of a search
            Run("click SNS/PopUp/Close", "wait 1");
            Assert.Contains("bodyLabel_No [", Search(2)); // 赤い傘+女: 女 is not part of it
            Run("click SNS/PopUp/Close", "wait 1");
            // This click clears 赤い傘 and leaves only 女.
            Assert.Equal("", Search(0)); // 女: timeline 1 is there: no pop-up, the window closes and the tabs jump to it
            Assert.False(HostScene.Find("SearchWindow").activeSelf);
            Assert.Equal(0, SelectedTimeline);
        }

        [Fact]
        public void IdentifyFinaleScattersTheNameAndRaisesThePillar()
        {
            Start("SpecificManager", "TextBarabara+TextMeshProUGUI+CanvasGroup", "TokuteiKaitaiTextView+CanvasGroup", "DisassemblyManager");
            // Slot 8 holds the name that the finale scatters and that is checked below.
            GlobalVariables.SetStringValue(8, "赤い傘の女");
            var pillar = HostScene.Find("SpecificManager/pillar_left").GetComponent<RectTransform>();
            // Starting the pillar at -300 makes its rise to 0 visible in the assertion.
            pillar.anchoredPosition = new Vector2(0, -300);
            // Restart runs before the effect so the manager starts from its initial state.
            Run("call SpecificManager SpecificManager.Restart", "wait 0.5", "call SpecificManager SpecificManager.TokuteiEffect 1", "wait 5");
            Assert.Contains("TextBarabara [TextBarabara, TextMeshProUGUI \"赤い傘の女\", CanvasGroup alpha=1]", Show("TextBarabara"));
            Assert.Equal(0f, pillar.anchoredPosition.y); // risen from -300
            Assert.Contains("alpha=1", Show("TokuteiKaitaiTextView")); // English: the dismantling text shown
        }

        [Fact]
        public void OldBoardListsTimelinePostsAndOpensOne() // SNSBoard.json: SNSManager's scene, timeline 1 (and threads found by 赤い傘+駅, by 女), quest 5
        {
            Start("SNSBoard", "SNSManager");
            Run("wait 2");
            var posts = Show("SNSBoard/Threads/T0/Scroller/Container");
            Assert.Contains("[Tweet] post_a", posts);
            Assert.Contains("[ReplyRight] post_b", posts);
            Assert.DoesNotContain("post_c", posts); // timeline 2
            Assert.Contains("\"0/1\"", Show("SNSBoard/questSin"));
            Run("click [Tweet] post_a", "wait 1"); // selected at start: a click opens it, its Interaction adds evidence 10
            Assert.Contains("\"1/1\"", Show("SNSBoard/questSin"));

            // Tag2 is 女; the thread it finds becomes T2.
            Run("click Tags/Tag2", "wait 0.5", "click btnSearchWindow", "wait 3"); // 女 finds the third thread, shown second
            Run("click SNSBoard/Threads/T2/Scroller/Container/[ReplyRight] post_b", "wait 1"); // a click there selects its post
            Assert.Contains("backgroundImage [Image selectedImage", Show("SNSBoard/Threads/T2/Scroller/Container/[ReplyRight] post_b"));
        }
    }
}
