/*
 * Tests the in-game HUD, item and evidence pop-ups, input-source glyphs, hotspot highlighting and
 * point-and-click walking. Each test first calls Start with the host objects it needs. It then
 * drives the scene through Run with text commands (actions, menu toggles, clicks, presses, waits)
 * and asserts on object state, the text from Show and the log in Output. The constructor adds
 * Data/InGame to Resources.Folders and Dispose removes it again, so the folder is registered only
 * for the life of one test instance. Scene reads a command script from that folder and runs its
 * lines in order.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>In-game HUD, acquisition pop-ups, input glyphs, exploration. Scene and data: Data/InGame.</summary>
    public class InGameTests : GameTest, IDisposable
    {
        /// <summary>
        /// CallerFilePath fills f with this source file's path when the code is built, so the
        /// folder is found next to the source whatever the working directory; callers must pass
        /// nothing.
        /// </summary>
        static string Data([CallerFilePath] string f = "") => Path.Combine(Path.GetDirectoryName(f), "Data", "InGame");

        public InGameTests() => Resources.Folders.Add(Data());
        /// <summary>
        /// The folder is removed before the base Dispose runs. Without the removal, each test
        /// instance would add one more copy of the folder to the shared list.
        /// </summary>
        void IDisposable.Dispose() { Resources.Folders.Remove(Data()); Dispose(); }

        /// <summary>
        /// Every line of the file becomes one Run command, exactly as if the lines were typed
        /// inline.
        /// </summary>
        void Scene(string file) => Run(File.ReadAllLines(Path.Combine(Data(), file)));
        static GameObject Obj(string path) => HostScene.Find(path);

        /// <summary>
        /// Runs twice: with false the note arrives straight away; with true the HUD is first opened
        /// and closed once on a scene renamed School_Search.
        /// </summary>
        [Theory, InlineData(false), InlineData(true)]
        public void HudUnlocksButtonsTogglesSenseAndStartsDeductionFromANote(bool hudOpenedBeforeTheNote)
        {
            Start("InGameManage+InGameInput", "ACSoundSupporter");
            Scene("hud-scene.txt");
            if (hudOpenedBeforeTheNote)   // the note then comes on a search map: its cell still raises the guide
            {
                // Renaming the active scene is enough to make the HUD treat the map as a search
                // map.
                var map = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
                map.name = "School_Search";
                Run("menu InGame on", "menu InGame off");
            }
            // Sets variables 9 and 4, gives items 100 and 101, then opens the HUD and waits a
            // second for its cells to fill.
            Run("action ActionVarSet variableID=9 boolValue=True", "action ActionVarSet variableID=4 intValue=1",
                "action ActionInventorySet invID=100", "action ActionInventorySet invID=101", "menu InGame on", "wait 1");
            Assert.Contains("text [RubyTextMeshProUGUI \"Who took the photo?\"]", Show("InGameManage/panel_info"));
            Assert.True(Obj("InfoCell(Clone)/ex").GetComponent<CanvasGroup>().alpha > 0);   // "!": its prerequisite is held
            Assert.True(Obj("InGameManage/infoGuide").activeSelf);
            // The doc button stays at alpha 0 until its unlocking variables are set in the next
            // step.
            Assert.Equal(0f, Obj("InGameManage/doc").GetComponent<CanvasGroup>().alpha);
            Assert.False(Obj("InGameManage/sense").activeSelf);

            // Once variables 20, 13, 18 and 14 are true, 1.5 s is long enough for the doc button
            // to fade in fully and for the sense button and both arrows to appear.
            Run("action ActionVarSet variableID=20 boolValue=True", "action ActionVarSet variableID=13 boolValue=True",
                "action ActionVarSet variableID=18 boolValue=True", "action ActionVarSet variableID=14 boolValue=True", "wait 1.5");
            Assert.Equal(1f, Obj("InGameManage/doc").GetComponent<CanvasGroup>().alpha);
            Assert.True(Obj("InGameManage/sense").activeSelf && Obj("InGameManage/docArrow").activeSelf && Obj("InGameManage/senseArrow").activeSelf);

            // Clicking each button clears its arrow and resets its flag (20 for doc, 18 for
            // sense); the sense click also turns on the virtual sense and the player's sense.
            Run("click InGameManage/btnDoc", "click InGameManage/btnSense", "wait 2");
            Assert.False(Obj("InGameManage/docArrow").activeSelf || GlobalVariables.GetBooleanValue(20));
            Assert.False(Obj("InGameManage/senseArrow").activeSelf || GlobalVariables.GetBooleanValue(18));
            Assert.True(IntractIconManager.s_Instance.IsSenseVirtualOn && KickStarter.player.GetComponent<PlayerSense>().nowSense);

            Run("press SelectTODO", "wait 0.5");   // pad: the notes get the focus, the guide shows the ToDo panel
            Assert.True(Obj("InGameManage/infoGuide/_TODOPanel").activeSelf && !Obj("InGameManage/infoGuide/_inGamePanel").activeSelf);
            // Clicking the note cell while its clue is held enters brain mode and starts the
            // deduction, both of which show in the log, and hides the guide.
            Run("click InfoCell(Clone)/button", "wait 0.5");
            Assert.Contains("Brain Mode Start", Output.ToString());
            Assert.Contains("InGameInfoSuiri Start", Output.ToString());
            Assert.False(Obj("InGameManage/infoGuide").activeSelf);

            KickStarter.stateHandler.SetInteractionSystem(true);   // as the deduction leaves it
            // Item 101 is removed, and the 2 s wait lets the HUD catch up before the same cell is
            // clicked again.
            Run("action ActionInventorySet invID=101 invAction=Remove", "wait 2", "click InfoCell(Clone)/button", "wait 0.5");
            Assert.Contains("Not Get", Output.ToString());   // its clue gone: no deduction, and the player can interact again
            Assert.True(KickStarter.stateHandler.GetInteractionSystem());
        }
        [Fact]
        public void HudCountsQuestEvidenceShowsTheMapNameAndBrainMode()
        {
            // Starts the evidence counter, the map-name animator, the brain UI and the sound
            // helper together, so one test covers all three HUD parts.
            Start("InGameCountUpManager", "MapNameUIAnimator+SceneTitleManager", "BrainUIManager+Canvas", "ACSoundSupporter");
            // Quest variable 6 is set to 1 and items 201 and 101 are given. Turning the counter
            // off and on makes it count again with these values. The scene title comes from a
            // local string variable, and the band slides in from x = -800 over 0.5 s.
            Run("action ActionVarSet variableID=6 intValue=1", "action ActionInventorySet invID=201", "action ActionInventorySet invID=101",
                "call InGameCountUpManager GameObject.SetActive False", "call InGameCountUpManager GameObject.SetActive True", "add _SceneManager LocalVariables",
                "set _SceneManager LocalVariables.localVars [{\"id\":0,\"label\":\"SceneTitle\",\"type\":\"String\",\"textVal\":\"Abandoned School\"}]",
                "set MapNameUIAnimator SceneTitleManager.rtext MapNameUIAnimator/mapNameText",
                "set MapNameUIAnimator MapNameUIAnimator.mapNameBandMove {\"BeginPosition\":\"-800,0\",\"Duration\":0.5}",
                "menu SceneTitle on", "menu Brain on", "wait 0.25");
            // Current and total texts are joined with a space: "1" and "/2" give "1 /2", so one of
            // two evidence items is counted.
            Assert.Equal("1 /2", Obj("InGameCountUpManager/currentCountText").GetComponent<TMPro.TMP_Text>().text + " " + Obj("InGameCountUpManager/totalCountText").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal("Abandoned School", Obj("MapNameUIAnimator/mapNameText").GetComponent<TMPro.TMP_Text>().text);
            // After 0.25 s of the 0.5 s slide the band must be between its start and end; the
            // range -799..-1 leaves out both -800 and 0.
            Assert.InRange(Obj("MapNameUIAnimator/mapNameBand").GetComponent<RectTransform>().anchoredPosition.x, -799f, -1f);
            Run("wait 1");
            Assert.True(Obj("BrainUIManager").GetComponent<BrainUIManager>().IsVisible);
            // A scene switch is expected to close the Brain menu within 0.1 s.
            Run("action ActionSceneSwitch sceneName=Next", "wait 0.1");
            Assert.True(PlayerMenus.GetMenuWithName("Brain").IsOff());
        }

        [Fact]
        public void InputSourceSwitchesTheGuidesGlyphsAndCursors()
        {
            Start("InGameInfoGuide", "Footer");
            // A mouse move alone makes the seeker report MouseOrTap.
            Run("mouse 300 200", "wait 0.1");
            Assert.Equal(InputSourceType.MouseOrTap, InputSourceSeeker.instance.CurrentInputSource);
            Assert.False(Obj("InGameInfoGuide/_inGamePanel").activeSelf || Obj("InGameInfoGuide/_TODOPanel").activeSelf);
            Assert.EndsWith("]\n  close [CanvasGroup alpha=1]\n", Show("Footer"));   // footer and glyphs hidden, no cursor
            Assert.Equal(0f, Obj("Footer/cursor").GetComponent<CanvasGroup>().alpha);
            Assert.Equal(CursorDisplay.Always, KickStarter.cursorManager.cursorDisplay);
            // A key press switches the source to the keyboard and shows the in-game panel of the
            // guide.
            Run("press InteractionA", "wait 0.1");
            Assert.Equal(InputSourceType.Keybord, InputSourceSeeker.instance.CurrentInputSource);
            Assert.True(Obj("InGameInfoGuide/_inGamePanel").activeSelf);
            Assert.DoesNotContain("\n  cursor [", Show("Footer"));   // nothing selected: no cursor
            // Selecting the submit button shows the cursor and the keyboard glyphs for submit,
            // cancel and guide, and hides the close element at alpha 0.
            Run("select Footer/band/submit", "wait 0.1");
            Assert.Contains("band\n    submit [Image key_Enter alpha=1]\n    cancel [Image key_Esc alpha=1]\n  guide [Image key_Tab alpha=1]\n  close [CanvasGroup alpha=0]\n  cursor [CanvasGroup alpha=1]", Show("Footer"));
            Run("call Footer SelectCursor.HideCursor");
            Assert.DoesNotContain("\n  cursor [", Show("Footer"));
            // Registers a simulated controller, so the next InteractionA press comes from it and
            // moves the source to the PS5 type.
            Rewired.ReInput.ConnectJoystick("DualSense", new Guid("5286706d-19b4-4a45-b635-207ce78d8394"));
            Run("press InteractionA", "wait 0.1", "menu ItemGet on");
            Assert.Equal(InputSourceType.SonyPS5Controller, InputSourceSeeker.instance.CurrentInputSource);
            Assert.Contains("guide [Image ps_Triangle alpha=1]", Show("Footer"));
            Assert.False(Obj("Footer/band").activeSelf);   // FooterControl: hidden while ItemGet is on
            Run("menu ItemGet off");
            // Once ItemGet closes, the band shows again and its submit glyph has changed to the
            // controller glyph.
            Assert.Equal("ps_Circle", Obj("Footer/band/submit").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Run("key Space", "wait 0.1", "press InteractionA", "wait 0.1");   // the keyboard again, and the actions after it
            Assert.Equal(InputSourceType.Keybord, InputSourceSeeker.instance.CurrentInputSource);
            Assert.Contains("guide [Image key_Tab alpha=1]", Show("Footer"));
        }

        [Fact]
        public void CheckAddShowsTheItemGetPopUpThatSubmitCloses()
        {
            Start("ACSoundSupporter");
            // CheckAdd adds exactly one of item 200 and opens the ItemGet pop-up with the item's
            // text; 1.5 s covers its fade-in.
            Run("action ActionInventoryCheckAdd invID=200", "wait 1.5");
            Assert.Equal(1, KickStarter.runtimeInventory.GetCount(200));
            Assert.Contains("easy [CanvasGroup alpha=1]\n    text [RubyTextMeshProUGUI \"You got the rusty key.\"]", Show("ItemGet"));
            Run("press ItemGetSubmit", "wait 0.5");
            Assert.True(PlayerMenus.GetMenuWithName("ItemGet").IsOff());
        }

        [Fact]
        public void CheckAddShowsEvidenceAndDocPopUpsCutInsAndInputClosesThem()
        {
            Start("SNSSceneManager", "ACSoundSupporter", "Cutin");
            // Quest 1 is set and an SNS counter is added before item 201 is checked in, so the
            // counter has a quest to count against.
            Run("set SNSSceneManager SNSSceneManager.QuestID 1", "add SNSCounter SNSCountUpManager", "action ActionInventoryCheckAdd invID=201", "wait 1.5");
            Assert.Contains("text [RubyTextMeshProUGUI \"The receipt from the cafe\"]", Show("ItemGet/info"));
            Assert.Equal(Vector2.zero, Obj("ItemGet/info/icon").GetComponent<RectTransform>().anchoredPosition);   // EvidenceGetUIManager: slid in
            Assert.Null(Obj("Cutin"));   // the cut-in left once its "cutin" state ended
            Run("press ItemGetSubmit", "wait 0.5");
            Assert.True(PlayerMenus.GetMenuWithName("ItemGet").IsOff());
            // The counter shows 1 only after the pop-up has closed.
            Assert.Equal("1", Obj("SNSCounter/currentCountText").GetComponent<TMPro.TMP_Text>().text);
            Run("menu ItemGet on", "call ItemGet/info EvidenceGetUIManager.Show Memo", "wait 1.2");   // the evidence's name in the pop-up's text
            Assert.Contains("証拠</color>「Memo」<color=#", Obj("ItemGet/info/text").GetComponent<TMPro.TMP_Text>().text);
            Run("menu ItemGet off");

            // Item 202 is a document: it opens DocGet, whose panel is at y = -14 after a second.
            // DocGet then closes by itself within three more seconds, with no input.
            Run("action ActionInventoryCheckAdd invID=202", "wait 1");
            Assert.Equal(-14f, Obj("DocGet/panel").GetComponent<RectTransform>().anchoredPosition.y);
            Run("wait 3");
            Assert.True(PlayerMenus.GetMenuWithName("DocGet").IsOff());

            // UICancel closes the Inventory menu within 0.1 s.
            Run("menu Inventory on", "wait 0.1", "press UICancel", "wait 0.1");
            Assert.True(PlayerMenus.GetMenuWithName("Inventory").IsOff());
        }

        [Fact]
        public void KeysHighlightTheNearestHotspotAndLightsFollowTheirFlags()
        {
            Start("ACSoundSupporter");
            // Builds a door hotspot at x = 3 with its icon hidden, adds PlayerLight and sets
            // variable 17. A key press puts input on the keyboard, and the player is placed 1 unit
            // from the door.
            Run("add _VirtualGeometry/door/hs/icon SpriteRenderer", "add _VirtualGeometry/door/hs Hotspot", "call _VirtualGeometry/door/hs/icon GameObject.SetActive False",
                "set _VirtualGeometry/door Transform.position 3,0,0", "add Player PlayerLight", "action ActionVarSet variableID=17 boolValue=True",
                "press InteractionA", "set Player Transform.position 2,0,0", "wait 0.2");
            Assert.True(Obj("_VirtualGeometry/door/hs/icon").activeSelf);
            // At x = -5 the door is 8 units away and its highlight icon is hidden again.
            Run("set Player Transform.position -5,0,0", "wait 0.2");
            Assert.False(Obj("_VirtualGeometry/door/hs/icon").activeSelf);
            // With variable 17 set, only the hand light is on.
            Assert.True(Obj("Player/light_hand").activeSelf && !Obj("Player/light_head").activeSelf);
        }

        [Fact]
        public void PlayerWalksWithinTheSceneBoundsAndUsesAClickedHotspot()
        {
            Start("PointClickHorizontal2D", "ACSoundSupporter");
            // Scene attributes 0–2 are 10, 4 and 6. With PlayerMoveRestriction added, a click near
            // the right edge stops the walk at x = 6; a later click at the left edge stops it at x
            // = -4.
            Run("set _SceneManager SceneSettings.attributes [{\"id\":0,\"type\":\"Integer\",\"val\":10},{\"id\":1,\"type\":\"Integer\",\"val\":4},{\"id\":2,\"type\":\"Integer\",\"val\":6}]",
                "add Player PlayerMoveRestriction", "add _UI/btn Button", "mouse 1900 500", "key Mouse0", "wait 3");
            Assert.Equal(6f, KickStarter.player.transform.position.x);
            Run("click _UI/btn", "mouse 0 500", "key Mouse0", "wait 5");   // the pointer has left the button
            Assert.Equal(-4f, KickStarter.player.transform.position.x);

            // The door gets a 2D box collider and an Interaction that sets variable 5, with the
            // hotspot's use button pointing at that Interaction.
            Run("add _VirtualGeometry/door/hs/icon SpriteRenderer", "add _VirtualGeometry/door/hs Hotspot", "add _VirtualGeometry/door/hs BoxCollider2D",
                "add _VirtualGeometry/door Interaction", "set _VirtualGeometry/door/hs Hotspot.useButton {\"interaction\":\"_VirtualGeometry/door\"}",
                "set _VirtualGeometry/door Interaction.actions [{\"$type\":\"AC.ActionVarSet\",\"variableID\":5}]");
            Run("mouse 960 540", "key Mouse0", "wait 1");   // on the door's box: its interaction, no walk
            Assert.Equal(-4f, KickStarter.player.transform.position.x);
            Assert.True(GlobalVariables.GetBooleanValue(5));
            // Running the door's interaction is also expected to log that the SearchPointSelect
            // list was not found.
            Assert.Contains("ActionList not found: SearchPointSelect", Output.ToString());
        }
    }
}
