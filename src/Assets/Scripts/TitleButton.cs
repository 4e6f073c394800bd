/*
 * Turns a title button's hover and selection into group-wide focus. On Start each button registers
 * with the TitleButtonGroupManager above it. Hover or select asks the manager to focus this
 * button, and the manager then calls OnFocus on it and OnBlur on every other registered button.
 * Without a manager, the pointer and selection events do nothing.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class TitleButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    private TitleButtonGroupManager groupManager;
    public _2dxFX_Clipping clipping;
    private Tween currentTween;
    public CanvasGroup _onFocusGroup;
    public CanvasGroup _onBlurGroup;
    void Start()
    {
        groupManager = GetComponentInParent<TitleButtonGroupManager>();
        if (groupManager != null)
        {
            groupManager.RegisterButton(this);
        }

        // Starts fully clipped, so the highlight is hidden until focus.
        clipping._ClipRight = 1.0f;
    }
    // ホバーした時に呼ばれるメソッドです。
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (groupManager != null)
        {
            groupManager.SetFocus(this);
            // Clearing first deselects the previous object, which blurs the whole group. Selecting
            // this object then fires OnSelect, so controller selection follows the pointer.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(this.gameObject);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
    public void OnSelect(BaseEventData eventData)
    {
        if (groupManager != null)
        {
            groupManager.SetFocus(this);
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (groupManager != null)
        {
            // A null focus blurs every button in the group.
            groupManager.SetFocus(null);
        }
    }
    public void OnFocus()
    {
        _onBlurGroup.alpha = 0;
        _onFocusGroup.alpha = 1;
        // Kill(false) stops the previous tween where it is, so a fresh reveal starts from the
        // current clip value.
        currentTween?.Kill(false);
        // Reveals the highlight by tweening the clip edge to 0 over 0.2 seconds.
        currentTween = DOTween.To(() => clipping._ClipRight, x => clipping._ClipRight = x, 0f, 0.2f)
            .SetEase(Ease.OutSine)
            .OnComplete(() => { });
    }

    public void OnBlur()
    {
        currentTween?.Kill(false);
        clipping._ClipRight = 1.0f;
        _onFocusGroup.alpha = 0;
        _onBlurGroup.alpha = 1;
    }
}
