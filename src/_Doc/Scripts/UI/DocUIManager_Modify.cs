/*
 * Coordinates the four document panels and their tab buttons whenever the menu titled "Doc" opens
 * or closes. Each Doc open refreshes the panels after episode or scene changes and chooses which
 * tab to show. The first open also runs each panel's Init and wires the tab and close buttons.
 * currentShowingTab is the shared state: tab handlers hide the old tab, update it, then show the
 * new one. The Toshikai animation starts or ends as the view enters or leaves the
 * SELROTEC/DataBase pair.
 */
using System;
using AC;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DocUIManager_Modify : MonoBehaviour
{
    [SerializeField]
    private ActionListAsset docClose;
    
    [SerializeField]
    private DocResearch research;
    [SerializeField]
    private DocDiagram diagram;
    [SerializeField]
    private DocSelrotec selrotec;
    [SerializeField]
    private DocDataBase dataBase;

    [SerializeField]
    private DocTabButton researchTabButton = null;
    [SerializeField]
    private DocTabButton diagramTabButton = null;
    [SerializeField]
    private DocTabButton selrotecTabButton = null;
    [SerializeField]
    private DocTabButton databaseTabButton = null;

    [SerializeField]
    private Button closeTabButton = null;

    /// <summary>
    /// This is the tab currently shown. HideTab is called with the old value before this field is
    /// overwritten, which is how the previous panel gets closed.
    /// </summary>
    private DocTabType currentShowingTab;
    public DocTabType ShowingTab => currentShowingTab;
    [SerializeField]
    private ToshikaiAnimation _toshikai;

    [SerializeField]
    GameObject noInputPanel;

    /// <summary>
    /// This becomes true at the end of the first Doc open. After that, Init and the button
    /// subscriptions are never repeated, so the subscriptions are not duplicated.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// The scene name and the episode seen at the last Doc open. Comparing against them tells
    /// whether the panels need their scene or episode data rebuilt.
    /// </summary>
    private string nowSceneName = "";
    private int nowEpisode = 0;

    /// <summary>
    /// The handlers are attached while enabled and detached on disable, so a disabled manager
    /// ignores menu and scene events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.OnMenuTurnOn += OnMenuTurnOn;
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
        EventManager.OnBeforeChangeScene += OnBeforeChangeScene;
    }
    
    private void OnDisable()
    {
        EventManager.OnMenuTurnOn -= OnMenuTurnOn;
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
        EventManager.OnBeforeChangeScene -= OnBeforeChangeScene;
    }

    private void OnMenuTurnOn(Menu _menu, bool isInstant)
    {
        //ドキュメントを開いた処理
        if (_menu.title.CompareTo("Doc") == 0)
        {
            closeTabButton.gameObject.SetActive(true);
            //エピソードの変化を捉えて現像系を更新する
            bool isEpiChanged = false;
            // The episode global is compared with the value from the last open. For example, going
            // from episode 0 to 1 sets isEpiChanged, and the stored value becomes 1.
            if (nowEpisode != GlobalVariables.GetVariable("Episode").IntegerValue)
            {
                nowEpisode = GlobalVariables.GetVariable("Episode").IntegerValue;
                isEpiChanged = true;
            }

            bool isSceneChanged = false;
            if (nowSceneName != SceneManager.GetActiveScene().name)
            {
                nowSceneName = SceneManager.GetActiveScene().name;
                isSceneChanged = true;
            }
            
            // Only the first open runs the full Init of all four panels. Later opens refresh only
            // the research photos.
            if (isInit == false)
            {
                research.Init();
                diagram.Init();
                selrotec.Init();
                dataBase.Init();

            }
            else
            {
                research.ReinitPhoto();
            }
            
            // Episode and scene refreshes apply only to research and diagram. They also run on the
            // first open, because nowEpisode and nowSceneName start out as 0 and an empty name.
            if (isEpiChanged == true)
            {
                research.ReinitEpisode();
                diagram.ReinitEpisode();
            }
            
            if (isSceneChanged == true)
            {
                research.ReinitScene();
                diagram.ReinitScene();
            }
            
            bool isIndroduction = false;
            // A false global boolean 21 means the introduction cutscene has not been seen. The
            // manager then blocks input with noInputPanel, lowers the canvas sort order to 8
            // instead of 16 and plays the "_Cutscenes/20_DocOpen" cutscene.
            if (GlobalVariables.GetBooleanValue(21, true) == false)
            {
                noInputPanel.SetActive(true);
                gameObject.GetComponent<Canvas>().sortingOrder = 8;

                Cutscene ins = UtilGameObject.Find<GameObject>("_Cutscenes/20_DocOpen").GetComponent<Cutscene>();
                ins.Interact();
                
                isIndroduction = true;
            }
            else
            {
                gameObject.GetComponent<Canvas>().sortingOrder = 16;
            }
            
            // On the first open, research starts visible and the other three tabs are hidden
            // instantly. The block after the subscriptions may still switch this to Diagram.
            if (isInit == false)
            {
                research.ShowTab(true, true);
                researchTabButton.ChangeViewState(isOn: true, instant: true);
                HideTab(type: DocTabType.Diagram, instant: true);
                HideTab(type: DocTabType.SELROTEC, instant: true);
                HideTab(type: DocTabType.DataBase, instant: true);
                currentShowingTab = DocTabType.Research;
            }
            else
            {
                // BrainDocDiagram asks for the Diagram tab. It is reset at once, so it redirects
                // only this one open.
                if (GlobalVariables.GetVariable("BrainDocDiagram").BooleanValue == true)
                {
                    GlobalVariables.GetVariable("BrainDocDiagram").BooleanValue = false;
                    HideTab(DocTabType.Research, true);
                    HideTab(DocTabType.SELROTEC, true);
                    HideTab(DocTabType.DataBase, true);
                    diagram.ShowTab(true, true);
                    diagramTabButton.ChangeViewState(isOn: true, instant: true);
                    currentShowingTab = DocTabType.Diagram;
                }
                else
                {
                    // Otherwise the last tab is shown again without its panel animation. Its
                    // button is usually already on, so ChangeViewState does nothing.
                    ShowTab(currentShowingTab, false, false);
                }
            }

            // Toshikai appears only on the SELROTEC and DataBase tabs. Any other tab hides it at
            // once.
            if (currentShowingTab == DocTabType.SELROTEC || currentShowingTab == DocTabType.DataBase)
            {
                _toshikai.AnimationObserver.OnNext("entrance");
            }
            else
            {
                _toshikai.InvisibleAnime();
            }
            
            // Everything below runs once. It wires the buttons and picks the tab for the first
            // open.
            if (isInit == true)
            {
                return;
            }

            isInit = true;

            // ThrottleFirst lets one click through and ignores further clicks for 500 ms. Where
            // drops clicks on the tab that is already shown.
            researchTabButton.BodyButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(500))
                    .Where(_ => currentShowingTab != DocTabType.Research)
                    .Subscribe(x =>
                               {                                                                   
                                   // Toshikai's exit is played only if its first child is active,
                                   // meaning it is currently on screen.
                                   if (_toshikai.transform.GetChild(0).gameObject.activeSelf == true)
                                   {
                                       _toshikai.AnimationObserver.OnNext("end");
                                   }
                                   // The old tab must be hidden before currentShowingTab changes,
                                   // because HideTab reads the type it is given from that field.
                                   HideTab(currentShowingTab);
                                   currentShowingTab = DocTabType.Research;
                                   ShowTab(DocTabType.Research, playAnim: true);
                                   ACSoundSupporter.Instance.InteractActionList("DocTabOpen");
                               });

            diagramTabButton.BodyButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(500))
                    .Where(_ => currentShowingTab != DocTabType.Diagram)
                    .Subscribe(x =>
                               {                                                
                                   if (_toshikai.transform.GetChild(0).gameObject.activeSelf == true)
                                   {
                                       _toshikai.AnimationObserver.OnNext("end");
                                   }
                                   HideTab(currentShowingTab);
                                   currentShowingTab = DocTabType.Diagram;
                                   ShowTab(DocTabType.Diagram, playAnim: true);
                                   ACSoundSupporter.Instance.InteractActionList("DocTabOpen");
                               });

            selrotecTabButton.BodyButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(500))
                    .Where(_ => currentShowingTab != DocTabType.SELROTEC)
                    .Subscribe(x =>
                               {                                                
                                   // Moving between SELROTEC and DataBase keeps Toshikai on
                                   // screen. Its entrance plays only when the view comes from
                                   // Research or Diagram.
                                   if (currentShowingTab != DocTabType.DataBase)
                                   {
                                       _toshikai.AnimationObserver.OnNext("entrance");
                                   }
                                   HideTab(currentShowingTab);
                                   currentShowingTab = DocTabType.SELROTEC;
                                   ShowTab(DocTabType.SELROTEC, playAnim: true);
                                   ACSoundSupporter.Instance.InteractActionList("DocTabOpen");
                               });

            databaseTabButton.BodyButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(500))
                    .Where(_ => currentShowingTab != DocTabType.DataBase)
                    .Subscribe(x =>
                               {                                                
                                   if (currentShowingTab != DocTabType.SELROTEC)
                                   {
                                       _toshikai.AnimationObserver.OnNext("entrance");
                                   }
                                   HideTab(currentShowingTab);
                                   currentShowingTab = DocTabType.DataBase;
                                   ShowTab(DocTabType.DataBase, playAnim: true);
                                   ACSoundSupporter.Instance.InteractActionList("DocTabOpen");
                               });

            // The close button hides itself and closes the open detail view on Research or
            // Diagram. On the other tabs it only hides itself. The next Doc open shows it again.
            closeTabButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(500))
                .Subscribe(x => 
                           {
                               closeTabButton.gameObject.SetActive(false);
                               switch(currentShowingTab)
                               {
                                   case DocTabType.Research:
                                   {
                                       research.CloseDetail();
                                       break;
                                   }
                                   case DocTabType.Diagram:
                                   {
                                       diagram.CloseDetail();
                                       break;
                                   }
                               }
                           });
            
            
            // On the first open, the BrainDocDiagram request wins. Otherwise the introduction also
            // leads to Diagram, and without either, Research stays selected.
            if (GlobalVariables.GetVariable("BrainDocDiagram").BooleanValue == true)
            {
                GlobalVariables.GetVariable("BrainDocDiagram").BooleanValue = false;
                HideTab(DocTabType.Research, true);
                HideTab(DocTabType.SELROTEC, true);
                HideTab(DocTabType.DataBase, true);
                currentShowingTab = DocTabType.Diagram;
                ShowTab(DocTabType.Diagram, false, true);
            }
            else if (isIndroduction == true)
            {
                HideTab(DocTabType.Research, true);
                HideTab(DocTabType.SELROTEC, true);
                HideTab(DocTabType.DataBase, true);
                currentShowingTab = DocTabType.Diagram;
                ShowTab(DocTabType.Diagram, false, true);
            }
            else
            {
                research.ShowTab(true, true);
                researchTabButton.ChangeViewState(isOn: true, instant: true);
                HideTab(type: DocTabType.Diagram, instant: true);
                HideTab(type: DocTabType.SELROTEC, instant: true);
                HideTab(type: DocTabType.DataBase, instant: true);
                currentShowingTab = DocTabType.Research;
            }
        }
    }

    private void OnMenuTurnOff(Menu _menu, bool isInstant)
    {
        // Closing any menu except "Brain" lifts the input block, so the panel set during the
        // introduction survives a "Brain" menu closing.
        if (_menu.title.CompareTo("Brain")!=0)
        {
            if (noInputPanel.activeSelf)
            {
                noInputPanel.SetActive(false);
            }
        }
        
        
        //ドキュメントを閉じた処理
        if (_menu.title.CompareTo("Doc")==0)
        {
            // Closing Doc while Toshikai is shown plays its exit, matching the entrance played on
            // opening.
            if (currentShowingTab == DocTabType.SELROTEC || currentShowingTab == DocTabType.DataBase)
            {
                _toshikai.AnimationObserver.OnNext("end");
            }
        }
    }

    /// <summary>
    /// Before every scene change, the docClose action list runs, whatever the state of the menu.
    /// </summary>
    private void OnBeforeChangeScene(string nextSceneName)
    {
        docClose.Interact();
    }
    
    /// <summary>
    /// instant only affects the tab button tween, while playAnim is passed on to the panel.
    /// </summary>
    private void ShowTab(DocTabType type, bool instant = false, bool playAnim = true)
    {
        switch(type)
        {
            case DocTabType.Research:
                research.ShowTab(false, playAnim);
                researchTabButton.ChangeViewState(isOn: true, instant: instant);
                break;
            case DocTabType.Diagram:
                diagram.ShowTab(false, playAnim);
                diagramTabButton.ChangeViewState(isOn: true, instant: instant);
                break;
            case DocTabType.SELROTEC:
                selrotec.ShowTab(playAnim: playAnim);
                selrotecTabButton.ChangeViewState(isOn: true, instant: instant);
                break;
            case DocTabType.DataBase:
                dataBase.ShowTab(playAnim: playAnim);
                databaseTabButton.ChangeViewState(isOn: true, instant: instant);
                break;
        }
        
        // After every show, DocInput, which must sit on this same GameObject, rebuilds its
        // selection index for the new tab.
        GetComponent<DocInput>().SetIndex();
    }
    
    /// <summary>
    /// HideTab turns the button off together with its panel. Its default is a non-instant hide.
    /// </summary>
    private void HideTab(DocTabType type, bool instant = false)
    {
        switch(type)
        {
            case DocTabType.Research:
                research.HideTab(instant);
                researchTabButton.ChangeViewState(isOn: false, instant: instant);
                break;
            case DocTabType.Diagram:
                diagram.HideTab(instant);
                diagramTabButton.ChangeViewState(isOn: false, instant: instant);
                break;
            case DocTabType.SELROTEC:
                selrotec.HideTab(instant);
                selrotecTabButton.ChangeViewState(isOn: false, instant: instant);
                break;
            case DocTabType.DataBase:
                dataBase.HideTab(instant);
                databaseTabButton.ChangeViewState(isOn: false, instant: instant);
                break;
        }
    }
}
