/*
 * The boot, title and timer objects are started by name through the host and fed clicks,
 * selections, held and pressed inputs and waits. The tests then check log output, global
 * variables, inventory counts, the active scene name and CanvasGroup alphas. The first-launch test
 * resets the engine loop between two starts but restores persistentDataPath, so the second boot
 * sees what the first one wrote. Both debug jump tests end on one shared assertion helper for the
 * state reached in the third episode.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using AC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>Boot, Steam check, title screen, debug chapter jump, demo timer and reset. Data: Data/BootTitle
    /// (every item the debug jump grants, one "questN" item per quest id, the _UI title buttons and debug button prefabs).</summary>
    public class BootTitleTests : GameTest
    {
        /// <summary>
        /// Resolved from this file's compile-time path via CallerFilePath, independent of the
        /// runner's working directory.
        /// </summary>
        static string Data([CallerFilePath] string f = "") => Path.Combine(Path.GetDirectoryName(f), "Data", "BootTitle");

        /// <summary>
        /// The constructor runs for every test, since each test gets a fresh instance.
        /// </summary>
        public BootTitleTests() => Resources.Folders.Add(Data());   // searched first

        static GameObject Obj(string path) => HostScene.Find(path);
        /// <summary>
        /// Used for the focus and blur images of the title buttons and for the timer canvas.
        /// </summary>
        static float Alpha(string path) => Obj(path).GetComponent<CanvasGroup>().alpha;

        [Fact]
        public void BootRunsSettingsAndLogoThenTheSecondStartIsNotTheFirstLaunch()
        {
            // Kept so it can be set again after EngineLoop.Reset, letting the second boot look in
            // the same folder as the first.
            string dir = Application.persistentDataPath;
            Start();
            // Copying the roots into a list allows IndexOf to compare their order.
            var roots = new System.Collections.Generic.List<GameObject>(HostScene.Roots());
            Assert.True(roots.IndexOf(Obj("LogoInitialize")) < roots.IndexOf(Obj("SettingManager")));   // the after-scene initialize methods run once the scene is made
            // One second lets the settings and logo startup run and write their log lines.
            Run("wait 1");
            string first = Output.ToString();
            Assert.Contains("This is the first launch.", first);
            Assert.Contains("This is the first save launch.", first);
            Assert.Contains("user32.dll", first);   // Win32 window title: fails here, logged
            Assert.Contains("SystemInput accepts input", first);
            Assert.True(GlobalVariables.GetBooleanValue(43) && GlobalVariables.GetBooleanValue(44));

            EngineLoop.Reset();
            Application.persistentDataPath = dir;
            Start();
            Run("wait 1");
            // Only output written after the first boot is searched, so the first boot's lines
            // cannot satisfy these checks.
            string second = Output.ToString().Substring(first.Length);
            Assert.Contains("This is NOT the first launch.", second);
            Assert.Contains("This is NOT the first save.", second);
        }

        [Fact]
        public void NotStartedFromSteamQuitsTheGame()
        {
            // Started this way, the subscription check logs its restart message and quits the
            // application.
            Start("SteamSubscribe");
            Run("wait 0.1");

            Assert.Contains("Steamから起動されてないので再起動", Output.ToString());
            Assert.True(Application.HasQuit);
        }

        [Fact]
        public void TitleButtonsRunTheirListsOncePerSecondAndFocusComesBackAfterOptions()
        {
            // Start returns the components it made, and index 0 is the TitleManager.
            // OnBeginActionList is matched by list identity to count start and options runs apart.
            var tm = (TitleManager)Start("TitleManager", "_UI", "OptionsManager+OptionsInput")[0];
            int starts = 0, options = 0;
            EventManager.OnBeginActionList += (l, a, i, s) => { if (l == tm.btnStartProc) starts++; if (l == tm.btnOptionProc) options++; };
            // After 0.5 s, two start clicks in a row run the start list once, and the options
            // click runs its own list once. After a further second, another start click runs
            // again.
            Run("wait 0.5", "click TitleManager/btnStart", "click TitleManager/btnStart", "click TitleManager/btnOpt");
            Assert.Equal((1, 1), (starts, options));
            Run("wait 1", "click TitleManager/btnStart");
            Assert.Equal(2, starts);

            // Selecting Load after Start moves the focus: Load's focus shows, while Start's focus
            // hides and its blur shows.
            Run("select Canvas/Start", "select Canvas/Load");
            Assert.Equal((1f, 0f, 1f), (Alpha("Canvas/Load/focus"), Alpha("Canvas/Start/focus"), Alpha("Canvas/Start/blur")));
            Run("click OptionsManager/continueButton#1");   // Options closed: TitleInput.EnableAllFocus
            Assert.Equal("Start", EventSystem.current.currentSelectedGameObject.name);
            Assert.Equal((1f, 0f), (Alpha("Canvas/Start/focus"), Alpha("Canvas/Load/focus")));
            Run("add Timer TimerManager");   // a later component's field takes the scene's TitleInput on the prefab's child
            Assert.Same(Obj("_UI/Canvas").GetComponent<TitleInput>(), Obj("Timer").GetComponent<TimerManager>().titleInput);
        }

        [Fact]
        public void SceneTitleShowsTheLocalTitleInTheArabicTextForLanguage5()
        {
            Start("SceneTitleManager", "_SceneManager");
            Options.SetLanguage((int)LocalizeLanguage.Arabic);
            Run("menu SceneTitle on");
            // Under Arabic the plain rtext object is hidden, and the title goes into the
            // right-to-left rtextAR object instead.
            Assert.False(Obj("SceneTitleManager/rtext").activeSelf);
            Assert.Contains("rtextAR [RTLTextMeshPro \"男の下のドッベ\"]", Show("SceneTitleManager"));
        }

        /// <summary>
        /// This is the common end state of both debug jumps. The target scene is active, one of
        /// each granted item is held (found by name or by id), booleans 13 to 15 are true and
        /// integer 27 is 3.
        /// </summary>
        static void AssertJumpedToEpisode3(string scene)
        {
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            var held = KickStarter.runtimeInventory;
            Assert.True(held.GetCount(KickStarter.inventoryManager.GetItem("[データベース]天眼錠").id) == 1);   // func_0_14
            Assert.True(held.GetCount(1047) == 1 && held.GetCount(1048) == 1);                                 // func_0_12, func_0_13 quests
            Assert.True(held.GetCount(1051) == 1);                                                             // func_1_12 quest
            Assert.True(GlobalVariables.GetBooleanValue(13) && GlobalVariables.GetBooleanValue(14) && GlobalVariables.GetBooleanValue(15));
            Assert.Equal(3, GlobalVariables.GetIntegerValue(27));
        }

        [Fact]
        public void DebugViewJumpReplaysEveryChapterOfEarlierEpisodes()
        {
            var tm = (TitleManager)Start("TitleManager", "debugButtonPrefab")[0];   // the prefab placed in the scene too: its later clones still start active
            // Exactly one debug button carries the debug room scene's label.
            Assert.Single(tm.transformTitleDebug.GetComponentsInChildren<TMPro.TMP_Text>(), t => t.text == "9_99_DebugRoom_2");
            // DebugRoom, 1話: 16 chapters, 2話: 15 chapters, "3話 OP" (#32)
            Run("call TitleManager TitleManager.TitleDebugView");
            // After TitleDebugView fills the list, clone #32 must be active in the hierarchy so it
            // can be clicked.
            Assert.True(Obj("TitleManager/transformTitleDebug/debugButtonPrefab(Clone)#32").activeInHierarchy);
            Run("click TitleManager/transformTitleDebug/debugButtonPrefab(Clone)#32", "wait 0.5");
            // The jump logs func_2_0 as true before it lands in 122_Scene.
            Assert.Contains("func_2_0 true", Output.ToString());
            AssertJumpedToEpisode3("122_Scene");
        }

        [Fact]
        public void DebugDropdownJumpReplaysEveryChapterOfEarlierEpisodes()
        {
            var tm = (TitleManager)Start("TitleManager")[0];
            // SetWaSyo picks the episode and section dropdown values for a named scene; the
            // assertion pins them to 5 and 11.
            Run("click TitleManager/btnDebug", "call TitleManager TitleManager.SetWaSyo 225_6話_解体", "wait 0.1");
            Assert.Equal((5, 11), (tm.dropdownWa.value, tm.dropdownSyo.value));   // 6話, the section whose func_5_11 jumps to scene 225
            // Setting the episode dropdown to 2 and opening it must reach the same state as the
            // list jump.
            Run("set TitleManager/dropdownWa TMP_Dropdown.value 2", "click TitleManager/btnDebugOpen", "wait 0.5");
            AssertJumpedToEpisode3("122_Scene");
        }

        [Fact]
        public void DemoTimerFromConfigRunsItsInteractionAndTheResetComboGoesBackToTheLogo()
        {
            // dataPath points into a fresh temp folder, so the config.json written to its parent,
            // with timeLimit 2, is the one the timer reads.
            Application.dataPath = Path.Combine(Directory.CreateTempSubdirectory("game-data").FullName, "Data");
            File.WriteAllText(Path.Combine(Application.dataPath, "../config.json"), "{\"timerSettings\":{\"timeLimit\":2}}");
            var timer = (TimerManager)Start("TimerManager+Interaction")[0];
            // The Interaction next to the timer gets a switch to 0_Title, which is expected to run
            // when the time runs out.
            timer.GetComponent<Interaction>().actions.Add(new ActionSceneSwitch { sceneName = "0_Title" });
            // After StartTimer the text shows 00:02 for the two-second limit. 2.1 s later the
            // scene is 0_Title and the timer canvas is hidden.
            Run("wait 1.5", "call TimerManager TimerManager.StartTimer", "wait 0.1");
            Assert.Equal("00:02", timer.timerText.text);
            Run("wait 2.1");
            Assert.Equal(("0_Title", 0f), (SceneManager.GetActiveScene().name, Alpha("TimerManager/timerCanvasGroup")));

            // The reset combo is ResetGame1, 2 and 4 held while ResetGameSubmit is pressed. On the
            // title scene it only logs that it is skipped.
            Run("hold ResetGame1", "hold ResetGame2", "hold ResetGame4", "press ResetGameSubmit", "wait 0.5");
            Assert.Contains("タイトルシーンを表示しているのでリセット処理はスキップします", Output.ToString());

            // Switches to an episode scene, releases ResetGame4 and restarts the timer, so the
            // next submit press finds the combo incomplete.
            Run("action ActionSceneSwitch sceneName=5_1話_OP", "release ResetGame4", "wait 2", "call TimerManager TimerManager.StartTimer", "press ResetGameSubmit", "wait 0.5");
            Assert.Equal(1f, Alpha("TimerManager/timerCanvasGroup"));   // ResetGame4 not held: no reset
            // With all three held again, the reset goes to 1_Logo and hides the timer canvas.
            Run("hold ResetGame4", "press ResetGameSubmit", "wait 0.5");
            Assert.Equal(("1_Logo", 0f), (SceneManager.GetActiveScene().name, Alpha("TimerManager/timerCanvasGroup")));
            // Once on the logo scene, a further reset is skipped and logged.
            Run("wait 2", "press ResetGameSubmit", "wait 0.5");
            Assert.Contains("最初のシーンを表示しているのでリセット処理はスキップします", Output.ToString());
        }
    }
}
