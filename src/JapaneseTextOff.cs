using UnityEngine;
using AC;
public class JapaneseTextOff : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        if (Options.GetLanguage() == 0) { 
            canvasGroup.alpha = 0;
        } else {
            canvasGroup.alpha = 1;
        }
    }
}
