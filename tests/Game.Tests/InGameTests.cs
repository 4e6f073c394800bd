using System;
using System.IO;
using System.Runtime.CompilerServices;
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>In-game HUD, acquisition pop-ups, input glyphs, exploration (issue 9). Scene and data: Data/InGame.</summary>
    public class InGameTests : GameTest, IDisposable
    {
        static string Data([CallerFilePath] string f = "") => Path.Combine(Path.GetDirectoryName(f), "Data", "InGame");

        public InGameTests() => Resources.Folders.Add(Data());
        void IDisposable.Dispose() { Resources.Folders.Remove(Data()); Dispose(); }

        void Scene(string file) => Run(File.ReadAllLines(Path.Combine(Data(), file)));
        static GameObject Obj(string path) => HostScene.Find(path);

        [Fact]
        public void HudUnlocksButtonsTogglesSenseAndStartsDeductionFromANote()
        {
            Start("InGameManage+InGameInput", "ACSoundSupporter");
            Scene("hud-scene.txt");
            Run("action ActionVarSet variableID=9 boolValue=True", "action ActionVarSet variableID=4 intValue=1",
                "action ActionInventorySet invID=100", "action ActionInventorySet invID=101", "menu InGame on", "wait 1");
            Assert.Contains("text [RubyTextMeshProUGUI \"Who took the photo?\"]", Show("InGameManage/panel_info"));
            Assert.True(Obj("InfoCell(Clone)/ex").GetComponent<CanvasGroup>().alpha > 0);   // "!": its prerequisite is held
            Assert.True(Obj("InGameManage/infoGuide").activeSelf);
            Assert.Equal(0f, Obj("InGameManage/doc").GetComponent<CanvasGroup>().alpha);
            Assert.False(Obj("InGameManage/sense").activeSelf);

            Run("action ActionVarSet variableID=20 boolValue=True", "action ActionVarSet variableID=13 boolValue=True",
                "action ActionVarSet variableID=18 boolValue=True", "action ActionVarSet variableID=14 boolValue=True", "wait 1.5");
            Assert.Equal(1f, Obj("InGameManage/doc").GetComponent<CanvasGroup>().alpha);
            Assert.True(Obj("InGameManage/sense").activeSelf && Obj("InGameManage/docArrow").activeSelf && Obj("InGameManage/senseArrow").activeSelf);

            Run("click InGameManage/btnDoc", "click InGameManage/btnSense", "wait 2");
            Assert.False(Obj("InGameManage/docArrow").activeSelf || GlobalVariables.GetBooleanValue(20));
            Assert.False(Obj("InGameManage/senseArrow").activeSelf || GlobalVariables.GetBooleanValue(18));
            Assert.True(IntractIconManager.s_Instance.IsSenseVirtualOn && KickStarter.player.GetComponent<PlayerSense>().nowSense);

            Run("press SelectTODO", "wait 0.5");   // pad: the notes get the focus, the guide shows the ToDo panel
            Assert.True(Obj("InGameManage/infoGuide/_TODOPanel").activeSelf && !Obj("InGameManage/infoGuide/_inGamePanel").activeSelf);
            Run("click InfoCell(Clone)/button", "wait 0.5");
            Assert.Contains("Brain Mode Start", Output.ToString());
            Assert.Contains("InGameInfoSuiri Start", Output.ToString());
            Assert.False(Obj("InGameManage/infoGuide").activeSelf);
        }
        [Fact]
        public void InputSourceSwitchesTheGuideBetweenMouseAndKeyboard()
        {
            Start("InGameInfoGuide");
            Run("mouse 300 200", "wait 0.1");
            Assert.Equal(InputSourceType.MouseOrTap, InputSourceSeeker.instance.CurrentInputSource);
            Assert.False(Obj("InGameInfoGuide/_inGamePanel").activeSelf || Obj("InGameInfoGuide/_TODOPanel").activeSelf);
            Run("press InteractionA", "wait 0.1");
            Assert.Equal(InputSourceType.Keybord, InputSourceSeeker.instance.CurrentInputSource);
            Assert.True(Obj("InGameInfoGuide/_inGamePanel").activeSelf);
        }

        [Fact]
        public void CheckAddShowsTheItemGetPopUpThatSubmitCloses()
        {
            Start("ACSoundSupporter");
            Run("action ActionInventoryCheckAdd invID=200", "wait 1.5");
            Assert.Equal(1, KickStarter.runtimeInventory.GetCount(200));
            Assert.Contains("easy [CanvasGroup alpha=1]\n    text [RubyTextMeshProUGUI \"You got the rusty key.\"]", Show("ItemGet"));
            Run("press ItemGetSubmit", "wait 0.5");
            Assert.True(PlayerMenus.GetMenuWithName("ItemGet").IsOff());
        }

        [Fact]
        public void PlayerStaysWithinTheSceneHorizontalBounds()
        {
            Start("PointClickHorizontal2D");
            Run("set _SceneManager SceneSettings.attributes [{\"id\":0,\"type\":\"Integer\",\"val\":10},{\"id\":1,\"type\":\"Integer\",\"val\":4},{\"id\":2,\"type\":\"Integer\",\"val\":6}]",
                "add Player PlayerMoveRestriction", "mouse 1900 500", "key Mouse0", "wait 3");
            Assert.Equal(6f, KickStarter.player.transform.position.x);
            Run("mouse 0 500", "key Mouse0", "wait 5");
            Assert.Equal(-4f, KickStarter.player.transform.position.x);
        }
    }
}
