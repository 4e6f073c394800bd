using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using AC;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The document notebook and its tabs. Data/Doc: the notebook as a scene prefab (DocScene) and
    /// AC documents (property 3 doc type: 1006 research with 5 episode and 8 photo number, 998 people, 1004 urban legend,
    /// 1007 database).</summary>
    public class DocTests : GameTest
    {
        /// <summary>
        /// The compiler fills f with this source file's path, so Data/Doc is found next to the test
        /// source whatever the working directory is.
        /// </summary>
        static string Data([CallerFilePath] string f = "") => Path.Combine(Path.GetDirectoryName(f), "Data", "Doc");

        /// <summary>
        /// Each test instance adds the folder to the resource search list, and GameTest.Dispose
        /// puts the saved list back, so the folder does not pile up across tests.
        /// </summary>
        public DocTests() => Resources.Folders.Add(Data());

        /// <summary>Data/Doc/Views: the People tab and the older notebook as scene prefabs, with people, diary, ToDo,
        /// picture and memo documents.</summary>
        static string Views => Path.Combine(Data(), "Views");

        /// <summary>
        /// introduced is written to global variable 21 before the menu turns on; passing false
        /// opens on Diagram behind the NoInput panel, as the first-opening test shows.
        /// unassignedView, when given, is cleared through reflection once Start has built the
        /// Research component and before the menu opens.
        /// </summary>
        void Open(bool introduced = true, string unassignedView = null)
        {
            Start("DocScene", "ACSoundSupporter", "AddressableImageManager");
            if (unassignedView != null) Unassign(unassignedView);
            Run("add _Cutscenes/20_DocOpen Cutscene");
            GlobalVariables.GetVariable(21).BooleanValue = introduced;
            // The one-second wait lets the opening run before a test reads the tab.
            Run("menu Doc on", "wait 1");
        }

        /// <summary>
        /// Finds the object by its path from the host scene root, such as "Doc/Research", and
        /// returns its component of type T.
        /// </summary>
        static T Get<T>(string path) where T : Component => HostScene.Find(path).GetComponent<T>();
        /// <summary>A research view (episodeResearchNormal, episodeResearchFinal) left empty in the inspector.</summary>
        static void Unassign(string view) =>
            typeof(DocResearch).GetField(view, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Get<DocResearch>("Doc/Research"), null);
        /// <summary>
        /// The current tab as text, read from ShowingTab on the Doc object's DocUIManager_Modify;
        /// tests compare it with "Research", "Diagram" and "SELROTEC".
        /// </summary>
        static string Tab => Get<DocUIManager_Modify>("Doc").ShowingTab.ToString();

        /// <summary>
        /// Walks the tabs with the pad: Research first, then two DocNext presses reach SELROTEC,
        /// where the Toshikai box shows. Closing hides the box, and reopening keeps the last tab.
        /// The quick off, on, off sequence checks that a close arriving while an opening is still
        /// under way leaves the box hidden and raises no NullReferenceException.
        /// </summary>
        [Fact]
        public void Notebook_OpensOnResearch_PadSwitchesTabs_CloseEndsToshikai()
        {
            Open();
            Assert.Equal("Research", Tab);
            // The captured output must hold these names in this order, joined by single spaces.
            Assert.Contains("DocInput OnMenuTurnOn OnShowTabAnime ChangeMap Doc", Output.ToString());
            Run("press DocNext", "wait 1");
            Assert.Equal("Diagram", Tab);
            Run("press DocNext", "wait 1");
            Assert.Equal("SELROTEC", Tab);
            Assert.True(HostScene.Find("Doc/Toshikai/Box").activeSelf);
            // Back and forth once more so the tab ends on SELROTEC, then a close; the two-second
            // wait lets the closing finish before the box is checked.
            Run("press DocPrev", "wait 1", "press DocNext", "wait 1", "menu Doc off", "wait 2");
            Assert.False(HostScene.Find("Doc/Toshikai/Box").activeSelf);
            Run("menu Doc on", "wait 1"); // reopened on the tab it closed on, the hidden Research photos reloaded
            Assert.Equal("SELROTEC", Tab);
            Run("menu Doc off", "menu Doc on", "wait 1", "menu Doc off", "wait 2"); // closed and at once reopened, then closed
            Assert.False(HostScene.Find("Doc/Toshikai/Box").activeSelf);
            Assert.DoesNotContain("NullReferenceException", Output.ToString());
        }

        /// <summary>
        /// A first opening with variable 21 false goes to Diagram instead of Research, covers it
        /// with the NoInput panel and raises the Doc canvas to sorting order 8; closing the menu
        /// takes the panel down again.
        /// </summary>
        [Fact]
        public void Notebook_FirstOpening_PlaysIntroOnDiagramBehindNoInputPanel()
        {
            Open(introduced: false);
            Assert.Equal("Diagram", Tab);
            Assert.True(HostScene.Find("Doc/NoInput").activeSelf);
            Assert.Equal(8, Get<Canvas>("Doc").sortingOrder);
            Run("menu Doc off");
            Assert.False(HostScene.Find("Doc/NoInput").activeSelf);
        }

        /// <summary>
        /// Covers episode 1's Research page with the final view unassigned. Clicking photo P1 fills
        /// the scroller with memo rows and marks item 102 read. An image row enlarges its picture.
        /// Adding item 102 again while the page is open starts the writing list. An episode index
        /// with no data gives an empty list. Changing the episode resets the detail and the photos.
        /// </summary>
        [Fact]
        public void Research_PhotoOpensMemoRows_PictureEnlarges_NewIconsClearedOnceRead()
        {
            Open(unassignedView: "episodeResearchFinal"); // the final episode's view left empty: episode 1 needs only the normal one
            Run("click Doc/Research/Normal/Photos/P1/Btn", "wait 1");
            // Program.Show renders the scroller's subtree as text: row texts appear in quotes with
            // their markup tags kept, and images as "Image" followed by the sprite name.
            var rows = Program.Show(HostScene.Find("Doc/Research/Scroller/enhancedScroller"));
            Assert.Contains("\"Scene survey\"", rows);
            Assert.Contains("\"The door was <color=#ff8080>locked</color>\"", rows);
            Assert.Contains("\"Special clue\"", rows);
            Assert.Contains("Image photo_window", rows);
            Assert.Equal(1f, Get<CanvasGroup>("Doc/Research/Detail").alpha);
            Assert.True(KickStarter.runtimeInventory.GetInstance(102).AlreadyRead);
            // the "mg" row enlarges its picture as the "img" row does
            Run("click Doc/Research/Scroller/enhancedScroller/Container/Img#1", "wait 1");
            Assert.Equal("photo_window", Get<UnityEngine.UI.Image>("Doc/Research/Large/pictureImage").sprite.name);
            // a memo of the page written again while open: the list jumps to it and the pen writes
            Run("wait 2");
            // The scene holds no DocResearchWrite list, so the only sign that the page reacted to
            // the re-added item is this message in the output.
            KickStarter.runtimeInventory.Add(102);
            Run("wait 2");
            Assert.Contains("ActionList not found: DocResearchWrite", Output.ToString());
            // a page with no memo and no heading opens as an empty list
            var scroller = Get<DocResearchScroller>("Doc/Research/Scroller");
            // Index 3 has neither memo nor heading in the test data, so SetView has to complete
            // with no models.
            scroller.episodeIndex = 3;
            // The awaiter is taken first, and GetResult is read only after a wait has let the
            // engine loop run, so the view has finished and any exception it threw is rethrown
            // here.
            var empty = scroller.SetView().GetAwaiter();
            Run("wait 1");
            empty.GetResult();
            Assert.Empty(scroller.GetModels());
            // the next episode: the open memo closes and the episode's photos are read again
            Run("menu Doc off");
            // Variable 27 changes while the notebook is closed, so the next opening sees episode
            // 2: both the detail group and photo P1 are back at alpha 0.
            GlobalVariables.GetVariable(27).IntegerValue = 2;
            Run("menu Doc on", "wait 1");
            Assert.Equal(0f, Get<CanvasGroup>("Doc/Research/Detail").alpha);
            Assert.Equal(0f, Get<CanvasGroup>("Doc/Research/Normal/Photos/P1").alpha);
            Assert.DoesNotContain("NullReferenceException", Output.ToString());
        }

        /// <summary>
        /// Uses pad presses only: submit opens the page on its last row, one vertical press moves
        /// up to the picture row, and submit enlarges it into Large, which a further submit closes.
        /// Item 107, a heading memo, then adds jump button J0 labelled with its heading, and
        /// clicking it scrolls down to the tagged row. Last, with only the final view assigned and
        /// variable 27 at 6, reopening shows the Final view.
        /// </summary>
        [Fact]
        public void Research_PadOpensPageMovesAndEnlarges_JumpButtonScrollsToTaggedRow()
        {
            Open();
            Run("press DocSubmit", "wait 1", "press DocVertical", "wait 1", "press DocSubmit", "wait 1"); // page opened on its last row, up to the picture
            Assert.Equal("photo_window", Get<UnityEngine.UI.Image>("Doc/Research/Large/pictureImage").sprite.name);
            Assert.True(HostScene.Find("Doc/Research/Large/Bg").activeSelf);
            Run("press DocSubmit", "wait 1");
            Assert.False(HostScene.Find("Doc/Research/Large/Bg").activeSelf);
            // a heading memo "ti:Clue" got: its button jumps to the row tagged "|ti:Clue"
            Run("action ActionInventorySet invID=107", "wait 1", "press DocVertical", "wait 0.5", "press DocVertical", "wait 1");
            var scroller = Get<EnhancedUI.EnhancedScroller.EnhancedScroller>("Doc/Research/Scroller/enhancedScroller");
            // The position is kept before the click so the jump is proven by the direction of the
            // change alone.
            var before = scroller.ScrollPosition;
            Assert.Equal("Clue", Get<TMPro.TMP_Text>("Doc/Research/Jump/J0/Label").text);
            Run("click Doc/Research/Jump/J0", "wait 1");
            Assert.True(scroller.ScrollPosition > before);
            // the final episode with only its own view assigned
            Unassign("episodeResearchNormal");
            Run("menu Doc off");
            GlobalVariables.GetVariable(27).IntegerValue = 6;
            Run("menu Doc on", "wait 1");
            Assert.True(HostScene.Find("Doc/Research/Final").activeSelf);
            Assert.DoesNotContain("NullReferenceException", Output.ToString());
        }

        /// <summary>
        /// Opening Diagram by its tab button leaves Mika's photo hidden at alpha 0. Clicking Jun
        /// shows the detail with his job and marks item 202 read. After an interaction for Mika is
        /// added, the write button tries to run DocSelect, which the scene lacks, so that message
        /// in the output shows it was reached.
        /// </summary>
        [Fact]
        public void Diagram_PersonClicked_ShowsDetail()
        {
            Open();
            Run("click Doc/Tabs/Diagram/bodyButton", "wait 1");
            Assert.Equal(0f, Get<CanvasGroup>("Doc/Diagram/Photos/Mika").alpha);
            Run("click Doc/Diagram/Photos/Jun/Btn", "wait 1");
            Assert.Equal(1f, Get<CanvasGroup>("Doc/Diagram/Detail").alpha);
            Assert.Contains("jobText [RubyTextMeshProUGUI \"Guard\"]", Show("Doc/Diagram/Detail"));
            Assert.True(KickStarter.runtimeInventory.GetInstance(202).AlreadyRead);
            // the write button runs the scene's interaction for a person not yet found
            Run("add _SetGeometry/人物相関図/_Logic/Interaction: Mika Interaction", "click Doc/Diagram/View/_writingButton", "wait 1");
            Assert.Contains("ActionList not found: DocSelect", Output.ToString());
            Assert.DoesNotContain("NullReferenceException", Output.ToString());
        }

        /// <summary>
        /// Two DocNext presses reach SELROTEC, whose first legend is "Red Room". -DocVertical moves
        /// down to the next cell, whose detail carries picture pict1, and submit shows that same
        /// sprite in the Large view.
        /// </summary>
        [Fact]
        public void Selrotec_PadMovesToLegendWithPicture_SubmitEnlarges()
        {
            Open();
            Run("press DocNext", "wait 1", "press DocNext", "wait 1");
            Assert.Contains("\"Red Room\"", Show("Doc/Selrotec/Detail"));
            Run("press -DocVertical", "wait 1"); // the pad moves down and presses the next cell's button
            var detail = Show("Doc/Selrotec/Detail");
            Assert.Contains("\"Slit Mouth\"", detail);
            Assert.Contains("Image pict1", detail);
            Run("press DocSubmit", "wait 1");
            Assert.Equal("pict1", Get<UnityEngine.UI.Image>("Doc/Selrotec/Large/Bg/Img").sprite.name);
        }

        /// <summary>
        /// Arabic is set after the menu is open, then three DocNext presses reach DataBase, whose
        /// RTL fields are compared with their stored, already shaped strings. With Time.timeScale
        /// at 0 the pad still has to move between entries, so the entry moves must not wait on
        /// scaled time. Item 402 ends up marked read.
        /// </summary>
        [Fact]
        public void DataBase_ArabicShowsRtlText_PadMovesToNextEntry()
        {
            Open();
            Options.SetLanguage((int)LocalizeLanguage.Arabic);
            Run("press DocNext", "wait 1", "press DocNext", "wait 1", "press DocNext", "wait 1");
            Assert.Equal("latipsoH" /* RTL text held shaped */, Get<RTLTMPro.RTLTextMeshPro>("Doc/DataBase/Detail/titleTextAR").text);
            Run("press -DocVertical", "wait 1");
            Assert.Equal("1920 ni tliuB", Get<RTLTMPro.RTLTextMeshPro>("Doc/DataBase/Detail/bodyTextAR").text);
            Time.timeScale = 0; // the game paused: the pad still moves up, down and up again
            Run("press DocVertical", "wait 1", "press -DocVertical", "wait 1", "press DocVertical", "wait 1");
            Assert.Equal("1999 ni desolC", Get<RTLTMPro.RTLTextMeshPro>("Doc/DataBase/Detail/bodyTextAR").text);
            Assert.True(KickStarter.runtimeInventory.GetInstance(402).AlreadyRead);
        }

        [Fact]
        public void Views_PeopleDiaryTodoPicture_ListTheirDocuments()
        {
            // Added after Data/Doc, which the constructor has already put in the list.
            Resources.Folders.Add(Views);
            Start("DocPeopleTab", "DocDiary", "DocTodo", "DocPicture", "ACSoundSupporter", "AddressableImageManager");
            Run("call DocPeople DocPeople.Init", "call DocPeople DocPeople.ShowTab", "call DocDiary DocDiary.Init", "call DocDiary DocDiary.ShowTab",
                "call DocTodo DocTodo.Init", "call DocTodo DocTodo.ShowTab False", "call DocPicture DocPicture.Init", "call DocPicture DocPicture.ShowTab", "wait 1");
            Assert.Contains("nameText [RubyTextMeshProUGUI \"Saki\"]", Show("DocPeople/detail"));
            Run("click DocPeople/indexScroller/enhancedScroller/Container/cellPrefab/cellButton#1", "wait 1");
            Assert.Contains("jobText [RubyTextMeshProUGUI \"Guard\"]", Show("DocPeople/detail"));
            Assert.Equal(0f, Get<UnityEngine.UI.Image>("Container/cellPrefab/selectedCursor/cursorImage#0").color.a);
            Assert.Matches("Day 2(.|\n)*Day 1", Show("DocDiary/scroller/enhancedScroller"));
            var todo = Get<TMPro.TMP_Text>("DocTodo/scroller/enhancedScroller/Container/cellPrefab/labelText#1");
            Assert.Equal(("Ask Jun", TMPro.FontStyles.Strikethrough), (todo.text, todo.fontStyle));
            Assert.Matches("photo_window(.|\n)*The window(.|\n)*photo_door", Show("DocPicture/scroller/enhancedScroller"));
        }

        /// <summary>
        /// In the older notebook, clicking a memo line on Page0 fills Detail with its title. The
        /// People tab button takes the button_on sprite, a clicked photo sets the name and memo
        /// lines, and closing the menu fades People to alpha 0.
        /// </summary>
        [Fact]
        public void OlderNotebook_MemoPagesDetail_PeopleLines_CloseHidesPanels()
        {
            Resources.Folders.Add(Views);
            Start("DocNotebookOld");
            Run("menu Doc on", "wait 1", "click DocUIManager/Doc/Page0/DocMemoLine(Clone)#1", "wait 1");
            Assert.Contains("Title [RubyTextMeshProUGUI \"Window memo\"]", Show("DocUIManager/Doc/Detail"));
            Run("click DocUIManager/Tabs/People", "wait 1", "click DocUIManager/People/List/DocPhotoBase(Clone)#1", "wait 1");
            Assert.Equal("button_on", Get<UnityEngine.UI.Image>("DocUIManager/Tabs/People").sprite.name);
            Assert.Equal("Saki", Get<TMPro.RubyTextMeshProUGUI>("DocUIManager/people_name").UnditedText);
            Assert.Equal("Saki saw the window open", Get<TMPro.RubyTextMeshProUGUI>("DocUIManager/People/Memo1").UnditedText);
            Run("menu Doc off");
            Assert.Equal(0f, Get<CanvasGroup>("DocUIManager/People").alpha);
        }
    }
}
