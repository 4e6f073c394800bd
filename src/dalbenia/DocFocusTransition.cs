/*
 * Each frame, shows the focus rect while the EventSystem's selected object is this GameObject, and
 * hides it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using EventSystem = UnityEngine.EventSystems.EventSystem;

public class DocFocusTransition : MonoBehaviour
{
    [SerializeField] private RectTransform _focusRectTransform;
    
    private void Update()
    {
        if (EventSystem.current.currentSelectedGameObject == gameObject)
        {
            _focusRectTransform.gameObject.SetActive(true);
        }

        if (EventSystem.current.currentSelectedGameObject != gameObject)
        {
            _focusRectTransform.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Update toggles the new rect from then on, and the previous rect keeps its current active
    /// state.
    /// </summary>
    public void SetFocusRectTransform(RectTransform rectTransform)
    {
        _focusRectTransform = rectTransform;
    }
}
