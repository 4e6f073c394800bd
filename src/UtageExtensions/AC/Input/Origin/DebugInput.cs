/*
 * Keeps the start button as the UI focus: it is selected on enable, selected again on the first
 * Update, and recorded at that point.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class DebugInput : BaseInput
{
    [SerializeField]
    private Button start;

    private GameObject defaultSelectTarget;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        EventSystem.current.SetSelectedGameObject(start.gameObject);
    }

    private void Update()
    {
        // Once the target is recorded it is non-null, so later frames skip selecting it again.
        if (defaultSelectTarget == null)
        {
            SelectDefaultObject();
        }
    }

    private void SelectDefaultObject()
    {
        if (defaultSelectTarget == null)
        {
            defaultSelectTarget = start.gameObject;
            EventSystem.current.SetSelectedGameObject(defaultSelectTarget);
        }
    }
}
