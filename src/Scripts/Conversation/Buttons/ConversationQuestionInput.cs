/*
 * Lets input bindings open the doc, log and option screens during a conversation question by
 * invoking those buttons' click events, each first remembering the currently selected button.
 * While the component is enabled it listens for menus closing. When the "Doc" menu closes while
 * the manager reports a question, it switches input to the "Menu" map and reselects the remembered
 * button so controller focus returns where it was.
 */
using AC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ConversationQuestionInput : MonoBehaviour
{

    [SerializeField] private ConversationManager_Modify manager;


    [SerializeField] private Button _docButton;
    [SerializeField] private Button _logButton;
    [SerializeField] private Button _optionButton;

    Button _cacheButton;


    private void OnEnable()
    {
        EventManager.OnMenuTurnOff += OnMenuTurnOff;

    }

    private void OnDisable()
    {
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;

    }

    public void OpenDoc()
    {
        GameObject selectedObj = EventSystem.current.currentSelectedGameObject;
        // Stays null when nothing is selected or the selected object has no Button, and then no
        // reselect happens after the doc closes.
        _cacheButton = selectedObj != null ? selectedObj.GetComponent<Button>() : null;
        _docButton.onClick.Invoke();
    }

    public void OpenLog()
    {
        GameObject selectedObj = EventSystem.current.currentSelectedGameObject;
        _cacheButton = selectedObj != null ? selectedObj.GetComponent<Button>() : null;
        _logButton.onClick.Invoke();
    }

    public void OpenOption()
    {
        GameObject selectedObj = EventSystem.current.currentSelectedGameObject;
        _cacheButton = selectedObj != null ? selectedObj.GetComponent<Button>() : null;
        _optionButton.onClick.Invoke();
    }

    private void OnMenuTurnOff(Menu menu, bool isInstant)
    {

        if (!manager.IsQuestion)
        {
            return;
        }

        if (menu.title == "Doc")
        {
            Debug.Log("ConversationQuestionInput OnMenuTurnOff ChangeMap Menu title:" + menu.title);
            ACInputRewired.instance.DisableAllMap();
            ACInputRewired.instance.ChangeMap("Menu");
            if (_cacheButton != null)
            {
                _cacheButton.Select();
            }
        }
    }
}
