/*
 * Subscribes a click handler to menu element clicks while enabled, and the handler does nothing
 * with them.
 */
using AC;
using UnityEngine;

public class OptionsResolutionCycle : MonoBehaviour
{
    private void OnEnable()
    {
        EventManager.OnMenuElementClick += OnMenuElementClick;
    }

    private void OnDisable()
    {
        // Removing the handler on disable keeps the event from calling a disabled or destroyed
        // component.
        EventManager.OnMenuElementClick -= OnMenuElementClick;
    }

    private void OnMenuElementClick(Menu _menu, MenuElement _element, int _slot, int buttonPressed)
    {
    }
}
