/*
 * Cancels drags on this object by clearing the event's drag target both when a drag begins and on
 * each drag step.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DisableDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public void OnBeginDrag(PointerEventData eventData)
    {
        // ドラッグを無効にする
        eventData.pointerDrag = null;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // ドラッグ中に何もしない
        eventData.pointerDrag = null;
    }
}
