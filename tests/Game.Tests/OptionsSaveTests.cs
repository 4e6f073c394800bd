/*
 * Tests the options menu, the episode rescue menu, the options action and save/load round trips.
 * The constructor inserts Data/OptionsSave at the front of Resources.Folders, ahead of any folder
 * already in the list. Each test starts host objects, drives them with Run commands and simulated
 * mouse buttons, and checks EventSystem focus through Selected, option rows through Row, the
 * stored option values, PlayerPrefs and save files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using AC;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>Options menu, rescue (episode restart) menu, saving and loading.</summary>
    public class OptionsSaveTests : GameTest
    {
        /// <summary>
        /// CallerFilePath resolves the data folder next to this source file when the code is built;
        /// callers pass no argument.
        /// </summary>
        static string Data([CallerFilePath] string f = "") => Path.Combine(Path.GetDirectoryName(f), "Data", "OptionsSave");

        public OptionsSaveTests() => Resources.Folders.Insert(0, Data());

        static GameObject Find(string path) => HostScene.Find(path);
        /// <summary>
        /// Gives the full path of the focused object, or null when nothing has focus, so focus
        /// checks compare plain strings.
        /// </summary>
        static string Selected => EventSystem.current.currentSelectedGameObject?.GetFullPath();
        static OptionsElement Row(string name) => Find("OptionsManager/" + name).GetComponent<OptionsElement>();

        [Fact]
        public void OptionsMenuChangesVolumeScreenResolutionLanguageAndVibration()
        {
            Start("_UI", "OptionsMenu"); // OptionsMenu.json: the options as the scene holds them
            // Opens the title options and forces the main panel visible, so that focus and the
            // cursor can be checked at once.
            Run("menu Options_Title on", "set OptionsManager/mainPanelGroup CanvasGroup.alpha 1", "wait 0.1");
            Assert.Equal(0.9f, Row("sfx").slider.value); // AC's stored SFX volume
            Assert.Equal("1920x1080", Row("resolutionOption").bodyText.text); // AC's cycle shows its label
            // On opening, focus starts on the speech row's header button.
            Assert.Equal("OptionsManager/speech/elementHeaderButton", Selected);
            var cursor = Find("OptionsManager/cursor/cursor").GetComponent<CanvasGroup>();
            Assert.True(cursor.gameObject.activeInHierarchy && cursor.enabled);

            // Moving the speech slider logs the change and plays the speech clip on the manager's
            // first AudioSource as a sample.
            Run("set OptionsManager/speech/slider Slider.value 0.5");
            Assert.Contains("Slider value changed: 0.5", Output.ToString());
            Assert.Equal("speechClip", Find("OptionsManager").GetComponents<AudioSource>()[0].clip.name);
            Assert.True(Find("OptionsManager").GetComponents<AudioSource>()[0].isPlaying);
            Run("set OptionsManager/music/slider Slider.value 0.2");
            // Both volumes reach Options.optionsData, and the music value is written at once to
            // the Options_0 JSON in PlayerPrefs.
            Assert.Equal((0.5f, 0.2f), (Options.optionsData.speechVolume, Options.optionsData.musicVolume));
            Assert.Contains("\"musicVolume\":0.2", PlayerPrefs.GetString("Options_0"));

            // Selecting the second screen toggle alone switches the window mode, with no submit.
            Run("select OptionsManager/screenOption/toggles1");
            Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);

            // resolution: past the last 16:9 preset that fits the 1920x1080 display, back to the first
            Run("select OptionsManager/resolutionOption/elementHeaderButton", "press UISubmit", "press UIHorizontal", "wait 0.1");
            Assert.Equal((1280, 720), (Screen.width, Screen.height));
            Assert.Equal("1280x720", Row("resolutionOption").bodyText.text);
            // While the resolution cycle is open, the language row is covered with a grey overlay.
            Assert.True(Row("language").grayOutCovers[0].gameObject.activeSelf);
            Run("press UISubmit");
            Assert.Equal("OptionsManager/resolutionOption/elementHeaderButton", Selected);
            // The mouse button is held for 0.2 s, which spans many frames; focus must still end up
            // on the header after a single exit from the cycle.
            Run("press UISubmit");   // in again: a held right button leaves the cycle once, the options stay open
            Input.SimulateMouseButton(1, true);
            Run("wait 0.2");
            Input.SimulateMouseButton(1, false);
            Assert.Equal("OptionsManager/resolutionOption/elementHeaderButton", Selected);
            // Selecting the first screen toggle is expected to bring the label back to 1920x1080.
            Run("select OptionsManager/screenOption/toggles0");
            Assert.Equal("1920x1080", Row("resolutionOption").bodyText.text);

            // language: English back past 日本語 (the first in the game's order) to Arabic (the last)
            Run("select OptionsManager/language/elementHeaderButton", "press UISubmit");
            var shown = new List<int>();
            // Each left press steps the language back once; the number recorded after each press
            // is the index from Options.GetLanguage.
            for (int i = 0; i < 5; i++) { Run("press -UIHorizontal", "wait 0.05"); shown.Add(Options.GetLanguage()); }
            Assert.Equal(new[] { 2, 4, 3, 0, 5 }, shown);
            // With Arabic chosen, rows show their AR text objects instead of bodyText.
            Assert.Equal("Arabic", Row("language").bodyTextAR.text);
            Assert.False(Row("language").bodyText.gameObject.activeSelf);
            Assert.True(Row("resolutionOption").bodyTextAR.gameObject.activeSelf); // fonts follow the language change
            Run("press UICancel");

            Run("set OptionsManager/vibration/slider Slider.value 0.3");
            // The vibration slider is stored in global float variable 29, compared to 3 decimal
            // places.
            Assert.Equal(0.3f, GlobalVariables.GetFloatValue(29), 3);

            Run("mouse 300 200", "wait 0.1");
            Assert.Equal(0f, cursor.alpha);

            Run("wait 0.6", "press UICancel", "wait 0.1"); // nothing submitted: continue, focus back to the title
            Assert.Equal("_UI/Canvas/Start", Selected);
        }

        /// <summary>
        /// When a TimerManager is present, the back-to-title row is hidden while the exit row stays
        /// visible.
        /// </summary>
        [Fact]
        public void BackToTitleIsHiddenWhileATimerRuns()
        {
            Start("TimerManager", "OptionsManager+OptionsInput");
            Assert.False(Row("backTitleButton").gameObject.activeSelf);
            Assert.True(Row("exitGameButton").gameObject.activeSelf);
        }

        [Fact]
        public void OptionActionOpensTheTitleOrInGameMenu()
        {
            Start("InputSourceSeeker");
            // Outside the title scene the action opens Options_InGame; in 0_Title the same action
            // opens Options_Title.
            Run("action ActionOptionOpen");
            Assert.True(PlayerMenus.GetMenuWithName("Options_InGame").IsOn());
            Run("menu Options_InGame off", "action ActionSceneSwitch sceneName=0_Title", "wait 0.1", "action ActionOptionOpen");
            Assert.True(PlayerMenus.GetMenuWithName("Options_Title").IsOn());
        }

        [Fact]
        public void RescueMenuLoadsTheChosenEpisodeOnceAndGivesFocusBack()
        {
            Start("ACSoundSupporter", "_UI", "Resque", "ResqueInput");
            // Adds OptionsElement to three episode buttons and sets the label format to "Episode
            // {0}". Slots 12 and 14 are then saved so the menu has episodes to list.
            Run("add ResqueInput/resqueManager/episodeButtons0 OptionsElement", "add ResqueInput/resqueManager/episodeButtons1 OptionsElement",
                "add ResqueInput/resqueManager/episodeButtons2 OptionsElement", "set ResqueInput/resqueManager/formatText TextMeshProUGUI.text Episode {0}",
                "action ActionSaveHandle saveHandling=SaveGame saveIndex=12", "action ActionSaveHandle saveHandling=SaveGame saveIndex=14");

            Run("menu Resque on");
            // With these saves, the first button has focus and reads Episode 2, the second is
            // hidden and the third is shown.
            Assert.Equal("ResqueInput/resqueManager/episodeButtons0", Selected);
            Assert.Equal("Episode 2", Find("ResqueInput/resqueManager/episodeButtons0").GetComponent<OptionsElement>().bodyText.text);
            Assert.False(Find("ResqueInput/resqueManager/episodeButtons1").activeSelf);
            Assert.True(Find("ResqueInput/resqueManager/episodeButtons2").activeSelf);

            Run("click ResqueInput/closeButton", "wait 0.6");
            Assert.False(PlayerMenus.GetMenuWithName("Resque").IsOn());
            Assert.Equal("_UI/Canvas/Start", Selected);

            Run("menu Resque on");   // a held right button closes once
            Input.SimulateMouseButton(1, true);
            Run("wait 1.2");
            Input.SimulateMouseButton(1, false);
            // Skip(1) drops the match from the earlier close click, so Single proves that the held
            // button added exactly one more close.
            Assert.Single(Regex.Matches(Output.ToString(), "Close Button Clicked").Skip(1));

            // The menu is reopened, closed and reopened before the third button is clicked, so the
            // check also covers a load after a close.
            Run("menu Resque on", "click ResqueInput/closeButton", "wait 0.6", "menu Resque on", "wait 1",
                "click ResqueInput/resqueManager/episodeButtons2", "wait 0.1");
            Assert.Single(Regex.Matches(Output.ToString(), "Load Button Clicked 14"));
            Assert.Contains("File read: UrbanMyth_14.save", Output.ToString()); // the "Resque" list loads the slot in variable 41
        }

        [Fact]
        public void SavingShowsItsMenuAndLoadingBringsBackVariablesAndInventory()
        {
            // The save is written to a Trial subfolder; after start-up the test expects a copy in
            // the persistent data root.
            var trial = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Trial")).FullName;
            File.WriteAllText(Path.Combine(trial, "UrbanMyth_3.save"), "{\"scene\":\"Main\",\"globalVars\":[{\"id\":1,\"val\":3}],\"inventory\":[[1,1,0]]}");
            Start();
            Run("wait 0.1");
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "UrbanMyth_3.save")));
            Assert.True(Find("LogoInitialize/systemInput").GetComponent<SystemInput>().isInput);
            Assert.True(SaveSystem.DoesSaveExist(3, 3, true));

            // Saving slot 5 writes its file and shows the Saving menu, which closes within 2 s.
            Run("action ActionVarSet variableID=1 intValue=7", "action ActionInventorySet invID=2", "action ActionSaveHandle saveHandling=SaveGame saveIndex=5");
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "UrbanMyth_5.save")));
            Assert.True(PlayerMenus.GetMenuWithName("Saving").IsOn());
            Run("wait 2");
            Assert.False(PlayerMenus.GetMenuWithName("Saving").IsOn());

            // Variable 1 and item 2 are reset before slot 5 is loaded, so the asserted values can
            // only come from the save.
            Run("action ActionVarSet variableID=1 intValue=0", "action ActionInventorySet invAction=Remove invID=2",
                "action ActionSaveHandle saveHandling=LoadGame saveIndex=5", "wait 0.1");
            Assert.Equal(7, GlobalVariables.GetIntegerValue(1));
            Assert.Equal(new[] { 2 }, KickStarter.runtimeInventory.PlayerInvCollection.InvInstances.Select(i => i.ItemID));

            // Loading slot 3 brings back the value 3 written in the Trial file's JSON.
            Run("action ActionSaveHandle saveHandling=LoadGame saveIndex=3", "wait 0.1");
            Assert.Equal(3, GlobalVariables.GetIntegerValue(1));
        }
    }
}
