/*
 * Shows the current scene's title when the "SceneTitle" menu turns on, taking the text from the
 * local variable labelled "SceneTitle". SetCanvas shows the right-to-left text for Arabic and the
 * ruby text otherwise, and points titleRect and rtextGroup at whichever one is visible.
 */
using UnityEngine;
using TMPro;
using RTLTMPro;

public class SceneTitleManager : MonoBehaviour
{
    public RectTransform titleRect;
    public RubyTextMeshProUGUI rtext;
    public RTLTextMeshPro rtextAR;
    TMP_Text rtextGroup;

    public void SetCanvas(string title){
        if(AC.Options.GetLanguage() == (int)LocalizeLanguage.Arabic){
            rtext.gameObject.SetActive(false);
            rtextAR.gameObject.SetActive(true);
            rtextAR.text = title;
            titleRect = rtextAR.rectTransform;
            rtextGroup = rtextAR;
        }
        else{
            rtext.gameObject.SetActive(true);
            rtextAR.gameObject.SetActive(false);
            rtext.text = title;
            titleRect = rtext.rectTransform;
            rtextGroup = rtext;
        }
    }

    void OnMenuTurnOn(AC.Menu _menu, bool isInstant)
    {
        if (_menu.title.Equals("SceneTitle"))
        {
            // The first local variable with exactly that label wins; if none exists, the title is
            // left unchanged.
            foreach(var val in AC.LocalVariables.GetAllVars()){
                if(val.label.CompareTo("SceneTitle") == 0){
                    Debug.Log(val.TextValue);
                    SetCanvas(val.TextValue);
                    return;
                }
            }
        }
    }

    private void OnEnable()
    {
        AC.EventManager.OnMenuTurnOn += OnMenuTurnOn;
    }

    private void OnDisable()
    {
        AC.EventManager.OnMenuTurnOn -= OnMenuTurnOn;
    }
}
