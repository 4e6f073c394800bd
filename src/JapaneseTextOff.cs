using UnityEngine;
using AC;
public class JapaneseTextOff : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        // Read once at start; a later language switch won't toggle it.
        if (Options.GetLanguage() == (int)LocalizeLanguage.日本語) { 
            canvasGroup.alpha = 0;
        } else {
            canvasGroup.alpha = 1;
        }
    }
}
