/*
 * Mirrors global boolean variables 16 and 17 onto the head and hand light objects, reading them
 * once at start and again on every variable-change event.
 */
using AC;
using UnityEngine;

public class PlayerLight : MonoBehaviour
{
    public GameObject light_head;
    public GameObject light_hand;

    void Start()
    {
        EventManager.OnVariableChange += OnVariableChange;

        light_head.SetActive(GlobalVariables.GetBooleanValue(16));
        light_hand.SetActive(GlobalVariables.GetBooleanValue(17));
    }

    void OnDestroy()
    {
        // Unsubscribes so later variable changes do not reach this destroyed component.
        EventManager.OnVariableChange -= OnVariableChange;
    }


    void OnVariableChange(GVar variable)
    {
        if (variable.id == 16)
        {
            light_head.SetActive(variable.BooleanValue);
        }

        if (variable.id == 17)
        {
            light_hand.SetActive(variable.BooleanValue);
        }
    }
}
