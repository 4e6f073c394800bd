/*
 * Hides this object's CanvasGroup for AC language indices 0, 2, 3 and 4, and shows it for every
 * other index.
 */
using UnityEngine;
using UnityEngine.UI;

public class TokuteiKaitaiTextView : MonoBehaviour
{
    void Start()
    {
        // 言語設定で参照するリソースを切り替える
        switch (AC.Options.GetLanguage())
        {
            // The language is read only once, in Start.
            case 0:
            case 2:
            case 3:
            case 4:
                GetComponent<CanvasGroup>().alpha = 0;
                break;

            default:
                GetComponent<CanvasGroup>().alpha = 1;
                break;
        }
    }
}
