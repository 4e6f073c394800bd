/*
 * Drives keyboard and gamepad navigation on a diagram screen. Directional calls follow each
 * Selectable's explicit navigation links, but move only onto buttons whose parent has a
 * DocDiagramPhoto and a visible CanvasGroup. While the detail canvas group is fully opaque,
 * directions are ignored and Submit or Cancel close the detail instead. InitializeInput reads the
 * Episode global variable to choose the starting selectable and the write button. When the
 * "SubtitlesBG" menu turns off under non-mouse input, that starting selectable is selected again.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UniRx;
using UniRx.Triggers;
using AC;

public class DocDiagramInput : MonoBehaviour,IDocInput
{
    [SerializeField] Button _CloseButton = default;
    [SerializeField] Selectable[] _firstSelectables;
    [SerializeField] Button[] _writeButtons;
    [SerializeField] Button _closeDetailButton;
    [SerializeField] CanvasGroup _derailCanvasGroup;
    Selectable currentButton;
    /// <summary>
    /// Zero-based index into _firstSelectables and _writeButtons; Episode 3 becomes index 2. It
    /// holds 1 until InitializeInput sets it.
    /// </summary>
    private int _episode=1;
    /// <summary>
    /// Paired with the removal in OnDisable, so menu events reach only an enabled component.
    /// </summary>
    private void OnEnable() {
         EventManager.OnMenuTurnOff += OnMenuTurnOff;
    }
    private void OnDisable() {
        EventManager.OnMenuTurnOff -= OnMenuTurnOff;
    }
    public void VerticalUp()
    {
        // Alpha 1 means the detail view is fully shown, so the selection stays frozen behind it.
        if (_derailCanvasGroup.alpha >= 1)
        {
            return;
        }
        if (currentButton == null)
        {
            return;
        }
        Selectable up = currentButton.navigation.selectOnUp;
        if (up == null)
        {
            return;
        }
        
        Select(up);
       
    }
    public void VerticalDown()
    {
        if (_derailCanvasGroup.alpha >= 1)
        {
            return;
        }
        if (currentButton == null)
        {
            return;
        }
        Selectable low = currentButton.navigation.selectOnDown;
        if (low == null)
        {
            return;
        }
        Select(low);
    }
    public void HorizontalRight()
    {
        if (_derailCanvasGroup.alpha >= 1)
        {
            return;
        }
        if (currentButton==null)
        {
            return;
        }
        Selectable right = currentButton.navigation.selectOnRight;
        if (right == null)
        {
            return;
        }
        Select(right);
    }
    public void HorizontalLeft()
    {
        if (_derailCanvasGroup.alpha >= 1)
        {
            return;
        }
        if (currentButton == null)
        {
            return;
        }
        Selectable left = currentButton.navigation.selectOnLeft;
        if (left == null)
        {
            return;
        }
        Select(left);
    }
    void Select(Selectable select)
    {
        var component = select.transform.parent.gameObject;
        var canvasGroup = component.gameObject.GetComponent<CanvasGroup>();
        // A target without a DocDiagramPhoto parent, or whose parent group is hidden, is skipped.
        // currentButton is then unchanged, so the next press starts from the same place.
        if (component.gameObject.GetComponent<DocDiagramPhoto>() == null || canvasGroup.alpha==0)
        {
            return;
        }
        currentButton = select;
        select.Select();
    }
    public void Submit() {
        if (_derailCanvasGroup.alpha >= 1)
        {
            CloseDetail();
            return;
        }
        var button = currentButton as Button;
        if (button!=null)
        {
            button.onClick.Invoke();
        }
        // After the click opens a detail, focus moves to the close button so a controller can
        // dismiss it.
        _closeDetailButton.Select();
    }
    public void Cancel() {
        Debug.Log("DocDiagramInput Cancel");
        if (_derailCanvasGroup.alpha >= 1)
        {
            CloseDetail();
            return;
        }
        _CloseButton.onClick.Invoke();
    }
    public void CloseDetail() {
        Debug.Log("DocDiagramInput CloseDetail");
        _closeDetailButton.onClick.Invoke();
        // Focus returns to the photo that opened the detail, which needs currentButton to be set.
        currentButton.Select();
    }
    public void Write() {
        // The write action fires only if this episode's button is active in the hierarchy.
        if (_writeButtons[_episode].gameObject.activeInHierarchy)
        {
            _writeButtons[_episode].onClick.Invoke();
        }
    }
    public void InitializeInput() {
        _episode=GlobalVariables.GetVariable("Episode").IntegerValue-1 ;
        if (_firstSelectables[_episode].gameObject.activeInHierarchy)
        {
            currentButton = GetVisibleButton(_firstSelectables[_episode]);
            if (currentButton==null)
            {
                return;
            }
            // Mouse or tap input gets no highlighted selection; currentButton is still recorded
            // for later navigation.
            if (InputSourceSeeker.instance.CurrentInputSource!=InputSourceType.MouseOrTap)
            {
                currentButton.Select();
            }
        }
    }
    private void OnMenuTurnOff(Menu _menu, bool isInstant)
    {
        if (_menu.title=="SubtitlesBG" && InputSourceSeeker.instance.CurrentInputSource!=InputSourceType.MouseOrTap)
        {
            currentButton = GetVisibleButton(_firstSelectables[_episode]);
            if (currentButton == null)
            {
                return;
            }
            currentButton.Select();
        }
    }
    Selectable GetVisibleButton(Selectable button)
    {
        // Returns the given button if its parent group is visible. Otherwise it scans the parent's
        // siblings in order and returns the first Selectable under the first one with alpha above
        // 0. It returns null when none is visible.
        Transform parents = button.transform.parent;
        if (parents.gameObject.GetComponent<CanvasGroup>().alpha>0)
        {
            return button;
        }
        foreach (Transform child in parents.parent)
        {
            CanvasGroup group = child.gameObject.GetComponent<CanvasGroup>();
            if (group==null)
            {
                continue;
            }
            if (group.alpha>0)
            {
                return child.gameObject.GetComponentInChildren<Selectable>();
            }
        }
        return null;

    }
}
