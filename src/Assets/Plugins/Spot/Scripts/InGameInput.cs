using System;
using UnityEngine;
using UnityEngine.UI;
using AC;
using UnityEngine.EventSystems;

public class InGameInput : BaseInput
{

    [SerializeField]
    private InfoInput infoInput;
    [SerializeField]
    private string OpenDocActionName = "OpenDoc";
    [SerializeField]
    private string TODOActionName = "SelectTODO";
    [SerializeField]
    private string GlassesActionName = "Glasses";
    [SerializeField]
    private UnityEngine.UI.Button OpenDocButton;
    [SerializeField]
    private UnityEngine.UI.Button GlassesButton;
    [SerializeField]
    private UnityEngine.UI.Button optionButton;
    [SerializeField]
    private string OpenOption = "Setting";

    private InGameManage manager;
    /// <summary>
    /// Guards the one-time setup in OnEnable so that re-enabling the component does not subscribe
    /// twice.
    /// </summary>
    private bool IsInit = false;
    protected override void OnEnable()
    {
        base.OnEnable();

        // base.OnEnable runs on every enable. Only the setup below is guarded.
        if (IsInit) return;

        IsInit = true;

        manager = GetComponent<InGameManage>();

        EventManager.OnMenuTurnOn += OnMenuTurnOn;
        EventManager.OnMenuTurnOff += OnMenuTurnOff;
    }

    private void OnDestroy()
    {
        EventManager.OnMenuTurnOn -= OnMenuTurnOn;
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
    }

    private void Update()
    {
        // All shortcuts are ignored in any game state other than Normal.
        if (KickStarter.stateHandler.gameState != GameState.Normal) return;

        var input = ACInputRewired.instance;

        // The else-if chain handles one action per frame. If several are pressed in the same
        // frame, the document action wins, and it also needs its named boolean global to be set.
        if (OpenDocButton != null && input.GetButtonDown(OpenDocActionName) 
                                  && OpenDocButton.IsVisible()
                                  && GlobalVariables.GetBooleanValue((int)GlobalVariables.General.オンライン捜査))
        {
            Debug.Log("InGameInputAdapter OpenDocButton.onClick.Invoke()");
            OpenDocButton.onClick.Invoke();
        }
        else if(input.GetButtonDown(TODOActionName) 
                && KickStarter.player.toggleRun == false
                && (GlassesButton == null || GlassesButton.interactable == true))
        {
            // Reached only when the run toggle is off and GlassesButton is either unassigned or
            // interactable.
            infoInput.InfoSelect();
        }
        else if (GlassesButton != null && input.GetButtonDown(GlassesActionName) 
                                       && GlassesButton.IsVisible()
                                       && GlobalVariables.GetBooleanValue((int)GlobalVariables.General.センス))
        {
            GlassesButton.onClick.Invoke();
        }
        else if (optionButton != null && input.GetButtonDown(OpenOption) 
                                      && optionButton.IsVisible()
                                      && optionButton.interactable == true)
        {
            optionButton.onClick.Invoke();
        }
    }

    private void OnMenuTurnOn(AC.Menu _menu, bool isInstant)
    {
        // Any title other than exactly "InGame" is ignored.
        if (_menu.title.CompareTo("InGame") != 0)
            return;

        ACInputRewired.instance.ChangeMap("InGame");
        Debug.Log("InGameInput OnMenuTurnOn ChangeMap InGame");
    }

    private void OnMenuTurnOff(AC.Menu _menu, bool isInstant)
    {
        // Closing ItemGet or Doc returns control to the InGame map.
        if (_menu.title == "ItemGet" || _menu.title == "Doc") 
        {
            Debug.Log("InGameInput OnMenuTurnOff ChangeMap InGame title:" + _menu.title);
            ACInputRewired.instance.ChangeMap("InGame");
        }
      
        if (_menu.title.CompareTo("InGame") != 0)
            return;

        // Closing the InGame menu disables every map. The shortcuts stay inactive until the map is
        // switched back, for example when the InGame menu turns on again.
        ACInputRewired.instance.DisableAllMap();
        Debug.Log("InGameInput OnMenuTurnOff ChangeMap DisableAllMap (off)");
    }

}
