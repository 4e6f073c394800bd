/*
 * Each test starts scene objects by name with Start, builds more objects and fields with the
 * `add`, `set` and `call` commands given to Run, runs one or more actions, and advances time with
 * `wait`. It then reads camera, variable, inventory, menu or audio state back through KickStarter
 * and the HostScene lookup. The constructor adds Data/Actions, next to this source file, to the
 * resource folders before any test starts. The GameState checks expect Cutscene while a waiting
 * action still runs and Normal once it has ended.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using AC;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's custom AC Actions, each run by an ActionList through the host's `action` command.</summary>
    public class ActionTests : GameTest
    {
        /// <summary>
        /// Builds the folder from this file's compile-time path via CallerFilePath, so it does not
        /// depend on the runner's working directory.
        /// </summary>
        static string Data([CallerFilePath] string f = "") => Path.Combine(Path.GetDirectoryName(f), "Data", "Actions");

        /// <summary>
        /// xUnit makes a new instance for each test method, so the folder is added before every
        /// test.
        /// </summary>
        public ActionTests() => Resources.Folders.Add(Data());

        /// <summary>
        /// Read after each wait to see whether an action is still holding the game in a cutscene.
        /// </summary>
        static GameState State => KickStarter.stateHandler.gameState;
        /// <summary>
        /// Finds a host scene object by its slash-separated path and returns its component of type
        /// T.
        /// </summary>
        static T Get<T>(string path) where T : Component => HostScene.Find(path).GetComponent<T>();

        [Fact]
        public void CameraActionsChangeProCamera2D()
        {
            // The camera components go on an object named "NavCam 1", and the player gets a
            // CameraTarget child. The add-target action with isPlayer=true is expected to pick up
            // that child, as the target path check shows.
            Start("QuestSystem");
            Run("add Cast/Player AC.Player", "add Cast/Player/CameraTarget Transform",
                "add _Cameras/_GameCameras/NavCam 1 ProCamera2D", "add _Cameras/_GameCameras/NavCam 1 ProCamera2DShake",
                "set NavCam 1 ProCamera2DShake.ShakePresets [{\"name\":\"Quake\",\"Duration\":0.8}]");
            var cam = Get<ProCamera2D>("NavCam 1");

            // The single wait lets all three actions run. The Quake preset lasts 0.8 s, so
            // IsShaking is still true 0.1 s later.
            Run("action ActionProCamera2DSetSmoothness smoothness=0.6", "action ActionProCamera2DAddTarget isPlayer=true",
                "action ActionProCamera2DShake", "wait 0.1");
            Assert.Equal(0.6f, cam.HorizontalFollowSmoothness);
            Assert.Contains(cam.CameraTargets, t => t.TargetTransform.GetFullPath() == "Cast/Player/CameraTarget");
            Assert.True(Get<ProCamera2DShake>("NavCam 1").IsShaking);

            // The clear action must remove every target, including the player's one added above.
            Run("action ActionProCamera2DClearTarget", "wait 0.1");
            Assert.Empty(cam.CameraTargets);
        }

        [Fact]
        public void DialogueActionsEndTalkPickAHintAndSwitchPortraits()
        {
            Start("QuestSystem");
            // Ayumi gets a CharDialogAnimationItem so the portrait action has a component to
            // switch. Calling Interact makes Talk the active conversation, which the
            // end-conversation action must clear.
            Run("add Cast/Ayumi AC.NPC", "add Cast/Ayumi CharDialogAnimationItem", "add Talk AC.Conversation", "call Talk Conversation.Interact");
            KickStarter.speechManager.lines.Add(new SpeechLine { lineID = 700, text = "引き出しを調べよう", translations = { "Check the drawer" } });

            Run("action ActionDialogueEndConversation");
            Assert.Null(KickStarter.playerInput.activeConversation);

            // Both hint runs pass the same line_buffer and line ID, so only the language decides
            // what lands in string variable 8: the translation under English, the original text
            // under Japanese.
            Options.SetLanguage((int)LocalizeLanguage.English);
            Run("action ActionHintRandomSpeech line_buffer=引き出しを調べよう lineID_1=700 var_number=8", "wait 0.1");
            Assert.Equal("Check the drawer", GlobalVariables.GetStringValue(8));
            Options.SetLanguage((int)LocalizeLanguage.日本語);
            Run("action ActionHintRandomSpeech line_buffer=引き出しを調べよう lineID_1=700 var_number=8", "wait 0.1");
            Assert.Equal("引き出しを調べよう", GlobalVariables.GetStringValue(8));

            // With isAnimatorNew=true, the current portrait graphic must become the very same
            // object as newCharPortraitGraphic.
            Run("action ActionCharacterAnimatorChange speaker=Cast/Ayumi isAnimatorNew=true");
            var portrait = Get<CharDialogAnimationItem>("Cast/Ayumi");
            Assert.Same(portrait.newCharPortraitGraphic, portrait.CurrentCharPortraitGraphic);
        }

        [Fact]
        public void EngineActionsWaitTurnFadeAndVibrate()
        {
            Start("QuestSystem");
            // Ayumi is placed at x = -2 for the face-direction check, and Fader is a bare
            // CanvasGroup for the fade action to drive.
            Run("add Cast/Player AC.Player", "add Cast/Ayumi AC.NPC", "set Cast/Ayumi Transform.position -2,0,0", "add Fader CanvasGroup");

            // Float variable 29 holds 1.5 s and the pause reads it as a global variable. At 1.3 s
            // the game is still in Cutscene, and at 1.6 s it is back to Normal.
            Run("action ActionVarSet variableID=29 floatValue=1.5", "action ActionPauseCustom location=Global variableID=29", "wait 1.3");
            Assert.Equal(GameState.Cutscene, State);
            Run("wait 0.3");
            Assert.Equal(GameState.Normal, State);
            // A time of -1 does not hold the game: after 0.05 s the state is already Normal.
            Run("action ActionVarSet variableID=29 floatValue=-1", "action ActionPauseCustom location=Global variableID=29", "wait 0.05");
            Assert.Equal(GameState.Normal, State);
            // The Variables component holds id 0 = 1.5, so the timings match the global case:
            // Cutscene at 1.3 s, Normal at 1.6 s.
            Run("add Timer AC.Variables", "set Timer Variables.vars [{\"id\":0,\"type\":\"Float\",\"floatVal\":1.5}]",
                "action ActionPauseCustom location=Component variables=Timer variableID=0", "wait 1.3");   // the time from a component variable
            Assert.Equal(GameState.Cutscene, State);
            Run("wait 0.3");
            Assert.Equal(GameState.Normal, State);

            // With Ayumi at x = -2, the player is expected to look along Vector3.left.
            Run("action ActionPlayerFaceDirection charToMove=Cast/Ayumi");
            Assert.Equal(Vector3.left, KickStarter.player.lookDirection);

            // fadeSpeed=1 with willWait=true: at 0.5 s the fade still holds Cutscene, and by 1.1 s
            // alpha is 0 and the state is Normal.
            Run("action ActionCanvasGroupFade canvasGroupFader=Fader fadeType=fadeOut fadeSpeed=1 willWait=true", "wait 0.5");
            Assert.Equal(GameState.Cutscene, State);
            Run("wait 0.6");
            Assert.Equal((0f, GameState.Normal), (Get<CanvasGroup>("Fader").alpha, State));
            // A two-action cutscene: a 1.5 s pause from variable 29, then a fade-in on Fader.
            // `actions.1` addresses the second action to set its fader. The skip comes at 0.2 s,
            // while the pause is still running, so the fade-in has not yet started and only the
            // skip can produce its end values.
            Run("add Fader/portrait Animator", "action ActionVarSet variableID=29 floatValue=1.5", "add Cut Cutscene",
                "set Cut Cutscene.actions [{\"$type\":\"AC.ActionPauseCustom\",\"variableID\":29},{\"$type\":\"AC.ActionCanvasGroupFade\",\"fadeType\":\"fadeIn\",\"fadeSpeed\":1,\"isAnimationChange\":true}]",
                "set Cut Cutscene.actions.1.canvasGroupFader Fader", "call Cut Cutscene.Interact", "wait 0.2", "call Cut Cutscene.Skip");
            Assert.Equal((1f, 1f), (Get<CanvasGroup>("Fader").alpha, Get<Animator>("Fader/portrait").speed));   // a skipped fade-in: shown, its animation going

            // Variable 29 is set to 0.5 first. With no joystick connected, the vibration action
            // logs nothing.
            Run("action ActionVarSet variableID=29 floatValue=0.5", "action ActionControllerVibration motorLevel=0.8 duration=0.3");
            Assert.DoesNotContain("vibration motor", Output.ToString());
            // Only after a joystick is connected and a Submit press has gone through is a motor
            // setting logged. The logged level is 0.4, not the requested 0.8.
            Rewired.ReInput.ConnectJoystick("Xbox", new Guid("19002688-7406-4f4a-8340-8d25335406c8"));
            Run("press Submit", "action ActionControllerVibration motorLevel=0.8 duration=0.3");
            Assert.Contains("vibration motor 0 = 0.4 for 0.3s", Output.ToString());
        }

        [Fact]
        public void InventoryActionsAddShowAndWait()
        {
            // The ItemGet canvas prefab is instantiated from the data folders and given to the
            // ItemGet menu as its runtime canvas, so the item-get action has a UI to fill.
            Start("ACSoundSupporter");
            var canvas = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ItemGetCanvas"));
            canvas.name = "ItemGet";
            PlayerMenus.GetMenuWithName("ItemGet").RuntimeCanvas = canvas.GetComponent<Canvas>();
            // Counts OnCheckItemGet events to see how many item additions raise it.
            int checks = 0;
            EventManager.OnCheckItemGet += () => checks++;

            // Adding item 1 shows its name in the easy item-get text, raises one check event and
            // makes objective 0 active.
            Run("action ActionInventoryCheckAdd invID=1", "wait 1.2");
            Assert.Equal("A bloodstained memo", Get<TMPro.TextMeshProUGUI>("ItemGet/Easy/txtEasy").text);
            Assert.Equal((1, ObjectiveStateType.Active), (checks, KickStarter.runtimeObjectives.GetObjectiveState(0).stateType));

            // Waiting on the ItemGet menu holds the game in Cutscene until the menu is switched
            // off.
            Run("action ActionInventoryMenuWait stringValue=ItemGet", "wait 0.5");
            Assert.Equal(GameState.Cutscene, State);
            Run("menu ItemGet off", "wait 0.1");
            Assert.Equal(GameState.Normal, State);

            // Item 3 and the debug action for objective 1 run together. The check count staying at
            // 1 shows that neither raised OnCheckItemGet, while items 2 and 3 end up with one each
            // and item 1 with two.
            Run("action ActionInventoryCheckAdd invID=3", "action ActionInventoryDebug objectiveID=1", "wait 3");
            Assert.Equal((1, 1, 1), (checks, KickStarter.runtimeInventory.GetCount(2), KickStarter.runtimeInventory.GetCount(3)));
            Assert.Equal(2, KickStarter.runtimeInventory.GetCount(1));
        }

        [Fact]
        public void QuestAndMusicActionsRefreshQuestsAndLoadTracks()
        {
            // The two quests are tied to objectives 0 and 1. Adding item 2 and then running the
            // quest check must refresh activeQuestsText.
            Start("QuestSystem", "ACSoundSupporter");
            Run("set QuestSystem QuestSystem.quests [{\"objectiveID\":0},{\"objectiveID\":1}]", "action ActionInventoryCheckAdd invID=2",
                "action ActionQuestCheck", "wait 0.1");
            Assert.Equal("Read the diary", Get<TMPro.TextMeshProUGUI>("QuestSystem/activeQuestsText").text);

            Run("action ActionSaveMemory saveFileName=slot1"); // empty in the game: does nothing

            // The loads below are checked on these entries: index 3 for track 3, and every entry
            // for Preload and UnloadAll.
            var music = KickStarter.settingsManager.musicStorages;
            // willWaitComplete=true holds Cutscene until the clip named "3" is in place.
            Run("action ActionLoadMusic trackID=3 loadAction=Load willWaitComplete=true");
            Assert.Equal(GameState.Cutscene, State);
            Run("wait 0.1");
            Assert.Equal(("3", GameState.Normal), (music[3].audioClip?.name, State));
            Run("action ActionLoadMusic trackID=3 loadAction=Unload");
            Assert.Null(music[3].audioClip);
            // Preload must fill every storage, and UnloadAll must then empty every one.
            Run("action ActionLoadMusic loadAction=Preload", "wait 0.1");
            Assert.All(music, m => Assert.NotNull(m.audioClip));
            Run("action ActionLoadMusic loadAction=UnloadAll");
            Assert.All(music, m => Assert.Null(m.audioClip));
        }
    }
}
